using System;
using System.Linq;
using System.Windows;
using ScanWinUi.Helpers;
using ScanWinUi.Properties;
using ScanWinUi.ThemeManager;

namespace ScanWinUi
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static new App Current => (App)Application.Current;

        public AppThemeManager AppThemeManager { get; } = new AppThemeManager();

        /// <summary>
        /// The saved theme is applied before StartupUri opens the main window, whose view model
        /// reads the current theme. A missing or unknown name gives Light.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var theme = Enum.GetValues<ApplicationThemes>()
                .Where(t => EnumHelper.GetDisplayName(t) == Settings.Default.ApplicationThemeName)
                .DefaultIfEmpty(ApplicationThemes.Light)
                .First();
            AppThemeManager.ApplyTheme(theme);
        }
    }
}
