// What game objects carry: engines, projectors, mounts, pools, particles, life and bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.Conditions;
using DraleTra.LightHouse.GameEngine.Effects;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Binding;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using DraleTra.LightHouse.GameEngine.GameObjects.LifeExt;
using DraleTra.LightHouse.GameEngine.GameObjects.Mounts;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using Xunit;

namespace EngineTests;

/// <summary>
/// Tests of what game objects carry; each one builds its objects, starts the game and then reads
/// positions, velocities and events after fixed waits.
/// </summary>
public class ObjectTests : EngineTest
{
    [Fact]
    public void EnginesPushAndBurstsRecover()
    {
        // Mass 10 sets the acceleration expected from each engine's force.
        GameObject ship = Ui(() => Ball(0, 0, mass: 10));
        var engine = new Engine(100);
        // The burst pushes with 1000 for 0.2 s, then needs 0.8 s before it can burst again.
        var burst = new BurstEngine(1000, TimeSpan.FromSeconds(0.2), TimeSpan.FromSeconds(0.8));
        double time = 0;
        // Sums the seconds of every update, so the steady engine's push can be checked against the
        // game's own elapsed time instead of the wall clock.
        EventHandler<UpdateEventArgs> clock = (s, e) => time += e.ElapsedSeconds;
        ship.AddEngine(Vector2.Zero, 0, engine);
        // Mounted a quarter turn round, the burst is expected to push along −X while the plain
        // engine pushes along +Y.
        ship.AddEngine(Vector2.Zero, MathHelper.Pi / 2, burst);
        Add(ship);
        Start();
        Ui(() => { engine.AccelPressure = burst.AccelPressure = 2; Gm.UpdateStarted += clock; });
        Wait(0.4);
        var (v, t) = Ui(() => (ship.ObjectBody.LinearVelocity, time));
        Assert.False(burst.CanBurst);
        // Expected values are force × time / mass: 1000 × 0.2 / 10 = 20 along −X for the burst,
        // and 100 × t / 10 = 10t along +Y for the engine.
        Near(-20, v.X, 0.2);
        Near(10 * t, v.Y, 0.1);
        Wait(0.35);
        // At about 0.75 s the burst is still inside its 0.8 s recovery, so X has not changed.
        Assert.Equal(v.X, Ui(() => ship.ObjectBody.LinearVelocity.X));
        Wait(0.6);
        Ui(() => Gm.UpdateStarted -= clock);
        // By about 1.35 s the recovery has ended and a second 0.2 s burst adds another −20, giving
        // −40.
        Near(-40, ship.ObjectBody.LinearVelocity.X, 0.2);
    }

    [Fact]
    public void ProjectorsFireWithinBuffers()
    {
        GameObject ship = Ui(() => Ball(0, 0));
        var shots = new List<GameObject>();
        var pushed = new List<GameObject>();
        var twinShots = new List<GameObject>();
        VelocityProjector gun = null;
        Ui(() =>
        {
            ship.ObjectBody.LinearVelocity = new Vector2(50, 0);
            // Fires every 100 ms at speed 300 relative to the ship.
            gun = new VelocityProjector(() => Ball(0, 0, 2), 300, TimeSpan.FromMilliseconds(100));
            // Allows only 3 shots in any 1 s, so within 0.6 s the buffer, not the 100 ms rate, is
            // what limits the gun.
            gun.AddProjectileDelay(new ProjectileBuffer(3, TimeSpan.FromSeconds(1)));
            gun.ProjectileFired += (s, e) => shots.Add(e.GameObj);
            ship.AddProjector(new Vector2(0, -20), 0, gun);
            var thruster = new ForceProjector(() => Ball(0, 0, 2), 10000, TimeSpan.FromMilliseconds(100));
            thruster.ProjectileFired += (s, e) => pushed.Add(e.GameObj);
            // The thruster is mounted 30 to the right and turned a quarter turn.
            ship.AddProjector(new Vector2(30, 0), MathHelper.Pi / 2, thruster);
            gun.Firing = thruster.Firing = true;
        });
        Add(ship);
        Start();
        Wait(0.6);
        Ui(() =>
        {
            Assert.Equal(3, shots.Count);
            Assert.True(pushed.Count > 3);
            Assert.All(shots.Concat(pushed), p => Assert.Contains(p, Gm.Objects));
            // Each shot gets the ship's (50, 0) plus 300 straight up, since the gun is mounted at
            // angle 0.
            Assert.All(shots, p => Assert.Equal(new Vector2(50, -300), p.ObjectBody.LinearVelocity));
            // The thruster's mount turns its push from up to the right (on average, as pushed shots may knock each other).
            Assert.True(pushed.Average(p => p.ObjectBody.LinearVelocity.X) > 70 && Math.Abs(pushed.Average(p => p.ObjectBody.LinearVelocity.Y)) < 5);
            // A copy of the gun, held back by nothing it fired, shoots at once.
            Projector twin = gun.Clone();
            twin.ProjectileFired += (s, e) => twinShots.Add(e.GameObj);
            ship.AddProjector(new Vector2(0, -20), 0, twin);
            twin.Firing = true;
        });
        Wait(0.1);
        Assert.NotEmpty(twinShots);
        // The original gun's buffer still holds it at 3 shots while the copy fires.
        Assert.Equal(3, shots.Count);
    }

