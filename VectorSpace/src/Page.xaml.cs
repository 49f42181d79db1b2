/*
 * Runs the game's page: it scales the fixed 800 by 600 layout to the host, loads music and sounds,
 * and moves the player between title, instructions, play, game over and high scores. Page_Loaded
 * queues downloads and registers sounds, and the ping sound's download callback builds the UI and
 * shows the title buttons. A start click sets up a game and starts the manager; the GameStarted
 * handler then pauses play behind the instruction overlay until that overlay finishes. On death, a
 * game-over screen appears while the score service checks whether the score qualifies. Two flags
 * let the service reply and the animation finish in either order before the title returns.
 */
using DraleTra.LightHouse.GameEngine;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DraleTra.LightHouse.GameEngine.GameObjects;
using VectorSpace.Graphics;
using VectorSpace.Asteroids;
using System.Xml.Serialization;
using System.IO;
using DraleTra.LightHouse.GameEngine.Sounds;
using DraleTra.LightHouse.GameEngine.Util;

namespace VectorSpace
{
    public partial class Page : UserControl
    {
        private GameScreen screen;
        private GameOver gameover;
        private InstructionOverlay overlay;
        private TitleBackround titleback;
        private HighScoreEntry hsEntry;
        private HighScoreTable hsTable;
        private ScoreServiceReference.ScoreServiceSoapClient client;
        /// <summary>
        /// Set once the high-score check has answered; together with gameoverAnimCompleted, it
        /// decides which of the two late events returns to the title.
        /// </summary>
        private bool gotHighScoreResult;
        /// <summary>
        /// True only when the service answered without error and said the score qualifies.
        /// </summary>
        private bool hasHighScore;
        private bool gameoverAnimCompleted;

