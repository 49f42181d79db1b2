/*
 * Runs the play screen of a space shooter on top of the shared GameManager. When the control
 * loads, it wires up input, sounds and named explosion effects; SetupNewGame then places the
 * player ship, backgrounds and asteroids, and each StartWave shows a splash before spawning
 * enemies. After every engine update, manager_UpdateEnded regenerates shields, adds time-based
 * score, drives the alarms and boost light, detects death, counts objects tagged "enemy…", turns
 * survivors into rammers when the wave timer expires and starts the next wave once none remain.
 * HandleCollision is attached to the ship and every enemy, and turns bullet, torpedo and ramming
 * contacts into shield loss, score and removals.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using DraleTra.LightHouse.GameEngine.Background;
using DraleTra.LightHouse.GameEngine.Cameras;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using System;
using VectorSpace.Graphics;
using VectorSpace.Asteroids;
using BaseStation = VectorSpace.Asteroids.BaseStation;
using Torpedo = VectorSpace.Asteroids.Torpedo;

namespace VectorSpace
{
    public partial class GameScreen : UserControl
    {
        /// <summary>
        /// Built from the shared KeyHandler once the control has loaded; its Update becomes the
        /// ship's pre-simulation updater, so SetupNewGame needs Loaded to have run first.
        /// </summary>
        private AWSDHandler keyHandler;
        private GameObject spaceShip;
        /// <summary>
        /// Player shield strength, capped at 1; any value at or below zero counts as destroyed on
        /// the next update, which is how both Escape and lethal hits end the game.
        /// </summary>
        double shields = 0;
        int score = 0;
        bool dead;
        /// <summary>
        /// Lets the Boost sound play once per burst; it is reset when the burst engine has nothing
        /// left.
        /// </summary>
        bool burstSOundPlayed = false;
        /// <summary>
        /// True between waves; it turns false only once enemies are counted, so an empty field
        /// before spawning cannot count as a cleared wave.
        /// </summary>
        bool levelEnded = false;
        /// <summary>
        /// Set when the wave timer expired with enemies left, so the rammer conversion happens once
        /// per wave; BeginAttack clears it.
        /// </summary>
        bool timerOut = false;
        /// <summary>
        /// Last enemy count shown, so the counter text is rebuilt only when the count changes.
        /// </summary>
        int lastEnemiesRemain = 0;

        /// <summary>
        /// Current wave number; it drives enemy counts, asteroid colours, the timer length and the
        /// bonus.
        /// </summary>
        int m_wave;

        WaveDisplay waveDisplay;

        /// <summary>
        /// Raised once, from the update handler, when the ship is destroyed.
        /// </summary>
        public event EventHandler PlayerDead;

        public GameScreen()
        {
            InitializeComponent();
            // Setup that needs LayoutRoot and the application's root visual waits for Loaded.
            Loaded += new RoutedEventHandler(GameScreen_Loaded);
        }

        public int Score
        {
            get { return score; }
        }

        public int Wave
        {
            get { return m_wave; }
        }

        void GameScreen_Loaded(object sender, RoutedEventArgs e)
        {
            waveDisplay = new WaveDisplay();
            waveDisplay.AnimCompleted += new EventHandler(waveDisplay_AnimCompleted);
            LayoutRoot.Children.Add(waveDisplay);
            waveDisplay.SetValue(Canvas.TopProperty,280.0);

            GameManager manager = GameManager.Current;

            // With no gravity, all motion comes from engines, projectiles and collisions.
            manager.Simulator.Gravity = new Vector2(0, 0);
            // The sound system is given this control's LayoutRoot children collection to add to.
            manager.Sounds.CollectionToAddTo = LayoutRoot.Children;
            manager.UpdateEnded += new EventHandler<UpdateEventArgs>(manager_UpdateEnded);

            // Keys are read from the application's root visual rather than this control, so input
            // is heard wherever focus sits.
            KeyHandler.Current.TargetElement = Application.Current.RootVisual;
            keyHandler = new AWSDHandler(KeyHandler.Current);

            Application.Current.RootVisual.KeyUp+=new KeyEventHandler(RootVisual_KeyUp);

            // Named effects looked up later by HandleCollision, ExplodeEnemy and the death branch;
            // the names used there must match these keys exactly.
            manager.ParticleGenerators.Add("explosion", Asteroids.ExplosionEffect.CreateExplosionEffect(Colors.Orange));
            manager.ParticleGenerators.Add("explosionLO", Asteroids.ExplosionEffect.CreateExplosionEffect(Colors.Orange, 2));
            manager.ParticleGenerators.Add("explosionLG", Asteroids.ExplosionEffect.CreateExplosionEffect(Color.FromArgb(255,0x00,0xff,0x00),2));
            manager.ParticleGenerators.Add("explosion2", Asteroids.ExplosionEffect.CreateExplosionEffect(Color.FromArgb(255,0x00,0xff,0x00)));
            manager.ParticleGenerators.Add("explosion3", Asteroids.ExplosionEffect.CreateExplosionEffect(Color.FromArgb(255,0xff,0x50,0x50)));
            manager.ParticleGenerators.Add("explosionBlue", Asteroids.ExplosionEffect.CreateExplosionEffect(Color.FromArgb(255,0x00,0x00,0xff),10));
            manager.ParticleGenerators.Add("explosionBigBlue", Asteroids.ExplosionEffect.CreateExplosionEffect(Color.FromArgb(255,0x00,0x0a,0xff),25));
            manager.ParticleGenerators.Add("explosionLightBlue", Asteroids.ExplosionEffect.CreateExplosionEffect(Color.FromArgb(255,0xc0,0xc0,0xff),10));
        }

        /// <summary>
        /// P toggles pause. Escape during running play forces the shields far below zero, so the
        /// next update takes the normal death path, including the PlayerDead event.
        /// </summary>
        void RootVisual_KeyUp(object sender, KeyEventArgs e)
        {
            GameManager manager = GameManager.Current;

            switch (e.Key)
            {
                case Key.P:
                    if (manager.State == GameManagerState.Paused)
                        manager.Resume();
                    else
                        manager.Pause();
                    break;
                case Key.Escape:
                    if (manager.State == GameManagerState.Running)
                        shields = -1000;
                    break;
            }
        }

        /// <summary>
        /// Resets per-game state and builds a fresh ship and world; call it after Loaded, since it
        /// uses keyHandler, and before StartWave, which positions enemies relative to spaceShip.
        /// </summary>
        public void SetupNewGame()
        {
            shields = 1.0;
            score = 0;
            dead = false;
            burstSOundPlayed = false;
            // Starting true blocks the wave-cleared branch until the first wave's enemies have
            // been counted.
            levelEnded = true;
            timerOut = false;
            lastEnemiesRemain = 0;
            this.EnemyCount.Text = "";

            GameManager manager = GameManager.Current;
            GameObject newSpaceShip = GameObjectFactory.CreateShip2(manager.Simulator, new Vector2(805, 400));
            newSpaceShip.Tag = "Goodguy";
            // Keyboard input steers the ship before each simulation step.
            newSpaceShip.PreSimExternalUpdater = keyHandler.Update;
            newSpaceShip.ProjectorMounts[0].Projector.ProjectileFired += new EventHandler<GameObjectEventArgs>(Projector_ProjectileFired);
            spaceShip = newSpaceShip;
            // Hits on the ship reach HandleCollision, which recognises them by comparing the
            // object against spaceShip.
            spaceShip.ObjectGeom.OnCollision += HandleCollision;
            
            //Setup Radar
            RadarInstance.FocusObject= spaceShip;
            RadarInstance.MinUpdateDelay = TimeSpan.FromMilliseconds(200);
            //End Setup radar
            
            manager.AddObject(newSpaceShip);

            manager.Camera = new InvertedLinearVelocityCamera(newSpaceShip, 80f, 25f);

            // Four background layers are added in order, each with its own area size and point
            // factor.
            manager.Backgrounds.AddBackground(StarField.CreateStarField(8, Color.FromArgb(235, 224, 224, 255), 1200, 900), 1200, 900, new Point(1.5, 1.5));
            manager.Backgrounds.AddBackground(StarField.CreateStarField(10, Color.FromArgb(215, 216, 216, 234), 900, 700), 900, 700, new Point(1.1, 1.1));
            manager.Backgrounds.AddBackground(StarField.CreateStarField(50, Color.FromArgb(180, 127, 64, 192), 800, 600), 800, 600, new Point(0.75, 0.75));
            manager.Backgrounds.AddBackground(new GameSprite(typeof(Moon),new Vector2(250,250)) , 2000, 2000, new Point(0.14, 0.14));

            // 9999 seconds keeps the timer far from zero until AddWaveObjects sets the wave's real
            // length.
            WaveTimerInstance.SetTimer(new TimeSpan(0, 0, 0, 9999, 99));
            int heroCount = 1;
            for (int i = 0; i < heroCount; i++)
            {
                // One big asteroid and 75 small ones are placed around the ship's starting
                // position.
                GameObjectFactory.AddBigAsteroid(manager.Simulator, manager, this.spaceShip.ObjectBody.Position,Color.FromArgb(255,0x0a,0x00,0x00),Colors.Red);
            }
            for (int i = 0; i < 75; i++) {
                GameObjectFactory.AddBabyAsteroid(manager.Simulator, manager, spaceShip.ObjectBody.Position, Color.FromArgb(255, 0x0a, 0x00, 0x00), Colors.Red);
            }
            manager.Sounds.PlaySound("LoopSong", 0.7);
        }

        void waveDisplay_AnimCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Spawns the enemies for m_wave and moves each to a free spot near the ship. For wave 10
        /// that is a base station with Shields 2 firing at 90 ms and 4000 ms, nine AddEnemy ships
        /// firing every 400 ms, ten plain AddEnemy2 ships and three shadow ones. Loops with a
        /// negative bound, such as m_wave - 7 below wave 8, run zero times.
        /// </summary>
        public void BeginAttack()
        {
            timerOut = false;
            GameObject enemy;
            // Waves that are multiples of five add a base station; wave 0 would also qualify.
            if ((m_wave % 5) == 0)
            {
                BaseStation baseStation = AddBaseStation(Vector2.Zero);
                // Integer division: wave 5 gives 1 and wave 10 gives 2; each bullet hit removes
                // 0.1, so wave 10 needs 20 hits.
                baseStation.Shields = m_wave / 5;
                // Both intervals shrink as waves rise but are floored at 50 ms and 1000 ms.
                baseStation.ProjectorMounts[0].Projector.MinFiringInterval = TimeSpan.FromMilliseconds(Math.Max(100 - m_wave, 50));
                baseStation.ProjectorMounts[1].Projector.MinFiringInterval = TimeSpan.FromMilliseconds(Math.Max(5000 - m_wave * 100, 1000));
                SetAtFreePosistion(baseStation);
            }
            for (int i = 0; i < m_wave - 1; i++)
            {
                // The firing interval drops by 10 ms per wave and bottoms out at 100 ms from wave
                // 40.
                enemy = AddEnemy(Vector2.Zero, Math.Max(500 - m_wave * 10, 100));
                SetAtFreePosistion(enemy);
            }
            for (int i = 0; i < m_wave; i++)
            {
                enemy = AddEnemy2(Vector2.Zero, false);
                SetAtFreePosistion(enemy);
            }
            for (int i = 0; i < m_wave - 7; i++)
            {
                enemy = AddEnemy2(Vector2.Zero, true);
                SetAtFreePosistion(enemy);
            }
        }

        /// <summary>
        /// Picks a random X within 4000 of the ship and a random Y offset, either 2000 to 5000 one
        /// way or 1000 to 4000 the other. If the spot overlaps something, it retries by recursion
        /// until a free one is found.
        /// </summary>
        public void SetAtFreePosistion(GameObject gobj)
        {
            if (Calculator.RandomNumber(0, 1) > 0.5)
            {
                gobj.ObjectBody.Position = new Vector2(spaceShip.ObjectBody.Position.X + Calculator.RandomNumber(-4000, 4000), spaceShip.ObjectBody.Position.Y + Calculator.RandomNumber(2000, 5000));
            }
            else
            {
                gobj.ObjectBody.Position = new Vector2(spaceShip.ObjectBody.Position.X + Calculator.RandomNumber(-4000, 4000), spaceShip.ObjectBody.Position.Y + Calculator.RandomNumber(-1000, -4000));
            }
            if (GameManager.Current.AreaOccupied(gobj.ObjectGeom))
                SetAtFreePosistion(gobj);
        }

        /// <summary>
        /// Records the new wave, shows its splash and schedules AddWaveObjects through TimedAction,
        /// so spawning follows the splash rather than happening at once.
        /// </summary>
        public void StartWave(int wave, int bonus)
        {
            m_wave = wave;
            waveDisplay.SetWave(m_wave, bonus);
            waveDisplay.StartWaveAnimation();
            Strobe.Begin();
            TimedAction.Create(2, AddWaveObjects);
        }

        /// <summary>
        /// Prepares the field for m_wave, then starts the wave timer and spawns the enemies.
        /// </summary>
        void AddWaveObjects()
        {

            Color hostileColor;
            Color newAster;
            // Colours cycle every three waves: wave 4 uses the case-1 pair, wave 6 the case-0
            // pair.
            switch (m_wave % 3)
            {
                case 0:
                    newAster = Color.FromArgb(255, 255, 0, 0);
                    hostileColor = Color.FromArgb(255, 0x0a, 0x00, 0x00);
                    break;
                case 1:
                    newAster = Color.FromArgb(255, 255, 125, 0);
                    hostileColor = Color.FromArgb(255, 10, 5, 0);
                    break;
                default:
                    newAster = Color.FromArgb(255, 255, 0, 125);
                    hostileColor = Color.FromArgb(255, 0x0a, 0x00, 0x05);
                    break;
            }
            //Move Old Asteroids
            foreach (var asteroid in GameManager.Current.Objects)
            {
                // Small asteroids more than 5000 units from the ship are swapped for new ones near
                // it, so the ship stays among asteroids as it travels.
                if ((string)asteroid.Tag == "asterbaby" && Calculator.DistanceBetweenPointAndPoint(asteroid.ObjectBody.Position, spaceShip.ObjectBody.Position) > 5000)
                {
                    GameManager.Current.RemoveObject(asteroid);
                    GameObjectFactory.AddBabyAsteroid(GameManager.Current.Simulator, GameManager.Current, spaceShip.ObjectBody.Position, hostileColor, newAster);
                }
            }
            // Every asteroid, old or new, takes on the wave's colours.
            foreach (var obj in GameManager.Current.Objects)
            {
                if (obj is Asteroid)
                {
                    ((Asteroid)obj).SetColors(hostileColor, newAster);
                }
            }
            // Wave length grows by 4 seconds per wave, so wave 3 gets 28 seconds; whatever is left
            // when the wave is cleared becomes the bonus.
            WaveTimerInstance.SetTimer(TimeSpan.FromSeconds(16+(m_wave*4)));
            BeginAttack();
        }

        /// <summary>
        /// Runs after every engine update and applies all per-frame rules. Order matters: ship
        /// effects first, then death, then enemy counting, which feeds the timeout and wave-end
        /// checks.
        /// </summary>
        void manager_UpdateEnded(object sender, EventArgs e)
        {
            // Engine sounds play only while the ship is still in the world; on death it is
            // removed.
            if (GameManager.Current.Objects.Contains(spaceShip))
            {
                if (spaceShip.EngineMounts[0].Engine.AccelPressure > 0)
                    GameManager.Current.Sounds.PlaySound("EngineNoise1", 0.1, -1);
                if (spaceShip.EngineMounts[1].Engine.AccelPressure > 0)
                    GameManager.Current.Sounds.PlaySound("EngineNoise2", 0.1, 1);
            }

            // Positive shields mean the player is alive; score and shield regeneration happen only
            // here.
            if (shields > 0)
            {
                // Uses only the Milliseconds part of the frame time: a 20 ms frame adds 0.0004, so
                // refilling from empty takes about 50 seconds of play.
                shields += GameManager.Current.LastElapsed.Milliseconds / 50000.0;
                if (shields > 1)
                    shields = 1;
                ShieldMeterInstance.SetShields(shields);
                // Integer division: a 20 ms frame adds 2 points, and frames under 10 ms add none.
                score += GameManager.Current.LastElapsed.Milliseconds / 10;

                // Zero-padded to ten digits, so 1234 shows as 0000001234.
                ScoreBoard.Text = score.ToString().PadLeft(10, '0');

                // Alarm plays at 0.35 or below and is stopped above it. Alarm2 plays at 0.2 or
                // below and is stopped when shields are above 0.2 but at most 0.35.
                if (shields <= .35)
                {
                    GameManager.Current.Sounds.PlaySound("Alarm", 0.25, -0.5);
                    if (shields <= .2)
                        GameManager.Current.Sounds.PlaySound("Alarm2", 0.3, 0.5);
                    else
                        GameManager.Current.Sounds.StopSound("Alarm2");
                }
                else
                {
                    GameManager.Current.Sounds.StopSound("Alarm");
                }
                // The third engine mount is cast to BurstEngine, and the cast throws if it is
                // something else. The light shows ready, bursting (playing Boost once) or spent.
                BurstEngine be = (BurstEngine)spaceShip.EngineMounts[2].Engine;
                if (be.CanBurst)
                {
                    BoostStatusLight.CurrentColor = Color.FromArgb(255, 0x14, 0xC8, 0x14);
                }
                else if (be.BurstRemaining > 0)
                {
                    BoostStatusLight.CurrentColor = Color.FromArgb(255, 50, 50, 20);
                    if (!burstSOundPlayed)
                    {   GameManager.Current.Sounds.PlaySound("Boost", 1.0);
                        burstSOundPlayed = true;
                    }
                }
                else
                {
                    BoostStatusLight.CurrentColor = Color.FromArgb(255, 200, 20, 20);
                    burstSOundPlayed = false;
                }
            }
            else if (!dead)
            {
                //player is dead - do something
                GameManager.Current.ParticleGenerators["explosionBlue"].CreateInstance(spaceShip.ObjectBody.Position, spaceShip.ObjectBody.LinearVelocity / 4);
                GameManager.Current.ParticleGenerators["explosionLightBlue"].CreateInstance(spaceShip.ObjectBody.Position, spaceShip.ObjectBody.LinearVelocity / 2);
                // The dead flag limits this block to a single run, because shields stay at or
                // below zero after death.
                GameManager.Current.RemoveObject(spaceShip);
                dead = true;
                ShieldMeterInstance.SetShields(0);
                // All looping and alarm sounds are stopped before the death sounds play.
                GameManager.Current.Sounds.StopSound("EngineNoise1");
                GameManager.Current.Sounds.StopSound("EngineNoise2");
                GameManager.Current.Sounds.StopSound("Alarm");
                GameManager.Current.Sounds.StopSound("Alarm2");
                GameManager.Current.Sounds.StopSound("LoopSong");
                GameManager.Current.Sounds.PlaySound("ExplosionLong", 1.0);
                GameManager.Current.Sounds.PlaySound("Death", 0.5);
                // Subscribers hear of the death once; Score and Wave still hold the final values.
                if (PlayerDead != null)
                    PlayerDead(this, EventArgs.Empty);
            }

            // Any tag starting with "enemy" counts, so plain enemies, enemy3 rammers and base
            // stations all keep a wave open. ToList takes a snapshot, since the timeout branch
            // removes and adds objects while walking it.
            var enemies = GameManager.Current.Objects.Where(enemy => enemy.Tag != null && enemy.Tag.ToString().StartsWith("enemy")).ToList();
            int enemyCount = enemies.Count;
            string countText;
            // SetupNewGame clears the text and sets the last count to 0, so no message appears
            // until some enemies exist.
            if (enemyCount != lastEnemiesRemain)
            {
                lastEnemiesRemain = enemyCount;
                if (enemyCount > 1)
                    countText = string.Format("{0} enemies remain", enemyCount);
                else if (enemyCount == 1)
                    countText = "1 enemy remains";
                else
                    countText = "Enemies Defeated";
                this.EnemyCount.Text = countText;
            }

            // The first sight of enemies after a wave starts opens the level; until then the
            // wave-cleared branch below cannot fire.
            if (enemyCount > 0 && levelEnded)
            {
                levelEnded = false;
            }
            else if (WaveTimerInstance.TimeRemaining <= TimeSpan.Zero && !timerOut && enemyCount > 0)
            {
                //wave timer is all done and there are still engenmies around - no free rides - make the rest of them kamikaze
                timerOut = true;

                // Base stations are left alone. Every other enemy is exploded and replaced by a
                // rammer at the same spot, facing the same way at twice the speed. Rammers also
                // carry an "enemy" tag, so the wave continues until they are destroyed.
                foreach (GameObject enemy in enemies)
                {
                    if (!((string)enemy.Tag == "enemyBaseStation"))
                    {
                        ExplodeEnemy(enemy, "explosion");

                        GameObject newEnemy = AddEnemy3(enemy.ObjectBody.Position);
                        newEnemy.ObjectBody.Rotation = enemy.ObjectBody.Rotation;
                        newEnemy.ObjectBody.LinearVelocity = enemy.ObjectBody.LinearVelocity * 2;
                    }
                }
            }
            else if (enemyCount <= 0 && !levelEnded && !dead)
            {
                //level can end
                levelEnded = true;
                // Remaining timer milliseconds times the wave: 3.5 seconds left on wave 4 gives
                // 3500 × 4 = 14000. levelEnded is set first, so this runs once per wave.
                int bonus = (int)WaveTimerInstance.TimeRemaining.TotalMilliseconds * m_wave;
                score += bonus;
                //show the level done splash
                StartWave(m_wave + 1, bonus);
            }
            RadarInstance.Update(2000);
        }

        /// <summary>
        /// Each enemy builder sets the tag used for counting and collision rules, attaches updaters
        /// and HandleCollision, and hooks firing sounds. AddEnemy and AddBaseStation pass AddObject
        /// a random 0 to 6 seconds, AddEnemy2 0 to 2.5, and AddEnemy3 none.
        /// </summary>
        GameObject AddEnemy(Vector2 posistion,double minFireInterval)
        {

            GameObject enemy = GameObjectFactory.CreateEnemy(posistion);
            enemy.Tag = "enemy";
            enemy.PreSimExternalUpdater = new EnemyBrain().Update;
            enemy.PostSimExternalUpdater = new EnemyAnimator().Update;
            enemy.ObjectGeom.OnCollision += HandleCollision;
            enemy.ProjectorMounts[0].Projector.ProjectileFired += new EventHandler<GameObjectEventArgs>(Enemy_ProjectileFired);
            enemy.ProjectorMounts[0].Projector.MinFiringInterval = TimeSpan.FromMilliseconds(minFireInterval);
            GameManager.Current.AddObject(enemy, TimeSpan.FromSeconds(Calculator.RandomNumber(0, 6)));
            return enemy;
        }
        GameObject AddEnemy2(Vector2 posistion, bool shadow)
        {
            GameObject enemy = GameObjectFactory.CreateEnemy2(posistion, shadow);
            enemy.Tag = "enemy";
            enemy.PreSimExternalUpdater = new EnemyBrain().Update;
            enemy.PostSimExternalUpdater = new EnemyAnimator().Update;
            enemy.ObjectGeom.OnCollision += HandleCollision;
            enemy.ProjectorMounts[0].Projector.ProjectileFired += new EventHandler<GameObjectEventArgs>(Enemy2_ProjectileFired);
            GameManager.Current.AddObject(enemy, TimeSpan.FromSeconds(Calculator.RandomNumber(0, 2.5f)));
            return enemy;
        }

        /// <summary>
        /// Rammers are added with no TimeSpan, at the position of the enemy they replace.
        /// </summary>
        GameObject AddEnemy3(Vector2 posistion)
        {
            GameObject enemy = GameObjectFactory.CreateEnemy3(posistion);
            // HandleCollision checks for this tag to apply ramming damage.
            enemy.Tag = "enemy3";
            enemy.PreSimExternalUpdater = new Enemy3Brain().Update;
            enemy.ObjectGeom.OnCollision += HandleCollision;
            GameManager.Current.AddObject(enemy);
            return enemy;
        }
        BaseStation AddBaseStation(Vector2 posistion)
        {
            BaseStation enemy = BaseStation.CreateBaseStation(posistion);
            // This exact tag exempts base stations from the timeout conversion.
            enemy.Tag = "enemyBaseStation";
            enemy.PreSimExternalUpdater = new BaseStationBrain().Update;
            enemy.ObjectGeom.OnCollision += HandleCollision;
            enemy.ProjectorMounts[0].Projector.ProjectileFired += new EventHandler<GameObjectEventArgs>(Enemy2_ProjectileFired);
            enemy.ProjectorMounts[1].Projector.ProjectileFired += new EventHandler<GameObjectEventArgs>(Enemy_ProjectileFired);
            GameManager.Current.AddObject(enemy, TimeSpan.FromSeconds(Calculator.RandomNumber(0, 6)));
            return enemy;
        }

        /// <summary>
        /// Builds a 100 by 100 red ellipse placed at the canvas origin.
        /// </summary>
        public FrameworkElement CreateBackgroundTile()
        {
            Ellipse background = new Ellipse();
            background.Width = 100;
            background.Height = 100;
            background.Fill = new SolidColorBrush(Colors.Red);
            background.SetValue(Canvas.LeftProperty, 0.0);
            background.SetValue(Canvas.TopProperty, 0.0);
            return background;
        }

        void Projector_ProjectileFired(object sender, GameObjectEventArgs e)
        {
            GameManager.Current.Sounds.PlaySound("Bullet1", 0.45);
        }
        /// <summary>
        /// The sound is positioned relative to the ship; spaceShip is still read after death, once
        /// it has left the world.
        /// </summary>
        void Enemy_ProjectileFired(object sender, GameObjectEventArgs e)
        {           
            GameManager.Current.Sounds.PlaySound("LowPing", spaceShip.ObjectBody.Position, e.GameObj.ObjectBody.Position, 400, 0.01, 0.80);
        }
        void Enemy2_ProjectileFired(object sender, GameObjectEventArgs e)
        {
            GameManager.Current.Sounds.PlaySound("Bullet2", spaceShip.ObjectBody.Position, e.GameObj.ObjectBody.Position, 600, 0.01, 0.60);
        }

        /// <summary>
        /// Collision callback for the ship and every enemy; geomThis belongs to the object it was
        /// attached to. Returning false cancels the physical contact, which is done only for
        /// ramming; every other case returns true.
        /// </summary>
        public bool HandleCollision(Geom geomThis, Geom geomOther, ContactList contacts)
        {
            bool retval = true;

            // Damage scales with the bullet's ExplosiveForce, and the bullet is always removed at
            // the end of this branch.
            if(geomOther.Tag is Bullet)
            {
                GameObject thisObj = (GameObject)geomThis.Tag;
                Bullet bullet = (Bullet)geomOther.Tag;

                if (thisObj == spaceShip)
                {
                    //oh nose, player was hit...
                    if (bullet.ExplosiveForce > 1000000)
                    {
                        //a big bullet!
                        GameManager.Current.ParticleGenerators["explosion2"].CreateInstance(contacts[0].Position, bullet.ObjectBody.LinearVelocity / 5);
                        GameManager.Current.Sounds.PlaySound("Explosion1", 0.25+bullet.ExplosiveForce/10000000, 0);
                    }
                    else
                    {
                        GameManager.Current.ParticleGenerators["explosionLG"].CreateInstance(contacts[0].Position, bullet.ObjectBody.LinearVelocity / 5);
                        GameManager.Current.Sounds.PlaySound("LightHit", 0.25 + bullet.ExplosiveForce / 2000000, 0);
                    }
                    // A force of 2,000,000 removes 0.1 of the shields; the 1,000,000 threshold
                    // only chooses the effect and sound.
                    shields -= bullet.ExplosiveForce / 20000000;
                }
                else
                {
                    GameManager.Current.ParticleGenerators["explosion3"].CreateInstance(contacts[0].Position, bullet.ObjectBody.LinearVelocity / 5);
                    if (thisObj is BaseStation)
                    {
                        BaseStation bs = (BaseStation)thisObj;
                        // Each hit removes 0.1 and awards 100000 points whether or not the station
                        // dies; with Shields 1 it takes 10 hits.
                        bs.Shields -= .1;
                        if (bs.Shields <= 0)
                        {
                            GameManager.Current.ParticleGenerators["explosionBigBlue"].CreateInstance(thisObj.ObjectBody.Position, thisObj.ObjectBody.LinearVelocity / 4);
                            ExplodeEnemy(thisObj,"explosionLightBlue");
                        }
                        score += 100000;
                    }
                    else
                    {
                        GameManager.Current.ParticleGenerators["explosionBlue"].CreateInstance(thisObj.ObjectBody.Position, thisObj.ObjectBody.LinearVelocity / 4);
                        ExplodeEnemy(thisObj,"explosionLightBlue");
                        // Any other object hit by a bullet is destroyed outright for 1000 points.
                        score += 1000;
                    }
                }

                //remove the bullet
                GameManager.Current.RemoveObject(bullet);
            }
            else if (geomOther.Tag is Torpedo)
            {
                // Each reported torpedo contact costs the ship a flat 0.05. The torpedo is not
                // removed here, and torpedo hits on other objects do nothing.
                GameObject thisObj = (GameObject)geomThis.Tag;
                if (thisObj == spaceShip)
                {
                    GameManager.Current.ParticleGenerators["explosion2"].CreateInstance(contacts[0].Position, geomOther.Body.LinearVelocity / 4);
                    GameManager.Current.Sounds.PlaySound("Explosion1", 0.5, 0);
                    shields -= 0.05;
                }
            }
            else if (geomThis.Tag is GameObject)
            {
                GameObject enemy = (GameObject)geomThis.Tag;
                // When a rammer touches the ship, a third of the shields is lost and the contact
                // is cancelled. The ship is pushed along the rammer's direction of travel with a
                // force of 10,000,000 at the contact point, then the rammer explodes.
                if ((string)enemy.Tag == "enemy3" && geomOther.Tag == spaceShip)
                {
                    GameManager.Current.ParticleGenerators["explosion2"].CreateInstance(contacts[0].Position, geomOther.Body.LinearVelocity / 2);
                    shields -= .3333;
                    retval = false;
                    spaceShip.ObjectBody.ApplyForceAtWorldPoint(Calculator.RadiansToVector(Calculator.VectorToRadians(enemy.ObjectBody.LinearVelocity)) * 10000000, contacts[0].Position);
                    ExplodeEnemy(enemy,"explosion");
                }
            }
            return retval;
        }

        /// <summary>
        /// Plays the named effect at the enemy, removes it, then plays an explosion sound
        /// positioned relative to the ship; the name must be a key registered in GameScreen_Loaded.
        /// </summary>
        public void ExplodeEnemy(GameObject enemy,string explosion)
        {
            GameManager.Current.ParticleGenerators[explosion].CreateInstance(enemy.ObjectBody.Position, enemy.ObjectBody.LinearVelocity / 2);
            GameManager.Current.RemoveObject(enemy);
            GameManager.Current.Sounds.PlaySound("Explosion1", spaceShip.ObjectBody.Position, enemy.ObjectBody.Position, 1000, 0.01, 1);
        }
    }
}
