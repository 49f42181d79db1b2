/*
 * Code-behind for the first enemy's visual; once the control has loaded, it tints the inner circle
 * a random bluish colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;

using FarseerGames.FarseerPhysics.Mathematics;

namespace VectorSpace.Graphics
{
    public partial class Enemy1 : UserControl
    {

        
        
        public Enemy1()
        {
            // Required to initialize variables
            InitializeComponent();

            Loaded += new RoutedEventHandler(Enemy1_Loaded);
        }

        private void Enemy1_Loaded(object sender, RoutedEventArgs e)
        {
            Random rand = new Random();
            // Random.Next excludes its upper bound, so red and green fall in 0-127 and blue in
            // 128-254, and blue is always the strongest channel.
            InnerCircleBrush.Color = Color.FromArgb(255, (byte)rand.Next(0, 128), (byte)rand.Next(0, 128), (byte)rand.Next(128, 255));
        }
    }
}
