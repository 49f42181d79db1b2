/*
 * Runs the game as one shared instance (Current), holding its objects, physics simulator, camera,
 * backgrounds, sounds, timed actions, binders and conditions. Start attaches the playfield to
 * ViewCanvas, runs one zero-length frame and starts a storyboard loop that calls Timer_Update.
 * Each frame scales the elapsed time, then runs the per-object updates, timed actions, physics
 * step, conditions, binders, camera and backgrounds in a fixed order, raising events between
 * stages. Objects are never added or removed directly: AddObject and RemoveObject queue them, and
 * UpdateObjectsList applies the queues at set points in the frame. Stop empties all of this and
 * raises GameStopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DraleTra.LightHouse.GameEngine.Maps;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Collisions;
using DraleTra.LightHouse.GameEngine.Effects;
using DraleTra.LightHouse.GameEngine.GameObjects.Binding;
using DraleTra.LightHouse.GameEngine.Background;
using DraleTra.LightHouse.GameEngine.Sounds;
using DraleTra.LightHouse.GameEngine.Conditions;
using System.Windows.Controls;
using DraleTra.LightHouse.GameEngine.Cameras;

namespace DraleTra.LightHouse.GameEngine
{
    public class GameManager
    {
        /// <summary>
        /// The constructor is private, so the static constructor below creates the only instance.
        /// </summary>
        private GameManager()
        {
            sobjsToAdd = new List<SimpleObject>();
            TimedActions = new List<TimedAction>();
            sobjsToRemove = new List<SimpleObject>();
            sobjs = new List<SimpleObject>();
            GameBinders = new List<Binder>();
            particleGenerators = new Dictionary<string, ParticleGenerator>();
            leftOverTime = 0;
            GravityInstance = null;
            Camera = new BaseCamera();
            backgroundManger = new BackgroundManager();
            Playfield = new PlayfieldCanvas();
            soundManager = new SoundManager();
            
            LastElapsed = TimeSpan.Zero;
            CurrentElapsed = TimeSpan.Zero;
            ViewableArea = new Rect();
            // ViewBuffer is in world units and is added on each side of the visible area.
            ViewBuffer = 200;
            SpeedFactor = 1.0;
            State = GameManagerState.Stopped;
            IgnoreConditions = false;

            this.Simulator = new FarseerGames.FarseerPhysics.PhysicsSimulator();
            Simulator.Scaling.Enabled = true;
            Simulator.Scaling.UpdateInterval = 0.001f;    // make these as small as possible for best results
            Simulator.Scaling.MaximumUpdateInterval = 0.001f;

            this.Conditions = new List<Condition>();
        }

        public Gravity GravityInstance { get; set; }
        public static GameManager Current { get; private set; }

        static GameManager()
        {
            Current = new GameManager();
        }

        public FarseerGames.FarseerPhysics.PhysicsSimulator Simulator { get; private set; }

        private StoryboardGameLoop timer;

        /// <summary>
        /// ViewCanvas must be set before Start, which adds Playfield to it. Stop removes Playfield
        /// from it again.
        /// </summary>
        public System.Windows.Controls.Canvas ViewCanvas;
        public double ViewBuffer;
        /// <summary>
        /// Multiplies each frame's elapsed time. Example: 0.5 turns a 16 ms frame into 8 ms.
        /// </summary>
        public double SpeedFactor;
        public GameManagerState State { get; private set; }
        public Rect ViewableArea { get; private set; }
        public PlayfieldCanvas Playfield { get; private set; }
        public List<Condition> Conditions { get; private set; }
        public BaseCamera Camera;
        public bool IgnoreConditions;

        #region UpdateEnded Event
        public event EventHandler<UpdateEventArgs> UpdateEnded;
        #endregion

        #region BeforeObjectListUpdate Event
        public event EventHandler BeforeObjectListUpdate;
        #endregion

        #region UpdateStarted Event
        public event EventHandler<UpdateEventArgs> UpdateStarted;
        #endregion

        #region BeforeSimulation Event
        public event EventHandler<UpdateEventArgs> BeforeSimulation;
        #endregion

        #region AfterSimulation Event
        public event EventHandler<UpdateEventArgs> AfterSimulation;
        #endregion

        #region GameStarted Event
        public event EventHandler GameStarted;
        #endregion

        #region GameStopped Event
        public event EventHandler GameStopped;
        #endregion

        #region GamePaused Event
        public event EventHandler GamePaused;
        #endregion

        #region GameResumed Event
        public event EventHandler GameResumed;
        #endregion

        private List<SimpleObject> sobjsToAdd;
        internal List<TimedAction> TimedActions;
        private List<SimpleObject> sobjsToRemove;
        private List<SimpleObject> sobjs;
        internal List<Binder> GameBinders;
        private Dictionary<string, ParticleGenerator> particleGenerators;
        /// <summary>
        /// Elapsed seconds that the last physics step did not use. They are added to the next
        /// frame's time.
        /// </summary>
        private double leftOverTime;

        private BackgroundManager backgroundManger;
        private SoundManager soundManager;

        public BackgroundManager Backgrounds
        {
            get{ return backgroundManger; }
        }
        public SoundManager Sounds
        {
            get { return soundManager; }
        }

        public List<SimpleObject> Objects { get { return sobjs; } }
        public TimeSpan CurrentElapsed { get; private set; }
        public TimeSpan LastElapsed { get; private set; }
        public Dictionary<string, ParticleGenerator> ParticleGenerators { get { return particleGenerators; } }

        /// <summary>
        /// ViewCanvas must be set first. The Contains check keeps Playfield from being added twice.
        /// </summary>
        public void Start()
        {
            if (!ViewCanvas.Children.Contains(Playfield))
                ViewCanvas.Children.Add(Playfield);
            leftOverTime = 0;
            // Pending adds are applied before the first frame, so objects queued before Start get
            // that frame's updates.
            UpdateObjectsList();
            // Runs one frame with zero elapsed time, so the camera, viewable area and backgrounds
            // are placed before the first timer tick.
            Timer_Update(TimeSpan.Zero);
            // The loop is driven by a 0.01 ms storyboard on the playfield, so it ticks once a frame.
            timer = new StoryboardGameLoop(Playfield, 0.01);
            timer.Update += new StoryboardGameLoop.UpdateHandler(Timer_Update);
            timer.Start();
            State = GameManagerState.Running;
            if (GameStarted != null) GameStarted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Pause does nothing unless the game is Running, and Resume does nothing unless it is
        /// Paused. GamePaused and GameResumed are raised only when the state changes.
        /// </summary>
        public void Pause()
        {
            if (State == GameManagerState.Running)
            {
                timer.Stop();
                State = GameManagerState.Paused;
                if (GamePaused != null) GamePaused(this, EventArgs.Empty);
            }
        }

        public void Resume()
        {
            if (State == GameManagerState.Paused)
            {
                timer.Start();
                State = GameManagerState.Running;
                if (GameResumed != null) GameResumed(this, EventArgs.Empty);
            }
        }

        public void Stop()
        {
            // Stopping from either Running or Paused tears everything down. A second call while
            // Stopped does nothing.
            if(State != GameManagerState.Stopped)
            {
                timer.Stop();
                timer.Dispose();
                foreach (TimedAction timedAction in TimedActions)
                {
                    // Each timed action still pending gets its not-executed callback before it is
                    // disposed.
                    if(timedAction.OnStoppedNotExecuted != null)
                        timedAction.OnStoppedNotExecuted();

                    timedAction.Dispose();
                }
                TimedActions.Clear();
                // Pending adds and all live objects are queued for removal, and the
                // UpdateObjectsList call below applies them at once.
                foreach (SimpleObject sobj in sobjsToAdd)
                    sobjsToRemove.Add(sobj);
                sobjsToAdd.Clear();
                foreach (SimpleObject sobj in sobjs)
                    sobjsToRemove.Add(sobj);
                UpdateObjectsList();
                GameBinders.ForEach(gb => gb.Dispose());
                GameBinders.Clear();
                backgroundManger.Clear();
                ViewCanvas.Children.Remove(Playfield);
                Conditions.ForEach(c => c.Dispose());
                Conditions.Clear();
                Camera.Dispose();
                // Camera is left null after Stop.
                Camera = null;
                State = GameManagerState.Stopped;
                if (GameStopped != null) GameStopped(this, EventArgs.Empty);
            }
        }

        public void AddObject(SimpleObject sobj)
        {
            sobjsToAdd.Add(sobj);
        }
        /// <summary>
        /// A zero or negative delay queues the object at once. Otherwise a TimedAction calls
        /// AddObject after ts seconds. Its second delegate disposes the object unless
        /// KeepAliveAfterRemove is set.
        /// </summary>
        public void AddObject(SimpleObject sobj, TimeSpan ts)
        {
            if(ts > TimeSpan.Zero)
                TimedAction.Create(ts.TotalSeconds,() => { AddObject(sobj); },() => { 
                    if(!sobj.KeepAliveAfterRemove)
                        sobj.Dispose(); 
                }
                    );
            else
                sobjsToAdd.Add(sobj);
        }
        public void RemoveObject(SimpleObject sobj)
        {
            sobjsToRemove.Add(sobj);
        }

        /// <summary>
        /// Removals are applied before additions. Timer_Update calls this three times per frame
        /// (after timed actions, after the physics step and at the end), so objects queued by event
        /// handlers join or leave within the same frame.
        /// </summary>
        public void UpdateObjectsList()
        {
            if (BeforeObjectListUpdate != null)
                BeforeObjectListUpdate(this, EventArgs.Empty);

            // Indexed, so removals queued by Removed handlers (a mount's object) are taken in this pass.
            for (int i = 0; i < sobjsToRemove.Count; i++)
                sobjsToRemove[i].RemoveFromGameManager(this);
            sobjsToRemove.Clear();

            // Each queued object adds itself through AddToGameManager. The pending list is then
            // emptied.
            sobjsToAdd.ForEach(sobj => sobj.AddToGameManager(this));
            sobjsToAdd.Clear();
        }

        /// <summary>
        /// Uses the canvas size in world units plus ViewBuffer on each side. Example: an 800-wide
        /// canvas at scale 2 with buffer 200 gives 400 + 400 = 800 wide. Camera rotation does not
        /// affect the rectangle.
        /// </summary>
        private void CalculateViewableArea()
        {
            var cameraPoint = Camera.CameraWorldCenter;
            var width = (ViewCanvas.Width) / Camera.Scale + ViewBuffer * 2;
            var height = (ViewCanvas.Height) / Camera.Scale + ViewBuffer * 2;
            
            /*Get the rectangle points for checking*/
            ViewableArea = new Rect(
                cameraPoint.X - (width / 2),
                cameraPoint.Y - (height / 2),
                width,
                height
                );
        }

        /// <summary>
        /// The order of stages matters. Timed actions and object-list changes happen before the
        /// physics step, conditions and binders see the simulated state, and the camera moves
        /// before the viewable area and backgrounds are computed from it.
        /// </summary>
        private void Timer_Update(TimeSpan elapsed)
        {
            elapsed = TimeSpan.FromMilliseconds(elapsed.TotalMilliseconds * SpeedFactor);
            CurrentElapsed = elapsed;
            // Time carried over from a clamped step is included here. The value passed to the
            // events is fixed when uea is created, before the timed actions run.
            double elapsedSecs = elapsed.TotalSeconds + leftOverTime;

            UpdateEventArgs uea = new UpdateEventArgs(elapsedSecs);
            if (UpdateStarted != null)
                UpdateStarted(this, uea);

            sobjs.ForEach(sobj => sobj.PreSimUpdate(elapsed));

            if (GravityInstance != null)
                GravityInstance.Update();

            // The loop runs backwards so RemoveAt does not skip the next action. Each action
            // receives elapsedSecs by reference.
            for (int i = TimedActions.Count - 1; i >= 0; i--)
            {
                if(TimedActions[i].Update(ref elapsedSecs))
                    TimedActions.RemoveAt(i);
            }

            UpdateObjectsList();

            if (BeforeSimulation != null)
                BeforeSimulation(this, uea);

            // A physics step is capped at 0.1 s, and the rest is carried into the next frame.
            // Example: 0.25 s steps 0.1 and carries 0.15. If the next frame adds 0.016, that gives
            // 0.166, which again steps 0.1 and carries 0.066.
            if (elapsedSecs < .1)
            {
                Simulator.Update((float)elapsedSecs);
                leftOverTime = 0;
            }
            else
            {
                Simulator.Update(.1f);
                leftOverTime = elapsedSecs - .1f;
            }

            UpdateObjectsList();

            if (AfterSimulation != null)
                AfterSimulation(this, uea);

            // ToList takes a snapshot, so a condition can change the Conditions list while the
            // checks run.
            if(!IgnoreConditions)
                Conditions.ToList().ForEach(c => c.CheckCondition());

            GameBinders.ForEach(gb => gb.CheckForUpdate());

            // The camera must update before CalculateViewableArea and the backgrounds, which both
            // read its position and scale.
            Camera.Update(elapsed);
            CalculateViewableArea();

            backgroundManger.Update();

            sobjs.ForEach(sobj => sobj.PostSimUpdate(elapsed));

            UpdateObjectsList();

            LastElapsed = elapsed;

            if (UpdateEnded != null)
                UpdateEnded(this, uea);
        }

        /// <summary>
        /// Only live objects are searched, not pending adds. Tags are compared with == on object,
        /// which compares references. An equal but separate string or boxed value does not match.
        /// </summary>
        public SimpleObject FindByTag(object tag)
        {
            return sobjs.Where(sobj => sobj.Tag == tag).FirstOrDefault();
        }

        /// <summary>
        /// Compares bounding boxes only. Live objects already queued for removal are skipped, and
        /// pending adds are counted. Only GameObject instances are checked, and the geom's own
        /// object is ignored. Example: two boxes whose corners overlap but whose shapes do not
        /// still count as occupied.
        /// </summary>
        public bool AreaOccupied(Geom geom)
        {
            foreach (var obj in sobjs)
            {
                if (sobjsToRemove.Contains(obj))
                    continue;

                if (obj is DraleTra.LightHouse.GameEngine.GameObjects.GameObject)
                {
                    GameObject gobj = (GameObject)obj;

                    if (AABB.Intersect(geom.AABB, gobj.ObjectGeom.AABB) &&
                        geom != gobj.ObjectGeom)
                        return true;
                }
            }

            foreach (var obj in sobjsToAdd)
            {
                if (obj is DraleTra.LightHouse.GameEngine.GameObjects.GameObject)
                {
                    GameObject gobj = (GameObject)obj;

                    if (AABB.Intersect(geom.AABB, gobj.ObjectGeom.AABB) &&
                         geom != gobj.ObjectGeom)
                        return true;
                }
            }

            return false;
        }
    }
}
