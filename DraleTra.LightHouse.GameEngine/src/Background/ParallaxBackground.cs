using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DraleTra.LightHouse.GameEngine.Cameras;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace DraleTra.LightHouse.GameEngine.Background
{
    /// <summary>
    /// A canvas behind everything else on the view canvas, filled with copies of a tile, one per
    /// width x height cell, centred in its cell. It scrolls by offsetRatio of the camera position,
    /// zooms by camera scale to the power scaleRatio about the view centre, and turns with the
    /// camera when rotate is set.
    /// </summary>
    public class ParallaxBackground
    {
        private GameSprite tile;
        private double width;
        private double height;
        private Point offsetRatio;
        private double scaleRatio;
        private bool rotate;
        private Canvas layer;
        private ScaleTransform scale;
        private RotateTransform rotation;
        private List<GameSprite> tiles;

        public ParallaxBackground(GameSprite tile, double width, double height, Point offsetRatio, double scaleRatio, bool rotate)
        {
            this.tile = tile;
            this.width = width;
            this.height = height;
            this.offsetRatio = offsetRatio;
            this.scaleRatio = scaleRatio;
            this.rotate = rotate;
            tiles = new List<GameSprite>();
            layer = new Canvas();
            scale = new ScaleTransform();
            rotation = new RotateTransform();
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(scale);
            tg.Children.Add(rotation);
            layer.RenderTransform = tg;
        }

        public void Update(BaseCamera camera)
        {
            if (layer.Parent == null)
            {
                // Layers added later go further back.
                GameManager.Current.ViewCanvas.Children.Insert(0, layer);
            }
            double s = Math.Pow(camera.Scale, scaleRatio);
            Point center = camera.GetCameraCenter();
            // Half the covered area before zooming; turning sweeps the circle round the corners.
            double halfX = center.X / s;
            double halfY = center.Y / s;
            if (rotate)
            {
                halfX = halfY = Math.Sqrt(center.X * center.X + center.Y * center.Y) / s;
                rotation.Angle = camera.Rotate;
                rotation.CenterX = center.X;
                rotation.CenterY = center.Y;
            }
            scale.ScaleX = scale.ScaleY = s;

            double offsetX = camera.BasePosistion.X * offsetRatio.X;
            double offsetY = camera.BasePosistion.Y * offsetRatio.Y;
            int firstCol = (int)Math.Floor((center.X - halfX - offsetX + width / 2) / width);
            int firstRow = (int)Math.Floor((center.Y - halfY - offsetY + height / 2) / height);
            int cols = (int)Math.Ceiling(halfX * 2 / width) + 1;
            int rows = (int)Math.Ceiling(halfY * 2 / height) + 1;
            while (tiles.Count < cols * rows)
            {
                GameSprite t = tiles.Count == 0 ? tile : tile.Clone();
                tiles.Add(t);
                layer.Children.Add(t);
            }
            while (tiles.Count > cols * rows)
            {
                layer.Children.Remove(tiles[tiles.Count - 1]);
                tiles.RemoveAt(tiles.Count - 1);
            }

            // The layer scales from its origin, so center / s - center keeps the view centre
            // fixed while zooming.
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].SetValue(Canvas.LeftProperty, offsetX + (firstCol + i % cols) * width + center.X / s - center.X);
                tiles[i].SetValue(Canvas.TopProperty, offsetY + (firstRow + i / cols) * height + center.Y / s - center.Y);
            }
        }

        public void TryRemoveFromParent()
        {
            Panel parent = layer.Parent as Panel;
            if (parent != null)
            {
                parent.Children.Remove(layer);
            }
        }
    }
}
