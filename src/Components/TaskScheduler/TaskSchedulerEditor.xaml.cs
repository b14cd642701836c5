/*
 * Code-behind for a WPF user control that builds its XAML content and then subscribes the control
 * to theme changes.
 */
using System.ComponentModel.DataAnnotations;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WELVAVEX.Utilities.ScanWin.Common;
using Microsoft.Win32.TaskScheduler;
using ScanWinUi.ThemeManager;

namespace ScanWinUi.Components.TaskScheduler
{
    /// <summary>
    /// Interaction logic for TaskSchedulerEditor.xaml
    /// </summary>
    public partial class TaskSchedulerEditor : UserControl
    {
        public TaskSchedulerEditor()
        {
            InitializeComponent();
            // Runs after InitializeComponent, once the control's XAML content has been created.
            this.DetectThemeChanges();
        }
    }
}
