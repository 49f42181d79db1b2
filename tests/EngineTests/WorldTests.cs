// The world around the objects: maps, gravity, backgrounds, conditions, keys, debug aids and the distance tracker.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.Cameras;
using DraleTra.LightHouse.GameEngine.Conditions;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Maps;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics.Mathematics;
using Xunit;

namespace EngineTests;

/// <summary>
/// Tests of the world around the objects; each one sets up engine-wide state, starts the game and
/// checks it after short waits.
/// </summary>
public class WorldTests : EngineTest
{
    /// <summary>
    /// Gives the item a Name, which is what the mapper's TextureName, PhysicsName and ReferenceName
    /// look up.
    /// </summary>
    static T Named<T>(T item, string name) where T : DependencyObject
    {
        item.SetValue(FrameworkElement.NameProperty, name);
        return item;
    }

    [Fact]
    public void MapperBuildsItsItems()
    {
        // The rectangle takes its physics from "rock", the referer copies the "box" item, and the
        // polygon takes its points from text and its texture from "red".
        Ui(() => new Mapper
        {
            Textures = new ObservableCollection<Texture> { Named(new ShapeTexture { Fill = new SolidColorBrush(Colors.Red), StrokeThickness = 2 }, "red") },
            PhysicsResources = new ObservableCollection<PhysicsProperties> { Named(new PhysicsProperties { IsStatic = true, Mass = 5, FrictionCoefficient = 0.5 }, "rock") },
            ReferenceItems = new ObservableCollection<MapItem> { Named(new MapRectangle { Width = 40, Height = 20, TextureName = "red" }, "box") },
            MapObjects = new ObservableCollection<MapItem>
            {
                new MapRectangle { Width = 10, Height = 10, Posistion = new Point(50, 60), PhysicsName = "rock" },
                new MapReferer { ReferenceName = "box", Posistion = new Point(200, 0) },
                new MapPolygon { PointsData = "0,0 30,0 30,30", Posistion = new Point(-100, 0), TextureName = "red" },
            }
        }.CreateMap());
        Start();
        Wait(0.05);
        Ui(() =>
        {
            GameObject[] made = Gm.Objects.Cast<GameObject>().ToArray();
            // Objects are created in MapObjects order, each placed at its own Posistion.
            Assert.Equal(new[] { new Vector2(50, 60), new Vector2(200, 0), new Vector2(-100, 0) }, made.Select(o => o.ObjectBody.Position));
            Assert.True(made[0].ObjectBody.IsStatic && made[0].ObjectBody.Mass == 5 && made[0].ObjectGeom.FrictionCoefficient == 0.5f);
            // The referer copies the box's width of 40, checked to 3 decimals on its bounding box.
            Assert.Equal(40, made[1].ObjectGeom.AABB.Max.X - made[1].ObjectGeom.AABB.Min.X, 3);
            // The polygon has no PhysicsName and is still expected to be static, with one vertex
            // per point in "0,0 30,0 30,30".
            Assert.True(made[2].ObjectBody.IsStatic && made[2].ObjectGeom.LocalVertices.Count == 3);
            foreach (GameObject o in made.Skip(1))
            {
                // Both the referenced box and the polygon use the "red" texture, so each is drawn
                // as a Path with a red fill and a stroke of 2.
                var path = (Path)o.Sprite.GfxElement;
                Assert.Equal(Colors.Red, ((SolidColorBrush)path.Fill).Color);
                Assert.Equal(2, path.StrokeThickness);
            }
            // Two more mappers and polygons, filled through the collections they start with, keep their own items.
            Mapper first = new Mapper(), second = new Mapper();
            var triangle = new MapPolygon { Posistion = new Point(0, 300) };
            triangle.Points.AddRange(new[] { new Point(0, 0), new Point(30, 0), new Point(30, 30) });
            var square = new MapPolygon { Posistion = new Point(0, 400) };
            square.Points.AddRange(new[] { new Point(0, 0), new Point(10, 0), new Point(10, 10), new Point(0, 10) });
            first.MapObjects.Add(triangle);
            second.MapObjects.Add(square);
            first.CreateMap();
            second.CreateMap();
        });
        Wait(0.05);
        Assert.Equal(new[] { 3, 4 }, Ui(() => Gm.Objects.Cast<GameObject>().Skip(3).Select(o => o.ObjectGeom.LocalVertices.Count).ToArray()));
    }

