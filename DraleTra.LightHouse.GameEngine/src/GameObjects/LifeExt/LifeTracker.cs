/*
 * Attaches health and damage data to game objects by storing LifeInfo and DamageInfo in each
 * object's extensionProperties and hooking its events. Life objects heal before each simulation
 * step by the game's last elapsed time. A damage object's collision with an object holding
 * LifeInfo raises damage events on both objects. When an object is removed from the game, its
 * Removed handlers detach and dispose its entries.
 */
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;

namespace DraleTra.LightHouse.GameEngine.GameObjects.LifeExt
{
    public class LifeTracker
    {
        /// <summary>
        /// Internal, so instances are created only inside this assembly.
        /// </summary>
        internal LifeTracker (){}

        public void AddLifeObject(GameObject lifeGobj, LifeInfo life)
        {
            // The key check keeps handlers from being attached twice; a repeat call copies the new
            // values into the stored LifeInfo instead of replacing it.
            if(!lifeGobj.extensionProperties.ContainsKey("LifeInfo"))
            {
                lifeGobj.extensionProperties.Add("LifeInfo", life);
                lifeGobj.Removed += lifeGobj_Removed;
                lifeGobj.BeforePreSimUpdate += lifeGobj_BeforePreSimUpdate;
            }
            else
            {
                ((LifeInfo)(lifeGobj.extensionProperties["LifeInfo"])).Copy(life);
            }
        }

        public void AddDamageObject(GameObject damageGobj, DamageInfo damage)
        {
            if(!damageGobj.extensionProperties.ContainsKey("DamageInfo"))
            {
                damageGobj.extensionProperties.Add("DamageInfo", damage);
                damageGobj.Removed += damageGobj_Removed;
                damageGobj.ObjectGeom.OnCollision += new Geom.CollisionEventHandler(DamageGeom_Collision);
            }
            else
            {
                ((DamageInfo)(damageGobj.extensionProperties["DamageInfo"])).Copy(damage);
            }
        }

        /// <summary>
        /// Null means no LifeInfo, and the collision handler uses that to ignore objects without
        /// health.
        /// </summary>
        public LifeInfo GetLifeObject(GameObject lifeGobj)
        {
            if (!lifeGobj.extensionProperties.ContainsKey("LifeInfo"))
            {
                return null;
            }
            else
            {
                return (LifeInfo)lifeGobj.extensionProperties["LifeInfo"];
            }
        }

        public DamageInfo GetDamageObject(GameObject damageGobj)
        {
            if (!damageGobj.extensionProperties.ContainsKey("DamageInfo"))
            {
                return null;
            }
            else
            {
                return (DamageInfo)damageGobj.extensionProperties["DamageInfo"];
            }
        }

        public void RemoveLifeObject(GameObject lifeGobj)
        {
            // The entry must exist; it is disposed and its handlers unhooked before the key is
            // removed.
            LifeInfo life = (LifeInfo)(lifeGobj.extensionProperties["LifeInfo"]);
            life.Dispose();
            lifeGobj.Removed -= lifeGobj_Removed;
            lifeGobj.BeforePreSimUpdate -= lifeGobj_BeforePreSimUpdate;
            lifeGobj.extensionProperties.Remove("LifeInfo");
        }

        public void RemoveDamageObject(GameObject damageGobj)
        {
            DamageInfo damage = (DamageInfo)(damageGobj.extensionProperties["DamageInfo"]);
            damage.Dispose();
            damageGobj.Removed -= damageGobj_Removed;
            damageGobj.ObjectGeom.OnCollision -= DamageGeom_Collision;
            damageGobj.extensionProperties.Remove("DamageInfo");
        }

        bool DamageGeom_Collision(FarseerGames.FarseerPhysics.Collisions.Geom geom1, FarseerGames.FarseerPhysics.Collisions.Geom geom2, ContactList contacts)
        {
            // The handler is hooked on the damage object's geometry, so geom1 is taken as the
            // causer and geom2 as the object hit; both Tags must hold a GameObject.
            GameObject takenDamage = (GameObject)geom2.Tag;
            LifeInfo receiver = GetLifeObject(takenDamage);

            if (receiver != null)
            {
                //fail proof get method. 
                //It's here incase someone adds LifeInfo to this object after it's added to the game.
                GameObject causedDamage = (GameObject)geom1.Tag;
                DamageInfo causer = GetDamageObject(causedDamage);

                DamageEventArgs args = new DamageEventArgs(causer.Damage, causedDamage, takenDamage);

                // The receiver is notified before the causer, and both get the same event args.
                receiver.OnDamaged(args);
                causer.OnDamageCaused(args);
            }

            return true;
        }

        void lifeGobj_BeforePreSimUpdate(object sender, EventArgs e)
        {
            LifeInfo life = GetLifeObject((GameObject)sender);
            // Reads the manager's last frame time, since the event itself carries only EventArgs.
            life.HealUpdate(GameManager.Current.LastElapsed.TotalSeconds);
        }

        void damageGobj_Removed(object sender, EventArgs e)
        {
            RemoveDamageObject((GameObject)sender);
        }

        void lifeGobj_Removed(object sender, EventArgs e)
        {
            RemoveLifeObject((GameObject)sender);
        }
    }
}
