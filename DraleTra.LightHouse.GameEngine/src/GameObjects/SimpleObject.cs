/*
 * Ties one physics body to one sprite and a lifespan, and gives the game loop a hook before and
 * after each physics step. Before the step, the object raises its event, runs the plain and
 * external updaters, refreshes binders and advances the lifespan, asking the game manager to
 * remove the object once it has run out. After the step, the matching hooks run and the body's
 * position and angle are copied onto the sprite. Removal takes the object, its body and its sprite
 * out of the game manager and ends in Dispose unless KeepAliveAfterRemove is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.GameObjects.Mounts;
using DraleTra.LightHouse.GameEngine.GameObjects.Binding;
using System.Collections.Generic;
using System.Linq;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    public class SimpleObject : BaseObject, IDisposable
    {
        public event EventHandler Disposing;


        
        private GameSprite sprite;
        public GameSprite Sprite
        {
            get { return sprite; }
            // A null value is ignored. When a sprite is replaced, the old one leaves the playfield
            // and hands its position and angle to the new one, so the swap does not jump.
            set
            {
                if (value != null)
                {
                    if (sprite != null)
                    {
                        GameManager.Current.Playfield.Children.Remove(sprite);
                        Point p = sprite.GetPosistion();
                        value.UpdateSprite((float)p.X, (float)p.Y,sprite.Angle);
                    }
                    sprite = value;
                }
            }
        }

        
        public object Tag = null;
        public Body ObjectBody { get; private set; }
        public LifeSpan LifeSpan { get; private set; }
        public Boolean Removing { get; private set; }
        public Boolean KeepAliveAfterRemove = false;

        

        public SimpleObject(GameSprite sprite, Body body) : this(sprite, body, new LifeSpan()) { }
        public SimpleObject(GameSprite sprite, Body body, TimeSpan lifeTime) : this(sprite, body, new LifeSpan(lifeTime)) { }
        public SimpleObject(GameSprite sprite, Body body, LifeSpan lifeSpan)
            : base()
        {
            Removing = false;
            this.sprite = sprite;
            ObjectBody = body;
            LifeSpan = lifeSpan;
            Binders = new List<Binder>();

            

        }
        public override void PreSimUpdate(TimeSpan elapsed)
        {
            #region Events
            if (BeforePreSimUpdate != null)
            {
                BeforePreSimUpdate(this, EventArgs.Empty);
            }
            #endregion




            if (PreSimUpdater != null)
            {
                PreSimUpdater(elapsed);
            }

            if (PreSimExternalUpdater != null)
            {
                PreSimExternalUpdater(this, elapsed);
            }

            BinderUpdates();


            //update the lifetime
            if (!LifeSpan.Update(elapsed))
            {
                #region Events
                // A false result from LifeSpan.Update means the lifespan is over. The object is
                // removed first, and LifeSpanElapsed is raised after that.
                GameManager.Current.RemoveObject(this);
                if (LifeSpanElapsed != null)
                {
                    LifeSpanElapsed(this, EventArgs.Empty);
                }
                #endregion
            }
        }


        /// <summary>
        /// This runs after the physics step, so the sprite shows where the body ended up. Body
        /// rotation is in radians, and dividing by 0.017453292 (π/180) gives degrees, so π/2
        /// becomes 90.
        /// </summary>
        public virtual void PostSimUpdate(TimeSpan elapsed)
        {
            #region Events
            if (BeforePostSimUpdate != null)
            {
                BeforePostSimUpdate(this, EventArgs.Empty);
            }
            #endregion

            if (PostSimUpdater != null)
            {
                PostSimUpdater(elapsed);
            }


            if (PostSimExternalUpdater != null)
            {
                PostSimExternalUpdater(this, elapsed);
            }


            #region update the sprites posistion
            //set the objects posistion
            sprite.UpdateSprite(ObjectBody.Position.X, ObjectBody.Position.Y,ObjectBody.Rotation/0.017453292f);
            #endregion
        }

        public delegate void Updater(TimeSpan elapsed);
        public Updater PreSimUpdater;
        public Updater PostSimUpdater;

        /// <summary>
        /// Unlike Updater, this form receives the object itself, so one delegate instance can drive
        /// many objects.
        /// </summary>
        public delegate void ExternalUpdater(SimpleObject sobj, TimeSpan elapsed);
        public ExternalUpdater PreSimExternalUpdater;
        public ExternalUpdater PostSimExternalUpdater;

        #region Events

        public event EventHandler Added;
        public event EventHandler Removed;
        public event EventHandler BeforeRemoved;
        public event EventHandler LifeSpanElapsed;
        
        public event EventHandler BeforePreSimUpdate;

        public event EventHandler BeforePostSimUpdate;

        #endregion

        #region Binding
        internal List<Binder> Binders;

        #endregion


        /// <summary>
        /// The body joins the simulator only if it is not already there. Added fires once the
        /// object is in the list and its body is in the simulator.
        /// </summary>
        internal virtual void AddToGameManager(GameManager manager)
        {
            manager.Objects.Add(this);

            if (manager.Simulator.BodyList.Contains(ObjectBody) == false)
            {
                manager.Simulator.Add(ObjectBody);
            }

            #region Events
            if (Added != null)
            {
                Added(this,EventArgs.Empty);
            }
            #endregion
        }

        /// <summary>
        /// Nothing here sets Removing back to false, so BeforeRemoved fires at most once even when
        /// GameObject and this class both call the method during one removal.
        /// </summary>
        protected void BeforeRemove()
        {
            if (Removing == false)
            {
                #region Events
                if (BeforeRemoved != null)
                {
                    BeforeRemoved(this, EventArgs.Empty);
                }
                #endregion

                Removing = true;
            }
        }

        private void BinderUpdates()
        {
            Binders.ForEach(b => b.CheckForUpdate());
        }

        /// <summary>
        /// Binders get a last check before the object leaves the playfield, the object list and the
        /// simulator. Removed then fires, and the object is disposed unless KeepAliveAfterRemove is
        /// true.
        /// </summary>
        internal virtual void RemoveFromGameManager(GameManager manager)
        {
            BeforeRemove();
            BinderUpdates();
            
            manager.Playfield.Children.Remove(sprite);
            manager.Objects.Remove(this);
            manager.Simulator.Remove(ObjectBody);


            #region Events
            if (Removed != null)
            {
                Removed(this,EventArgs.Empty);
            }
            #endregion
            
            if (KeepAliveAfterRemove == false)
            {
                Dispose();
            }

        }

        /// <summary>
        /// The clone gets a body copied from this one, placed at the origin with the same gravity
        /// setting, plus a cloned sprite and lifespan. The tag, updaters, binders and event
        /// handlers are not carried over.
        /// </summary>
        public virtual SimpleObject Clone()
        {
            Body b = BodyFactory.Instance.CreateBody(ObjectBody);
            b.Position = new Vector2(0, 0);
            b.IgnoreGravity = ObjectBody.IgnoreGravity;

            SimpleObject sobj = new SimpleObject(sprite.Clone(), b);
            sobj.LifeSpan = this.LifeSpan.Clone();

            return sobj;
        }


        /// <summary>
        /// Binders are disposed first. Then the updaters are dropped, the body and sprite are
        /// disposed, and the tag and event handlers are cleared. Disposing is raised last and then
        /// cleared, so its handlers run once.
        /// </summary>
        public virtual void Dispose()
        {
            #region Binder Disposing
            Binders.ForEach(b => b.Dispose());
            Binders.Clear();
            #endregion

            #region Updater Disposing
            PreSimUpdater = null;
            PostSimUpdater = null;
            PreSimExternalUpdater = null;
            PostSimExternalUpdater = null;
            #endregion

            #region Body Disposing
            if (ObjectBody != null)
            {
                ObjectBody.Dispose();
            }
            #endregion

            #region Sprite Disposing
            Sprite.Dispose();
            Sprite = null;
            #endregion

            Tag = null;

            #region Event Disposing
            Added = null;
            Removed = null;
            BeforeRemoved = null;
            LifeSpanElapsed = null;
            BeforePreSimUpdate = null;
            BeforePostSimUpdate = null;


            if (Disposing != null)
            {
                Disposing(this, EventArgs.Empty);
                Disposing = null;
            }

            #endregion

        }
    }
}
