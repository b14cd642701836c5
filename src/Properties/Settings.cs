using System.Configuration;

namespace ScanWinUi.Properties
{
    /// <summary>
    /// The user's settings, kept in the user's own configuration file by Save(). Relative paths are
    /// taken from the program's folder.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The display name of an ApplicationThemes value.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Light")]
        public string ApplicationThemeName
        {
            get => (string)this[nameof(ApplicationThemeName)];
            set => this[nameof(ApplicationThemeName)] = value;
        }

        /// <summary>
        /// The scanner program, without extension so that it is found on Windows and elsewhere.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("ScanWin")]
        public string ScanWinPath
        {
            get => (string)this[nameof(ScanWinPath)];
            set => this[nameof(ScanWinPath)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("DataStore")]
        public string DataStoreFolder
        {
            get => (string)this[nameof(DataStoreFolder)];
            set => this[nameof(DataStoreFolder)] = value;
        }
    }
}
