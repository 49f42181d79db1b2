// Stand-in for Farseer Physics 2.x's BodyFactory, GeomFactory and JointFactory.
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Factories
{
    /// <summary>
    /// Overloads taking a PhysicsSimulator also add what they make to it.
    /// </summary>
    public class BodyFactory
    {
        private static readonly BodyFactory instance = new BodyFactory();

        private BodyFactory() { }

        public static BodyFactory Instance { get { return instance; } }

        public Body CreateCircleBody(float radius, float mass)
        {
            return new Body { Mass = mass, MomentOfInertia = mass * radius * radius / 2 };
        }

        public Body CreateRectangleBody(PhysicsSimulator physicsSimulator, float width, float height, float mass)
        {
            Body body = new Body { Mass = mass, MomentOfInertia = mass * (width * width + height * height) / 12 };
            physicsSimulator.Add(body);
            return body;
        }

        public Body CreatePolygonBody(Vertices vertices, float mass)
        {
            return new Body { Mass = mass, MomentOfInertia = mass * vertices.GetMomentOfInertia() };
        }

        public Body CreatePolygonBody(PhysicsSimulator physicsSimulator, Vertices vertices, float mass)
        {
            Body body = CreatePolygonBody(vertices, mass);
            physicsSimulator.Add(body);
            return body;
        }

        /// <summary>
        /// A new body of the same make (mass, inertia, drag, static, gravity), at rest at the origin.
        /// </summary>
        public Body CreateBody(Body body)
        {
            return new Body
            {
                Mass = body.Mass,
                MomentOfInertia = body.MomentOfInertia,
                LinearDragCoefficient = body.LinearDragCoefficient,
                RotationalDragCoefficient = body.RotationalDragCoefficient,
                IsStatic = body.IsStatic,
                IgnoreGravity = body.IgnoreGravity
            };
        }
    }

    /// <summary>
    /// Geoms are centred on their body: polygon vertices are moved so their centroid is at the
    /// body's position (the caller's list is left as it was). The collision grid size that
    /// Farseer's narrow phase used is accepted and not needed here.
    /// </summary>
    public class GeomFactory
    {
        private static readonly GeomFactory instance = new GeomFactory();

        private GeomFactory() { }

        public static GeomFactory Instance { get { return instance; } }

        public Geom CreateCircleGeom(Body body, float radius, int numberOfEdges)
        {
            Vertices vertices = new Vertices();
            for (int i = 0; i < numberOfEdges; i++)
                vertices.Add(Calculator.RadiansToVector(i * MathHelper.TwoPi / numberOfEdges) * radius);
            return new Geom(body, vertices);
        }

        public Geom CreateRectangleGeom(PhysicsSimulator physicsSimulator, Body body, float width, float height)
        {
            Vertices vertices = new Vertices();
            vertices.Add(new Vector2(-width / 2, -height / 2));
            vertices.Add(new Vector2(width / 2, -height / 2));
            vertices.Add(new Vector2(width / 2, height / 2));
            vertices.Add(new Vector2(-width / 2, height / 2));
            Geom geom = new Geom(body, vertices);
            physicsSimulator.Add(geom);
            return geom;
        }

        public Geom CreatePolygonGeom(Body body, Vertices vertices, float collisionGridSize)
        {
            Vector2 centroid = vertices.GetCentroid();
            Vertices centred = new Vertices();
            foreach (Vector2 v in vertices)
                centred.Add(v - centroid);
            return new Geom(body, centred);
        }

        public Geom CreatePolygonGeom(PhysicsSimulator physicsSimulator, Body body, Vertices vertices, float collisionGridSize)
        {
            Geom geom = CreatePolygonGeom(body, vertices, collisionGridSize);
            physicsSimulator.Add(geom);
            return geom;
        }

        /// <summary>
        /// A copy of geom's outline and collision settings on another body; Tag and OnCollision
        /// are not copied.
        /// </summary>
        public Geom CreateGeom(Body body, Geom geom)
        {
            return new Geom(body, geom.LocalVertices)
            {
                CollisionCategories = geom.CollisionCategories,
                CollidesWith = geom.CollidesWith,
                CollisionGroup = geom.CollisionGroup,
                FrictionCoefficient = geom.FrictionCoefficient
            };
        }
    }

    /// <summary>
    /// Makes joints and adds them to the simulator; a joint leaves it when one of its bodies is
    /// disposed.
    /// </summary>
    public class JointFactory
    {
        private static readonly JointFactory instance = new JointFactory();

        private JointFactory() { }

        public static JointFactory Instance { get { return instance; } }

        public RevoluteJoint CreateRevoluteJoint(PhysicsSimulator physicsSimulator, Body body1, Body body2, Vector2 initialAnchorPosition)
        {
            RevoluteJoint joint = new RevoluteJoint(body1, body2, initialAnchorPosition);
            physicsSimulator.Add(joint);
            return joint;
        }

        public PinJoint CreatePinJoint(PhysicsSimulator physicsSimulator, Body body1, Vector2 anchor1, Body body2, Vector2 anchor2)
        {
            PinJoint joint = new PinJoint(body1, anchor1, body2, anchor2);
            physicsSimulator.Add(joint);
            return joint;
        }

        public AngleLimitJoint CreateAngleLimitJoint(PhysicsSimulator physicsSimulator, Body body1, Body body2, float min, float max)
        {
            AngleLimitJoint joint = new AngleLimitJoint(body1, body2, min, max);
            physicsSimulator.Add(joint);
            return joint;
        }
    }
}
