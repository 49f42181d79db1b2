/*
 * Attaches health and damage data to game objects through extension methods. Every method goes
 * through one static LifeTracker, created once by the static constructor, so all GameObjects share
 * a single store. SetLife and SetDamage either build the info from a number or register an
 * existing instance, and GetLife and GetDamage read it back. Destroy and DestroyMountedObjects
 * hand the object to its LifeInfo's OnDestroyed rather than removing it themselves.
 */
using DraleTra.LightHouse.GameEngine.GameObjects.LifeExt;
using DraleTra.LightHouse.GameEngine.GameObjects.Mounts;

namespace DraleTra.LightHouse.GameEngine.GameObjects.LifeExt
{
    public static class LifeExtension
    {
        private static LifeTracker lifeInstance;

        static LifeExtension()
        {
            lifeInstance = new LifeTracker();
        }

        public static LifeInfo SetLife(this GameObject gobj, double initialHealth)
        {
            LifeInfo life = new LifeInfo();
            // Health starts full, so an initial health of 100 gives 100 of 100.
            life.InitialHealth = initialHealth;
            life.CurrentHealth = initialHealth;
            lifeInstance.AddLifeObject(gobj, life);
            return life;
        }

        public static void SetLife(this GameObject gobj, LifeInfo life)
        {
            lifeInstance.AddLifeObject(gobj, life);
        }

        public static DamageInfo SetDamage(this GameObject gobj, double damageCaused)
        {
            DamageInfo damage = new DamageInfo();
            damage.Damage = damageCaused;
            lifeInstance.AddDamageObject(gobj, damage);
            return damage;
        }

        public static void SetDamage(this GameObject gobj, DamageInfo damage)
        {
            lifeInstance.AddDamageObject(gobj, damage);
        }

        public static LifeInfo GetLife(this GameObject gobj)
        {
            return lifeInstance.GetLifeObject(gobj);
        }

        public static DamageInfo GetDamage(this GameObject gobj)
        {
            return lifeInstance.GetDamageObject(gobj);
        }

        public static void Destroy(this GameObject gobj)
        {
            // Expects SetLife to have been called for gobj, since the LifeInfo is used here
            // without a null check.
            lifeInstance.GetLifeObject(gobj).OnDestroyed(gobj);
        }

        public static void DestroyMountedObjects(this GameObject gobj)
        {
            foreach (var mount in gobj.GenericMounts)
            {
                // Only GameObjectMount entries carry a child object. Other mounts are skipped, as
                // are children that have no LifeInfo.
                if (mount is GameObjectMount)
                {
                    GameObject childGobj = ((GameObjectMount)mount).MountedObject;
                    LifeInfo life = childGobj.GetLife();
                    if (life != null)
                        life.OnDestroyed(childGobj);
                }
            }
        }
    }
}
