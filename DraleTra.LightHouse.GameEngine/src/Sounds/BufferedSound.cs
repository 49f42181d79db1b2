using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Sounds
{
    /// <summary>
    /// Plays one stream through several MediaElements so that the same sound can overlap itself, up
    /// to maxBuffers instances at once.
    /// </summary>
    public class BufferedSound : BaseSound
    {
        private List<MediaElement> buffers;
        private int maxBuffers;
        private Stream stream;
        private TimeSpan lastPlayTime;
        /// <summary>
        /// The default of 50 ms stops the same sound from stacking many times within a single
        /// moment.
        /// </summary>
        public TimeSpan MinTimeInBetweenPlays = new TimeSpan(0, 0, 0, 0, 50);

        /// <summary>
        /// Main Constructor
        /// </summary>
        private BufferedSound(int buffers)
        {
            this.maxBuffers = buffers;
            this.buffers = new List<MediaElement>();
            this.lastPlayTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Constructor that downloads the resource of the given relative uri.
        /// </summary>
        public BufferedSound(string relativeUri, int buffers)
            : this(new Uri(relativeUri, UriKind.Relative), buffers)
        {
        }

        /// <summary>
        /// Constructor that downloads the resource.
        /// </summary>
        public BufferedSound(Uri uri, int buffers)
            : this(buffers)
        {
            // The stream stays null until the download completes.
            DownloadManager.Current.AddToDownload(uri, (Stream s) =>
            {
                this.stream = s;
            });
        }

        /// <summary>
        /// Constructor that accepts a Stream.
        /// </summary>
        public BufferedSound(Stream stream, int buffers)
            : this(buffers)
        {
            this.stream = stream;
        }

        internal override void VolumeChange(double amountOfChange)
        {
            foreach (MediaElement ele in this.buffers) 
            {
                // The change is relative, so a value of 0.5 raises each volume by half of its
                // current level.
                ele.Volume += amountOfChange * ele.Volume;
            }
        }

        /// <summary>
        /// Plays the sound at the given volume and with the given balance.
        /// </summary>
        /// <param name="volume">
        /// A <see cref="System.Double"/> between 0 and 1 to specify the loudness.
        /// </param>
        /// <param name="balance">
        /// A <see cref="System.Double"/> between -1 and 1 to specify how much to shift the sound towards the left or right side.
        /// </param>
        public override MediaElement PlaySound(double volume, double balance)
        {
            // Uses the clock's ticks, which run on past midnight. Plays that are closer together
            // than the minimum, or that come before the download has finished, are dropped and
            // return null.
            if (this.stream != null && lastPlayTime + MinTimeInBetweenPlays < new TimeSpan(DateTime.UtcNow.Ticks))
            {
                // Stops and removes the oldest instances to stay under the limit. A maxBuffers of
                // 0 or less would empty the list and then index an empty list.
                while (this.maxBuffers <= buffers.Count)
                {
                    RemoveSound(buffers[0]);
                }

                MediaElement ele = new MediaElement();
                ele.MediaFailed += eleMediaFailed;
                GameManager.Current.Sounds.CollectionToAddTo.Add(ele);
                ele.SetSource(this.stream);
                buffers.Add(ele);
                ele.Volume = volume;
                ele.Balance = balance;
                ele.Play();
                lastPlayTime = new TimeSpan(DateTime.UtcNow.Ticks);

                return ele;
            }

            return null;
        }

        void eleMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            
        }

        public override void StopSound()
        {
            foreach (MediaElement ele in buffers)
            {
                ele.Stop();
            }
        }

        public void RemoveSound(MediaElement elem)
        {
            elem.Stop();
            RemoveFromParent(elem);
            buffers.Remove(elem);
        }
    }
}
