/*
 * Backs the driver category screen reached from the ADR main menu. It exposes one count property
 * and one open command for each of six categories: network, input, printer, display, sound and
 * others. Every category command goes through OpenDriverList, which writes Drivers as the recovery
 * type and the chosen DriverType into the shared ApplicationEnvironment selection, then shows the
 * item list. That list reads the recovery type in its constructor, so the selection has to be
 * written first. Counts are filled once during construction, and going back rebuilds the restore
 * main view with the ADR feature selected, which also resets the shared selection.
 */
using System.Collections.Generic;
using System.Windows.Input;
using STUIComponents.AppDrvRestore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Restore.AdrRestore;

namespace BelmeRa.Implementation.Restore.Adr
{
    public class DriversCategoryViewModel : ViewModelBase
    {
        private bool _isSelectionStarted;
        private Dictionary<DriverType, int> _driversCategoriesCount;
        /// <summary>
        /// Backing fields for the six category counts. Each matching setter raises
        /// OnPropertyChanged with the property name so bound labels refresh.
        /// </summary>
        private int _networkCount;
        private int _inputCount;
        private int _printerCount;
        private int _displayCount;
        private int _soundCount;
        private int _othersCount;

        /// <summary>
        /// The command that opens back the ADR main menu
        /// </summary>
        public ICommand OpenBackCommand
        {
            get; set;
        }

        /// <summary>
        /// The command that opens the list for networks drivers
        /// </summary>
        public ICommand OpenNetworkListCommand
        {
            get; set;
        }

        /// <summary>
        /// The command that opens the list for input drivers
        /// </summary>
        public ICommand OpenInputListCommand
        {
            get; set;
        }

        /// <summary>
        /// The command that opens the list for printer drivers
        /// </summary>
        public ICommand OpenPrinterListCommand
        {
            get; set;
        }

        /// <summary>
        /// The command that opens the list for display drivers
        /// </summary>
        public ICommand OpenDisplayListCommand
        {
            get; set;
        }

        /// <summary>
        /// The command that opens the list for sound drivers
        /// </summary>
        public ICommand OpenSoundListCommand
        {
            get; set;
        }

        /// <summary>
        /// The command that opens the list for other drivers
        /// </summary>
        public ICommand OpenOthersListCommand
        {
            get; set;
        }

        /// <summary>
        /// Set to false in the constructor; none of the commands here change it.
        /// </summary>
        public bool IsSelectionStarted
        {
            get
            {
                return _isSelectionStarted;
            }
            set
            {
                _isSelectionStarted = value;
                OnPropertyChanged("IsSelectionStarted");
            }
        }

        public Dictionary<DriverType, int> DriversCategoriesCount
        {
            get
            {
                return _driversCategoriesCount;
            }
            set
            {
                _driversCategoriesCount = value;
                OnPropertyChanged("DriversCategoriesCount");
            }
        }

        /// <summary>
        /// Like the other count properties, this raises a change notification on every set, even
        /// when the value is the same.
        /// </summary>
        public int NetworkCount
        {
            get
            {
                return _networkCount;
            }
            set
            {
                _networkCount = value;
                OnPropertyChanged("NetworkCount");
            }
        }

        public int InputCount
        {
            get
            {
                return _inputCount;
            }
            set
            {
                _inputCount = value;
                OnPropertyChanged("InputCount");
            }
        }

        public int PrinterCount
        {
            get
            {
                return _printerCount;
            }
            set
            {
                _printerCount = value;
                OnPropertyChanged("PrinterCount");
            }
        }

        public int DisplayCount
        {
            get
            {
                return _displayCount;
            }
            set
            {
                _displayCount = value;
                OnPropertyChanged("DisplayCount");
            }
        }

        public int SoundCount
        {
            get
            {
                return _soundCount;
            }
            set
            {
                _soundCount = value;
                OnPropertyChanged("SoundCount");
            }
        }

        public int OthersCount
        {
            get
            {
                return _othersCount;
            }
            set
            {
                _othersCount = value;
                OnPropertyChanged("OthersCount");
            }
        }

