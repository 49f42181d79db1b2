/*
 * Builds a sprite whose graphic is a Canvas of equal-sized circular stars at random positions, all
 * filled with one brush. Clone copies such a field star for star by reading the size, fill and
 * position back from the canvas children. One static Random, shared by every field and exposed
 * through Random, supplies the positions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VectorSpace.Asteroids
{
    public class StarField : DraleTra.LightHouse.GameEngine.GameObjects.GameSprite
    {
        private static Random m_random = new Random();
        public static Random Random
        {
            get { return m_random; }
        }

        private StarField(FrameworkElement gfx)
            : base(gfx)
        {
        }

        public static StarField CreateStarField(int count, Color color, double width, double height)
        {
            // Uses a default star diameter of 2.
            return CreateStarField(count, color, width, height, 2d);
        }
        public static StarField CreateStarField(int count, Color color, 
            double width, double height, double diameter)
        {
            Random random = StarField.Random;
            Canvas starfield = new Canvas();
            starfield.Width = width;
            starfield.Height = height;
            // The canvas keeps its full size, but the placement range shrinks by one diameter so
            // every circle lies fully inside; with a width of 800 and a diameter of 2, left
            // offsets fall in [0, 798).
            width -= diameter;
            height -= diameter;

            // A single brush is shared by all stars in the field.
            SolidColorBrush brush = new SolidColorBrush(color);
            for (int i = 0; i < count; i++)
            {
                Ellipse star = new Ellipse();
                star.Width = diameter;
                star.Height = diameter;
                star.Fill = brush;
                starfield.Children.Add(star);

                star.SetValue(Canvas.LeftProperty, random.NextDouble() * width);
                star.SetValue(Canvas.TopProperty, random.NextDouble() * height);

            }

            return new StarField(starfield);
        }

        public override DraleTra.LightHouse.GameEngine.GameObjects.GameSprite Clone()
        {
            // This expects GfxElement to be a Canvas whose children are all Ellipses, which is the
            // layout CreateStarField builds.
            Canvas oldStars = (Canvas)GfxElement;
            Canvas starfield = new Canvas();
            starfield.Width = oldStars.Width;
            starfield.Height = oldStars.Height;

            foreach (Ellipse oldStar in oldStars.Children)
            {
                Ellipse star = new Ellipse();
                star.Width = oldStar.Width;
                star.Height = oldStar.Height;
                // The copy reuses the original Fill brush object instead of creating a new one.
                star.Fill = oldStar.Fill;
                starfield.Children.Add(star);

                star.SetValue(Canvas.LeftProperty, oldStar.GetValue(Canvas.LeftProperty));
                star.SetValue(Canvas.TopProperty, oldStar.GetValue(Canvas.TopProperty));

            }
            return new StarField(starfield);
        }
    }
}
