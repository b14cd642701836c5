/*
 * Switches the whole application between a light and a dark look by fetching a matching accent and
 * base theme from the theme library and applying both to the current application. A resource
 * dictionary is loaded and registered with the library only when the lookup by name finds nothing,
 * so later calls reuse the registered copy.
 */
using MahApps.Metro;
using System;
using System.Windows;

namespace ScanWinUi.ThemeManager
{
    public class AppThemeManager
    {
        /// <summary>
        /// Base of the pack URI under which both accent and base-theme XAML files are looked up by
        /// name.
        /// </summary>
        private const string ThemeResource = "pack://application:,,,/ScanWinViewer;component/Styles/Accents/";

        public ApplicationThemes CurrentTheme { get; private set; }

        public void ApplyTheme(ApplicationThemes applicationTheme)
        {
            var accentName = string.Empty;
            var appThemeName = string.Empty;

            switch (applicationTheme)
            {
                case ApplicationThemes.Light:
                    accentName = "LightAccent";
                    appThemeName = "LightBase";
                    break;
                case ApplicationThemes.Dark:
                    accentName = "DarkAccent";
                    appThemeName = "DarkBase";
                    break;
            }

            var accent = MahApps.Metro.ThemeManager.GetAccent(accentName);
            var appTheme = MahApps.Metro.ThemeManager.GetAppTheme(appThemeName);

            if (accent == null)
            {
                AddAccent(accentName);
                accent = MahApps.Metro.ThemeManager.GetAccent(accentName);
            }

            if (appTheme == null)
            {
                AddAppTheme(appThemeName);
                appTheme = MahApps.Metro.ThemeManager.GetAppTheme(appThemeName);
            }

            MahApps.Metro.ThemeManager.ChangeAppStyle(Application.Current, accent, appTheme);

            // Recorded only after the style change has been applied.
            CurrentTheme = applicationTheme;
        }

        private static void AddAccent(string accentName)
        {
            // For DarkAccent this builds the base followed by DarkAccent.xaml.
            var resourceUri = new Uri($"{ThemeResource}{accentName}.xaml", UriKind.Absolute);
            var resourceDictionary = new ResourceDictionary { Source = resourceUri };

            MahApps.Metro.ThemeManager.AddAccent(accentName, resourceDictionary);
        }

        private static void AddAppTheme(string appThemeName)
        {
            var resourceUri = new Uri($"{ThemeResource}{appThemeName}.xaml", UriKind.Absolute);
            var resourceDictionary = new ResourceDictionary { Source = resourceUri };

            MahApps.Metro.ThemeManager.AddAppTheme(appThemeName, resourceDictionary);
        }
    }
}
