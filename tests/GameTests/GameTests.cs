/*
 * Plays the whole game through one shared host and score stub, with each test picking up the game
 * where the previous one left it. Test A starts the host with a sound download held open, and
 * later tests reuse the host through Boot or Playing. Game objects are read and changed only
 * inside Ui lambdas, and input goes through Do as commands. Because the game moves on its own
 * timers, outcomes are polled with Until. Place moves objects so that hits, radar blips and spawn
 * distances can be set up. H seeds the stub with scores that J then expects, and K kills the stub,
 * so it runs last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using DraleTra.LightHouse.GameEngine.Sounds;
using FarseerGames.FarseerPhysics.Mathematics;
using VectorSpace;
using VectorSpace.Asteroids;
using Bullet1 = VectorSpace.Graphics.Bullet1;
using Bullet3 = VectorSpace.Graphics.Bullet3;
using Enemy1 = VectorSpace.Graphics.Enemy1;
using Enemy2 = VectorSpace.Graphics.Enemy2;
using Moon = VectorSpace.Graphics.Moon;
using SpaceShip = VectorSpace.Graphics.SpaceShip;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Alphabetical order is what keeps the shared-state tests in sequence.
    /// </summary>
    [TestCaseOrderer("GameTests.ByName", "GameTests")]
    public class GameTests : Play, IClassFixture<Game>
    {
        public GameTests(Game g) : base(g)
        {
        }

        /// <summary>
        /// Used to replace a sound file with a named pipe, so reading it blocks until something
        /// writes to the pipe.
        /// </summary>
        [DllImport("libc")]
        static extern int mkfifo(string path, int mode);

        static string Loading => N<TextBlock>(Title, "LoadingText").Text;
        static Button Start => N<Button>(Title, "StartButton");
        static string WaveText => N<TextBlock>(Top(Screen, "WaveDisplay"), "WaveText").Text;
        /// <summary>
        /// Finds a child by its runtime type name and throws if none exists.
        /// </summary>
        static FrameworkElement Top(FrameworkElement c, string type) => N<Canvas>(c, "LayoutRoot").Children.OfType<FrameworkElement>().First(e => e.GetType().Name == type);
        static WaveTimer Timer => N<WaveTimer>(Screen, "WaveTimerInstance");
        static double Cover => N<Line>(N<ShieldMeter>(Screen, "ShieldMeterInstance"), "ShieldsCover").Y2;
        static Color Light => N<GradientStop>(N<StatusLight>(Screen, "BoostStatusLight"), "LightColor").Color;
        /// <summary>
        /// The opacity of a named engine-flame line inside the ship's graphic, above 0 while that
        /// engine burns.
        /// </summary>
        static double Flame(string line) => N<Line>(Ship.Sprite.GfxElement, line).Opacity;
        static HighScoreEntry Entry => Top<HighScoreEntry>();
        static HighScoreTable Table => Top<HighScoreTable>();
        /// <summary>
        /// Zeroing both velocities keeps physics from carrying the object away from the spot it is
        /// set to.
        /// </summary>
        static void Place(GameObject o, Vector2 at, float rotation)
        {
            o.ObjectBody.Position = at;
            o.ObjectBody.Rotation = rotation;
            o.ObjectBody.LinearVelocity = Vector2.Zero;
            o.ObjectBody.AngularVelocity = 0;
        }
        /// <summary>
        /// Reads the private field t of the sound's LoopedSound, a DispatcherTimer that is enabled
        /// while the sound repeats.
        /// </summary>
        static bool Looping(string sound) => ((DispatcherTimer)typeof(LoopedSound).GetField("t", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Gm.Sounds.Sounds[sound])).IsEnabled;
        /// <summary>
        /// A press and release in two separate commands, each handled by the host.
        /// </summary>
        void Key(string key) { Do("keydown " + key); Do("keyup " + key); }

        [Fact]
        public void A_LoadingCountsUpThenTitleOffersStart()
        {
            // Keeps the real bytes so the pipe can be fed and the file put back afterwards.
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources/Sounds/Alarm.mp3");
            byte[] bytes = File.ReadAllBytes(file);
            File.Delete(file);
            Assert.Equal(0, mkfifo(file, 0x1B6));
            var seen = new List<string>();
            try
            {
                // The third download hangs as on a slow site until the pipe is written.
                G.Host = PluginHost.Start(() => new App());
                // Records each text it sees, so the percentages can be checked after loading ends.
                Until(() => { seen.Add(Loading); return Loading != "Loading: 000%"; }, 5, "loading to count up");
                // Pressing Start mid-load must be refused while the title stays up.
                Assert.Contains("Button StartButton is disabled: nothing happens", Do("click StartButton"));
                Assert.Equal(Visibility.Visible, Ui(() => Title.Visibility));
                // Writing the saved bytes into the pipe releases the blocked download.
                using (var w = new FileStream(file, FileMode.Open, FileAccess.Write))
                    w.Write(bytes);
                Until(() => { seen.Add(Loading); return Loading == "FEKLAR IS NEAR"; }, 5, "loading to end");
            }
            finally
            {
                // Runs even if an assertion fails, so later runs find a normal file.
                File.Delete(file);
                File.WriteAllBytes(file, bytes);
            }
            // The three characters after "Loading: ", so "Loading: 042%" gives 42.
            int[] percents = seen.Where(t => t.StartsWith("Loading: ")).Select(t => int.Parse(t.Substring(9, 3))).ToArray();
            Assert.Equal(0, percents[0]);
            Assert.Contains(percents, p => p > 0 && p < 100);
            // Compares the list with its sorted copy, so the percentage never goes down.
            Assert.Equal(percents.OrderBy(p => p), percents);
            Until(() => Start.IsEnabled && Start.Opacity == 1 && N<Button>(Title, "HighScoresButton").IsEnabled, 2, "buttons");
        }

        [Fact]
        public void B_ResizeScalesAndCentresTheLayout()
        {
            Boot();
            // The page's scale on both axes, plus its horizontal shift.
            Func<double[]> layout = () => Ui(() => new[] { N<ScaleTransform>(Page, "layoutScale").ScaleX, N<ScaleTransform>(Page, "layoutScale").ScaleY, N<TranslateTransform>(Page, "layoutTranslate").X });
            Do("resize 1600 900");
            // These values satisfy an 800 by 600 layout fitted and centred: min(1600/800, 900/600)
            // = 1.5, and (1600 − 800 × 1.5) / 2 = 200.
            Assert.Equal(new[] { 1.5, 1.5, 200 }, layout());
            Do("resize 800 1200");
            // min(800/800, 1200/600) = 1, which leaves no horizontal slack.
            Assert.Equal(new[] { 1.0, 1.0, 0 }, layout());
            // Restores the default size for the later tests.
            Do("resize 800 600");
        }

        [Fact]
        public void C_StartShowsInstructionsThenWaveOne()
        {
            Boot();
            // Clicks and reads in one UI call, so the state is captured before the instructions
            // time out.
            var shown = Ui(() =>
            {
                Do("click StartButton");
                return new object[] { Top<InstructionOverlay>().Visibility, Title.Visibility, Gm.State, Screen.Visibility };
            });
            Assert.Equal(new object[] { Visibility.Visible, Visibility.Collapsed, DraleTra.LightHouse.GameEngine.GameManagerState.Paused, Visibility.Visible }, shown);
            Until(() => Top<InstructionOverlay>().Visibility == Visibility.Collapsed && Gm.State == DraleTra.LightHouse.GameEngine.GameManagerState.Running, 2, "instructions");
            Assert.Equal("Wave 1", Ui(() => WaveText));
            Assert.True(Ui(() => Ship.Sprite.GfxElement is SpaceShip && Ship.Sprite.InPlayfield));
            // The asteroid count for wave 1.
            Assert.Equal(76, Ui(() => Tagged("aster").Count));
            Assert.Equal(new[] { "Moon", "StarField" }, Ui(() => All(Screen).Where(e => e is StarField || e is Moon).Select(e => e.GetType().Name).Distinct().OrderBy(n => n).ToArray()));
            Until(() => Tagged("enemy").Count == 1 && N<TextBlock>(Screen, "EnemyCount").Text == "1 enemy remains", 6, "the first enemy");
            // Score and timer are read together, then re-read 0.2 s later to show both are moving.
            string t1 = Ui(() => N<TextBlock>(Timer, "TimerText").Text), s1 = Ui(() => N<TextBlock>(Screen, "ScoreBoard").Text);
            Wait(0.2);
            Assert.InRange(double.Parse(t1), 14, 20);
            Assert.True(double.Parse(Ui(() => N<TextBlock>(Timer, "TimerText").Text)) < double.Parse(t1));
            Assert.Equal(10, s1.Length);
            Assert.True(int.Parse(Ui(() => N<TextBlock>(Screen, "ScoreBoard").Text)) > int.Parse(s1));
            // The timer text flashes white in the last 200 ms of each second.
            Assert.Equal(Colors.White, Ui(() =>
            {
                TimeSpan left = Timer.TimeRemaining;
                // 12.3 s less 200 ms leaves 12.1 s, which falls inside the flashing part of that
                // second. The real remaining time is put back afterwards.
                Timer.SetTimer(TimeSpan.FromSeconds(12.3));
                Timer.Update(TimeSpan.FromMilliseconds(200));
                Timer.SetTimer(left);
                return ((SolidColorBrush)N<TextBlock>(Timer, "TimerText").Foreground).Color;
            }));
        }

        [Fact]
        public void D_KeysFlyTheShip()
        {
            Playing();
            // Zero rotation gives each turn key a known starting point.
            Ui(() => { Place(Ship, Ship.ObjectBody.Position, 0); return 0; });
            // Key, engine mount and flame line. D and Right both drive mount 0 with the LeftEngine
            // flame, and A and Left both drive mount 1 with the RightEngine flame.
            foreach (var (key, mount, line) in new[] { ("D", 0, "LeftEngine"), ("Right", 0, "LeftEngine"), ("A", 1, "RightEngine"), ("Left", 1, "RightEngine") })
            {
                float turn = Ui(() => Ship.ObjectBody.Rotation);
                Do("keydown " + key);
                // A turn counts only when the pressure is full, the flame shows and the rotation
                // has changed.
                Until(() => Ship.EngineMounts[mount].Engine.AccelPressure == 1 && Flame(line) > 0 && Ship.ObjectBody.Rotation != turn, 1, key);
                Do("keyup " + key);
                Until(() => Ship.EngineMounts[mount].Engine.AccelPressure == 0, 1, key + " up");
            }
            // The boost light's colour before any burst.
            Assert.Equal(Color.FromArgb(255, 0x14, 0xC8, 0x14), Ui(() => Light));
            float speed = Ui(() => Ship.ObjectBody.LinearVelocity.Length());
            Do("keydown S");
            // S fires the burst engine on mount 2, which changes the light and shows the middle
            // flame.
            Until(() => ((BurstEngine)Ship.EngineMounts[2].Engine).BurstRemaining > 0 && Light == Color.FromArgb(255, 50, 50, 20) && Flame("MidEngine") > 0, 1, "burst");
            Until(() => Light == Color.FromArgb(255, 200, 20, 20), 2, "recovery light");
            // A burst must add more than 100 to the speed measured before it.
            Assert.True(Ui(() => Ship.ObjectBody.LinearVelocity.Length()) > speed + 100);
            Do("keyup S");
            Do("keydown Down");
            // Down also presses mount 2.
            Until(() => Ship.EngineMounts[2].Engine.AccelPressure == 1, 1, "Down");
            Do("keyup Down");
            Do("keydown Space");
            Until(() => Ship.ProjectorMounts[0].Projector.Firing && Gm.Objects.OfType<Bullet>().Any(b => b.Sprite.GfxType == typeof(Bullet1)), 1, "bullets");
            Do("keyup Space");
            Until(() => !Ship.ProjectorMounts[0].Projector.Firing, 1, "Space up");
            Key("P");
            // Score, state and position are captured while paused, and must be unchanged 0.3 s
            // later.
            var paused = Ui(() => (Gm.State, Screen.Score, Ship.ObjectBody.Position));
            Wait(0.3);
            Assert.Equal((DraleTra.LightHouse.GameEngine.GameManagerState.Paused, paused.Score, paused.Position), Ui(() => (Gm.State, Screen.Score, Ship.ObjectBody.Position)));
            Key("P");
            // Only a rising score shows that play resumed.
            Until(() => Gm.State == DraleTra.LightHouse.GameEngine.GameManagerState.Running && Screen.Score > paused.Score, 1, "resume");
        }

        [Fact]
        public void E_RadarShowsNearObjectsAndMarksFarEnemies()
        {
            Playing();
            Until(() => Tagged("enemy").Count > 0, 6, "an enemy");
            var radar = Ui(() => N<Radar>(Screen, "RadarInstance"));
            Func<Vector2, Color, bool> blip = (at, color) =>
            {
                // Maps a world offset from the ship to radar pixels, with the radar's width
                // spanning 4000 units. For a 200-wide radar, k is 0.05 and an offset of (600, 0)
                // lands at x = 130. The dot's Left and Top, each plus 1, must fall within 3
                // pixels.
                double k = radar.Width / 4000, x = radar.Width / 2 + at.X * k, y = radar.Height / 2 + at.Y * k;
                return N<Canvas>(radar, "LayoutRoot").Children.OfType<Ellipse>().Any(e => ((SolidColorBrush)e.Fill).Color == color
                    && Math.Abs((double)e.GetValue(Canvas.LeftProperty) + 1 - x) < 3 && Math.Abs((double)e.GetValue(Canvas.TopProperty) + 1 - y) < 3);
            };
            Func<GameObject, Vector2> off = o => o.ObjectBody.Position - Ship.ObjectBody.Position;
            // The ship itself shows in this colour at the radar centre.
            Color rock = Color.FromArgb(120, 120, 0, 0);
            Ui(() =>
            {
                Place(Ship, Ship.ObjectBody.Position, 0);
                Place(Tagged("aster")[0], Ship.ObjectBody.Position + new Vector2(600, 0), 0);
                Place(Tagged("enemy")[0], Ship.ObjectBody.Position + new Vector2(0, -800), 0);
                return 0;
            });
            Until(() => blip(Vector2.Zero, rock) && blip(off(Tagged("aster")[0]), rock) && blip(off(Tagged("enemy")[0]), Colors.Blue), 2, "near blips");
            // This puts the enemy at a distance of 5000, beyond the radar.
            Ui(() => { Place(Tagged("enemy")[0], Ship.ObjectBody.Position + new Vector2(3000, 4000), 0); return 0; });
            Until(() =>
            {
                Vector2 d = off(Tagged("enemy")[0]);
                // The far enemy appears only as a magenta mark 2000 along its direction, here
                // (1200, 1600), and never as a blue blip at its true offset.
                return blip(d * (2000 / d.Length()), Colors.Magenta) && !blip(d, Colors.Blue);
            }, 2, "the far enemy's mark");
        }

        [Fact]
        public void F_WavesComeFightScoreAndEnd()
        {
            Playing();
            // The enemies that already exist are kept so they can be told apart from wave 5's
            // spawns.
            var old = Ui(() => { Place(Ship, Ship.ObjectBody.Position, 0); Screen.StartWave(5, 0); return Tagged("enemy"); });
            Assert.Equal("Wave 5", Ui(() => WaveText));
            var first = new Dictionary<GameObject, float>();
            Until(() =>
            {
                // Records the ship distance at which each new enemy first appears, until all 10 of
                // wave 5 have arrived.
                foreach (GameObject e in Tagged("enemy").Except(old).Where(e => !first.ContainsKey(e)))
                    first[e] = (e.ObjectBody.Position - Ship.ObjectBody.Position).Length();
                return first.Count == 10;
            }, 10, "wave 5");
            Assert.All(first.Values, d => Assert.True(d > 900, "an enemy appeared " + d + " from the ship"));
            Assert.InRange(Ui(() => Timer.TimeRemaining.TotalSeconds), 26, 36);
            var station = (BaseStation)first.Keys.Single(e => e is BaseStation);
            GameObject foe = first.Keys.First(e => e.Sprite.GfxType == typeof(Enemy2));
            // Moving 500000 units away isolates the duel from asteroids and the other enemies.
            Vector2 far = Ui(() => Ship.ObjectBody.Position) + new Vector2(500000, 0);
            Ui(() => { Place(Ship, far, 0); Place(foe, far + new Vector2(300, 0), MathHelper.Pi / 2); return 0; });
            Until(() => foe.ProjectorMounts[0].Projector.Firing && Gm.Objects.OfType<Bullet>().Any(b => b.Sprite.GfxType == typeof(Bullet3)), 4, "the enemy to turn and fire");

            // Puts the target ahead of the ship's heading at the given distance, fires until hit
            // is true and waits 0.4 s. It returns the score gained, which includes the score that
            // accrues over time.
            Func<GameObject, float, Func<bool>, int> shoot = (target, distance, hit) =>
            {
                int before = Ui(() =>
                {
                    Place(target, Ship.ObjectBody.Position + Calculator.RadiansToVector(Ship.ObjectBody.Rotation) * distance, 0);
                    return Screen.Score;
                });
                Do("keydown Space");
                Until(hit, 3, "a hit");
                Do("keyup Space");
                Wait(0.4);
                return Ui(() => Screen.Score) - before;
            };
            // Destroying this enemy is worth between 1000 and 1999.
            Assert.InRange(shoot(foe, 200, () => !Gm.Objects.Contains(foe)), 1000, 1999);
            // Each station hit takes 0.1 of its shields, so shields of 0.7 mean 3 hits. Each hit
            // adds 100000, and the remainder under 1000 comes from time.
            int gained = shoot(station, 350, () => station.Shields < 1), hits = (int)Math.Round((1 - Ui(() => station.Shields)) * 10);
            Assert.InRange(hits, 1, 9);
            Assert.InRange(gained - hits * 100000, 0, 999);

            var left = Ui(() =>
            {
                // Removing every enemy ends the wave early, and the time left is recorded for the
                // bonus.
                Tagged("enemy").ForEach(Gm.RemoveObject);
                return (Timer.TimeRemaining.TotalMilliseconds, Screen.Score);
            });
            Until(() => WaveText == "Wave 6", 1, "wave 6");
            var bonus = Ui(() => (N<TextBlock>(Top(Screen, "WaveDisplay"), "BonusText").Text, Screen.Score));
            int b = int.Parse(bonus.Text.Substring("Bonus: ".Length));
            // 5 points per millisecond left, with up to 500 ms allowed to pass. For example, 20000
            // ms left allows 97500 to 100000.
            Assert.InRange(b, 5 * (left.TotalMilliseconds - 500), 5 * left.TotalMilliseconds);
            Assert.InRange(bonus.Score - left.Score - b, 0, 999);

            Until(() => Tagged("enemy").Count > 1, 6, "wave 6");
            // A timer set to 1 ms runs out at once. Every ship then present must vanish, and at
            // least as many objects tagged enemy3 must appear.
            var ships = Ui(() => { Timer.SetTimer(TimeSpan.FromMilliseconds(1)); return Tagged("enemy"); });
            Until(() => ships.All(e => !Gm.Objects.Contains(e)) && Tagged("enemy3").Count >= ships.Count, 1, "kamikaze");
            // Clears the kamikazes so they don't reach the next test.
            Ui(() => { Tagged("enemy").ForEach(Gm.RemoveObject); return 0; });
        }

        [Fact]
        public void G_QualifyingScoreIsEnteredAndListed()
        {
            GameOver over = null;
            // The first pass types the name. The second checks that the name is kept and submits
            // it by clicking.
            foreach (bool enter in new[] { true, false })
            {
                Playing();
                Wait(0.3);
                Key("Escape");
                Until(() => Entry.Visibility == Visibility.Visible, 5, "the name entry");
                over = Ui(() => Top<GameOver>());
                var box = Ui(() => N<TextBox>(Entry, "NameEntry"));
                // The box is empty the first time and pre-filled with ACE the second. Either way
                // it is focused, editable, and the submit button is enabled.
                Assert.Equal((enter ? "" : "ACE", true, false, "Submit Score", true), Ui(() => (box.Text, FocusManager.GetFocusedElement() == box, box.IsReadOnly, N<TextBlock>(Entry, "SubmitText").Text, N<Button>(Entry, "SubmitScore").IsEnabled)));
                if (enter)
                    Do("type NameEntry ACE");
                int score = Ui(() => Screen.Score);
                // Submits and reads in one UI call, to see the sending state before the stub
                // replies.
                Assert.Equal((false, "Sending Score", true), Ui(() =>
                {
                    if (enter)
                        Key("Enter");
                    else
                        Do("click SubmitScore");
                    return (N<Button>(Entry, "SubmitScore").IsEnabled, N<TextBlock>(Entry, "SubmitText").Text, box.IsReadOnly);
                }));
                Until(() => Title.Visibility == Visibility.Visible && Entry.Visibility == Visibility.Collapsed && N<ListBox>(Table, "AlltimeGrid").Visibility == Visibility.Visible, 5, "the table");
                // In the dump, the ACE entry must be followed by this game's score within the
                // AlltimeGrid listing.
                Assert.Matches("ListBox AlltimeGrid [^\n]*(\n .*)*?\n *TextBlock \"ACE\" .*\n *TextBlock \"" + score + "\"", Do("show"));
            }
            Do("click CloseHighScores");
            // A removed game-over screen's fade still reaches the page when it ends: let it end before the next game.
            Until(() => N<Storyboard>(over, "BackgroundOpacity").GetCurrentState() != ClockState.Active, 5, "the fade");
        }

        [Fact]
        public void H_LowScoreReturnsToTitleWithoutEntry()
        {
            using (var http = new HttpClient())
                for (int i = 0; i < 10; i++)
                {
                    // Seeds ten scores of one billion or more, named PRO0 to PRO9, so this game's
                    // score can't qualify. Test J expects PRO9.
                    var post = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + G.Port + "/ScoreService.asmx")
                    {
                        Content = new StringContent("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><AddScore xmlns=\"http://tempuri.org/\"><gameName>VectorSpace</gameName><score>"
                            + (1000000000 + i) + "</score><wave>9</wave><name>PRO" + i + "</name></AddScore></soap:Body></soap:Envelope>", System.Text.Encoding.UTF8, "text/xml")
                    };
                    // The SOAP action header the stub needs in order to route the request to
                    // AddScore.
                    post.Headers.Add("SOAPAction", "\"http://tempuri.org/AddScore\"");
                    http.Send(post).EnsureSuccessStatusCode();
                }
            Playing();
            Key("Escape");
            Until(() => Ship == null && Top<GameOver>() != null, 1, "Escape to end the ship");
            Until(() =>
            {
                // Asserted on every poll, so the name entry must never appear at any moment.
                Assert.Equal(Visibility.Collapsed, Entry.Visibility);
                return Title.Visibility == Visibility.Visible && Top<GameOver>() == null && Screen.Visibility == Visibility.Collapsed;
            }, 8, "the title");
        }

        [Fact]
        public void I_ShieldsFallRegenerateAlarmAndEndTheGame()
        {
            Playing();
            // Wave 2 brings an Enemy1 gunship.
            Ui(() => { Screen.StartWave(2, 0); return 0; });
            Until(() => Tagged("enemy").Any(e => e.Sprite.GfxType == typeof(Enemy1)), 9, "a gunship");
            GameObject foe = Ui(() => Tagged("enemy").First(e => e.Sprite.GfxType == typeof(Enemy1)));
            // Sets the foe x units from the ship along the world x axis, rotated by −π/2.
            Action<float> put = x => Place(foe, Ship.ObjectBody.Position + new Vector2(x, 0), -MathHelper.Pi / 2);
            Ui(() => { Place(Ship, Ship.ObjectBody.Position + new Vector2(500000, 0), 0); put(300); return 0; });
            Until(() => Cover > 0, 4, "a hit");
            // Moving the foe away stops the hits, so regeneration can be measured.
            Ui(() => { put(500000); return 0; });
            Wait(0.3);
            double hit = Ui(() => Cover);
            Wait(1);
            Assert.True(Ui(() => Cover) < hit, "shields regenerate");
            var meter = Ui(() => N<ShieldMeter>(Screen, "ShieldMeterInstance"));
            bool alarm = false, alarm2 = false;
            // Keeps the foe firing from 300 units until Cover reaches 500. On each poll, the red
            // alert storyboard and the Alarm loop must run exactly when Cover is at least 325, and
            // Alarm2 exactly when it is at least 400.
            Until(() =>
            {
                double c = Cover;
                if (c >= 500)
                    return true;
                Place(Ship, Ship.ObjectBody.Position, 0);
                put(300);
                Assert.Equal(c >= 325, N<Storyboard>(meter, "RedAlert").GetCurrentState() != ClockState.Stopped);
                Assert.Equal(c >= 325, Looping("Alarm"));
                Assert.Equal(c >= 400, Looping("Alarm2"));
                alarm |= c >= 325;
                alarm2 |= c >= 400;
                return false;
            }, 30, "the ship to explode");
            // Both alarm thresholds must have been seen before the explosion.
            Assert.True(alarm && alarm2);
            Until(() => Ship == null && Top<GameOver>() != null, 1, "the explosion");
            // After the explosion, the meter is at 500, both alarms have stopped, and the
            // game-over score is the screen score padded to ten digits.
            Assert.Equal((500.0, false, false, Ui(() => Screen.Score).ToString().PadLeft(10, '0')), Ui(() => (Cover, Looping("Alarm"), Looping("Alarm2"), N<TextBlock>(Top<GameOver>(), "Score").Text)));
            Until(() => Title.Visibility == Visibility.Visible && Top<GameOver>() == null, 8, "the title");
        }

        [Fact]
        public void J_HighScoresShowsBothTablesAndCloseHides()
        {
            Boot();
            Assert.Equal(Visibility.Collapsed, Ui(() => Table.Visibility));
            Do("click HighScoresButton");
            Until(() => Table.Visibility == Visibility.Visible && N<ListBox>(Table, "TodaysGrid").Visibility == Visibility.Visible && N<ListBox>(Table, "AlltimeGrid").Visibility == Visibility.Visible, 5, "the tables");
            string shown = Do("show");
            // Both tables are full, from the scores seeded in test H.
            Assert.Contains("ListBox TodaysGrid 10 rows", shown);
            Assert.Contains("ListBox AlltimeGrid 10 rows", shown);
            Assert.Contains("TextBlock \"PRO9\"", shown);
            Do("click CloseHighScores");
            // Closing hides the table and disables its close button.
            Assert.Equal((Visibility.Collapsed, false), Ui(() => (Table.Visibility, N<Button>(Table, "CloseHighScores").IsEnabled)));
        }

        [Fact]
        public void K_WithTheServiceDownTablesShowEmptyAndDeathReturnsToTitle()
        {
            Boot();
            // Takes the stub down for good, so later calls to the service fail.
            G.Service.Kill(true);
            G.Service.WaitForExit();
            Do("click HighScoresButton");
            Until(() => N<ListBox>(Table, "TodaysGrid").Visibility == Visibility.Visible && N<ListBox>(Table, "AlltimeGrid").Visibility == Visibility.Visible, 5, "the empty tables");
            // A failed fetch still shows the table, with no rows.
            Assert.Contains("ListBox TodaysGrid 0 rows", Do("show"));
            Do("click CloseHighScores");
            Playing();
            Key("Escape");
            // The game ends and returns to the title without offering a name entry.
            Until(() => Title.Visibility == Visibility.Visible && Top<GameOver>() == null && Entry.Visibility == Visibility.Collapsed, 8, "the title");
        }
    }
}
