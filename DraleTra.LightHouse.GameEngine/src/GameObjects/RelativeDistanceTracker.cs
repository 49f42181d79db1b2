using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Collisions;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    //expensive, but very accurate
    //takes into account the AABBs of both gobj
    public class RelativeDistanceTracker
    {
        //store all objects tracked as a list as well as a dictionary from GameObject to the distances it's measured against.
        //each distance contains a reference to the twin distance (this object's distance to the other object)
        //each gameobject's respective distances are stored in a sorted list (sorted by distance) so the absolute nearest gameobject can be quickly found.
        //we also track the primary distances - or the disances each gameobject needs to calculate (half the total distances needed)
        //we always have to calculate the distances for the primary distances, but the twins can take advantage of the cached result of their twins

        public static RelativeDistanceTracker Current { get; private set; }

        /// <summary>
        /// Creating the tracker hooks it to GameManager.Current, so distances are refreshed after
        /// every simulation step once this class is first used.
        /// </summary>
        static RelativeDistanceTracker()
        {
            Current = new RelativeDistanceTracker();
            GameManager.Current.AfterSimulation += Current_AfterSimulation;
        }

        static void Current_AfterSimulation(object sender, UpdateEventArgs e)
        {
            Current.Update();
        }

        private List<GameObject> trackedObjects;
        private Dictionary<GameObject, List<DistanceInfo>> objectDistances; //original list of distances
        private List<DistanceInfo> primaryDistances; //the distances that need to be recalculated each step (half of them at least)

        private RelativeDistanceTracker()
        {
            trackedObjects = new List<GameObject>();
            objectDistances = new Dictionary<GameObject, List<DistanceInfo>>();
            primaryDistances = new List<DistanceInfo>();
        }

        /// <summary>
        /// Returns null for an object that isn't tracked, not an empty list; the list returned is
        /// the live one, so the caller shouldn't change it.
        /// </summary>
        public List<DistanceInfo> GetDistances(GameObject gobj)
        {
            if (objectDistances.ContainsKey(gobj))
                return objectDistances[gobj];
            return null;
        }

        private void Update()
        {
            //recalculate all primaryDistances member distances
            foreach (DistanceInfo dist in primaryDistances)
                dist.Distance = GetDistanceFromAABB(dist.RelativeTo, dist.Twin.RelativeTo);

            //sort all the lists
            //sorting does care about the twin distances (e.g. a is near b and b is near a, so a twin)
            //it doesn't really preserve anything special, it only ensures that all of the distances maintain sort order (minus imperfections)
            //sorting is an expensive operation, but using a list to resort a partial will be even more expensive because of the constant boxing/unboxing requirements
            //and I don't think a cached sorted list (using binary search to insert) would really outperform generic sorting.  
            foreach (var distances in objectDistances.Values)
            {
                // A single bubble pass per list per step, so order is only approximate after large
                // jumps and settles over later steps.
                SloppySort(distances);
            }
        }

        //this will properly sort the List with only an average case of one swap per run through the entire list structure
        private void SloppySort(List<DistanceInfo> distances)
        {
            DistanceInfo tmp;

            for (int i = 0, j = distances.Count - 1; i < j; i++)
            {
                if (distances[i].Distance > distances[i + 1].Distance)
                {
                    tmp = distances[i];
                    distances[i] = distances[i + 1];
                    distances[i + 1] = tmp;
                }
            }
        }

        /// <summary>
        /// Binary insert that keeps the list ascending by Distance; an entry equal to existing ones
        /// goes before them.
        /// </summary>
        private void AddDistance(List<DistanceInfo> distances, DistanceInfo distance)
        {
            int upper, lower, mid;
            upper = distances.Count - 1;
            lower = 0;

            //binary search to see where this should go
            if (upper != -1)
            {
                //we need to check to see if our search is combined to a single Index
                //or if we need to do another comparison for upper

                float myDistance = distance.Distance;

                //loop till we find the value we want
                bool isInsertFound = false;
                while (!isInsertFound)
                {
                    if (lower == upper)
                    {
                        // When the range has shrunk to one index, the new entry goes after it only
                        // if strictly larger.
                        if (myDistance > distances[lower].Distance) lower++;
                        isInsertFound = true;
                    }
                    else
                    {
                        // Midpoint computed as an offset from lower, which can't overflow the way
                        // (lower + upper) / 2 can.
                        mid = ((upper - lower) >> 1) + lower;
                        if (myDistance <= distances[mid].Distance)
                            upper = mid;
                        else
                            lower = mid + 1;
                    }
                }
            }

            distances.Insert(lower, distance);
        }

        /// <summary>
        /// Objects not yet in the game are tracked only once their Added event fires, since the
        /// distance needs a live body and geometry.
        /// </summary>
        public void TrackGameObject(GameObject trackedObject)
        {
            if (GameManager.Current.Objects.Contains(trackedObject))
                AddTrackedGameObject(trackedObject);
            else
                trackedObject.Added += trackedObject_Added;
        }

        private void AddTrackedGameObject(GameObject trackedObject)
        {
            // Unhooked here too so a direct call doesn't leave the Added handler to fire again
            // later.
            trackedObject.Added -= trackedObject_Added;

            // Adding the same object twice does nothing.
            if (!trackedObjects.Contains(trackedObject))
            {
                List<DistanceInfo> thisObjectDistances = new List<DistanceInfo>();
                DistanceInfo newDistance;
                foreach (GameObject gobj in trackedObjects)
                {
                    //obviously we track primary distances
                    newDistance = new DistanceInfo(gobj, GetDistanceFromAABB(trackedObject, gobj));

                    //it is way easier to sort it as we are creating the new objects
                    AddDistance(thisObjectDistances, newDistance);
                    // Only the entry in the new object's list is primary; the twin added to the
                    // other object's list gets its value through it.
                    primaryDistances.Add(newDistance);

                    //we need to sort the other's object's distances as well
                    AddDistance(objectDistances[gobj], newDistance.CreateTwin(trackedObject));
                }

                // The object joins the tracked list after the loop, so it is never measured
                // against itself.
                trackedObjects.Add(trackedObject);
                trackedObject.Removed += trackedObject_Removed;
                objectDistances.Add(trackedObject, thisObjectDistances);
            }
        }

        void trackedObject_Added(object sender, EventArgs e)
        {
            GameObject gobj = (GameObject)sender;
            gobj.Added -= trackedObject_Added;
            AddTrackedGameObject(gobj);
        }

        /// <summary>
        /// Gap between the two AABBs, which are in world space; 0 when they overlap. For
        /// example, boxes spanning x 0..2 and 5..7 with overlapping y give |2 - 5| = 3.
        /// </summary>
        public float GetDistanceFromAABB(GameObject gobj1, GameObject gobj2)
        {
            //distance differences are calculated from the aabb points to produce a vector of all 4 distances.
            //if a dimension is not one side or the other of the opposite object's aabb, that distance is set to zero.
            //the vector ultimately spans between the nearest gameobject points
            Vector2 distances = Vector2.Zero;
            AABB gobj1AABB = gobj1.ObjectGeom.AABB;
            AABB gobj2AABB = gobj2.ObjectGeom.AABB;

            //first min/max each point of each AABB
            float gobj1Min_x = gobj1AABB.Min.X;
            float gobj1Max_x = gobj1AABB.Max.X;
            float gobj1Min_y = gobj1AABB.Min.Y;
            float gobj1Max_y = gobj1AABB.Max.Y;

            float gobj2Min_x = gobj2AABB.Min.X;
            float gobj2Max_x = gobj2AABB.Max.X;
            float gobj2Min_y = gobj2AABB.Min.Y;
            float gobj2Max_y = gobj2AABB.Max.Y;

            //then check for distance (each check has one 3-way path.  
            //if the following happens, this is how the distance should be calculated
            //if -> the second gobj is to the left of the first (we only check for each gobj's max value against the other's min value)
            //else if -> the oppposite occurs
            //else (it's overlapping), leave it at zero

            if (gobj1Max_x < gobj2Min_x)
                distances.X = gobj1Max_x - gobj2Min_x;
            else if (gobj1Min_x > gobj2Max_x)
                distances.X = gobj1Min_x - gobj2Max_x;

            if (gobj1Max_y < gobj2Min_y)
                distances.Y = gobj1Max_y - gobj2Min_y;
            else if (gobj1Min_y > gobj2Max_y)
                distances.Y = gobj1Min_y - gobj2Max_y;

            // The per-axis differences can be negative, but Length squares them, so the result is
            // never negative.
            return distances.Length();
        }

        /// <summary>
        /// Takes the object out of every other object's list and out of the primary list; an object
        /// that was never added throws on the dictionary lookup.
        /// </summary>
        public void RemoveTrackedObject(GameObject trackedObject)
        {
            trackedObject.Added -= trackedObject_Added;
            trackedObject.Removed -= trackedObject_Removed;
            trackedObjects.Remove(trackedObject);

            //remove from primaryDistances collection
            foreach (var dist in objectDistances[trackedObject])
                if (dist.IsPrimary)
                    primaryDistances.Remove(dist);

            //remove distances from all tracked objects
            foreach (var dist in objectDistances[trackedObject])
            {
                if (dist.Twin != null)
                {
                    if (dist.Twin.IsPrimary)
                        primaryDistances.Remove(dist.Twin);

                    objectDistances[dist.RelativeTo].Remove(dist.Twin);
                }
            }

            objectDistances.Remove(trackedObject);
        }

        void trackedObject_Removed(object sender, EventArgs e)
        {
            RemoveTrackedObject((GameObject)sender);
        }
    }

    /// <summary>
    /// One object's distance to RelativeTo; a primary entry and its twin share one value and point
    /// at the two ends of the pair.
    /// </summary>
    public class DistanceInfo : IComparable<DistanceInfo>
    {
        public GameObject RelativeTo;
        private float distance;

        public float Distance
        {
            get { return distance; }
            // Writes the twin's field directly, not its property, so the copy doesn't bounce back
            // and recurse.
            set
            {
                distance = value;
                if (Twin != null)
                    Twin.distance = distance;
            }
        } //distance to the RelativeTo
        public bool IsPrimary { get; private set; } //we only need to calculate the distances from half of the possible combinations
        public DistanceInfo Twin { get; private set; } //because we obtain the distances in a specific order (consistent each step
        //and the distance calculation is not relative, we can simply change the members accordingly (and our update loop can disregard twins).

        public DistanceInfo()
        {
            this.RelativeTo = null;
            this.distance = 0;
            IsPrimary = true;
        }

        public DistanceInfo(GameObject relativeTo, float distance)
        {
            this.RelativeTo = relativeTo;
            this.distance = distance;
            IsPrimary = true;
        }

        /// <summary>
        /// The twin is non-primary and starts with this entry's distance; the owner is the object
        /// this entry belongs to.
        /// </summary>
        public DistanceInfo CreateTwin(GameObject owner)
        {
            this.Twin = new DistanceInfo(owner, this.Distance);
            this.Twin.IsPrimary = false;
            this.Twin.Twin = this;

            return this.Twin;
        }

        #region IComparable<DistanceInfo> Members

        public int CompareTo(DistanceInfo other)
        {
            if (distance < other.distance)
                return -1;
            else if (distance > other.distance)
                return 1;
            return 0; //are they equal?
        }

        #endregion
    }
}
