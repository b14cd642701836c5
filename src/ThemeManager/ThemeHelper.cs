/*
 * Copies each later library-wide theme change into one user control's own resources; each call
 * subscribes one more handler.
 */
using MahApps.Metro;
using System.Windows.Controls;

namespace ScanWinUi.ThemeManager
{
    public static class ThemeHelper
    {
        public static void DetectThemeChanges(this UserControl userControl)
        {
            MahApps.Metro.ThemeManager.IsThemeChanged += (sender, args) =>
            {
                MahApps.Metro.ThemeManager.ChangeAppStyle(userControl.Resources, args.Accent, args.AppTheme);
            };
        }
    }
}
