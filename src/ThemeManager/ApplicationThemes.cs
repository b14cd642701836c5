/*
 * Two application themes, each named for display through DataAnnotations.
 */
using System.ComponentModel.DataAnnotations;

namespace ScanWinUi.ThemeManager
{
    public enum ApplicationThemes
    {
        [Display(Name = "Dark")]
        Dark,
        [Display(Name = "Light")]
        Light
    }
}