    [Fact]
    public void MountsPlaceAndCarry()
    {
        var shots = new List<Vector2>();
        GameObject host = null, turret = null, carrier = null, held = null, sight = null;
        Ui(() =>
        {
            host = Ball(100, 100);
            host.ObjectBody.IsStatic = true;
            // A static host turned a quarter turn: mount offsets are rotated by it, so (0, −20)
            // becomes (20, 0).
            host.ObjectBody.Rotation = MathHelper.Pi / 2;
            host.ObjectBody.LinearVelocity = new Vector2(30, 0);
            var gun = new VelocityProjector(() => Ball(0, 0, 2), 100, TimeSpan.FromSeconds(10)) { Firing = true };
            // The gun's 10 s interval allows one shot within the 0.3 s wait.
            host.AddProjector(new Vector2(0, -20), 0, gun);
            gun.ProjectileFired += (s, e) => shots.AddRange(new[] { e.GameObj.ObjectBody.Position, e.GameObj.ObjectBody.LinearVelocity });
            turret = Ball(0, 0, 5);
            // A fixed mount at (0, 30) rotates to (−30, 0), which puts the turret at (70, 100).
            host.GenericMounts.Add(new GameObjectMount(new Vector2(0, 30), 0, host, turret, GameObjectMount.JointType.Fixed));
            carrier = Ball(-500, 0);
            carrier.ObjectBody.LinearVelocity = new Vector2(50, 0);
            var grab = new VelocityProjector(() => Ball(0, 0, 2), 100, TimeSpan.FromSeconds(10)) { Firing = true };
            // The projectile fired from this mount is expected to stay attached 20 above the
            // carrier while the carrier moves.
            carrier.ProjectorMounts.Add(new AttachingProjectorMount(new Vector2(0, -20), Vector2.Zero, 0, carrier, grab));
            grab.ProjectileFired += (s, e) => held = e.GameObj;
        });
        Add(host, carrier);
        Start();
        Wait(0.3);
        Ui(() =>
        {
            Assert.Equal(2, shots.Count);
            // The gun offset rotates to (20, 0), so the shot starts at (120, 100).
            Near(120, 100, shots[0], 0.01);
            // The shot's velocity is 100 along the rotated facing (+X) plus the host's 30, even
            // though the host is static.
            Near(130, 0, shots[1], 0.01);
            Assert.Contains(turret, Gm.Objects);
            Near(70, 100, turret.ObjectBody.Position);
            Assert.True(carrier.ObjectBody.Position.X > -490);
            Near(0, -20, held.ObjectBody.Position - carrier.ObjectBody.Position, 1);
            // Mounted on a host already in play, with limits set after the mount is made.
            sight = Ball(0, 0, 3);
            // Offset (0, −30) rotates to (30, 0), which puts the sight at (130, 100).
            var mount = new GameObjectMount(new Vector2(0, -30), 0, host, sight, GameObjectMount.JointType.Rotating);
            // Both limits are 0.5, which pins the rotating joint at 0.5 rad from the host, so the
            // sight's rotation is π/2 + 0.5.
            mount.MinAngle = mount.MaxAngle = 0.5f;
            host.GenericMounts.Add(mount);
        });
        Wait(0.05);
        GameObject copy = Ui(() =>
        {
            Near(130, 100, sight.ObjectBody.Position);
            Near(MathHelper.Pi / 2 + 0.5, sight.ObjectBody.Rotation, 0.01);
            // The copy is moved away from the host before it is added; GenericMounts[1] on the
            // copy is the sight's mount, because it was added after the turret's.
            GameObject c = host.Clone();
            c.ObjectBody.Position = new Vector2(500, 500);
            Gm.AddObject(c);
            return c;
        });
        Wait(0.05);
        Ui(() =>
        {
            Near(0.5, ((GameObjectMount)copy.GenericMounts[1]).MountedObject.ObjectBody.Rotation, 0.01);
            // Removing the host is expected to take its mounted turret out of the game too.
            Gm.RemoveObject(host);
        });
        Wait(0.05);
        Assert.DoesNotContain(turret, Gm.Objects);
    }

