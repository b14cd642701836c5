// Stand-in for the theme manager of the MahApps.Metro WPF library, which the viewer names and no
// registry here serves with these members: only what AppThemeManager and ThemeHelper call. It keeps
// the added accents and base themes, swaps their dictionaries in a merged-dictionary list and
// tells listeners when the application's style changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MahApps.Metro
{
    /// <summary>
    /// A named dictionary of accent brushes.
    /// </summary>
    public class Accent
    {
        public Accent(string name, ResourceDictionary resources)
        {
            Name = name;
            Resources = resources;
        }

        public string Name { get; }
        public ResourceDictionary Resources { get; }
    }

    /// <summary>
    /// A named dictionary of base (light or dark) brushes.
    /// </summary>
    public class AppTheme : Accent
    {
        public AppTheme(string name, ResourceDictionary resources) : base(name, resources) { }
    }

    public class OnThemeChangedEventArgs : EventArgs
    {
        public OnThemeChangedEventArgs(AppTheme appTheme, Accent accent)
        {
            AppTheme = appTheme;
            Accent = accent;
        }

        public AppTheme AppTheme { get; }
        public Accent Accent { get; }
    }

    public static class ThemeManager
    {
        private static readonly List<Accent> Accents = new List<Accent>();
        private static readonly List<AppTheme> AppThemes = new List<AppTheme>();

        /// <summary>
        /// Raised after ChangeAppStyle changed the application's style, not a single dictionary's.
        /// </summary>
        public static event EventHandler<OnThemeChangedEventArgs> IsThemeChanged;

        public static Accent GetAccent(string name) => Accents.FirstOrDefault(a => a.Name == name);

        public static AppTheme GetAppTheme(string name) => AppThemes.FirstOrDefault(t => t.Name == name);

        /// <summary>
        /// False when an accent of that name is there already.
        /// </summary>
        public static bool AddAccent(string name, ResourceDictionary resources)
        {
            if (GetAccent(name) != null)
                return false;
            Accents.Add(new Accent(name, resources));
            return true;
        }

        public static bool AddAppTheme(string name, ResourceDictionary resources)
        {
            if (GetAppTheme(name) != null)
                return false;
            AppThemes.Add(new AppTheme(name, resources));
            return true;
        }

        public static void ChangeAppStyle(Application application, Accent accent, AppTheme appTheme)
        {
            ChangeAppStyle(application.Resources, accent, appTheme);
            IsThemeChanged?.Invoke(application, new OnThemeChangedEventArgs(appTheme, accent));
        }

        /// <summary>
        /// Takes every known accent and base theme out of the dictionary's merged dictionaries and
        /// puts the given two in.
        /// </summary>
        public static void ChangeAppStyle(ResourceDictionary resources, Accent accent, AppTheme appTheme)
        {
            var known = Accents.Concat(AppThemes).Select(a => a.Resources).ToList();
            foreach (var dictionary in resources.MergedDictionaries.Where(known.Contains).ToList())
                resources.MergedDictionaries.Remove(dictionary);

            resources.MergedDictionaries.Add(appTheme.Resources);
            resources.MergedDictionaries.Add(accent.Resources);
        }
    }
}
