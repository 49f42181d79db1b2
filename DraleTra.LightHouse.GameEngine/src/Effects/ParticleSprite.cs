using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.Effects
{
    public class ParticleSprite : GameSprite
    {
        /// <summary>
        /// Create a particle sprite
        /// </summary>
        private ParticleSprite(FrameworkElement gfx, Vector2 center, double width, double height)
            : base(gfx, center, width, height) { }

        /// <summary>
        /// Creates a Particle sprite passing a color and a radius
        /// </summary>
        public static ParticleSprite CreateParticleSprite(Color color, double radius)
        {
            // The radius is doubled to give the ellipse's width and height, so radius 5 gives a
            // 10×10 particle.
            return CreateParticleSprite(new SolidColorBrush(color), radius * 2, radius * 2);
        }

        /// <summary>
        /// makes a particle sprite using a brush
        /// </summary>
        public static ParticleSprite CreateParticleSprite(Brush brush, double width, double height)
        {
            Ellipse ell = new Ellipse();
            ell.Width = width;
            ell.Height = height;
            ell.Fill = brush;
            return new ParticleSprite(ell, new Vector2((float)(width / 2), (float)(height / 2)), width, height);
        }

        /// <summary>
        /// Clones this sprite's element into a new particle sprite
        /// </summary>
        public override GameSprite Clone()
        {
            // Assumes the element is the Ellipse made by CreateParticleSprite; any other element
            // makes the cast throw.
            Ellipse elip = (Ellipse)this.GfxElement;
            return CreateParticleSprite(elip.Fill, elip.Width, elip.Height);
        }
    }
}
