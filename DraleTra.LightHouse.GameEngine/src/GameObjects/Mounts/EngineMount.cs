/*
 * A mount that carries an Engine. Before each physics step it turns the engine's current force
 * into a push on the body it is mounted to.
 */
using System;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Mounts
{
    public class EngineMount : Mount
    {
        public EngineMount(Vector2 location, float orientation, GameObject mountedTo, Engine engine)
            : base(location, orientation, mountedTo)
        {
            this.Engine = engine;
        }

        public Engine Engine { get; private set; }

        public override Mount Clone(GameObject mountedTo)
        {
            // The new mount receives the result of Engine.Clone, not this mount's Engine instance.
            Engine engine = Engine.Clone();
            return new EngineMount(Location, Orientation, mountedTo, engine);
        }

        public override void PreSimUpdate(TimeSpan elapsed)
        {
            Engine.PreSimUpdate(elapsed);
            if (Engine.CurrentForce != 0)
            {
                // The force points along local +Y. It is rotated by the mount's rotation and
                // applied at Location; a force of 5 at rotation 0 pushes with (0, 5). A zero force
                // skips all of this.
                Vector2 forceVector = new Vector2(0, Engine.CurrentForce);
                Calculator.RotateVector(ref forceVector, GetMountedRoation());
                MountedTo.ObjectBody.ApplyForceAtLocalPoint(forceVector, Location);
            }
        }

        public override void Dispose()
        {
            Engine = null;
            base.Dispose();
        }
    }
}
