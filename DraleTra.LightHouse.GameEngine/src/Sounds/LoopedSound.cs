/*
 * Loops a section of one media element with a dispatcher timer that jumps back to the loop start
 * on each tick. The source comes either from a stream or through the download manager. A play
 * request made before the media has opened is remembered and carried out in the MediaOpened
 * handler, which also replaces a zero loop end with the clip's length. Stopping cancels both the
 * timer and any pending request.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using DraleTra.LightHouse.GameEngine.Util;
using System.IO;

namespace DraleTra.LightHouse.GameEngine.Sounds
{
    /// <summary>
    /// Plays a clip from loopStart and restarts it there each time the timer fires; the timer
    /// interval is loopEnd minus loopStart, so it fires when playback reaches loopEnd.
    /// </summary>
    public class LoopedSound:BaseSound
    {
        private MediaElement elem;
        private TimeSpan loopStart;
        private TimeSpan loopEnd;
        private DispatcherTimer t;
        /// <summary>
        /// Set when a play is asked for before the media can play, and cleared when that deferred
        /// play runs or the sound is stopped.
        /// </summary>
        private bool playRequested;

        private LoopedSound(TimeSpan loopStart, TimeSpan loopEnd)
        {
            playRequested = false;
            this.loopStart = loopStart;
            this.loopEnd = loopEnd;
            // The element is stored in the root visual's resources under a new Guid, so each
            // instance has its own key. AutoPlay is off, so sound starts only through PlaySound.
            elem = new MediaElement();

            ((UserControl)Application.Current.RootVisual).Resources.Add(Guid.NewGuid().ToString(), elem);
            elem.AutoPlay = false;
            elem.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(eleMediaFailed);
            elem.MediaOpened += new RoutedEventHandler(eleMediaOpened);
            t = new DispatcherTimer();
            t.Tick += new EventHandler(t_Tick);
        }

        public LoopedSound(String relativeUri) : this(new Uri(relativeUri,UriKind.Relative)) { }
        public LoopedSound(Uri uri) : this(uri, TimeSpan.Zero, TimeSpan.Zero) { }
        public LoopedSound(String relativeUri, TimeSpan loopStart, TimeSpan loopEnd) : this(new Uri(relativeUri, UriKind.Relative),loopStart,loopEnd){}
        public LoopedSound(Stream stream, TimeSpan loopStart, TimeSpan loopEnd)
            : this(loopStart, loopEnd)
        {
            elem.SetSource(stream);
        }

        public LoopedSound(Uri uri, TimeSpan loopStart, TimeSpan loopEnd)
            : this(loopStart,loopEnd)
        {
            // SetSource is passed to the download manager as the callback that receives the
            // downloaded content.
            DownloadManager.Current.AddToDownload(uri, elem.SetSource);
        }
        internal override void VolumeChange(Double amountOfChange)
        {
            // The change is relative to the current volume, so 0.5 with a change of 0.2 becomes
            // 0.6, and a change of -1 mutes.
            elem.Volume += elem.Volume * amountOfChange;
        }
        private void eleMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            DebugText.AddText(e.ErrorException.Message);

        }




        private void t_Tick(object sender, EventArgs e)
        {
            elem.Position = loopStart;
            elem.Play();
        }



        public override MediaElement PlaySound(double volume, double balance)
        {
            // While the loop timer runs, the call changes nothing and only returns the element, so
            // a second play does not restart a running loop.
            if (t.IsEnabled == false)
            {
                elem.Volume = volume;
                elem.Balance = balance;

                if (InPlayableState())
                {
                    PlaySound();
                }
                else
                {
                    playRequested = true;
                }
            }

            return elem;
        }

        /// <summary>
        /// States such as opening, buffering or closed count as not ready.
        /// </summary>
        private Boolean InPlayableState()
        {
            switch (elem.CurrentState)
            {
                case MediaElementState.Playing:
                case MediaElementState.Paused:
                case MediaElementState.Stopped:
                    return true;

                default:
                    return false;
            }
        }

        public void PlaySound()
        {
            elem.Position = loopStart;
            elem.Play();
            // The interval is the loop length, so a loop start of 2s and a loop end of 10s tick
            // every 8s and jump back to 2s.
            t.Interval = loopEnd - loopStart;
            t.Start();
        }

        public override void StopSound()
        {
            // Also drops a play that is still waiting for the media to open.
            playRequested = false;
            t.Stop();
            elem.Stop();
        }

        private void eleMediaOpened(object sender, RoutedEventArgs e)
        {
            // Zero means no loop end was given, so the loop runs to the clip's natural end.
            if (loopEnd == TimeSpan.Zero)
            {
                loopEnd = elem.NaturalDuration.TimeSpan;
            }

            if (playRequested)
            {
                PlaySound();
                playRequested = false;
            }
        }
    }
}
