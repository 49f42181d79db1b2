/*
 * Keeps a list of ready GameObjects made by a creator delegate, filled with initialObjects of them
 * at construction. GetObject hands out the oldest pooled object, or a new one when the list is
 * empty. It also hooks that object's Disposing event, so disposing the object appends it back to
 * the list for reuse.
 */
using System;
using System.Collections.Generic;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    public class GameObjectPool
    {
        private List<GameObject> pooledGobjs;
        private CreatorMethod creator;

        public GameObjectPool(CreatorMethod creator, int initialObjects)
        {
            pooledGobjs = new List<GameObject>();
            this.creator = creator;
            AddToPool(initialObjects);
        }

        private void AddToPool(int count)
        {
            for (int i = 0; i < count; i++)
            {
                pooledGobjs.Add(creator());
            }
        }

        public GameObject GetObject()
        {
            GameObject temp;
            // Objects are taken from the front and returned to the back, so the longest-idle
            // object is reused first.
            if (pooledGobjs.Count > 0)
            {
                temp = pooledGobjs[0];
                pooledGobjs.RemoveAt(0);
            }
            else
            {
                temp = creator();
            }
            temp.Disposing += new EventHandler(releasedGobj_Disposing);
            return temp;
        }

        void releasedGobj_Disposing(object sender, EventArgs e)
        {
            pooledGobjs.Add((GameObject)sender);
        }

        public delegate GameObject CreatorMethod();
    }
}
