// The plug-in stand-in shared by every test (one per process), and helpers that run the engine on its UI thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Shapes;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.Cameras;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EngineTests;

public abstract class EngineTest : IDisposable
{
    static readonly List<Exception> errors = new List<Exception>();

    // What the UI thread throws and nothing catches is kept for the test, so the plug-in runs on.
    protected static readonly PluginHost Host = PluginHost.Start(() =>
    {
        var app = new Application();
        app.UnhandledException += (s, e) =>
        {
            lock (errors)
                errors.Add(e.ExceptionObject);
            e.Handled = true;
        };
        return app;
    });

    // As GameScreen: an 800x600 canvas in the root visual is the engine's view.
    protected static readonly Canvas View = Host.Invoke(() =>
    {
        var canvas = new Canvas { Width = 800, Height = 600 };
        Application.Current.RootVisual = new UserControl { Content = canvas };
        GameManager.Current.ViewCanvas = canvas;
        GameManager.Current.Sounds.CollectionToAddTo = canvas.Children;
        return canvas;
    });

    protected static GameManager Gm
    {
        get { return GameManager.Current; }
    }

    protected static T Ui<T>(Func<T> func)
    {
        return Host.Invoke(func);
    }

    protected static void Ui(Action action)
    {
        Host.Invoke(action);
    }

    protected static void Start(BaseCamera camera = null)
    {
        Ui(() =>
        {
            Gm.Camera = camera ?? new BaseCamera();
            Gm.Start();
        });
    }

    protected static void Wait(double seconds)
    {
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        Check();
    }

    // For what takes its own time (downloads, opening media): polls for up to 5 s.
    protected static void Until(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!Ui(condition) && watch.Elapsed.TotalSeconds < 5)
            Thread.Sleep(20);
        Check();
    }

    static void Check()
    {
        lock (errors)
            if (errors.Count > 0)
            {
                Exception e = errors[0];
                errors.Clear();
                throw new Exception("The engine failed on the UI thread: " + e.Message, e);
            }
    }

    protected static void Near(double expected, double actual, double tolerance = 0.5)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    protected static void Near(double x, double y, Vector2 actual, double tolerance = 0.5)
    {
        Near(x, actual.X, tolerance);
        Near(y, actual.Y, tolerance);
    }

    // A round object as the game makes its own: body, circle geom, sprite; no drag, so speeds hold.
    protected static GameObject Ball(float x, float y, float r = 10, float mass = 1, double lifeMs = 0)
    {
        Body body = BodyFactory.Instance.CreateCircleBody(r, mass);
        body.Position = new Vector2(x, y);
        body.LinearDragCoefficient = 0;
        var sprite = new GameSprite(new Ellipse { Width = 2 * r, Height = 2 * r }, 2 * r, 2 * r);
        var life = lifeMs > 0 ? new LifeSpan(lifeMs) : new LifeSpan();
        return new GameObject(sprite, body, GeomFactory.Instance.CreateCircleGeom(body, r, 12), life);
    }

    protected static void Add(params GameObject[] objects)
    {
        Ui(() => Array.ForEach(objects, Gm.AddObject));
    }

    public void Dispose()
    {
        Ui(() => Gm.Stop());
        Check();
    }
}