        public Page()
        {
            InitializeComponent();
            Application.Current.Host.Content.Resized += new EventHandler(Content_Resized);

            // The client is created once and its completion handlers are hooked here, so every
            // later async call reports back to this page.
            client = new ScoreServiceReference.ScoreServiceSoapClient("ScoreServiceSoap");
            client.IsHighScoreCompleted += new EventHandler<ScoreServiceReference.IsHighScoreCompletedEventArgs>(client_IsHighScoreCompleted);
            client.AddScoreCompleted += new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(client_AddScoreCompleted);


            this.Loaded += new RoutedEventHandler(Page_Loaded);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {           
            GameManager gm = GameManager.Current;

            // Each callback receives the downloaded stream and registers it as a sound under its
            // own key.
            DownloadManager.Current.AddToDownload("Resources/Songs/IntroSong.mp3", AddIntroSong);
            DownloadManager.Current.AddToDownload("Resources/Songs/LoopSong.mp3", AddLoopSong);
            DownloadManager.Current.AddToDownload("Resources/Sounds/Alarm.mp3", AddAlarm1);
            DownloadManager.Current.AddToDownload("Resources/Sounds/Alarm2.mp3", AddAlarm2);


            gm.Sounds.AddBufferedSound("Death", "Resources/Sounds/DeathSoundFuller.mp3", 1);
            gm.Sounds.AddBufferedSound("EngineNoise1", "Resources/Sounds/EngineNoise.mp3", 2);
            gm.Sounds.AddBufferedSound("EngineNoise2", "Resources/Sounds/EngineNoise.mp3", 2);
            gm.Sounds.AddBufferedSound("Explosion2", "Resources/Sounds/Explosion1.mp3", 3);
            gm.Sounds.AddBufferedSound("Explosion1", "Resources/Sounds/Explosion2.mp3", 3);
            gm.Sounds.AddBufferedSound("LightHit", "Resources/Sounds/LightHit.mp3", 6);
            gm.Sounds.AddBufferedSound("ExplosionLong", "Resources/Sounds/ExplosionLong1.mp3", 2);
            gm.Sounds.AddBufferedSound("Boost", "Resources/Sounds/Boost.mp3", 1);
            gm.Sounds.AddBufferedSound("Bullet1", "Resources/Sounds/Bullet1.mp3", 4);
            gm.Sounds.AddBufferedSound("Bullet2", "Resources/Sounds/Bullet2.mp3", 12);

            // The UI is built, and the title buttons shown, only in this download's callback,
            // AddLowPing, so nothing is clickable before that download arrives.
            DownloadManager.Current.AddToDownload("Resources/Sounds/Ping.mp3", AddLowPing);
        }

        public void AddAlarm1(Stream stream)
        {
            GameManager.Current.Sounds.AddSound("Alarm", new LoopedSound(stream, TimeSpan.Zero, TimeSpan.FromSeconds(1.5)));
        }

        public void AddAlarm2(Stream stream)
        {
            GameManager.Current.Sounds.AddSound("Alarm2", new LoopedSound(stream, TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
        }

        public void AddLoopSong(Stream stream)
        {
            GameManager.Current.Sounds.AddSound("LoopSong", new LoopedSound(stream, TimeSpan.Zero, TimeSpan.Zero));
        }


        public void AddIntroSong(Stream stream)
        {
            GameManager.Current.Sounds.AddSound("IntroSong", new LoopedSound(stream, TimeSpan.Zero, TimeSpan.Zero));
        }


        public void AddLowPing(Stream stream)
        {
            GameManager.Current.Sounds.AddSound("LowPing", new BufferedSound(stream, 6));
            // StartUI must come before ShowButtons: it creates the screen, overlay and high-score
            // controls, and hooks the start and high-score handlers that the buttons rely on.
            StartUI();
            TitleScreen.ShowButtons();
        }


        private void Content_Resized(object sender, EventArgs e)
        {
            ScaleGame();
        }

        /// <summary>
        /// Scales the 800 by 600 layout by the smaller of the two ratios to keep its aspect. For a
        /// 1000 by 600 host, widthScale is 1.25, heightScale is 1.0 and scale is 1.0. X = (1000 -
        /// 1.0 / 1.25 * 1000) / 2 = 100, which centres the 800-wide content.
        /// </summary>
        public void ScaleGame()
        {
            double actualWidth = Application.Current.Host.Content.ActualWidth;
            double actualHeight = Application.Current.Host.Content.ActualHeight;

            double widthScale = actualWidth / 800.0;
            double heightScale = actualHeight / 600.0;

            double scale = Math.Min(widthScale, heightScale);

            layoutScale.ScaleX = scale;
            layoutScale.ScaleY = scale;

            // Only horizontal centring is done; when height has the spare room, the content stays
            // at the top and left.
            if (widthScale > heightScale)
            {
                layoutTranslate.X = (actualWidth - heightScale / widthScale * actualWidth) / 2.0;
            }
            else
            {
                layoutTranslate.X = 0;
            }
        }

        private void StartUI()
        {
            TitleScreen.StartAnim();

            // The entry box starts collapsed, disabled and read-only; client_IsHighScoreCompleted
            // unlocks it only for a qualifying score.
            hsEntry = new HighScoreEntry();
            LayoutRoot.Children.Add(hsEntry);
            hsEntry.SubmitScore.IsEnabled = false;
            hsEntry.NameEntry.IsReadOnly = true;
            // Z-index 10002 puts the high-score controls above the instruction overlay at 1000,
            // and the title background at -100 sits behind everything.
            hsEntry.SetValue(Canvas.ZIndexProperty, 10002);
            hsEntry.SetValue(Canvas.LeftProperty, 260.0);
            hsEntry.SetValue(Canvas.TopProperty, 430.0);
            hsEntry.Visibility = Visibility.Collapsed;
            hsEntry.Submitted += new EventHandler(hsEntry_Submitted);

            hsTable = new HighScoreTable();
            LayoutRoot.Children.Add(hsTable);
            hsTable.SetValue(Canvas.ZIndexProperty, 10002);
            hsTable.Visibility = Visibility.Collapsed;
            hsTable.CloseHighScores.Click += new RoutedEventHandler(CloseHighScores_Click);

            titleback = new TitleBackround();
            LayoutRoot.Children.Add(titleback);
            titleback.SetValue(Canvas.ZIndexProperty, -100);

            TitleScreen.StartClick += new EventHandler(TitleScreen_StartClick);
            TitleScreen.HighScoresButton.Click += new RoutedEventHandler(HighScoresButton_Click);

            overlay = new InstructionOverlay();
            LayoutRoot.Children.Add(overlay);
            overlay.SetValue(Canvas.ZIndexProperty, 1000);
            overlay.InstructionsComplete += new EventHandler(overlay_InstructionsComplete);
            overlay.Visibility = Visibility.Collapsed;

            screen = new GameScreen();
            LayoutRoot.Children.Add(screen);

            screen.Visibility = Visibility.Collapsed;
            screen.PlayerDead += new EventHandler(screen_PlayerDead);

            GameManager.Current.GameStarted += new EventHandler(Instance_GameStarted);
            GameManager.Current.ViewCanvas = screen.LayoutRoot;
            GameManager.Current.Sounds.PlaySound("IntroSong", 0.5);
        }

        void hsEntry_Submitted(object sender, EventArgs e)
        {
            // The entry is locked while the call is out, so the same score can't be sent twice;
            // client_AddScoreCompleted takes over from there.
            hsEntry.SubmitScore.IsEnabled = false;
            hsEntry.SubmitText.Text = "Sending Score";
            hsEntry.NameEntry.IsReadOnly = true;
            // The score and wave are read from the game screen, which still holds the finished
            // game's values until the next SetupNewGame.
            client.AddScoreAsync("VectorSpace", screen.Score, screen.Wave, hsEntry.NameEntry.Text);
        }

        void HighScoresButton_Click(object sender, RoutedEventArgs e)
        {
            ShowHighScores();
        }

        void CloseHighScores_Click(object sender, RoutedEventArgs e)
        {
            hsTable.Visibility = Visibility.Collapsed;
            // The close button is disabled while hidden. ShowHighScores re-enables it, refreshes
            // the table and focuses the button.
            hsTable.CloseHighScores.IsEnabled = false;
        }

        public void ShowHighScores()
        {
            hsTable.RefreshScores();
            hsTable.Visibility = Visibility.Visible;
            hsTable.CloseHighScores.IsEnabled = true;
            hsTable.CloseHighScores.Focus();
        }



        void TitleScreen_StartClick(object sender, EventArgs e)
        {
            // The title background is removed and dropped here; StartTitleScreen makes a fresh one
            // each time the title returns.
            TitleScreen.Visibility = Visibility.Collapsed;
            TitleScreen.TitleColorAnim.Stop();
            TitleScreen.SetButtonsIsEnabled(false);
            LayoutRoot.Children.Remove(titleback);
            screen.SetupNewGame();
            GameManager.Current.Sounds.StopSound("IntroSong");
            GameManager.Current.Start();
            titleback = null;

            screen.Focus();
        }

        private void screen_PlayerDead(object sender, EventArgs e)
        {
            gameover = new GameOver();
            gameover.ScoreValue = screen.Score;
            gameover.AnimComplete += new EventHandler(gameover_AnimComplete);
            // Both handshake flags are cleared before the async check starts, so results from the
            // previous game can't end this one early.
            gameoverAnimCompleted = false;
            this.LayoutRoot.Children.Add(gameover);
            GameManager.Current.Sounds.PlaySound("IntroSong", 0.5);
            gotHighScoreResult = false;
            client.IsHighScoreAsync("VectorSpace", screen.Score);
        }

        /// <summary>
        /// A qualifying score waits for the name entry. Otherwise, a failed call included, the title
        /// returns now only if the animation is done, or else gameover_AnimComplete does it.
        /// </summary>
        private void client_IsHighScoreCompleted(object sender, ScoreServiceReference.IsHighScoreCompletedEventArgs e)
        {
            hasHighScore = e.Error == null && e.Result;
            gotHighScoreResult = true;

            if (hasHighScore)
            {
                hsEntry.SubmitText.Text = "Submit Score";
                hsEntry.SubmitScore.IsEnabled = true;
                hsEntry.NameEntry.IsReadOnly = false;
                hsEntry.Visibility = Visibility.Visible;
                hsEntry.NameEntry.Focus();
            }
            else
            {
                if (gameoverAnimCompleted)
                {
                    StartTitleScreen();
                    RemoveGameOver();
                }
            }
        }

        void client_AddScoreCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Runs after every submit. It doesn't look at e.Error, so a failed submit also removes
            // the game-over screen, returns to the title and shows the refreshed table.
            RemoveGameOver();
            StartTitleScreen();
            hsEntry.Visibility = Visibility.Collapsed;
            ShowHighScores();
        }

        void gameover_AnimComplete(object sender, EventArgs e)
        {
            gameoverAnimCompleted = true;
            // Leaves only if the reply has already come and the score doesn't qualify. With a
            // qualifying score, game over stays up until the name is sent.
            if (gotHighScoreResult && !hasHighScore)
            {
                StartTitleScreen();
                RemoveGameOver();
            }

        }



        public void StartTitleScreen()
        {
            TitleScreen.Visibility = Visibility.Visible;
            TitleScreen.SetButtonsIsEnabled(true);
            TitleScreen.TitleColorAnim.Begin();
            titleback = new TitleBackround();
            LayoutRoot.Children.Add(titleback);
            titleback.SetValue(Canvas.ZIndexProperty, -100);
            // Stopping the manager and every sound except IntroSong silences the finished game
            // while the title music keeps playing.
            GameManager.Current.Stop();
            GameManager.Current.Sounds.StopAllExcept("IntroSong");
        }

        private void RemoveGameOver()
        {
            LayoutRoot.Children.Remove(gameover);
            gameover = null;
            // The game screen is hidden along with the game-over overlay, so the title shows
            // underneath.
            this.screen.Visibility = Visibility.Collapsed;
        }




        void Instance_GameStarted(object sender, EventArgs e)
        {
            // The game is paused at once, so nothing moves while the instruction overlay plays.
            // overlay_InstructionsComplete resumes it and calls StartWave(1, 0).
            GameManager.Current.Pause();
            overlay.Visibility = Visibility.Visible;
            overlay.StartOverlayAnim();

            screen.Visibility = Visibility.Visible;
            screen.Focus();

        }

        void overlay_InstructionsComplete(object sender, EventArgs e)
        {
            overlay.Visibility = Visibility.Collapsed;
            GameManager.Current.Resume();
            screen.StartWave(1, 0);
        }
    }
}