    [Fact]
    public void GravityPullsTowardHeavyObjects()
    {
        // The heavy sun sits at the origin; near is at 200, far at 400 on the other side, and
        // beyond at 3000.
        var gravity = new Gravity(100000, 1000, 50);
        GameObject sun = Ui(() => Ball(0, 0, mass: 100)), near = Ui(() => Ball(200, 0)), far = Ui(() => Ball(-400, 0)), beyond = Ui(() => Ball(3000, 0));
        Add(sun, near, far, beyond);
        Ui(() => Gm.GravityInstance = gravity);
        Start();
        Wait(0.3);
        Ui(() => Gm.GravityInstance = null);
        Assert.True(near.ObjectBody.LinearVelocity.X < -10 && far.ObjectBody.LinearVelocity.X > 0);
        // Near is at half of far's distance, so it is expected to gain between 3.8 and 6 times
        // far's speed.
        Assert.InRange(-near.ObjectBody.LinearVelocity.X / far.ObjectBody.LinearVelocity.X, 3.8, 6);
        Near(0, near.ObjectBody.LinearVelocity.Y, 1e-3);
        // The object at 3000 is expected to feel no pull, and the heavy sun itself does not move.
        Assert.Equal(Vector2.Zero, beyond.ObjectBody.LinearVelocity);
        Assert.Equal(Vector2.Zero, sun.ObjectBody.LinearVelocity);
    }

    [Fact]
    public void BackgroundsScrollByTheirRatios()
    {
        var camera = new BaseCamera();
        var (near, far) = Ui(() => (new GameSprite(new Rectangle { Width = 200, Height = 150 }), new GameSprite(new Rectangle { Width = 300, Height = 300 })));
        // Scroll ratios of 0.5 and 2: the near layer moves at half the camera's speed and the far
        // layer at twice it.
        Ui(() => { Gm.Backgrounds.AddBackground(near, 200, 150, new Point(0.5, 0.5)); Gm.Backgrounds.AddBackground(far, 300, 300, new Point(2, 2)); });
        Start(camera);
        Wait(0.05);
        var layer = (Canvas)near.Parent;
        Ui(() =>
        {
            Assert.Same(layer, View.Children[1]);
            double[] x = layer.Children.Select(t => (double)t.GetValue(Canvas.LeftProperty)).ToArray();
            double[] y = layer.Children.Select(t => (double)t.GetValue(Canvas.TopProperty)).ToArray();
            // The tiles, offset by half a tile (100 × 75), are expected to cover the whole 800 ×
            // 600 view.
            Assert.True(x.Min() - 100 <= 0 && x.Max() + 100 >= 800 && y.Min() - 75 <= 0 && y.Max() + 75 >= 600);
            camera.BasePosistion = new Point(30, 20);
        });
        Wait(0.05);
        // The camera moved to (30, 20): at ratio 0.5 that gives (15, 10), and at ratio 2 it gives
        // (60, 40).
        Assert.Equal(new Point(15, 10), Ui(() => near.GetPosistion()));
        Assert.Equal(new Point(60, 40), Ui(() => far.GetPosistion()));
        Ui(() => Gm.Stop());
        // Stopping the game takes both background layers off the view.
        Assert.Null(layer.Parent);
        Assert.Null(((FrameworkElement)far.Parent).Parent);
    }

    [Fact]
    public void ConditionsFireWhenMet()
    {
        bool flag = false;
        int met = 0, timed = 0;
        var generic = new GenericCondition(() => flag);
        // RemoveWhenMet = false keeps this timer in the list, so it is met again after it first
        // runs out.
        var timer = new TimerCondition(200) { RemoveWhenMet = false };
        generic.ConditionMet += (s, e) => met++;
        timer.ConditionMet += (s, e) => timed++;
        Ui(() => Gm.Conditions.AddRange(new Condition[] { generic, timer }));
        Start();
        Wait(0.1);
        Assert.Equal(0, met + timed);
        Ui(() => flag = true);
        Wait(0.3);
        Assert.Equal(1, met);
        // The generic condition used the default and was removed once met, leaving only the timer.
        Assert.Equal(new[] { timer }, Gm.Conditions);
        Assert.True(timed > 1);
        Assert.Equal(0, timer.RemainingTime);
        // While conditions are ignored, the timer is not checked, so timed stays the same over the
        // next 0.1 s.
        int before = Ui(() => { Gm.IgnoreConditions = true; return timed; });
        Wait(0.1);
        Assert.Equal(before, Ui(() => { Gm.IgnoreConditions = false; return timed; }));
    }

