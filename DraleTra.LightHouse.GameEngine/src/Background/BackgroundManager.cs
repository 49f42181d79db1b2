/*
 * Keeps a list of parallax background layers and steps them each frame with the camera of
 * GameManager.Current. GameManager calls Update during its frame loop and Clear when the game
 * stops. Each layer is built from a tile sprite, a size, an offset ratio and a scale ratio.
 */
using System.Collections.Generic;
using DraleTra.LightHouse.GameEngine.GameObjects;
using System.Windows.Controls;
using System.Windows;
using DraleTra.LightHouse.GameEngine.Cameras;

namespace DraleTra.LightHouse.GameEngine.Background
{
    public class BackgroundManager
    {
        public BackgroundManager()
        {
            backgrounds = new List<ParallaxBackground>();
            // Each background copies this flag when it is created. Changing it later only affects
            // backgrounds added afterwards.
            BackgroundsRotate = false;
        }

        List<ParallaxBackground> backgrounds;
        public bool BackgroundsRotate;

        
        /// <summary>
        /// Same as the full overload, with a scale ratio of 1.0.
        /// </summary>
        public void AddBackground(GameSprite tile, double width, double height, Point offsetRatio)
        {
            AddBackground(tile, width, height, offsetRatio, 1.0);
        }

        public void AddBackground(GameSprite tile, double width, double height, Point offsetRatio, double scaleRatio)
        {
            backgrounds.Add(new ParallaxBackground(
                tile,
                width, 
                height, 
                offsetRatio,
                scaleRatio,
                BackgroundsRotate));
        }

        public void Update()
        {
            // The camera is read again on every call rather than stored.
            BaseCamera camera = GameManager.Current.Camera;

            foreach (var background in backgrounds)
            {
                background.Update(camera);
            }
            
        }

        public void Clear()
        {
            // Each layer is detached from its parent element before the list is emptied.
            backgrounds.ForEach(b => b.TryRemoveFromParent());
            backgrounds.Clear();
        }
    }
}
