// Headless stand-in for the Silverlight plug-in itself: the UI thread, its frame clock, and typed commands as a person's hands and eyes.
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Interop
{
    internal interface IFrameClient
    {
        void OnFrame(TimeSpan now);
    }

    public sealed class PluginHost
    {
        static readonly TimeSpan FramePeriod = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        static PluginHost current;
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<IFrameClient> clients = new List<IFrameClient>();
        readonly Stopwatch watch = Stopwatch.StartNew();
        readonly TaskCompletionSource<bool> stopped = new TaskCompletionSource<bool>();
        readonly UiContext context;
        Thread thread;
        Application app;
        Exception failure;
        volatile bool running = true;
        TimeSpan frameTime;

        PluginHost()
        {
            context = new UiContext(this);
        }

        // The time of the current frame on the running plug-in's clock.
        internal static TimeSpan Now
        {
            get { return current == null ? TimeSpan.Zero : current.frameTime; }
        }

        internal static SynchronizationContext Context
        {
            get { return current == null ? null : current.context; }
        }

        internal static void Post(Action action)
        {
            PluginHost host = current;
            if (host != null)
                host.Enqueue(action);
            else
                action();
        }

        internal static void AddClient(IFrameClient client)
        {
            PluginHost host = current;
            if (host != null)
                lock (host.clients)
                    if (!host.clients.Contains(client))
                        host.clients.Add(client);
        }

        internal static void RemoveClient(IFrameClient client)
        {
            PluginHost host = current;
            if (host != null)
                lock (host.clients)
                    host.clients.Remove(client);
        }

        // Relative URIs name files of the site, which here is the game's output folder.
        internal static Uri Resolve(Uri uri)
        {
            return uri.IsAbsoluteUri ? uri : new Uri(new Uri(AppContext.BaseDirectory), uri.OriginalString.TrimStart('/'));
        }

        public static int Main(Func<Application> createApp, string[] args)
        {
            PluginHost host;
            try
            {
                host = Start(createApp);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: the application failed to start: " + e);
                return 1;
            }
            while (host.running)
            {
                Task<string> read = Task.Run(() => Console.In.ReadLine());
                if (Task.WaitAny(read, host.stopped.Task) == 1 || read.Result == null)
                    break;
                Console.Out.Write(host.Execute(read.Result));
                Console.Out.Flush();
            }
            host.Quit();
            return host.failure == null ? 0 : 1;
        }

        public static PluginHost Start(Func<Application> createApp)
        {
            var host = new PluginHost();
            current = host;
            using (var started = new ManualResetEventSlim())
            {
                host.thread = new Thread(() => host.Run(createApp, started)) { IsBackground = true, Name = "Silverlight UI" };
                host.thread.Start();
                started.Wait();
            }
            if (host.failure != null)
            {
                host.thread.Join();
                current = null;
                ExceptionDispatchInfo.Capture(host.failure).Throw();
            }
            return host;
        }

        void Run(Func<Application> createApp, ManualResetEventSlim started)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                app = createApp();
                app.OnStartup();
            }
            catch (Exception e)
            {
                failure = e;
                running = false;
            }
            started.Set();
            TimeSpan next = watch.Elapsed;
            while (running)
            {
                if (watch.Elapsed >= next)
                {
                    Frame();
                    next += FramePeriod;
                    if (next < watch.Elapsed)
                        next = watch.Elapsed + FramePeriod;
                    continue;
                }
                Action action = null;
                lock (queue)
                {
                    TimeSpan wait = next - watch.Elapsed;
                    if (queue.Count == 0 && wait > TimeSpan.Zero)
                        Monitor.Wait(queue, wait);
                    if (queue.Count > 0)
                        action = queue.Dequeue();
                }
                if (action != null)
                    Guard(action);
            }
            stopped.TrySetResult(true);
        }

        void Frame()
        {
            frameTime = watch.Elapsed;
            IFrameClient[] all;
            lock (clients)
                all = clients.ToArray();
            foreach (IFrameClient client in all)
            {
                bool live;
                lock (clients)
                    live = clients.Contains(client);
                if (live && running)
                    Guard(() => client.OnFrame(frameTime));
            }
        }

        void Enqueue(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                Monitor.Pulse(queue);
            }
        }

        // An exception no handler caught goes to Application.UnhandledException; unless handled there,
        // the plug-in stops the application.
        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                try
                {
                    if (app != null && app.OnUnhandledException(e))
                        return;
                }
                catch (Exception inner)
                {
                    e = inner;
                }
                failure = e;
                running = false;
                Console.Error.WriteLine("error: the application stopped: " + e);
            }
        }

        public void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        public T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == thread)
                return func();
            T result = default(T);
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            Enqueue(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                done.Set();
            });
            while (!done.Wait(100))
                if (!thread.IsAlive)
                    throw new InvalidOperationException("The application has stopped.");
            if (error != null)
                error.Throw();
            return result;
        }

        public void Quit()
        {
            if (Thread.CurrentThread == thread)
            {
                Stop();
                return;
            }
            if (thread.IsAlive)
            {
                Enqueue(Stop);
                thread.Join();
            }
            if (current == this)
                current = null;
        }

        void Stop()
        {
            if (running)
            {
                running = false;
                if (app != null)
                    app.OnExit();
            }
        }

        public string Execute(string commandLine)
        {
            var o = new StringWriter();
            string[] w = (commandLine ?? "").Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return "";
            string verb = w[0].ToLowerInvariant();
            double a, b;
            Key key;
            if (!running && verb != "quit")
                o.WriteLine("the application has stopped");
            else if (verb == "wait" && w.Length == 2 && Number(w[1], out a) && a >= 0)
                Thread.Sleep(TimeSpan.FromSeconds(a));
            else if (verb == "click" && w.Length == 2)
                OnUi(o, () => Click(w[1], o));
            else if ((verb == "keydown" || verb == "keyup") && w.Length == 2)
            {
                if (!char.IsDigit(w[1][0]) && Enum.TryParse(w[1], true, out key))
                    OnUi(o, () => ((FocusManager.GetFocusedElement() as UIElement) ?? app.RootVisual).RaiseKeyEvent(verb == "keydown", key));
                else
                    o.WriteLine("unknown key: " + w[1]);
            }
            else if (verb == "type" && w.Length == 3)
                OnUi(o, () => Type(w[1], w[2], o));
            else if (verb == "resize" && w.Length == 3 && Number(w[1], out a) && Number(w[2], out b) && a >= 0 && b >= 0)
                OnUi(o, () => app.Host.Content.Resize(a, b));
            else if (verb == "show" && w.Length == 1)
                OnUi(o, () => Show(o));
            else if (verb == "quit" && w.Length == 1)
                Quit();
            else
                o.WriteLine("not understood: " + commandLine.Trim() + " (commands: wait SECONDS, click NAME, keydown KEY, keyup KEY, type NAME TEXT, resize W H, show, quit)");
            return o.ToString();
        }

        static bool Number(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        // Runs a command on the UI thread; what its handlers throw is unhandled there, as in the plug-in.
        void OnUi(TextWriter o, Action action)
        {
            try
            {
                Invoke(() => Guard(action));
            }
            catch (InvalidOperationException)
            {
                o.WriteLine("the application has stopped");
            }
        }

        IEnumerable<UIElement> All(UIElement e)
        {
            return new[] { e }.Concat(e.GetVisualChildren().ToList().SelectMany(All));
        }

        // The element of that name a person can see, else any element of that name.
        T Find<T>(string name, string kind, TextWriter o) where T : Control
        {
            List<FrameworkElement> named = app.RootVisual == null ? new List<FrameworkElement>()
                : All(app.RootVisual).OfType<FrameworkElement>().Where(e => e.Name == name).ToList();
            T found = named.OfType<T>().OrderBy(e => e.IsVisibleInTree() ? 0 : 1).FirstOrDefault();
            if (found == null)
                o.WriteLine(named.Count == 0 ? "no element named " + name : name + " is a " + named[0].GetType().Name + ", not a " + kind);
            else if (!found.IsVisibleInTree() || !found.IsEnabled)
                o.WriteLine(found.GetType().Name + " " + name + " is " + (found.IsEnabled ? "hidden" : "disabled") + ": nothing happens");
            else
                return found;
            return null;
        }

        void Click(string name, TextWriter o)
        {
            ButtonBase button = Find<ButtonBase>(name, "button", o);
            if (button != null)
            {
                o.WriteLine("clicked " + name);
                // Nothing here raises mouse events before this call, whereas a mouse click on a
                // Silverlight button arrives through MouseLeftButtonDown and MouseLeftButtonUp and
                // follows its ClickMode.
                button.RaiseClick();
            }
        }

        void Type(string name, string text, TextWriter o)
        {
            TextBox box = Find<TextBox>(name, "text box", o);
            if (box == null)
                return;
            box.Focus();
            if (box.IsReadOnly)
                o.WriteLine("TextBox " + name + " is read-only: nothing typed");
            else
            {
                // The text is always appended at the end in one step; typing in a Silverlight
                // TextBox goes in at the caret, replaces any selection and stops at MaxLength.
                box.Text += text;
                o.WriteLine("typed into " + name + ": " + box.Text);
            }
        }

        void Show(TextWriter o)
        {
            Content content = app.Host.Content;
            o.WriteLine("screen " + F(content.ActualWidth) + "x" + F(content.ActualHeight));
            if (app.RootVisual != null)
                Show(o, app.RootVisual, 1);
        }

        // One line for each visible text, button, text box, list, user control, shape, panel with a background or named
        // element, nested as on screen. More than three unnamed shapes of one kind that share their brushes are a pattern
        // (a star field, the title's streaks), counted on one line.
        void Show(TextWriter o, UIElement e, int depth)
        {
            if (e.Visibility != Visibility.Visible)
                return;
            var fe = e as FrameworkElement;
            string name = fe == null ? "" : fe.Name, what = null, look = Look(e);
            if (e is TextBlock)
                what = Quote(((TextBlock)e).Text);
            else if (e is ButtonBase)
                what = (((ButtonBase)e).Content is string ? Quote((string)((ButtonBase)e).Content) + " " : "") + (((Control)e).IsEnabled ? "enabled" : "disabled");
            else if (e is TextBox)
                what = Quote(((TextBox)e).Text) + (((TextBox)e).IsReadOnly ? " read-only" : "");
            else if (e is ItemsControl)
                what = e.GetVisualChildren().Count() + " rows";
            if (what != null || !string.IsNullOrEmpty(name) || e is UserControl || look != "")
            {
                string line = new string(' ', 2 * depth - 2) + e.GetType().Name + (string.IsNullOrEmpty(name) ? "" : " " + name) + (what == null ? "" : " " + what)
                    + " at " + F((double)e.GetValue(Canvas.LeftProperty)) + "," + F((double)e.GetValue(Canvas.TopProperty));
                if (fe != null && !(double.IsNaN(fe.Width) && double.IsNaN(fe.Height)))
                    line += " size " + F(fe.Width) + "x" + F(fe.Height);
                line += look + Transformed(e.RenderTransform);
                if (e.Opacity < 1)
                    line += " opacity " + F(e.Opacity);
                if (FocusManager.GetFocusedElement() == e)
                    line += " focused";
                o.WriteLine(line);
                depth++;
            }
            List<UIElement> children = e.GetVisualChildren().ToList();
            var patterns = children.OfType<Shapes.Shape>().Where(s => s.Visibility == Visibility.Visible && string.IsNullOrEmpty(s.Name) && (s.Fill != null || s.Stroke != null))
                .GroupBy(s => (s.GetType(), s.Fill, s.Stroke)).Where(g => g.Count() > 3).ToList();
            foreach (var pattern in patterns)
            {
                Shapes.Shape first = pattern.First();
                bool sized = !double.IsNaN(first.Width) && pattern.All(s => s.Width == first.Width && s.Height == first.Height);
                o.WriteLine(new string(' ', 2 * depth - 2) + pattern.Count() + " x " + first.GetType().Name + (sized ? " size " + F(first.Width) + "x" + F(first.Height) : "") + Paint(first));
            }
            foreach (UIElement child in children.Except(patterns.SelectMany(g => g)))
                Show(o, child, depth);
        }

        // What a shape draws (a line's end points, a path's or polygon's bounds) and its brushes; a panel's background.
        static string Look(UIElement e)
        {
            var shape = e as Shapes.Shape;
            if (e is Panel)
                return ((Panel)e).Background == null ? "" : " background " + Paint(((Panel)e).Background);
            if (shape == null)
                return "";
            string look = "";
            if (shape is Shapes.Line)
            {
                var line = (Shapes.Line)shape;
                look = " from " + F(line.X1) + "," + F(line.Y1) + " to " + F(line.X2) + "," + F(line.Y2);
            }
            List<Point> points = shape is Shapes.Polygon && ((Shapes.Polygon)shape).Points != null ? ((Shapes.Polygon)shape).Points.ToList()
                : shape is Shapes.Path && ((Shapes.Path)shape).Data is Media.PathGeometry
                    ? ((Media.PathGeometry)((Shapes.Path)shape).Data).Figures.SelectMany(f => new[] { f.StartPoint }.Concat(f.Segments.OfType<Media.LineSegment>().Select(s => s.Point))).ToList()
                    : new List<Point>();
            if (points.Count > 0)
            {
                double left = points.Min(p => p.X), top = points.Min(p => p.Y);
                look = " bounds " + F(left) + "," + F(top) + " " + F(points.Max(p => p.X) - left) + "x" + F(points.Max(p => p.Y) - top);
            }
            return look + Paint(shape);
        }

        static string Paint(Shapes.Shape shape)
        {
            return (shape.Fill == null ? "" : " fill " + Paint(shape.Fill)) + (shape.Stroke == null ? "" : " stroke " + Paint(shape.Stroke));
        }

        // A solid brush's colour, or a gradient's stops' colours, as #AARRGGBB.
        static string Paint(Media.Brush brush)
        {
            if (brush is Media.SolidColorBrush)
                return Hex(((Media.SolidColorBrush)brush).Color);
            if (brush is Media.GradientBrush)
                return "gradient " + string.Join(" ", ((Media.GradientBrush)brush).GradientStops.Select(s => Hex(s.Color)));
            return brush.GetType().Name;
        }

        static string Hex(Media.Color c)
        {
            return "#" + c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        // A render transform as one matrix (x' = x*m[0] + y*m[2] + m[4], y' = x*m[1] + y*m[3] + m[5]), printed as its
        // scale, rotation and offset where they differ from the identity.
        static string Transformed(Media.Transform transform)
        {
            double[] m = Matrix(transform);
            double scaleX = Math.Sqrt(m[0] * m[0] + m[1] * m[1]), scaleY = Math.Sqrt(m[2] * m[2] + m[3] * m[3]), angle = Math.Atan2(m[1], m[0]) * 180 / Math.PI;
            return (F(scaleX) == "1" && F(scaleY) == "1" ? "" : " scale " + F(scaleX) + (F(scaleX) == F(scaleY) ? "" : "," + F(scaleY)))
                + (F(angle) == "0" ? "" : " rotated " + F(angle))
                + (F(m[4]) == "0" && F(m[5]) == "0" ? "" : " offset " + F(m[4]) + "," + F(m[5]));
        }

        static double[] Matrix(Media.Transform transform)
        {
            if (transform is Media.ScaleTransform)
                return new[] { ((Media.ScaleTransform)transform).ScaleX, 0, 0, ((Media.ScaleTransform)transform).ScaleY, 0, 0 };
            if (transform is Media.TranslateTransform)
                return new[] { 1, 0, 0, 1, ((Media.TranslateTransform)transform).X, ((Media.TranslateTransform)transform).Y };
            if (transform is Media.RotateTransform)
            {
                var rotate = (Media.RotateTransform)transform;
                double a = rotate.Angle * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
                return new[] { cos, sin, -sin, cos, rotate.CenterX - rotate.CenterX * cos + rotate.CenterY * sin, rotate.CenterY - rotate.CenterX * sin - rotate.CenterY * cos };
            }
            double[] m = { 1, 0, 0, 1, 0, 0 };
            if (transform is Media.TransformGroup)
                foreach (Media.Transform child in ((Media.TransformGroup)transform).Children)
                {
                    double[] n = Matrix(child);
                    m = new[] { m[0] * n[0] + m[1] * n[2], m[0] * n[1] + m[1] * n[3], m[2] * n[0] + m[3] * n[2], m[2] * n[1] + m[3] * n[3],
                        m[4] * n[0] + m[5] * n[2] + n[4], m[4] * n[1] + m[5] * n[3] + n[5] };
                }
            return m;
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\n", "\\n") + "\"";
        }

        static string F(double v)
        {
            return double.IsNaN(v) ? "auto" : v.ToString("0.##", CultureInfo.InvariantCulture);
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly PluginHost host;

            internal UiContext(PluginHost host)
            {
                this.host = host;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                host.Enqueue(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                host.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
