using System.Windows;

namespace ScanWinUi.Helpers
{
    /// <summary>
    /// A freezable that carries a value into a visual tree
    /// that does not maintain a DataContext.
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
                DependencyProperty.Register("Data",
                typeof(object),
                typeof(BindingProxy), new PropertyMetadata(null));

        /// <summary>
        /// Freezable needs this to build copies when it clones or freezes.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }
    }
}