    [Fact]
    public void PoolsTakeBackDisposed()
    {
        int made = 0;
        // The factory counts every sprite it makes, so the checks below show when the pool reuses
        // one and when it has to make a new one.
        SpritePool sprites = Ui(() => new SpritePool(() => { made++; return new GameSprite(new Ellipse(), 4, 4); }, 1));
        var objects = new GameObjectPool(() => Ball(0, 0), 0);
        var (first, o) = Ui(() =>
        {
            GameSprite s = sprites.GetSprite();
            sprites.GetSprite();
            // Only the first sprite goes to an object; the second is never given back, so it
            // cannot be returned to the pool.
            Gm.AddObject(new SimpleObject(s, BodyFactory.Instance.CreateCircleBody(1, 1)));
            return (s, objects.GetObject());
        });
        Add(o);
        Start();
        Wait(0.05);
        // ToList takes a snapshot, so objects are not removed from the collection that is being
        // enumerated.
        Ui(() => Gm.Objects.ToList().ForEach(Gm.RemoveObject));
        Wait(0.05);
        Ui(() =>
        {
            Assert.Equal(2, made);
            // The removed object's sprite comes back to the pool; with no other sprite returned,
            // the next request has to make a third one.
            Assert.Same(first, sprites.GetSprite());
            Assert.NotSame(first, sprites.GetSprite());
            Assert.Equal(3, made);
            // The object pool also hands back the removed object first and then makes a new one.
            Assert.Same(o, objects.GetObject());
            Assert.NotSame(o, objects.GetObject());
        });
    }

    [Fact]
    public void ParticlesSpreadAndFade()
    {
        var generator = Ui(() => new ParticleGenerator(new LifeSpan(300.0), ParticleSprite.CreateParticleSprite(Colors.Red, 2), 1));
        Start();
        Ui(() =>
        {
            // Two particles starting at (100, 50) and moving 200 to the right.
            generator.CreateInstance(new Vector2(100, 50), new Vector2(200, 0));
            generator.CreateInstance(new Vector2(100, 50), new Vector2(200, 0));
            // An explosion of 20 particles at (−100, 0).
            Explosions.AddSimpleExplosion(20, new Vector2(-100, 0), new Vector2(0, -100), 0.5f, 0.2f, 300, 50, Colors.Blue);
        });
        Wait(0.1);
        Ui(() =>
        {
            // 22 = the 2 generator particles plus the 20 explosion particles.
            Assert.Equal(22, Gm.Objects.Count);
            Assert.Equal(2, Gm.Objects.Count(p => p.ObjectBody.Position.X > 0));
            foreach (SimpleObject p in Gm.Objects)
            {
                Vector2 v = p.ObjectBody.LinearVelocity;
                if (p.ObjectBody.Position.X > 0)
                    Near(200, v.X, 0.1);
                else
                    Assert.True(v.Length() > 79.9 && v.Length() < 120.1 && Math.Abs(Calculator.VectorToRadians(v)) < 0.51, v.X + "," + v.Y);
            }
        });
        Wait(0.4);
        // About 0.5 s after the start, every particle has run out its lifespan and left the game.
        Assert.Empty(Gm.Objects);
    }

