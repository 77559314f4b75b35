/*
 * Backs a drive-picker page: it fills a list of drives on a background worker and preselects the
 * first one, and its two commands both open the repair page. The constructor must set
 * _stMasterDiskHelper.GetAvailableDrivesListDone to UpdateMasterDiskDrives before it starts the
 * scan. The worker only calls GetMasterDiskDrivesList, and the list itself comes back through that
 * callback. The completion handler only ends the loading state and reports e.Error.
 */
#region
using System.Collections.ObjectModel;
using System.ComponentModel;
using STUICore.Backup.SystemBackup;
using STUIComponents.RescueDisk;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.DiskMaster.Repair;
using TranslateFrmk;
#endregion

namespace BelmeRa.Implementation.DiskMaster.Repair
{
    public class DriveSelectionViewModel : ViewModelBase
    {
        private string _title;
        private string _description;
        private bool _isCancelVisible;
        /// <summary>
        /// True from the moment GetAvailableDrivesList starts the worker until
        /// BgwRetrieveSelectedDriveRunWorkerCompleted runs, whether the scan succeeded or failed.
        /// </summary>
        private bool _isLoadingDrives;


        private BkpDrvInfo _selectedDrive;
        private int _selectedIndex;
        private ObservableCollection<BkpDrvInfo> _availableDrivesList;

        /// <summary>
        /// Helper shared with the worker thread; its GetAvailableDrivesListDone delegate is the
        /// only way scan results reach AvailableDrivesList.
        /// </summary>
        private readonly StMasterDiskHelper _stMasterDiskHelper;

        #region Property

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public bool IsCancelVisible
        {
            get { return _isCancelVisible; }
            set
            {
                _isCancelVisible = value;
                OnPropertyChanged("IsCancelVisible");
            }
        }

        public bool IsLoadingDrives
        {
            get { return _isLoadingDrives; }
            set
            {
                _isLoadingDrives = value;
                OnPropertyChanged("IsLoadingDrives");
            }
        }

        public BkpDrvInfo SelectedDrive
        {
            get { return _selectedDrive; }
            set
            {
                _selectedDrive = value;
                OnPropertyChanged("SelectedDrive");
            }
        }

        /// <summary>
        /// Kept in step with SelectedDrive by UpdateMasterDiskDrives: -1 with no drive selected, 0
        /// when the first drive is preselected.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        public ObservableCollection<BkpDrvInfo> AvailableDrivesList
        {
            get { return _availableDrivesList; }
            set
            {
                _availableDrivesList = value;
                OnPropertyChanged("AvailableDrivesList");
            }
        }

        public System.Windows.Input.ICommand ValidateDriveCommand { get; set; }
        public System.Windows.Input.ICommand CancelDriveCommand { get; set; }

        #endregion

        /// <summary>
        /// IsCancelVisible is assigned true and then false, so it ends up false.
        /// </summary>
        public DriveSelectionViewModel()
        {
            ValidateDriveCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
            CancelDriveCommand = new DelegateCommand<object>(CancelDriveSelection, OnCanCancelDriveSelection);

            IsCancelVisible = true;

            Title = string.Format("Select Drive");
            Description = GenericTranslateManager.Instance.getValueByKey("IDS_RDIS_027");
            IsCancelVisible = false;

            // Gives bindings a non-null, empty list until the scan's callback replaces the whole
            // collection.
            AvailableDrivesList = new ObservableCollection<BkpDrvInfo>();

            _stMasterDiskHelper = new StMasterDiskHelper();
            // Must be assigned before GetAvailableDrivesList, or results from the first scan would
            // have no handler to reach.
            _stMasterDiskHelper.GetAvailableDrivesListDone = UpdateMasterDiskDrives;

            GetAvailableDrivesList();
        }

        /// <summary>
        /// BackgroundWorker runs DoWork on a thread-pool thread. When RunWorkerAsync is called from
        /// the UI thread, it raises RunWorkerCompleted back on the UI thread.
        /// </summary>
        private void GetAvailableDrivesList()
        {
            IsLoadingDrives = true;

            var bgw = new BackgroundWorker();
            bgw.DoWork += new DoWorkEventHandler(BgwRetrieveSelectedDriveDoWork);
            bgw.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(BgwRetrieveSelectedDriveRunWorkerCompleted);
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Any exception thrown by the helper here is caught by BackgroundWorker and shows up as
        /// e.Error in the completion handler.
        /// </summary>
        private void BgwRetrieveSelectedDriveDoWork(object sender, DoWorkEventArgs e)
        {
            _stMasterDiskHelper.GetMasterDiskDrivesList();
        }

        private void BgwRetrieveSelectedDriveRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cleared on completion regardless of e.Error, so a failed scan still ends the loading
            // state with whatever list the callback last set, and says that the scan failed.
            IsLoadingDrives = false;
            if (e.Error != null)
                ViewModelSimulationFactory.ShowMessageBox("An error occurred while listing the drives", MessageBoxButton.OK, null);
        }


        /// <summary>
        /// Replaces the collection instead of editing it, then picks a selection. With 3 drives,
        /// SelectedDrive = driveList[0] and SelectedIndex = 0. With null or 0 drives, SelectedDrive
        /// = null and SelectedIndex = -1.
        /// </summary>
        private void UpdateMasterDiskDrives(ObservableCollection<BkpDrvInfo> driveList)
        {
            AvailableDrivesList = driveList;
            if (driveList == null || driveList.Count == 0)
            {
                SelectedDrive = null;
                SelectedIndex = -1;
                return;
            }
            SelectedDrive = driveList[0];
            SelectedIndex = 0;
        }

        /// <summary>
        /// The null check is the only guard, because the command's can-execute always returns true.
        /// The new RepairMainViewModel is created without arguments.
        /// </summary>
        private void ValidateDriveSelection(object o)
        {
            if (SelectedDrive == null) return;

            var sv = new RepairMainView();
            sv.VM = new RepairMainViewModel();
            ViewBase.ChangeSubView(sv, true);
        }

        static bool OnCanValidateDriveSelection(object o)
        {
            return true;
        }

        /// <summary>
        /// Goes to the same repair page as ValidateDriveSelection but without checking
        /// SelectedDrive.
        /// </summary>
        private void CancelDriveSelection(object o)
        {
            var sv = new RepairMainView();
            sv.VM = new RepairMainViewModel();
            ViewBase.ChangeSubView(sv, true);
        }

        static bool OnCanCancelDriveSelection(object o)
        {
            return true;
        }
    }
}
