using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace RAWanizer
{
    /// <summary>
    /// The footer of a RAW clip, which follows its last frame
    /// </summary>
    public class RawMetaData
    {
        /// <summary>
        /// Gets or sets the bytes of one frame
        /// </summary>
        public int FrameSize { get; set; }

        /// <summary>
        /// Gets or sets the number of frames in the clip
        /// </summary>
        public int FrameCount { get; set; }

        /// <summary>
        /// Gets or sets the camera frame rate times 1000, 0 when unknown
        /// </summary>
        public int SourceFpsx1000 { get; set; }

        /// <summary>
        /// Gets or sets the whole footer as read
        /// </summary>
        public byte[] Footer { get; set; }

        /// <summary>
        /// Gets the camera frame rate with three decimals, for example "23.976", or an empty
        /// string when unknown
        /// </summary>
        public string FpsFormatted
        {
            get
            {
                if (SourceFpsx1000 == 0)
                {
                    return string.Empty;
                }
                return (SourceFpsx1000 / 1000.0).ToString("0.000", CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Reads and writes RAW clips: frames of frameSize bytes, then a footer of FooterSize bytes.
    /// A split clip is its .RAW file followed by its parts.
    /// </summary>
    public static class RawUtility
    {
        /// <summary>
        /// Which frames MakeRawFile takes
        /// </summary>
        public enum FrameSequenceTypeEnum
        {
            /// <summary>
            /// The first, middle and last frame
            /// </summary>
            FirstMiddleLast
        }

        private const int FooterSize = 192;

        /// <summary>
        /// Reads the footer at the end of the file given (the last part of a split clip)
        /// </summary>
        public static RawMetaData ReadRawMetaData(FileInfo rawFile)
        {
            byte[] footer = new byte[FooterSize];
            using (FileStream fs = rawFile.OpenRead())
            {
                fs.Seek(-FooterSize, SeekOrigin.End);
                ReadFully(fs, footer, 0);
            }
            if (Encoding.ASCII.GetString(footer, 0, 4) != "RAWM")
            {
                throw new InvalidDataException("No RAW footer in " + rawFile.FullName);
            }

            RawMetaData metaData = new RawMetaData();
            metaData.Footer = footer;
            metaData.FrameSize = BitConverter.ToInt32(footer, 8);
            metaData.FrameCount = BitConverter.ToInt32(footer, 12);
            metaData.SourceFpsx1000 = BitConverter.ToInt32(footer, 20);
            return metaData;
        }

        /// <summary>
        /// Writes a new RAW clip of the chosen frames of the clip and its split parts
        /// </summary>
        public static void MakeRawFile(FileInfo rawFile, string outputRawName, RawMetaData metaData, FrameSequenceTypeEnum frameSequenceType, List<FileInfo> splitFiles)
        {
            // FirstMiddleLast: a clip of one or two frames gives each frame once.
            int[] frames = new int[] { 0, metaData.FrameCount / 2, metaData.FrameCount - 1 }.Distinct().ToArray();

            List<FileInfo> parts = new List<FileInfo>();
            parts.Add(rawFile);
            parts.AddRange(splitFiles);

            byte[] frame = new byte[metaData.FrameSize];
            using (FileStream output = File.Create(outputRawName))
            {
                foreach (int i in frames)
                {
                    ReadJoined(parts, (long)i * metaData.FrameSize, frame);
                    output.Write(frame, 0, frame.Length);
                }

                byte[] footer = (byte[])metaData.Footer.Clone();
                BitConverter.GetBytes(frames.Length).CopyTo(footer, 12);
                output.Write(footer, 0, footer.Length);
            }
        }

        /// <summary>
        /// Fills the buffer from the parts read as one stream, starting at offset; a frame may
        /// straddle two parts
        /// </summary>
        private static void ReadJoined(List<FileInfo> parts, long offset, byte[] buffer)
        {
            int done = 0;
            foreach (FileInfo part in parts)
            {
                if (offset >= part.Length)
                {
                    offset -= part.Length;
                    continue;
                }
                using (FileStream fs = part.OpenRead())
                {
                    fs.Seek(offset, SeekOrigin.Begin);
                    done = ReadFully(fs, buffer, done);
                }
                offset = 0;
                if (done == buffer.Length)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads into the buffer from position done until it is full or the stream ends, and
        /// returns the new position
        /// </summary>
        private static int ReadFully(Stream input, byte[] buffer, int done)
        {
            int bytesRead;
            while (done < buffer.Length && (bytesRead = input.Read(buffer, done, buffer.Length - done)) > 0)
            {
                done += bytesRead;
            }
            return done;
        }
    }
}