    [Fact]
    public void LifeTakesDamageHealsAndDies()
    {
        var hits = new List<DamageEventArgs>();
        var deaths = new List<DamageEventArgs>();
        GameObject ship = Ui(() => Ball(100, 0));
        LifeInfo life = null;
        // Each bullet starts at the origin moving 600 toward the ship at x = 100, and removes
        // itself as soon as it causes damage.
        Func<double, GameObject> shoot = damage =>
        {
            GameObject b = Ball(0, 0, 4);
            b.ObjectBody.LinearVelocity = new Vector2(600, 0);
            b.SetDamage(damage).DamageCaused += (s, e) => Gm.RemoveObject(e.SourceObject);
            Gm.AddObject(b);
            return b;
        };
        GameObject bullet = Ui(() =>
        {
            ship.ObjectBody.IsStatic = true;
            life = ship.SetLife(1.0);
            life.Damaged += (s, e) => hits.Add(e);
            life.Destroyed += (s, e) => deaths.Add(e);
            Gm.AddObject(ship);
            return shoot(0.3);
        });
        Start();
        Wait(0.4);
        Assert.Same(bullet, hits.Single().SourceObject);
        Assert.Same(ship, hits[0].DamagedObject);
        // 1.0 − 0.3 = 0.7.
        Near(0.7, life.CurrentHealth, 1e-9);
        Assert.DoesNotContain(bullet, Gm.Objects);
        // Healing at 1 per second for 0.5 s would give 0.7 + 0.5 = 1.2, but health is expected to
        // stop at its 1.0 maximum.
        Ui(() => life.HealRate = 1);
        Wait(0.5);
        Assert.Equal(1.0, life.CurrentHealth);
        // Damage of 5 is more than the ship's full health, so it is destroyed and Destroyed fires
        // once.
        Ui(() => shoot(5));
        Wait(0.4);
        Assert.Same(ship, deaths.Single().DamagedObject);
        Assert.True(life.IsDestroyed);
        Ui(() => Gm.RemoveObject(ship));
        Wait(0.05);
        // After the ship is removed from the game, it no longer carries life info.
        Assert.Null(ship.GetLife());
    }

    [Fact]
    public void BindersShowObjectValues()
    {
        var bar = new Rectangle();
        var clock = new Rectangle();
        GameObject ship = Ui(() => Ball(0, 0));
        LifeInfo life = Ui(() =>
        {
            LifeInfo l = ship.SetLife(100);
            // Binds the bar's width to health as a fraction of the maximum: 100 of 100 gives 1.0,
            // and 25 gives 0.25.
            new Binder(LifeInfoBindingFactory.LifeInfoPercentUpdater, l, 0d) { BindingInfo = new BindingInfo(bar, FrameworkElement.WidthProperty) }
                .CreateBinding(ship, BindingMode.OneWay, null);
            // The clock's height follows the timer's remaining time, which counts down from 5000;
            // after about 0.1 s it is expected to be between 4000 and 4990.
            var timer = new TimerCondition(5000);
            Gm.Conditions.Add(timer);
            // A game binding, not tied to any object, unlike the ship's binding above.
            new Binder(TimerConditionBindingFactory.BinderUpdater, timer, 0d) { BindingInfo = new BindingInfo(clock, FrameworkElement.HeightProperty) }
                .CreateGameBinding(BindingMode.OneWay, null);
            return l;
        });
        Add(ship);
        Start();
        Wait(0.1);
        Assert.Equal(1.0, Ui(() => bar.Width));
        Ui(() => life.CurrentHealth = 25);
        Wait(0.1);
        Assert.Equal(0.25, Ui(() => bar.Width));
        double left = Ui(() => clock.Height);
        Assert.InRange(left, 4000, 4990);
        Wait(0.1);
        Assert.True(Ui(() => clock.Height) < left);
        Ui(() => Gm.RemoveObject(ship));
        Wait(0.05);
        // Removing the ship removes its binding, and the width returns to its unset NaN.
        Assert.True(double.IsNaN(Ui(() => bar.Width)));
        Ui(() => Gm.Stop());
        // Stopping the game removes the game binding in the same way.
        Assert.True(double.IsNaN(clock.Height));
    }
}
