using System;

namespace RAWanizer.CommandUtility
{
    /// <summary>
    /// Encapsulates information about encoded video, stuff like thumbnail and encoded video information
    /// </summary>
    public class EncodedVideo
    {
        /// <summary>
        /// Gets or sets the file path the video is encoded
        /// </summary>
        public string EncodedVideoPath { get; set; }

        /// <summary>
        /// Gets or sets the file path thumbnail image is generated
        /// </summary>
        public string ThumbnailPath { get; set; }

        /// <summary>
        /// Gets or sets the encoding logs of the video
        /// </summary>
        public string EncodingLog { get; set; }

        /// <summary>
        /// Gets or sets whether the encoding was successful
        /// </summary>
        public bool Success { get; set; }
    }

    /// <summary>
    /// Encapsulates information about the encoding progress of a video
    /// </summary>
    public class EncodeProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the raw output line from the encoding command, this is unprocessed
        /// </summary>
        public string RawOutputLine { get; set; }

        /// <summary>
        /// Gets or sets the frames transcoded per second
        /// </summary>
        public short FPS { get; set; }

        /// <summary>
        /// Gets or sets the overall percentage progress of video encoding
        /// </summary>
        public short Percentage { get; set; }

        /// <summary>
        /// Gets or sets the current frame number that's being encoded
        /// </summary>
        public long CurrentFrame { get; set; }

        /// <summary>
        /// Gets or sets the total frame number of the video
        /// </summary>
        public long TotalFrames { get; set; }
    }

    /// <summary>
    /// Encapsulates information about completion of a video encoding
    /// </summary>
    public class EncodeFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the encoded video information 
        /// </summary>
        public EncodedVideo EncodedVideoInfo { get; set; }
    }

    /// <summary>
    /// Encapsulates information about an error condition occured while encoding
    /// </summary>
    public class EncodeErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the errored encoded video info
        /// </summary>
        public EncodedVideo EncodedVideoInfo { get; set; }

        /// <summary>
        /// Gets or sets the error message
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
