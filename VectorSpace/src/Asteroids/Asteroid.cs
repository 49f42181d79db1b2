using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;


namespace VectorSpace.Asteroids
{

    /// <summary>
    /// Physics-backed asteroid whose outline is dented by strong bullets. A dent is collected
    /// during collision handling and applied to the body, geom and sprite only in PostSimUpdate,
    /// after the simulator step.
    /// </summary>
    public class Asteroid : GameObject
    {
        #region Fields
        /// <summary>
        /// Pending dented outline. Non-null only between a qualifying bullet hit and the next
        /// PostSimUpdate, which consumes it and sets it back to null.
        /// </summary>
        Vertices m_asterVerts;
        /// <summary>
        /// The brush objects are shared with every sprite this asteroid builds, so SetColors
        /// recolors the current sprite without rebuilding it.
        /// </summary>
        SolidColorBrush m_outline;
        SolidColorBrush m_fill;
        #endregion



        #region Events
        /// <summary>
        /// Raised when a bullet has changed the shape of the asteroid.
        /// </summary>
        public event EventHandler BulletCollision;
        #endregion



        #region Ctor
        /// <summary>
        /// Private so every asteroid comes from CreateAsteroid, which creates the brushes.
        /// SetColors would throw on a null brush.
        /// </summary>
        private Asteroid(GameSprite sprite, Body body, Geom geom)
            : base(sprite, body, geom) 
        {
            geom.OnCollision += new Geom.CollisionEventHandler(HandleCollision);
            m_asterVerts = null;
        }
        #endregion



        #region GameObject Overrides
        public override void PreSimUpdate(TimeSpan elapsed)
        {
            base.PreSimUpdate(elapsed);


        }

        public override void PostSimUpdate(TimeSpan ts)
        {
            // The geometry is swapped here rather than inside HandleCollision so the geom is not
            // changed while the simulator is still processing its contacts.
            if (m_asterVerts != null)
            {
                // send out our "destroy me" event
                if (BulletCollision != null)
                    BulletCollision(this, EventArgs.Empty);


                // we need to compute a new MOI because we've changed the geometry
                ObjectBody.MomentOfInertia = ObjectBody.Mass * m_asterVerts.GetMomentOfInertia();

                // create the sprite for these vertices
                Path path = CreateAsteroidPath(m_asterVerts);
                path.Fill = m_fill;
                path.Stroke = m_outline;
                // The sprite is rebuilt because the drawn path has to match the new outline. The
                // centroid is used as the sprite origin, the same as at creation.
                Sprite = new GameSprite(path, m_asterVerts.GetCentroid());

                // change the geometry
                ObjectGeom.SetVertices(m_asterVerts);

                // now, set the local reference to null so we don't do this process again on the next iteration
                m_asterVerts = null;
            }

            base.PostSimUpdate(ts);
        }
        #endregion



        #region Methods
        /// <summary>
        /// Changes the shared brushes in place, so the current sprite and any later dented sprite
        /// use these colors.
        /// </summary>
        public void SetColors(Color fill, Color outline)
        {
            m_outline.Color = outline;
            m_fill.Color = fill;
        }





        /// <summary>
        /// Builds a random jagged polygon with 'sides' points around the origin. Each point's
        /// radius stays within radius*(1±pointDeviation) and differs from the previous one by at
        /// most radius*maxDeviationPerTurn. Example: radius 50, pointDeviation 0.2 and
        /// maxDeviationPerTurn 0.1 give radii in 40..60, changing by at most 5 per step. sides must
        /// be positive, or the division and verts[0] fail.
        /// </summary>
        public static Asteroid CreateAsteroid(PhysicsSimulator simulator, float mass, int sides, float radius, float pointDeviation, float maxDeviationPerTurn)
        {
            Vertices verts = new Vertices();

            // set a starting angle, and then calculate 'sides' number of points
            float angle = Calculator.RandomNumber(0f, Calculator.TwoPi);
            // With sides of 0 this division gives infinity and the loop adds no points.
            float radiansPerSide = Calculator.TwoPi / sides;
            
            float minRadius = radius * (1f - pointDeviation);
            float maxRadius = radius * (1f + pointDeviation);
            float curMinRadius = minRadius;
            float curMaxRadius = maxRadius;
            float previousRadius = radius;


            // calculate our side points!
            for (int i = 0; i < sides; i++)
            {
                // advance to the next radial position
                angle += radiansPerSide;

                // set up our currently-allowed point range, used to reduce tight jagginess
                curMinRadius = Math.Max(minRadius, previousRadius - (radius * maxDeviationPerTurn));
                // The first point is limited relative to the nominal radius, because
                // previousRadius starts at radius.
                curMaxRadius = Math.Min(maxRadius, previousRadius + (radius * maxDeviationPerTurn));

                // choose a random point between minRadius and maxRadius
                previousRadius = Calculator.RandomNumber(curMinRadius, curMaxRadius);

                // translate to a point and add it as a vertex
                Vector2 curPoint = new Vector2(0f, previousRadius);
                Calculator.RotateVector(ref curPoint, angle);

                verts.Add(curPoint);
            }

            // add the first point at the end of the path to create a closed path
            verts.Add(verts[0]);

            // build the asteroid
            Asteroid asteroid = Asteroid.CreateAsteroid(mass, verts);

            // The body and geom have to be added to the simulator before the asteroid takes part
            // in physics or collisions.
            simulator.Add(asteroid.ObjectBody);
            simulator.Add(asteroid.ObjectGeom);

            return asteroid;
        }






