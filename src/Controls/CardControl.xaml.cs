/*
 * Display options for a card, each with a Description matching its name.
 */
using System.ComponentModel;

namespace ScanWinUi.Controls
{
    public enum CardDisplayOptions
    {
        [Description("Default")]
        Default,
        [Description("Dominant")]
        Dominant,
        [Description("Discreet")]
        Discreet
    }
}
