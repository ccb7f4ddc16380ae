using System;

namespace RAWanizer
{
    /// <summary>
    /// The settings of one process item. SetTargetFolder of the item fills TargetFolder (when
    /// empty) and FilePrefix.
    /// </summary>
    public class ProcessSettings
    {
        /// <summary>
        /// Gets or sets the folder that the DNG folder and the videos go to
        /// </summary>
        public string TargetFolder { get; set; }

        /// <summary>
        /// Gets or sets the prefix of the frame files, for example "A001-"
        /// </summary>
        public string FilePrefix { get; set; }

        /// <summary>
        /// Gets or sets whether videos are made with FFmbc instead of FFmpeg
        /// </summary>
        public bool UseFFmbc { get; set; }

        /// <summary>
        /// Gets or sets the settings shared by all process items
        /// </summary>
        public GlobalSettings GlobalSettings { get; set; }
    }

    /// <summary>
    /// The settings shared by all process items
    /// </summary>
    public class GlobalSettings
    {
        /// <summary>
        /// Gets or sets the frame rate of the videos, as ffmpeg's -r takes it
        /// </summary>
        public string FrameRate { get; set; } = "25";

        public bool MergeDirectRaw { get; set; }
        public bool KeepDng { get; set; }
        public bool KeepTiff { get; set; }
        public bool KeepVideo { get; set; }
        public bool DeleteDng { get; set; }
        public bool DeleteProxyTiff { get; set; }
        public bool MoveVideoImageSeq { get; set; }
        public bool DisableDngSubfolder { get; set; }
        public bool ProxyFullSize { get; set; }
        public bool DcrawUseCustom { get; set; }

        /// <summary>
        /// Gets or sets the dcraw options used when DcrawUseCustom is set, as frmDcraw writes them
        /// </summary>
        public string DcrawCustom { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the video preset: mp4, dnxhdmov, xdcammxf, proresmov or custom
        /// </summary>
        public string VideoType { get; set; } = "mp4";

        /// <summary>
        /// Gets or sets the encoder arguments of the custom video preset
        /// </summary>
        public string VideoTypeCustom { get; set; }

        /// <summary>
        /// Gets or sets the arguments of the CineForm tool after the RAW file name
        /// </summary>
        public string CineformCustom { get; set; } = "\"{OutputVideoName}.avi\"";

        public string CustomRawTarget { get; set; }
        public string CustomDngTarget { get; set; }
        public string CustomProxyTiffTarget { get; set; }
        public string CustomVideoTiffTarget { get; set; }
        public string CustomVideoProxyFileTarget { get; set; }

        /// <summary>
        /// Gets or sets how many dcraw processes run at once
        /// </summary>
        public int DcrawInstances { get; set; } = Environment.ProcessorCount;
    }
}