        /// <summary>
        /// Commands are wired first, then the selection flag and counts are set, each setter
        /// raising its notification as it runs.
        /// </summary>
        public DriversCategoryViewModel()
        {
            // Command initialization
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            OpenNetworkListCommand = new DelegateCommand<object>(OpenNetworkList, OnCanOpenNetworkList);
            OpenInputListCommand = new DelegateCommand<object>(OpenInputList, OnCanOpenInputList);
            OpenPrinterListCommand = new DelegateCommand<object>(OpenPrinterList, OnCanOpenPrinterList);
            OpenDisplayListCommand = new DelegateCommand<object>(OpenDisplayList, OnCanOpenDisplayList);
            OpenSoundListCommand = new DelegateCommand<object>(OpenSoundList, OnCanOpenSoundList);
            // Every can-execute callback returns true, so each category stays clickable even when
            // its count is zero.
            OpenOthersListCommand = new DelegateCommand<object>(OpenOthersList, OnCanOpenOthersList);

            IsSelectionStarted = false;
            // Counts are computed only here. Coming back from the item list builds a new view
            // model, which computes them again.
            UpdateCategoriesCount();
        }

        /// <summary>
        /// Updates the driver categories count properties
        /// </summary>
        private void UpdateCategoriesCount()
        {
            // MOCKING ADR COUNTS BEGIN
            NetworkCount = 1;
            // Each of the six categories gets a count of 1. The order of these assignments does
            // not matter because the setters are independent.
            DisplayCount = 1;
            InputCount = 1;
            OthersCount = 1;
            PrinterCount = 1;
            SoundCount = 1;
            // MOCKING ADR COUNTS END
        }

        #region Commands Callbacks

        /// <summary>
        /// Follows the same path as the non-driver back path in AdrListViewModel: the restore main
        /// view is shown first, then the ADR menu is placed as its sub view.
        /// </summary>
        private void OpenBack(object o)
        {
            var restoreMain = new RestoreMainViewModel();
            STUIViews.Restore.RestoreMain main;
            STUIViews.Restore.AdrRestore.MainView mainView;

            // restoreMain is kept in a local so its SelectedFeatureIndex can be set after the view
            // is displayed.
            main = new STUIViews.Restore.RestoreMain() { VM = restoreMain };
            ViewBase.ChangeMainView(main, true);

            // Index 2 has to be set after the restore view is shown and before the ADR sub view is
            // placed, matching the other back paths.
            restoreMain.SelectedFeatureIndex = 2;
            // Constructing AdrRestoreMainViewModel calls Initialize on the shared selection, so
            // the Drivers recovery type and any DriverType chosen here are cleared to Empty.
            mainView = new STUIViews.Restore.AdrRestore.MainView() { VM = new AdrRestoreMainViewModel() };
            ViewBase.ChangeSubView(mainView, true);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        /// <summary>
        /// The six category handlers differ only in the DriverType value they pass to
        /// OpenDriverList.
        /// </summary>
        private void OpenNetworkList(object o)
        {
            OpenDriverList(STUIComponents.AppDrvRestore.DriverType.Network);
        }

        private static bool OnCanOpenNetworkList(object o)
        {
            return true;
        }

        private void OpenInputList(object o)
        {
            OpenDriverList(STUIComponents.AppDrvRestore.DriverType.Input);
        }

        private static bool OnCanOpenInputList(object o)
        {
            return true;
        }

        private void OpenPrinterList(object o)
        {
            OpenDriverList(STUIComponents.AppDrvRestore.DriverType.Printer);
        }

        private static bool OnCanOpenPrinterList(object o)
        {
            return true;
        }

        private void OpenDisplayList(object o)
        {
            OpenDriverList(STUIComponents.AppDrvRestore.DriverType.Display);
        }

        private static bool OnCanOpenDisplayList(object o)
        {
            return true;
        }

        private void OpenSoundList(object o)
        {
            OpenDriverList(STUIComponents.AppDrvRestore.DriverType.Sound);
        }

        private static bool OnCanOpenSoundList(object o)
        {
            return true;
        }

        private void OpenOthersList(object o)
        {
            OpenDriverList(STUIComponents.AppDrvRestore.DriverType.Others);
        }

        private static bool OnCanOpenOthersList(object o)
        {
            return true;
        }

        /// <summary>
        /// Opens the driver list
        /// </summary>
        /// <param name="driverType">The selected driver category</param>
        private void OpenDriverList(STUIComponents.AppDrvRestore.DriverType driverType)
        {
            // The recovery type must be Drivers so that the list's back command returns to this
            // category screen instead of the ADR main menu.
            ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType = RecoveryType.Drivers;
            // Overwrites any earlier category; the last button pressed wins.
            ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.DriverType = driverType;
            // AdrListViewModel is built only after both values are stored, because its constructor
            // picks the title from the recovery type.
            ViewBase.ChangeMainView(new AdrListView() { VM = new AdrListViewModel()}, true);
        }

        #endregion
    }

}
