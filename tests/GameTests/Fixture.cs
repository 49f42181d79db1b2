/*
 * Starts the score-service stub once per test class, learns the port it is listening on and points
 * the game's client config at that port, so the game talks to the stub. The plugin host holding
 * the game is started lazily by Play and shared through Game, which quits it and kills the stub on
 * dispose. ByName runs the tests in method-name order, because each test relies on the state the
 * one before it left behind. Play wraps every read of game or UI state in Ui so that it runs on
 * the UI thread, and polls with Until.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;
using VectorSpace;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// Shared across every test in a class. Host stays null until a test boots the game.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly Process Service;
        /// <summary>
        /// Taken from the stub's own output, so the stub picks the port.
        /// </summary>
        public readonly int Port;
        public PluginHost Host;

        public Game()
        {
            // Walks up from the output folder to the folder holding the solution file, where the
            // stub project's path is resolved.
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "VectorSpace.sln")))
                root = Path.GetDirectoryName(root);
            Service = Process.Start(new ProcessStartInfo("dotnet", "run --no-build --project \"" + Path.Combine(root, "stubs/ScoreService") + "\" -- 0")
                { RedirectStandardOutput = true, UseShellExecute = false });
            Match m;
            do
                m = Regex.Match(Service.StandardOutput.ReadLine() ?? throw new Exception("no score service"), @"listening on http://127\.0\.0\.1:(\d+)/");
            while (!m.Success);
            Port = int.Parse(m.Groups[1].Value);
            string config = Path.Combine(AppContext.BaseDirectory, "ServiceReferences.ClientConfig");
            // Rewrites every loopback host:port in the copied client config before Play starts the
            // host, so the game's service calls reach this stub.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), @"127\.0\.0\.1:\d+", "127.0.0.1:" + Port));
        }

        public void Dispose()
        {
            // Null when no test booted the game.
            Host?.Quit();
            // Kills the whole process tree, so the service started by dotnet run ends with it.
            Service.Kill(true);
            Service.WaitForExit();
        }
    }

    /// <summary>
    /// Tests are named A_ to K_ so that this ordering replays the game's life in sequence.
    /// </summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase
        {
            return cases.OrderBy(c => c.TestMethod.Method.Name);
        }
    }

    // Reads and waits on the running game, on its UI thread.
    public abstract class Play
    {
        protected readonly Game G;

        protected Play(Game g)
        {
            G = g;
        }

        // The title, with its buttons shown.
        protected void Boot()
        {
            // The host starts only once, and later calls reuse whatever screen the previous test
            // left.
            if (G.Host == null)
                G.Host = PluginHost.Start(() => new App());
            // The second condition covers a game that is still running from an earlier test, when
            // the title's button may never enable.
            Until(() => N<Button>(Title, "StartButton").IsEnabled || Gm.State != GameManagerState.Stopped, 5, "the title");
        }

        // A game in wave 1 or later with the ship alive.
        protected void Playing()
        {
            Boot();
            // When a game is already running, no click is needed.
            if (Ui(() => Gm.State == GameManagerState.Stopped))
            {
                Until(() => Title.Visibility == Visibility.Visible && N<Button>(Title, "StartButton").IsEnabled, 8, "the title");
                Do("click StartButton");
            }
            Until(() => Gm.State == GameManagerState.Running && Ship != null, 3, "a game");
        }

        protected static IEnumerable<UIElement> All(UIElement e)
        {
            // Descends only through Panel children, UserControl content and ContentControl content
            // that is a UIElement. Any other element is a leaf. ToList copies the children before
            // recursing.
            IEnumerable<UIElement> kids = e is Panel p ? p.Children : e is UserControl u && u.Content != null ? new[] { u.Content } : e is ContentControl c && c.Content is UIElement k ? new[] { k } : new UIElement[0];
            return new[] { e }.Concat(kids.ToList().SelectMany(All));
        }

        /// <summary>
        /// The static helpers below touch UI objects, so call them only inside Ui or Until.
        /// </summary>
        protected T Ui<T>(Func<T> f) => G.Host.Invoke(f);
        protected string Do(string command) => G.Host.Execute(command);
        protected static GameManager Gm => GameManager.Current;
        protected static Page Page => (Page)Application.Current.RootVisual;
        protected static T N<T>(FrameworkElement scope, string name) => (T)scope.FindName(name);
        protected static T Top<T>() => N<Canvas>(Page, "LayoutRoot").Children.OfType<T>().FirstOrDefault();
        protected static Title Title => N<Title>(Page, "TitleScreen");
        protected static GameScreen Screen => Top<GameScreen>();
        /// <summary>
        /// Null once the ship has exploded or been removed.
        /// </summary>
        protected static GameObject Ship => (GameObject)Gm.Objects.FirstOrDefault(o => "Goodguy".Equals(o.Tag));
        /// <summary>
        /// A prefix match, so "enemy" also counts objects tagged "enemy3".
        /// </summary>
        protected static List<GameObject> Tagged(string prefix) => Gm.Objects.OfType<GameObject>().Where(o => o.Tag is string t && t.StartsWith(prefix)).ToList();

        /// <summary>
        /// Evaluates done on the UI thread at least once, then every 20 ms. It throws only after a
        /// false result seen past the limit, so a 5-second wait makes roughly 250 checks.
        /// </summary>
        protected void Until(Func<bool> done, double seconds = 5, string what = "condition")
        {
            var watch = Stopwatch.StartNew();
            while (!Ui(done))
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    throw new XunitException("timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Blocks only the test thread, so the game keeps running.
        /// </summary>
        protected static void Wait(double seconds) => Thread.Sleep(TimeSpan.FromSeconds(seconds));
    }
}
