// Stand-in for Farseer Physics 2.x's Contact, ContactList and CollisionCategory.
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Collisions
{
    [Flags]
    public enum CollisionCategory
    {
        Cat1 = 1,
        Cat2 = 2,
        All = int.MaxValue
    }

    /// <summary>
    /// A point of one geom found inside the other: Normal (unit) is the way the second geom of the
    /// pair must move to get out, Separation how far.
    /// </summary>
    public class Contact
    {
        internal Contact(Vector2 position, Vector2 normal, float separation)
        {
            Position = position;
            Normal = normal;
            Separation = separation;
        }

        public Vector2 Position { get; private set; }
        internal Vector2 Normal;
        internal float Separation;
    }

    public class ContactList : List<Contact> { }
}
