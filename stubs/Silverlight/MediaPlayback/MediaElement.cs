// Headless stand-in for Silverlight's System.Windows.Controls.MediaElement: opens MP3 streams and media stream sources and keeps state,
// position and markers on the plug-in's frame clock; nothing is heard.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Silverlight's CurrentStateChanged, BufferingProgressChanged and DownloadProgressChanged
    /// events, and its CanSeek, CanPause and progress properties, are absent in this stub.
    /// </summary>
    public sealed class MediaElement : FrameworkElement, IFrameClient
    {
        static readonly TimeSpan Lead = TimeSpan.FromSeconds(1);
        static readonly int[] Mpeg1Kbps = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] Mpeg2Kbps = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        Uri source;
        MediaStreamSource streamSource;
        MediaStreamType streamType;
        Action opening;
        MediaElementState? queued;
        TimeSpan position, lastFrame, buffered;
        bool seeking, sampling, streamEnded;

        public MediaElement()
        {
            AutoPlay = true;
            Volume = 0.5;
            Markers = new TimelineMarkerCollection();
        }

        public bool AutoPlay { get; set; }
        public double Volume { get; set; }
        public double Balance { get; set; }
        /// <summary>
        /// This stub never reports Buffering or AcquiringLicense, states that Silverlight's
        /// MediaElement can enter while it loads media.
        /// </summary>
        public MediaElementState CurrentState { get; private set; }
        public Duration NaturalDuration { get; private set; }
        public TimelineMarkerCollection Markers { get; private set; }
        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;
        public event TimelineMarkerRoutedEventHandler MarkerReached;

        // A relative URI names a file of the site (the game's output folder).
        public Uri Source
        {
            get { return source; }
            set
            {
                Reset(value == null ? null : (Action)(() => OpenStream(() => File.OpenRead(PluginHost.Resolve(value).LocalPath))));
                source = value;
            }
        }

        public TimeSpan Position
        {
            get { return position; }
            set
            {
                position = value < TimeSpan.Zero ? TimeSpan.Zero : value;
                if (streamSource != null && CurrentState != MediaElementState.Opening && CurrentState != MediaElementState.Closed)
                    Seek();
            }
        }

        public void SetSource(Stream stream)
        {
            Reset(() => OpenStream(() => stream));
        }

        public void SetSource(MediaStreamSource mediaStreamSource)
        {
            Reset(() =>
            {
                try
                {
                    mediaStreamSource.Open();
                }
                catch (Exception e)
                {
                    Failed(e);
                }
            });
            streamSource = mediaStreamSource;
            streamSource.Owner = this;
        }

        // While the media opens, Play, Pause and Stop wait for it.
        public void Play()
        {
            if (CurrentState == MediaElementState.Opening)
                queued = MediaElementState.Playing;
            else if (CurrentState != MediaElementState.Closed && CurrentState != MediaElementState.Playing)
            {
                CurrentState = MediaElementState.Playing;
                lastFrame = PluginHost.Now;
                PluginHost.AddClient(this);
            }
        }

        public void Pause()
        {
            if (CurrentState == MediaElementState.Opening)
                queued = MediaElementState.Paused;
            else if (CurrentState == MediaElementState.Playing || CurrentState == MediaElementState.Stopped)
                CurrentState = MediaElementState.Paused;
        }

        public void Stop()
        {
            if (CurrentState == MediaElementState.Opening)
                queued = MediaElementState.Stopped;
            else if (CurrentState != MediaElementState.Closed)
            {
                CurrentState = MediaElementState.Stopped;
                Position = TimeSpan.Zero;
            }
        }

        void Reset(Action open)
        {
            if (streamSource != null)
                streamSource.Close();
            streamSource = null;
            source = null;
            queued = null;
            position = buffered = TimeSpan.Zero;
            seeking = sampling = streamEnded = false;
            NaturalDuration = Duration.Automatic;
            // Markers stay empty after opening here, unless code adds to them; Silverlight fills
            // them from markers embedded in the media file.
            Markers.Clear();
            opening = open;
            CurrentState = open == null ? MediaElementState.Closed : MediaElementState.Opening;
            PluginHost.AddClient(this);
        }

        void IFrameClient.OnFrame(TimeSpan now)
        {
            TimeSpan step = now - lastFrame, end = End;
            lastFrame = now;
            if (opening != null)
            {
                Action open = opening;
                opening = null;
                open();
                return;
            }
            if (CurrentState != MediaElementState.Playing)
            {
                PluginHost.RemoveClient(this);
                return;
            }
            // Position follows the frame clock whether or not samples have arrived; in
            // Silverlight, playback waits in Buffering when the stream source falls behind.
            TimeSpan from = position, reached = position + step > end ? end : position + step;
            position = reached;
            foreach (TimelineMarker marker in Markers.Where(m => m.Time > from && m.Time <= reached).OrderBy(m => m.Time).ToList())
            {
                if (MarkerReached != null)
                    MarkerReached(this, new TimelineMarkerRoutedEventArgs(marker) { OriginalSource = this });
                if (position != reached || CurrentState != MediaElementState.Playing)
                    return;
            }
            if (position >= end)
            {
                CurrentState = MediaElementState.Paused;
                if (MediaEnded != null)
                    MediaEnded(this, new RoutedEventArgs { OriginalSource = this });
            }
            else
                Pull();
        }

        // The media's length, or for a stream source of unknown length, the end of its last sample.
        TimeSpan End
        {
            get { return NaturalDuration.HasTimeSpan && NaturalDuration.TimeSpan > TimeSpan.Zero ? NaturalDuration.TimeSpan : streamEnded ? buffered : TimeSpan.MaxValue; }
        }

        void Opened()
        {
            CurrentState = queued ?? (AutoPlay ? MediaElementState.Playing : MediaElementState.Stopped);
            queued = null;
            PluginHost.AddClient(this);
            if (MediaOpened != null)
                MediaOpened(this, new RoutedEventArgs { OriginalSource = this });
        }

        void Failed(Exception error)
        {
            CurrentState = MediaElementState.Closed;
            if (MediaFailed != null)
                MediaFailed(this, new ExceptionRoutedEventArgs(error) { OriginalSource = this });
        }

        // Reads the MPEG audio Layer III frame headers (after any ID3v2 tag) for the media's length.
        void OpenStream(Func<Stream> open)
        {
            double seconds = 0;
            try
            {
                var data = new MemoryStream();
                Stream stream = open();
                if (stream.CanSeek)
                    stream.Position = 0;
                stream.CopyTo(data);
                byte[] b = data.GetBuffer();
                int n = (int)data.Length, i = 0;
                if (n >= 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
                    i = 10 + ((b[6] & 127) << 21 | (b[7] & 127) << 14 | (b[8] & 127) << 7 | (b[9] & 127));
                while (i + 4 <= n)
                {
                    // Only MPEG audio Layer III frames are recognized here; Silverlight also plays
                    // WMA and WMV and, from version 3, H.264 and AAC in MP4.
                    int version = b[i + 1] >> 3 & 3, layer = b[i + 1] >> 1 & 3, kbps = b[i + 2] >> 4, rateIndex = b[i + 2] >> 2 & 3;
                    if (b[i] != 0xFF || (b[i + 1] & 0xE0) != 0xE0 || version == 1 || layer != 1 || kbps == 0 || kbps == 15 || rateIndex == 3)
                    {
                        i++;
                        continue;
                    }
                    int rate = new[] { 44100, 48000, 32000 }[rateIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2), samples = version == 3 ? 1152 : 576;
                    int length = samples / 8 * (version == 3 ? Mpeg1Kbps : Mpeg2Kbps)[kbps] * 1000 / rate + (b[i + 2] >> 1 & 1);
                    if (i + length > n)
                        break;
                    seconds += (double)samples / rate;
                    i += length;
                }
                if (seconds == 0)
                    throw new InvalidDataException("AG_E_INVALID_FILE_FORMAT: the media holds no MPEG audio frame.");
            }
            catch (Exception e)
            {
                Failed(e);
                return;
            }
            NaturalDuration = TimeSpan.FromSeconds(seconds);
            Opened();
        }

        internal void StreamOpened(IDictionary<MediaSourceAttributesKeys, string> attributes, IEnumerable<MediaStreamDescription> streams)
        {
            string text;
            long ticks;
            if (attributes.TryGetValue(MediaSourceAttributesKeys.Duration, out text) && long.TryParse(text, out ticks))
                NaturalDuration = TimeSpan.FromTicks(ticks);
            streamType = streams.First().Type;
            Seek();
            Opened();
        }

        // As in Silverlight, the stream source seeks (to the start after opening) before it is asked for samples.
        void Seek()
        {
            seeking = true;
            streamEnded = false;
            buffered = position;
            streamSource.Seek(position.Ticks);
        }

        internal void StreamSeeked()
        {
            seeking = false;
            buffered = position;
            Pull();
        }

        internal void StreamSample(MediaStreamSample sample)
        {
            sampling = false;
            if (sample.Stream == null)
                streamEnded = true;
            else
                buffered = TimeSpan.FromTicks(sample.Timestamp + sample.Duration);
            Pull();
        }

        // While playing, asks for samples one at a time until a second ahead of the position is buffered.
        void Pull()
        {
            if (streamSource != null && CurrentState == MediaElementState.Playing && !seeking && !sampling && !streamEnded && buffered < position + Lead)
            {
                sampling = true;
                streamSource.Sample(streamType);
            }
        }
    }
}
