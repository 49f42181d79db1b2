using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Media;

namespace DraleTra.LightHouse.GameEngine.Media
{
    /// <summary>
    /// Feeds a MediaElement the MPEG audio Layer III frames of an MP3 stream, one frame per
    /// sample. The stream is indexed when the media is opened; an ID3v2 tag at the start is
    /// skipped, and the format is taken from the first frame.
    /// </summary>
    public class Mp3MediaStreamSource : MediaStreamSource
    {
        // Kilobits per second by bitrate index: MPEG-1, then MPEG-2 and 2.5.
        private static readonly int[][] bitrates = {
            new[] { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },
            new[] { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 } };
        private static readonly int[] sampleRates = { 44100, 48000, 32000 };

        private Stream stream;
        private MediaStreamDescription description;
        private List<int> frameOffsets;
        private List<int> frameLengths;
        private int nextFrame;
        private int bitrate;
        private int sampleRate;
        private int samplesPerFrame;
        private int channels;
        private int frameLength;

        public Mp3MediaStreamSource(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Reads the frame header at pos into the format fields; false when there is none.
        /// </summary>
        private bool ReadHeader(byte[] data, int pos)
        {
            // 11 sync bits and layer bits 01 (Layer III).
            if (pos + 4 > data.Length || data[pos] != 0xFF || (data[pos + 1] & 0xE6) != 0xE2)
                return false;
            int version = (data[pos + 1] >> 3) & 3;     // 3 MPEG-1, 2 MPEG-2, 0 MPEG-2.5
            int bitrateIndex = data[pos + 2] >> 4;
            int rateIndex = (data[pos + 2] >> 2) & 3;
            if (version == 1 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3)
                return false;
            bitrate = bitrates[version == 3 ? 0 : 1][bitrateIndex] * 1000;
            sampleRate = sampleRates[rateIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
            samplesPerFrame = version == 3 ? 1152 : 576;
            channels = (data[pos + 3] >> 6) == 3 ? 1 : 2;
            frameLength = samplesPerFrame / 8 * bitrate / sampleRate + ((data[pos + 2] >> 1) & 1);
            return true;
        }

        /// <summary>
        /// Start of frame i in 100 ns units.
        /// </summary>
        private long FrameTime(int i)
        {
            return (long)i * samplesPerFrame * 10000000L / sampleRate;
        }

        protected override void OpenMediaAsync()
        {
            stream.Position = 0;
            byte[] data = new BinaryReader(stream).ReadBytes((int)stream.Length);
            int pos = 0;
            // An ID3v2 tag: 10 header bytes, a size in four 7-bit bytes, and a footer if flagged.
            if (data.Length >= 10 && data[0] == 'I' && data[1] == 'D' && data[2] == '3')
                pos = 10 + (data[6] << 21 | data[7] << 14 | data[8] << 7 | data[9]) + ((data[5] & 0x10) != 0 ? 10 : 0);

            frameOffsets = new List<int>();
            frameLengths = new List<int>();
            while (pos < data.Length)
            {
                if (ReadHeader(data, pos) && pos + frameLength <= data.Length)
                {
                    frameOffsets.Add(pos);
                    frameLengths.Add(frameLength);
                    pos += frameLength;
                }
                else
                {
                    pos++;
                }
            }
            if (frameOffsets.Count == 0)
                throw new InvalidDataException("No MP3 frames in the stream.");
            ReadHeader(data, frameOffsets[0]);

            // MPEGLAYER3WAVEFORMAT, little-endian, as a hex string.
            MemoryStream format = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(format);
            writer.Write((short)0x55);          // WAVE_FORMAT_MPEGLAYER3
            writer.Write((short)channels);
            writer.Write(sampleRate);
            writer.Write(bitrate / 8);          // average bytes per second
            writer.Write((short)1);             // block align
            writer.Write((short)0);             // bits per sample
            writer.Write((short)12);            // size of the fields below
            writer.Write((short)1);             // MPEGLAYER3_ID_MPEG
            writer.Write(0);                    // padding flags: ISO
            writer.Write((short)frameLength);   // block size
            writer.Write((short)1);             // frames per block
            writer.Write((short)0);             // codec delay
            writer.Flush();

            Dictionary<MediaStreamAttributeKeys, string> streamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();
            streamAttributes[MediaStreamAttributeKeys.CodecPrivateData] = BitConverter.ToString(format.ToArray()).Replace("-", "");
            description = new MediaStreamDescription(MediaStreamType.Audio, streamAttributes);

            Dictionary<MediaSourceAttributesKeys, string> sourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();
            sourceAttributes[MediaSourceAttributesKeys.Duration] = FrameTime(frameOffsets.Count).ToString(CultureInfo.InvariantCulture);
            sourceAttributes[MediaSourceAttributesKeys.CanSeek] = bool.TrueString;
            nextFrame = 0;
            ReportOpenMediaCompleted(sourceAttributes, new[] { description });
        }

        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            Dictionary<MediaSampleAttributeKeys, string> attributes = new Dictionary<MediaSampleAttributeKeys, string>();
            if (nextFrame < frameOffsets.Count)
            {
                ReportGetSampleCompleted(new MediaStreamSample(description, stream, frameOffsets[nextFrame], frameLengths[nextFrame],
                    FrameTime(nextFrame), FrameTime(nextFrame + 1) - FrameTime(nextFrame), attributes));
                nextFrame++;
            }
            else
            {
                // A sample without a stream ends the media.
                ReportGetSampleCompleted(new MediaStreamSample(description, null, 0, 0, FrameTime(nextFrame), 0, attributes));
            }
        }

        protected override void SeekAsync(long seekToTime)
        {
            nextFrame = (int)(seekToTime * sampleRate / (samplesPerFrame * 10000000L));
            ReportSeekCompleted(FrameTime(nextFrame));
        }

        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
            throw new NotSupportedException("There is only the one audio stream.");
        }

        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {
            throw new NotSupportedException();
        }

        protected override void CloseMedia()
        {
            frameOffsets = null;
            frameLengths = null;
        }
    }
}
