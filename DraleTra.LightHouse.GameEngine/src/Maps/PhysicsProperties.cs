/*
 * Holds optional physics settings, used mainly while loading maps, and copies only the settings
 * that were set onto a game object's body and geometry. Each setting is a nullable in a private
 * PhysData, so "not set" stays distinct from false or zero. ApplyProperties leaves any unset value
 * as the body or geometry already has it.
 */
using System.Windows;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    //PhysicsProperties are  a set of properties that apply to physics bodies only.
    //it's useful for loading, but should really be integrated into the PhysicsObject class system
    public class PhysicsProperties : DependencyObject
    {
        //currently this information is really only used for loading.
        private class PhysData
        {
            public bool? IsStatic;
            public float? Mass;
            public float? FrictionCoefficient;
        }


        private PhysData physData;

        public bool IsStatic
        {
            // Reading a property before it has been set throws, because the nullable holds no
            // value.
            get { return this.physData.IsStatic.Value; }
            set { this.physData.IsStatic = value; }
        }

        public double Mass
        {
            get { return this.physData.Mass.Value; }
            // Narrowed to float for the physics body, so precision beyond float is lost.
            set { this.physData.Mass = (float)value; }
        }

        public double FrictionCoefficient
        {
            get { return this.physData.FrictionCoefficient.Value; }
            set { this.physData.FrictionCoefficient = (float)value; }
        }

        public PhysicsProperties()
        {
            this.physData = new PhysData();
        }

        public void ApplyProperties(GameObject gobj)
        {
            gobj.ObjectBody.IsStatic = ApplyProperty(physData.IsStatic, gobj.ObjectBody.IsStatic);
            gobj.ObjectBody.Mass = ApplyProperty(this.physData.Mass, gobj.ObjectBody.Mass);
            gobj.ObjectGeom.FrictionCoefficient = ApplyProperty(physData.FrictionCoefficient, gobj.ObjectGeom.FrictionCoefficient);
        }

        /// <summary>
        /// Returns the set value, or else the target passed in; for example, with Mass unset the
        /// body keeps its current mass.
        /// </summary>
        private float ApplyProperty(float? property, float target)
        {
            if (property.HasValue)
                target = property.Value;
            return target;
        }

        private bool ApplyProperty(bool? property, bool target)
        {
            if (property.HasValue)
                target = property.Value;
            return target;
        }
    }
}
