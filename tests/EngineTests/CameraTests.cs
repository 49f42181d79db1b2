// Cameras following their focus, and the sequence camera's steps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DraleTra.LightHouse.GameEngine.Cameras;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics.Mathematics;
using Xunit;

namespace EngineTests;

/// <summary>
/// Each check adds balls, starts the shared manager with one camera, lets real time pass with Wait,
/// then measures where a ball shows on the 800x600 view, centred at (400, 300).
/// </summary>
public class CameraTests : EngineTest
{
    // Where an object shows on the view: the playfield's offset plus its scale (cameras turn about their focus).
    static Point Screen(GameObject o)
    {
        // For example, Scale 0.5, a Canvas.Left of -100 and X 1000 give 0.5 * 1000 - 100 = 400,
        // the view's centre.
        return Ui(() => new Point((double)Gm.Playfield.GetValue(Canvas.LeftProperty) + Gm.Camera.Scale * o.ObjectBody.Position.X,
            (double)Gm.Playfield.GetValue(Canvas.TopProperty) + Gm.Camera.Scale * o.ObjectBody.Position.Y));
    }

    static void Shown(GameObject o, double x, double y, double dx, double dy)
    {
        Point p = Screen(o);
        Assert.True(Math.Abs(p.X - x) <= dx && Math.Abs(p.Y - y) <= dy && Ui(() => o.Sprite.InPlayfield),
            Gm.Camera.GetType().Name + " shows it at " + p.X + "," + p.Y);
    }

    [Fact]
    public void CentringCamerasKeepFocusInMiddle()
    {
        // The tolerance is how many pixels off the centre the ball may show after a second: 200
        // for the dynamic camera, which moves its view over time, and 0.01 for the rest.
        var cameras = new (Func<GameObject, BaseCamera> make, double tolerance)[]
        {
            (g => new ObjectCenterCamera(g), 0.01),
            (g => new DynamicObjectCenterCamera(g, 100000, g.ObjectBody.Position * -1), 200),
            (g => new ObjectCenterScalingCamera(g), 0.01),
            (g => new GravityRotatingCamera(g), 0.01),
        };
        try
        {
            // GravityRotatingCamera is expected to settle at a Rotate of 90 with gravity along +X;
            // the finally zeroes gravity again because all tests share this manager.
            Ui(() => Gm.Simulator.Gravity = new Vector2(10, 0));
            for (int i = 0; i < cameras.Length; i++)
            {
                // Ball i starts at x = 1000 + 600 * i, so 1000, 1600, 2200 and 2800; IgnoreGravity
                // keeps the sideways gravity from moving it, so only the camera moves.
                GameObject o = Ui(() => Ball(1000 + 600 * i, 700));
                o.ObjectBody.IgnoreGravity = true;
                Add(o);
                Start(Ui(() => cameras[i].make(o)));
                Wait(1);
                Shown(o, 400, 300, cameras[i].tolerance, cameras[i].tolerance);
                if (Gm.Camera is GravityRotatingCamera)
                    Near(90, Gm.Camera.Rotate, 0.01);
                if (Gm.Camera is ObjectCenterScalingCamera)
                    Assert.InRange(Gm.Camera.Scale, 0.5, 0.95);
                Ui(() => Gm.Stop());
            }
        }
        finally
        {
            Ui(() => Gm.Simulator.Gravity = Vector2.Zero);
        }
        GameObject ship = Ui(() => Ball(1000, 700));
        // Gravity is zero again and Ball sets no drag, so the ship keeps 25 units a second along X
        // and is expected left of centre, at 355 ± 35.
        ship.ObjectBody.LinearVelocity = new Vector2(25, 0);
        Add(ship);
        Start(new InvertedLinearVelocityCamera(ship, 80, 25));
        Wait(1);
        Shown(ship, 355, 300, 35, 0.01);
        Ui(() => Gm.Stop());
        // With little acceleration the dynamic camera slows down toward the object instead of overshooting it.
        GameObject still = Ui(() => Ball(1000, 700));
        Add(still);
        Start(Ui(() => new DynamicObjectCenterCamera(still, 100, new Vector2(-300, -400))));
        Wait(3);
        Shown(still, 435, 300, 35, 0.01);
    }

    [Fact]
    public void MultipleObjectCamerasFitAll()
    {
        var m1 = new MultipleObjectsScalingCamera();
        var m2 = new MultipleObjectsFocusScalingCamera { MaxScaleChangePerSecond = 100, MaxPosistionChangePerSecond = new Point(1e6, 1e6) };
        foreach (var (camera, track) in new (BaseCamera, Action<GameObject>)[] { (m1, m1.AddTrackedObject), (m2, m2.AddTrackedObject) })
        {
            // The balls span x -3000 to 2000 and y 0 to 1000, so fitting them on 800x600 needs a
            // scale of about 800 / 5000 = 0.16 or less.
            GameObject[] all = { Ui(() => Ball(0, 0)), Ui(() => Ball(2000, 1000)), Ui(() => Ball(-3000, 0)) };
            Add(all);
            Array.ForEach(all.Reverse().ToArray(), track);
            m2.FocusObject = all[0];
            Start(camera);
            Wait(0.2);
            foreach (GameObject o in all)
                if (camera == m2 && o == all[0])
                    Shown(o, 400, 300, 0.5, 0.5);
                else
                    Shown(o, 400, 300, 400, 300);
            double scale = camera.Scale;
            // Without the ball at -3000 the span is 2000 wide, allowing about 800 / 2000 = 0.4, so
            // the scale must now exceed 1.3 times the old one.
            Ui(() => Gm.RemoveObject(all[2]));
            Wait(0.2);
            Assert.True(camera.Scale > scale * 1.3);
            Ui(() => Gm.Stop());
        }
    }

    [Fact]
    public void SequenceCameraSteps()
    {
        var seq = new SequenceCamera();
        var steps = new List<Point>();
        int completed = 0;
        GameObject o = Ui(() => Ball(-300, 200));
        // Turned by pi/2, the ball's orientation focus at 100 is expected to leave the camera
        // centred at (-200, 200), 100 units along X from the ball.
        o.ObjectBody.Rotation = MathHelper.Pi / 2;
        Add(o);
        seq.SequenceItems.Add(new SequenceItem(0.2, new PointFocus(1000, 500), 1, () => steps.Add(seq.CameraWorldCenter)));
        seq.SequenceItems.Add(new SequenceItem(0.2, new GameObjectOrientationFocus(o, 100), 0.5, () => steps.Add(seq.CameraWorldCenter)));
        seq.SequenceComplete += (s, e) => completed++;
        Ui(() => { seq.StartSequence(); seq.MaxCameraVelocity = 1e6; });
        Start(seq);
        Wait(0.7);
        Assert.Equal(2, steps.Count);
        // The second item's callback must record exactly the first item's point, so it runs while
        // the camera is still there; the second item's 0.5 is the Scale expected at the end.
        Assert.Equal(new Point(1000, 500), steps[1]);
        Near(-200, 200, seq.CameraWorldCenter.ToVector());
        Assert.Equal(0.5, seq.Scale);
        Assert.Equal(1, completed);
    }
}
