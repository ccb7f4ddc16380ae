using System.Configuration;

namespace RAWanizer.Properties
{
    /// <summary>
    /// Application settings. A caller may change them at run time, for example to point
    /// CineformPath at the folder of the CineForm tool on this machine.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Gets the settings shared by the whole application
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Gets or sets the folder that holds RAW2GPCF.exe
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(@"C:\Program Files (x86)\GoPro\Tools")]
        public string CineformPath
        {
            get { return (string)this["CineformPath"]; }
            set { this["CineformPath"] = value; }
        }

        /// <summary>
        /// Gets or sets whether videos of a RAW file take the frame rate the camera recorded
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseCameraFps
        {
            get { return (bool)this["UseCameraFps"]; }
            set { this["UseCameraFps"] = value; }
        }
    }
}