    [Fact]
    public void KeysAreTracked()
    {
        TextBox[] boxes = Ui(() => new[] { new TextBox(), new TextBox() });
        Func<Key, bool> held = key => Ui(() => KeyHandler.Current.IsKeyPressed(key));
        Ui(() =>
        {
            // Keys are read from the root visual, so key events reach the handler from anywhere on
            // the page.
            KeyHandler.Current.TargetElement = Application.Current.RootVisual;
            Array.ForEach(boxes, View.Children.Add);
        });
        Host.Execute("keydown W");
        Host.Execute("keydown Space");
        Assert.True(held(Key.W) && held(Key.Space));
        Host.Execute("keyup W");
        Assert.False(held(Key.W));
        // After focus moves to the first text box, a new key is still tracked and Space stays
        // held.
        Ui(() => boxes[0].Focus());
        Host.Execute("keydown A");
        Assert.True(held(Key.A) && held(Key.Space));
        Ui(() => boxes[1].Focus());
        // Moving focus on to the second text box clears every held key.
        Assert.False(held(Key.A) || held(Key.Space));
        Ui(() => Array.ForEach(boxes, b => View.Children.Remove(b)));
    }

    [Fact]
    public void DebugTextShowsEachFrame()
    {
        // Writes one line on every update; PointToShortString shows (1.7, 2) as "(1,2)".
        EventHandler<UpdateEventArgs> write = (s, e) => DebugText.AddText(DebugText.PointToShortString(new Point(1.7, 2)));
        Ui(() => Gm.UpdateStarted += write);
        Start();
        Wait(0.1);
        TextBlock text = Ui(() => View.Children.OfType<TextBlock>().Single(t => t.Name == "DebugText"));
        // The text holds just one line, so it is cleared each frame before new text is added.
        Assert.Equal("(1,2)\n", Ui(() => text.Text));
        Ui(() => Gm.UpdateStarted -= write);
        Wait(0.1);
        // With the writer unsubscribed, the next frames leave the text empty.
        Assert.Equal("", Ui(() => text.Text));
    }

    [Fact]
    public void FramerateViewerCountsFrames()
    {
        Ui(() => FramerateViewer.AddAndStart(View));
        Start();
        Wait(0.8);
        TextBlock text = Ui(() => (TextBlock)View.Children.OfType<FramerateViewer>().Single().FindName("FrameRateText"));
        // The rate is parsed with the current culture and is expected to be a plausible frame rate
        // of 5 to 200.
        Assert.InRange(double.Parse(Ui(() => text.Text), CultureInfo.CurrentCulture), 5, 200);
        Ui(() => FramerateViewer.RemoveAndStop(View));
        Assert.Empty(View.Children.OfType<FramerateViewer>());
    }

    [Fact]
    public void DistanceTrackerSortsNearest()
    {
        RelativeDistanceTracker tracker = Ui(() => RelativeDistanceTracker.Current);
        GameObject[] all = { Ui(() => Ball(1000, 1000)), Ui(() => Ball(1100, 1000)), Ui(() => Ball(2000, 2000)) };
        Ui(() => Array.ForEach(all, tracker.TrackGameObject));
        Add(all);
        Start();
        Wait(0.1);
        Ui(() =>
        {
            // Distances are sorted nearest first: all[1] 100 away by position, then all[2].
            var d = tracker.GetDistances(all[0]);
            Assert.Equal(all.Skip(1), d.Select(x => x.RelativeTo));
            // The expected values are 80 to all[1] and 980√2 to all[2].
            Near(80, d[0].Distance, 0.01);
            Near(980 * Math.Sqrt(2), d[1].Distance, 0.01);
            // Moving all[1] far to the right makes all[2] the nearest at the next update.
            all[1].ObjectBody.Position = new Vector2(5000, 1000);
        });
        Wait(0.1);
        Assert.Same(all[2], Ui(() => tracker.GetDistances(all[0])[0].RelativeTo));
        Ui(() => Gm.RemoveObject(all[2]));
        Wait(0.05);
        // Removing an object from the game also drops it from the tracker: its own query gives
        // null, and it leaves all[0]'s list.
        Assert.Null(Ui(() => tracker.GetDistances(all[2])));
        Assert.Same(all[1], Ui(() => tracker.GetDistances(all[0]).Single().RelativeTo));
    }
}
