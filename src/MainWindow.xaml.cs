using System.Windows;

namespace ScanWinUi
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. Its DataContext is the locator's MainViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
