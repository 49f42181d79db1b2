using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.Util
{
    /// <summary>
    /// Collects text during a frame and shows it once at the end of each update. The static
    /// constructor needs GameManager.Current to exist on first use.
    /// </summary>
    public class DebugText
    {
        #region Private Fields

        private static List<string> textEntries;
        private static TextBlock debugTextBlock;

        #endregion Private Fields

        #region Constructors

        static DebugText()
        {
            textEntries = new List<string>();
            GameManager.Current.UpdateEnded += GameManager_UpdateEnded;
        }

        #endregion Constructors

        #region Public Methods

        public static void AddText(string text)
        {
            textEntries.Add(text);
        }

        public static void AddText(object obj)
        {
            textEntries.Add(obj.ToString());
        }

        /// <summary>
        /// Sets the debug text that is to be used. In scenarios of scaling, need to reference a 
        /// different debug textblock (ie the TextBlock is scaled, so it is hard to read).
        /// </summary>
        public static void SetDebugTextBlock(TextBlock tb)
        {
            debugTextBlock = tb;
        }

        static void GameManager_UpdateEnded(object sender, UpdateEventArgs e)
        {
            TextBlock debugText = GetDebugTextBlock();
            if (debugText != null)
            {
                debugText.Text = "";
                foreach (string text in textEntries)
                    debugText.Text += text + "\n";

                // Entries are cleared only when a text block is found, so they keep building up
                // until one exists.
                textEntries.Clear();
            }
        }

        /// <summary>
        /// Reuses a text block named "DebugText" on the view canvas, or creates a green one, and
        /// caches it for later calls.
        /// </summary>
        static TextBlock GetDebugTextBlock()
        {
            //if the text block exists, we're done
            if (debugTextBlock != null)
                return debugTextBlock;

            //get canvas and text block references
            Canvas canvas = GameManager.Current.ViewCanvas;
            TextBlock textBlock = (TextBlock)canvas.FindName("DebugText");

            //check if debug text is null, if so the create it and add it canvas 
            if (textBlock == null)
            {
                textBlock = new TextBlock();
                textBlock.Foreground = new SolidColorBrush(Colors.Green);
                textBlock.SetValue(TextBlock.NameProperty, "DebugText");
                canvas.Children.Add(textBlock);
            }
            debugTextBlock = textBlock; //store the reference for future use

            return textBlock; //return reference
        }

        public static string PointToShortString(Point point)
        {
            return string.Format("({0},{1})", (int)point.X, (int)point.Y);
        }

        public static string PointToShortString(Vector2 vector)
        {
            return string.Format("({0},{1})", (int)vector.X, (int)vector.Y);
        }

        #endregion Public Methods
    }
}
