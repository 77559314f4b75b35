/*
 * Backs the list screen that shows recovery items for the category the user picked, reading and
 * writing the shared user selection held by ApplicationEnvironment. The constructor fills
 * ItemsList with four fixed entries and picks Title from the recovery type already stored by the
 * screen that opened this one, so that type must be set before this view model is built.
 * Installing copies SelectedItem into the shared selection and moves to the restore process
 * screen. Going back leads to the driver categories for drivers and to the ADR main menu for the
 * other types.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using STUICore.RecoveryMedia.Adr;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Restore.AdrRestore;
using TranslateFrmk;
using STUIComponents.AppDrvRestore;

namespace BelmeRa.Implementation.Restore.Adr
{
    public class AdrListViewModel : ViewModelBase
    {
        private ObservableCollection<RecoveryItem> _itemsList;
        private RecoveryItem _selectedItem;
        /// <summary>
        /// Set to false in the constructor; no code in this class changes it afterwards.
        /// </summary>
        private bool _isSelectionStarted;

        /// <summary>
        /// Command that opens back the previous view
        /// </summary>
        public ICommand OpenBackCommand
        {
            get; set;
        }

        /// <summary>
        /// Command that starts the installation of the selected item
        /// </summary>
        public ICommand OpenInstallAdrCommand
        {
            get; set;
        }

        /// <summary>
        /// The collection of ADR items
        /// </summary>
        public ObservableCollection<RecoveryItem> ItemsList
        {
            get
            {
                return _itemsList;
            }
            set
            {
                _itemsList = value;
                OnPropertyChanged("ItemsList");
            }
        }

        public RecoveryItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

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

        /// <summary>
        /// Plain auto-property without change notification, filled once in the constructor. When
        /// the recovery type matches no case, for example Empty after Initialize, it stays null.
        /// </summary>
        public string Title { get; set; }

        public AdrListViewModel()
        {
            // Command initialization
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            // Both can-execute callbacks always return true, so OpenInstallAdr can run while
            // SelectedItem is still null.
            OpenInstallAdrCommand = new DelegateCommand<object>(OpenInstallAdr, OnCanOpenInstallAdr);

            IsSelectionStarted = false;

            // MOCKING ADR INIT BEGIN
            ItemsList = new ObservableCollection<RecoveryItem>();
            // Each entry's Index matches its position in the list, 0 through 3.
            ItemsList.Add(new RecoveryItem() { Index = 0, DescItem = new DescItem() { Version = "1.42.42", ArchiveCount = 42 }, Description = "Recovery Item 0" });
            ItemsList.Add(new RecoveryItem() { Index = 1, DescItem = new DescItem() { Version = "1.42.42", ArchiveCount = 42 }, Description = "Recovery Item 1" });
            ItemsList.Add(new RecoveryItem() { Index = 2, DescItem = new DescItem() { Version = "1.42.42", ArchiveCount = 42 }, Description = "Recovery Item 2" });
            ItemsList.Add(new RecoveryItem() { Index = 3, DescItem = new DescItem() { Version = "1.42.42", ArchiveCount = 42 }, Description = "Recovery Item 3" });
            // MOCKING ADR INIT END

            switch (ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType)
            {
                // All three recovery types resolve the same translation key, so the title does not
                // differ between categories.
                case RecoveryType.Drivers:
                    Title = GenericTranslateManager.Instance.getValueByKey("IDS_INSTALL_APP_LIST");
                    break;
                case RecoveryType.Application:
                    Title = GenericTranslateManager.Instance.getValueByKey("IDS_INSTALL_APP_LIST");
                    break;
                case RecoveryType.Utility:
                    Title = GenericTranslateManager.Instance.getValueByKey("IDS_INSTALL_APP_LIST");
                    break;
                default:
                    break;
            }
        }

        #region Commands Callbacks

        private void OpenBack(object o)
        {
            // Driver lists are reached through the category screen, so back leads there;
            // applications and utilities return directly to the ADR main menu.
            if (ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType == STUIComponents.AppDrvRestore.RecoveryType.Drivers)
            {
                var driverCategory = new DriversCategoryView();
                driverCategory.VM = new DriversCategoryViewModel();
                ViewBase.ChangeMainView(driverCategory, true);
            }
            else
            {
                var restoreMain = new RestoreMainViewModel();
                STUIViews.Restore.RestoreMain main;
                STUIViews.Restore.AdrRestore.MainView mainView;

                main = new STUIViews.Restore.RestoreMain() { VM = restoreMain };
                ViewBase.ChangeMainView(main, true);

                // Index 2 selects the ADR entry among the restore features, so the sub view
                // matches the highlighted tab.
                restoreMain.SelectedFeatureIndex = 2;
                // Constructing AdrRestoreMainViewModel calls Initialize on the shared selection,
                // which resets the recovery type and driver type to Empty and the chosen item to
                // null.
                mainView = new STUIViews.Restore.AdrRestore.MainView() { VM = new AdrRestoreMainViewModel() };
                ViewBase.ChangeSubView(mainView, true);
            }
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        private void OpenInstallAdr(object o)
        {
            // The shared selection must hold the item before the next screen is built. If nothing
            // is selected, null is stored here.
            ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RestoreItem = SelectedItem;
            ViewBase.ChangeMainView(new RestoreProcessView() { VM = new RestoreProcessViewModel() }, true);
        }

        private static bool OnCanOpenInstallAdr(object o)
        {
            return true;
        }

        #endregion
    }
}
