// Headless stand-in for Silverlight 3's System.Windows.Media.MediaStreamSource and its companion types, driven by a MediaElement.
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Interop;

namespace System.Windows.Media
{
    /// <summary>
    /// This stub lacks Silverlight's ErrorOccurred, ReportGetSampleProgress,
    /// ReportSwitchMediaStreamCompleted and ReportGetDiagnosticCompleted, and it never calls
    /// SwitchMediaStreamAsync or GetDiagnosticAsync.
    /// </summary>
    public abstract class MediaStreamSource
    {
        internal MediaElement Owner;

        protected MediaStreamSource()
        {
        }

        protected abstract void OpenMediaAsync();
        protected abstract void SeekAsync(long seekToTime);
        protected abstract void GetSampleAsync(MediaStreamType mediaStreamType);
        protected abstract void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription);
        protected abstract void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind);
        protected abstract void CloseMedia();

        // The reports may come from any thread; the element hears of them on the UI thread.
        protected void ReportOpenMediaCompleted(IDictionary<MediaSourceAttributesKeys, string> mediaStreamAttributes, IEnumerable<MediaStreamDescription> availableMediaStreams)
        {
            Report(m => m.StreamOpened(mediaStreamAttributes, availableMediaStreams));
        }

        protected void ReportSeekCompleted(long timeSeekedTo)
        {
            Report(m => m.StreamSeeked());
        }

        protected void ReportGetSampleCompleted(MediaStreamSample mediaStreamSample)
        {
            Report(m => m.StreamSample(mediaStreamSample));
        }

        void Report(Action<MediaElement> action)
        {
            PluginHost.Post(() =>
            {
                if (Owner != null)
                    action(Owner);
            });
        }

        internal void Open()
        {
            OpenMediaAsync();
        }

        internal void Seek(long time)
        {
            SeekAsync(time);
        }

        internal void Sample(MediaStreamType type)
        {
            GetSampleAsync(type);
        }

        internal void Close()
        {
            Owner = null;
            CloseMedia();
        }
    }

    public enum MediaStreamType
    {
        Audio,
        Video
    }

    public enum MediaStreamAttributeKeys
    {
        CodecPrivateData,
        VideoFourCC,
        Height,
        Width
    }

    public enum MediaSourceAttributesKeys
    {
        CanSeek,
        Duration,
        DRMHeader
    }

    public enum MediaSampleAttributeKeys
    {
        KeyFrameFlag,
        DRMInitializationVector
    }

    public enum MediaStreamSourceDiagnosticKind
    {
        DownloadProgressAsPercent,
        BufferLevelInMilliseconds,
        BufferLevelInBytes
    }

    public class MediaStreamDescription
    {
        public MediaStreamDescription(MediaStreamType type, IDictionary<MediaStreamAttributeKeys, string> mediaStreamAttributes)
        {
            Type = type;
            MediaAttributes = mediaStreamAttributes;
        }

        public MediaStreamType Type { get; private set; }
        public IDictionary<MediaStreamAttributeKeys, string> MediaAttributes { get; private set; }
    }

    // Times in 100-nanosecond units; a sample with no Stream ends the stream.
    public class MediaStreamSample
    {
        public MediaStreamSample(MediaStreamDescription mediaStreamDescription, Stream stream, long offset, long count, long timestamp,
            IDictionary<MediaSampleAttributeKeys, string> attributes) : this(mediaStreamDescription, stream, offset, count, timestamp, 0, attributes) { }

        public MediaStreamSample(MediaStreamDescription mediaStreamDescription, Stream stream, long offset, long count, long timestamp, long duration,
            IDictionary<MediaSampleAttributeKeys, string> attributes)
        {
            MediaStreamDescription = mediaStreamDescription;
            Stream = stream;
            Offset = offset;
            Count = count;
            Timestamp = timestamp;
            Duration = duration;
            Attributes = attributes;
        }

        public MediaStreamDescription MediaStreamDescription { get; private set; }
        public Stream Stream { get; private set; }
        public long Offset { get; private set; }
        public long Count { get; private set; }
        public long Timestamp { get; private set; }
        public long Duration { get; private set; }
        public IDictionary<MediaSampleAttributeKeys, string> Attributes { get; private set; }
    }
}
