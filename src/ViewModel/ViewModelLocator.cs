using CommonServiceLocator;
using ScanWinUi.Components.TaskScheduler;
using ScanWinUi.Design;
using ScanWinUi.Helpers;
using ScanWinUi.Model;
using System.Windows;

namespace ScanWinUi.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Registers every service and view model in the shared SimpleIoc container; both
        /// properties below resolve from it, so this constructor must run before either is read.
        /// </summary>
        public ViewModelLocator()
        {
            // Points CommonServiceLocator at SimpleIoc so ServiceLocator.Current resolves from the
            // same registrations.
            ServiceLocator.SetLocatorProvider(
                () => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);

            // In the designer the design-time computers service is registered in place of the real
            // one.
            if (GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
            {
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register
                    <IComputersService, DesignComputersService>();
            }
            else
            {
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register
                    <IComputersService, ComputersService>();
            }

            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register
                <IDialogService, DialogService>();

            // SimpleIoc hands back one shared instance per registration, so every binding to Main
            // sees the same view model.
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<MainViewModel>();	
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register
                <ITaskSchedulerViewModel, TaskSchedulerViewModel>();
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }


        /// <summary>
        /// Gets the TaskScheduler property.
        /// </summary>
        public ITaskSchedulerViewModel TaskScheduler
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ITaskSchedulerViewModel>();
            }
        }


        /// <summary>
        /// Gets the current instance of the ViewModelLocator.
        /// </summary>
        public static ViewModelLocator Instance => 
            Application.Current.Resources["Locator"] as ViewModelLocator;
    }
}