        /// <summary>
        /// Builds the body, geom, sprite and default red colors from a vertex list already made.
        /// Adding the result to a simulator is left to the caller.
        /// </summary>
        public static Asteroid CreateAsteroid(float mass, Vertices verts)
        {
            // no looking back else you'll turn into a pillar of salt or something
            Body body = BodyFactory.Instance.CreatePolygonBody(verts, mass);


            Path path = CreateAsteroidPath(verts);

            GameSprite sprite = new GameSprite(path, verts.GetCentroid());
            Geom geom = GeomFactory.Instance.CreatePolygonGeom(body, verts, 0f);
            Asteroid asteroid = new Asteroid(sprite, body, geom);

            // Stroke and fill are stored on the asteroid as well, so SetColors and later dents
            // reuse the same brush objects.
            path.Stroke = asteroid.m_outline = new SolidColorBrush(Colors.Red);
            path.Fill = asteroid.m_fill = new SolidColorBrush(Color.FromArgb(255, 10, 0, 0));

            return asteroid;
        }





        /// <summary>
        /// Creates a copy of the object.
        /// This works by creating copies of our main GameObjects (body, geom, etc)
        /// </summary>
        /// <returns>Cloned GameObject</returns>
        public override GameObject Clone()
        {
            // The result of this call is discarded. The returned clone comes from base.Clone.
            CreateAsteroid(ObjectBody.Mass, ObjectGeom.LocalVertices);
            return base.Clone();
        }
        #endregion








        /// <summary>
        /// Handles the HandleCollision events of the objGeom control. This creates a sort
        /// of "dent" in the asteroid.
        /// </summary>
        /// <param name="geomThis">The geom this.</param>
        /// <param name="geomOther">The geom other.</param>
        /// <param name="contacts">The contacts.</param>
        /// <returns></returns>
        public bool HandleCollision(Geom geomThis, Geom geomOther, ContactList contacts)
        {

            // Only bullets dent the asteroid. Other collisions fall through and still return true.
            if (geomOther.Tag is Bullet)
            {
                Bullet bullet = ((Bullet)geomOther.Tag);
                // powerful bullets will break up the asteroid!
                if (bullet.ExplosiveForce > 5E5f)
                {

                    // we'll first get the position of the bullet from the collision 
                    Vector2 bulletPosition = contacts[0].Position;

                    // let's also get the direction our bullet is headed
                    float bulletDirection = Calculator.VectorToRadians(bullet.ObjectBody.LinearVelocity);

                    // let's ensure we don't take out the whole of the asteroid,
                    // as its possible there would be a 'total collapse' which is not the 
                    // mechanic we want
                    // let's set a max radius
                    float explosiveRadius = bullet.ExplosiveForce / 360000f;


                    // we don't want to cause weird things.... if multiple bullets
                    // colllide in the same tick, only one of them will actually
                    // create the asteroid...
                    if (m_asterVerts == null)
                    {
                        // we should start first with a copy of our vertices
                        // so we don't CHANGE the active geom in mid-collision handling!
                        m_asterVerts = new Vertices(base.ObjectGeom.LocalVertices);
                    }


                    // and translate the location to local and remove our rotation
                    Vector2 pos = bulletPosition - ObjectBody.Position;
                    // The contact point is in world space and the vertices are local, so the point
                    // is moved by -Position and then rotated by -Rotation.
                    float localRotation = ObjectBody.Rotation * -1f;
                    Calculator.RotateVector(ref pos, localRotation);


                    // find the closest point to what we can modify
                    VerticesHelper.GetClosestVector(m_asterVerts, pos);

                    // now find all points within a certain radius of that point
                    // and change their direction radially
                    Vector2 asterCenter = m_asterVerts.GetCentroid();
                    // Every vertex nearer than explosiveRadius is pushed by (explosiveRadius -
                    // dist) * 0.6 toward the centroid. Example: ExplosiveForce 7.2E5 gives a
                    // radius of 2. A vertex 0.5 away then moves 0.9 units.
                    for (int i = 0; i < m_asterVerts.Count; i++)
                    {
                        float dist = Calculator.DistanceBetweenPointAndPoint(pos, m_asterVerts[i]);

                        if (dist < explosiveRadius)
                        {
                            float dir = Calculator.VectorToRadians(m_asterVerts[i] - asterCenter);
                            // Several qualifying bullets in one step add up on the same pending
                            // copy of the vertices.
                            m_asterVerts[i] += Calculator.RadiansToVector(dir) * (explosiveRadius - dist) * -0.6f;
                        }
                    }

                    // now add a particle explosion
                    GameManager.Current.ParticleGenerators["explosion"].
                        CreateInstance(bulletPosition, Calculator.RadiansToVector(bulletDirection) * 100f);
                }
            }


            // always return true!
            return true;
        }


        /// <summary>
        /// Creates the asteroid path.
        /// </summary>
        /// <param name="verts">The verts.</param>
        /// <returns></returns>
        public static Path CreateAsteroidPath(Vertices verts)
        {
            // create a path and vector shape
            Path path = new Path();
            PathGeometry pg = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.Segments = new PathSegmentCollection();

            // this is the first point
            pf.StartPoint = new Point(verts[0].X, verts[0].Y);
            // The loop includes the start point, so the figure begins with a zero-length segment.
            // With the closing vertex added by CreateAsteroid, the outline returns to the start.
            foreach (Vector2 v in verts)
            {
                LineSegment seg = new LineSegment();
                seg.Point = new Point(v.X, v.Y);

                pf.Segments.Add(seg);
            }

            // add it to the rendering items
            pg.Figures = new PathFigureCollection();
            pg.Figures.Add(pf);

            path.Data = pg;
            path.StrokeThickness = 1.5;

            return path;
        }
    }
}
