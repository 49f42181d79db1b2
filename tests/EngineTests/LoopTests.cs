// The game loop and the life cycle of its objects.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.Cameras;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;
using Xunit;

namespace EngineTests;

/// <summary>
/// Each check drives the shared manager in real time: it adds balls, starts it, sleeps with Wait,
/// which also rethrows what failed on the UI thread, and reads state back through Ui.
/// </summary>
public class LoopTests : EngineTest
{
    [Fact]
    public void StartPauseResumeStop()
    {
        var states = new List<GameManagerState>();
        // Records State as each event fires, so the expected list shows that Pause and Resume have
        // already changed the state when their events run.
        EventHandler log = (s, e) => states.Add(Gm.State);
        GameObject b = Ui(() => Ball(100, 100));
        b.ObjectBody.LinearVelocity = new Vector2(100, 0);
        Ui(() => { Gm.GameStarted += log; Gm.GamePaused += log; Gm.GameResumed += log; Gm.GameStopped += log; });
        Add(b);
        Start();
        Wait(0.2);
        // At 100 units a second with no drag, 0.2 s moves the ball about 20 from x 100, so being
        // past 110 shows that frames ran.
        Assert.True(Ui(() => b.ObjectBody.Position.X) > 110);
        // Pausing and reading x in one UI call leaves no frame between them, which lets the later
        // comparison be exact.
        float x = Ui(() => { Gm.Pause(); return b.ObjectBody.Position.X; });
        Wait(0.2);
        Assert.Equal(x, Ui(() => b.ObjectBody.Position.X));
        var resumed = Stopwatch.StartNew();
        Ui(() => Gm.Resume());
        Wait(0.1);
        // After about 0.1 s the ball may have moved from 1 to at most 100 times the seconds since
        // Resume, about 10, so the 0.2 s spent paused must not be made up.
        Assert.InRange(Ui(() => b.ObjectBody.Position.X) - x, 1, 100 * resumed.Elapsed.TotalSeconds);
        Ui(() => { Gm.Stop(); Gm.GameStarted -= log; Gm.GamePaused -= log; Gm.GameResumed -= log; Gm.GameStopped -= log; });
        Assert.Equal(new[] { GameManagerState.Running, GameManagerState.Paused, GameManagerState.Running, GameManagerState.Stopped }, states);
        Assert.Empty(Gm.Objects);
        Assert.Empty(Gm.Simulator.BodyList);
        Assert.DoesNotContain(Gm.Playfield, View.Children);
    }

    [Fact]
    public void ObjectsJoinLeaveAndExpire()
    {
        var log = new List<string>();
        GameObject a = null, brief = null, late = null;
        Ui(() =>
        {
            a = Ball(0, 0);
            a.Added += (s, e) => log.Add("added");
            a.Removed += (s, e) => log.Add("removed");
            a.Disposing += (s, e) => log.Add("disposed");
            brief = Ball(100, 0, lifeMs: 400);
            brief.LifeSpanElapsed += (s, e) => log.Add("expired");
            late = Ball(200, 0);
            Gm.AddObject(a);
            Gm.AddObject(brief);
            Gm.AddObject(late, TimeSpan.FromSeconds(0.6));
            TimedAction.Create(0.3, () => log.Add("timed"));
        });
        Start();
        Wait(0.1);
        Assert.Equal(new[] { a, brief }, Ui(() => Gm.Objects.ToArray()));
        Wait(0.8);
        // By about 0.9 s brief's 400 ms have run out, and late has joined behind a after its 0.6 s
        // delay.
        Assert.Equal(new[] { a, late }, Ui(() => Gm.Objects.ToArray()));
        Ui(() => Gm.RemoveObject(a));
        Wait(0.05);
        // The order follows the clock: added at start, timed at 0.3 s, expired at 0.4 s, then
        // removed and disposed when a, which lacks KeepAliveAfterRemove, is taken out.
        Assert.Equal(new[] { "added", "timed", "expired", "removed", "disposed" }, log);
        Assert.Equal(new[] { late }, Gm.Objects);
    }

