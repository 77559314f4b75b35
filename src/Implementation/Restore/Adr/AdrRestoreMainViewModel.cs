using System.Windows.Input;
using STUIComponents.AppDrvRestore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Restore.AdrRestore;

namespace BelmeRa.Implementation.Restore.Adr
{
    /// <summary>
    /// View model for the ADR main menu.
    /// </summary>
    public class AdrRestoreMainViewModel : ViewModelBase
    {
        /// <summary>
        /// The number of Applications
        /// </summary>
        private int _appsCount;

        /// <summary>
        /// The number of Drivers
        /// </summary>
        private int _driversCount;

        /// <summary>
        /// The number of Utilities
        /// </summary>
        private int _utilsCount;

        /// <summary>
        /// The command to open the ADR Applications list
        /// </summary>
        public ICommand OpenAppsListCommand
        {
            get; set;
        }

        /// <summary>
        /// The command to open the ADR Drivers list
        /// </summary>
        public ICommand OpenDriversListCommand
        {
            get; set;
        }

        /// <summary>
        /// The command to open then ADR Utilities list
        /// </summary>
        public ICommand OpenUtilsListCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The number of Applications
        /// </summary>
        public int AppsCount
        {
            get
            {
                return _appsCount;
            }
            set
            {
                _appsCount = value;
                OnPropertyChanged("AppsCount");
            }
        }

        /// <summary>
        /// The number of Drivers
        /// </summary>
        public int DriversCount
        {
            get
            {
                return _driversCount;
            }
            set
            {
                _driversCount = value;
                OnPropertyChanged("DriversCount");
            }
        }

        /// <summary>
        /// The number of Utilities
        /// </summary>
        public int UtilsCount
        {
            get
            {
                return _utilsCount;
            }
            set
            {
                _utilsCount = value;
                OnPropertyChanged("UtilsCount");
            }
        }

        /// <summary>
        /// Creating this menu clears any earlier user selection, so every path back here starts
        /// from an empty choice.
        /// </summary>
        public AdrRestoreMainViewModel()
        {
            // Command initialization
            OpenAppsListCommand = new DelegateCommand<object>(OpenAppsList, OnCanOpenAppsList);
            OpenDriversListCommand = new DelegateCommand<object>(OpenDriversList, OnCanOpenDriversList);
            OpenUtilsListCommand = new DelegateCommand<object>(OpenUtilsList, OnCanOpenUtilsList);

            // Application drivers
            ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.Initialize();

            // Fixed counts; they do not come from the recovery media.
            AppsCount = 12;
            DriversCount = 12;
            UtilsCount = 12;
        }

        #region Commands Callbacks

        /// <summary>
        /// The recovery type must be set before the list view model is built, since its constructor
        /// picks the title from it.
        /// </summary>
        private void OpenAppsList(object o)
        {
            ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType = RecoveryType.Application;
            ViewBase.ChangeMainView(new AdrListView() { VM = new AdrListViewModel() }, true);
        }

        private static bool OnCanOpenAppsList(object o)
        {
            return true;
        }

        /// <summary>
        /// Same order as the applications list: type first, then the list view model that reads it.
        /// </summary>
        private void OpenUtilsList(object o)
        {
            ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType = RecoveryType.Utility;
            ViewBase.ChangeMainView(new AdrListView() { VM = new AdrListViewModel() }, true);
        }

        private static bool OnCanOpenUtilsList(object o)
        {
            return true;
        }

        /// <summary>
        /// Drivers go through a category screen first; the type is set here and again when a
        /// category is picked.
        /// </summary>
        private void OpenDriversList(object o)
        {
            ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType = RecoveryType.Drivers;
            var driverCategory = new DriversCategoryView();
            driverCategory.VM = new DriversCategoryViewModel();
            ViewBase.ChangeMainView(driverCategory, true);
        }

        private static bool OnCanOpenDriversList(object o)
        {
            return true;
        }

        #endregion
    }
}