    [Fact]
    public void ManagerRules()
    {
        var log = new List<string>();
        string tag = "ship";
        GameObject a = Ui(() => Ball(0, 0)), b = Ui(() => Ball(500, 500));
        a.Tag = tag;
        a.KeepAliveAfterRemove = true;
        Add(a, b);
        Start();
        Wait(0.05);
        Ui(() =>
        {
            Gm.RemoveObject(a);
            Gm.AddObject(a);
            Gm.RemoveObject(b);
            Assert.Null(Gm.FindByTag(new string(tag.ToCharArray())));
            // Fresh, unadded balls probe the area: the one at (505, 500) overlaps only b, just
            // removed, so false; the one at (15, 0) is 15 from a, under the 20 of two radii of 10,
            // so true.
            Assert.False(Gm.AreaOccupied(Ball(505, 500).ObjectGeom));
            Assert.True(Gm.AreaOccupied(Ball(15, 0).ObjectGeom));
            GameObject c = Ball(1000, 0), gone = Ball(0, 900), kept = Ball(0, 900);
            Gm.AddObject(c);
            Assert.True(Gm.AreaOccupied(Ball(1005, 0).ObjectGeom));
            Assert.False(Gm.AreaOccupied(c.ObjectGeom));
            kept.KeepAliveAfterRemove = true;
            gone.Disposing += (s, e) => log.Add("gone");
            kept.Disposing += (s, e) => log.Add("kept");
            // Both objects and the timed action wait 10 s, so all are pending at Stop: gone is
            // disposed, kept is not, and only the action's second callback runs.
            Gm.AddObject(gone, TimeSpan.FromSeconds(10));
            Gm.AddObject(kept, TimeSpan.FromSeconds(10));
            TimedAction.Create(10, () => log.Add("ran"), () => log.Add("not run"));
        });
        Wait(0.05);
        Assert.Same(a, Gm.FindByTag(tag));
        Assert.DoesNotContain(b, Gm.Objects);
        Ui(() => Gm.Stop());
        Assert.Equal(new[] { "gone", "not run" }, log);
    }

    [Fact]
    public void SpritesShowOnlyInView()
    {
        GameObject anchor = Ui(() => Ball(0, 0)), o = Ui(() => Ball(2000, 0));
        Add(anchor, o);
        Start(new ObjectCenterCamera(anchor));
        // Shown needs the InPlayfield flag and also the sprite being a child of the playfield
        // canvas, so an off-view sprite is expected to be taken off the canvas.
        Func<bool> shown = () => Ui(() => o.Sprite.InPlayfield && Gm.Playfield.Children.Contains(o.Sprite));
        Wait(0.1);
        Assert.False(shown());
        Ui(() => o.ObjectBody.Position = new Vector2(300, -200));
        Wait(0.1);
        Assert.True(shown());
        Assert.Equal(new System.Windows.Point(300, -200), Ui(() => o.Sprite.GetPosistion()));
        Ui(() => o.ObjectBody.Position = new Vector2(-900, 0));
        Wait(0.1);
        Assert.False(shown());
        // A big sprite whose centre lies past the view's right and bottom edges still reaches into it, and so does one that covers the whole view.
        GameObject big = Ui(() => Ball(700, 600, 800)), cover = Ui(() => Ball(0, 0, 1000));
        // In Farseer, geoms sharing a non-zero collision group do not collide, so the large
        // overlapping balls don't push each other or the others apart.
        Ui(() => Array.ForEach(new[] { anchor, o, big, cover }, b => b.ObjectGeom.CollisionGroup = 1));
        Add(big, cover);
        Wait(0.1);
        Assert.All(new[] { big, cover }, b => Assert.True(Ui(() => b.Sprite.InPlayfield && Gm.Playfield.Children.Contains(b.Sprite))));
    }
}
