using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Input;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Backup.SystemBackup;
using STUIViews.DiskMaster;
using STUIViews.DiskMaster.Create;
using BelmeRa.Implementation.DiskMaster;
using BelmeRa.Implementation.DiskMaster.Create;
using TranslateFrmk;

namespace BelmeRa.Implementation.Backup.System
{
    /// <summary>
    /// View-model class in charge of backup System-related drive-to-save-backups configuration and navigation within the backup system section.
    /// </summary>
    class LocationViewModel : ViewModelBase
    {
        #region Properties
        private bool _isLoadingDrives;
        private BkpDrvInfo _selectedDrive;
        private int _selectedIndex;

        private ObservableCollection<BkpDrvInfo> _availableDrivesList;
        private readonly BkpDrvInfo _currentDriveInfo;
        private readonly bool _isRepoLocationMissing;
        private readonly Timer _timer;

        /// <summary>
        /// True when the drive list is being loaded from storage.
        /// This is mainly intended to tell the user to wait.
        /// </summary>
        public bool IsLoadingDrives
        {
            get { return _isLoadingDrives; }
            set
            {
                _isLoadingDrives = value;
                OnPropertyChanged("IsLoadingDrives");
            }
        }

        /// <summary>
        /// Selected drive to save backups.
        /// </summary>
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
        /// Drives list selection index updater.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// List of all available drives to save backups.
        /// </summary>
        public ObservableCollection<BkpDrvInfo> AvailableDrivesList
        {
            get { return _availableDrivesList; }
            set
            {
                _availableDrivesList = value;
                OnPropertyChanged("AvailableDrivesList");
            }
        }

        /// <summary>
        /// Command called when the user validates drive location changes.
        /// </summary>
        public ICommand ValidateLocationCommand { get; set; }

        /// <summary>
        /// Command called when the user cancels drive location changes.
        /// </summary>
        public ICommand CancelLocationCommand { get; set; }
        #endregion

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="isRepoLocationMissing">Boolean</param>
        /// <param name="currentDriveInfo">BkpDrvInfo</param>
        public LocationViewModel(bool isRepoLocationMissing, BkpDrvInfo currentDriveInfo)
        {
            _isRepoLocationMissing = isRepoLocationMissing;
            _currentDriveInfo = currentDriveInfo;

            IsLoadingDrives = true;

            ValidateLocationCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
            CancelLocationCommand = new DelegateCommand<object>(CancelLocationSelection, OnCanCancelLocationSelection);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so
            // TimerTick runs off the dispatcher.
            _timer = new Timer();
            _timer.Elapsed += TimerTick;
            // The drive list is simulated: after 4 seconds a fixed sample list appears.
            _timer.Interval = 4000;
            _timer.Enabled = true;
            _timer.Start();
        }


        /// <summary>
        /// Default constructor.
        /// </summary>
        public LocationViewModel()
        {
            _isRepoLocationMissing = false;
            IsLoadingDrives = true;

            ValidateLocationCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
            CancelLocationCommand = new DelegateCommand<object>(CancelLocationSelection, OnCanCancelLocationSelection);
            _timer = new Timer();
            _timer.Elapsed += TimerTick;
            _timer.Interval = 4000;
            _timer.Enabled = true;
            _timer.Start();
        }

        /// <summary>
        /// Fills the available drives list with sample drives once the loading delay has elapsed, then stops the timer.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {

            IsLoadingDrives = false;
            // Fills the backing field, then assigns the whole collection through the property, so
            // a single change notification reaches the binding.
            _availableDrivesList = new ObservableCollection<BkpDrvInfo>();
            var masterDrive = new BkpDrvInfo
            {
                DriveLetter = "C:",
                DriveName = "TheMasterDisk",
                FreeSpace = 42,
                IsMasterDisk = true,
                TotalSpace = 4200000,
                Type = DriveTypeEnum.Internal_Fixed_Drive
            };
            var externalDisk = new BkpDrvInfo
            {
                DriveLetter = "D:",
                DriveName = "External hard drive",
                FreeSpace = 4200,
                IsMasterDisk = false,
                TotalSpace = 42000,
                Type = DriveTypeEnum.External_Removable_USB_Drive
            };
            var otherDisk = new BkpDrvInfo
            {
                DriveLetter = "E:",
                DriveName = "DataPartition",
                FreeSpace = 4200,
                IsMasterDisk = false,
                TotalSpace = 42000,
                Type = DriveTypeEnum.Internal_Fixed_Drive
            };

            _availableDrivesList.Add(masterDrive);
            _availableDrivesList.Add(externalDisk);
            _availableDrivesList.Add(otherDisk);
            AvailableDrivesList = _availableDrivesList;
            // The master disk is preselected, so Validate has a drive even if the user picks
            // nothing.
            SelectedDrive = masterDrive;

            // The timer stops after the first tick, so the list is built only once.
            _timer.Enabled = false;
            _timer.Stop();

        }

        #region Private methods

        private void ValidateDriveSelection(object o)
        {
            // No drive is selected until the list has loaded.
            if (SelectedDrive == null)
            {
                return;
            }
            // The order matters: a master disk goes to the move screen whatever its type, and only
            // other drives are checked by type.
            if (SelectedDrive.IsMasterDisk)
            {
                var v = new MoveProcessView { VM = new MoveProcessViewModel() };
                ViewBase.ChangeSubView(v, true);
            }
            else if (SelectedDrive.Type == DriveTypeEnum.External_Removable_USB_Drive)
            {
                var v = new MoveProcessView { VM = new MoveProcessViewModel() };
                ViewBase.ChangeSubView(v, true);
            }
            else if (SelectedDrive.Type == DriveTypeEnum.Internal_Fixed_Drive)
            {
                // Fixed internal drives need a yes/no confirmation; on Yes the rescue media flow
                // takes over, with move and creation both requested.
                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_RDIS_074"), STUIMvvmCommon.Service.MessageBoxButton.YesNo, ConfirmWipeAndCreateRD);
            }
        }

        private bool ConfirmWipeAndCreateRD(STUIMvvmCommon.Service.MessageBoxResult messageboxresult)
        {
            if (messageboxresult == STUIMvvmCommon.Service.MessageBoxResult.Yes)
            {
                var view = new RescueMediaMain();
                // The main view is swapped before its view model is set and before the sub-view
                // changes to the process screen.
                ViewBase.ChangeMainView(view, false);
                view.VM = new DiskMasterMainViewModel(true);
                ApplicationEnvironment.GetInstance().RescueDiskUserSelection.SelectedDrive = SelectedDrive;
                ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested = true;
                ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsCreationRequested = true;
                var v = new ProcessView { VM = new ProcessViewModel() };
                ViewBase.ChangeSubView(v, true);
            }
            return true;
        }

        /// <summary>
        /// Indicates whether the command ValidateDriveSelection() can be called or not.
        /// </summary>
        private static bool OnCanValidateDriveSelection(object o)
        {
            return true;
        }

        /// <summary>
        /// Cancels drive for backups selection and navigates back to SystemMainView.
        /// </summary>
        private void CancelLocationSelection(object o)
        {
            var v = new SystemBackupMainView { VM = new SystemBackupMainViewModel() };
            ViewBase.ChangeSubView(v, true);
        }

        /// <summary>
        /// Indicates whether the command CancelLocationSelection() can be called or not.
        /// </summary>
        private static bool OnCanCancelLocationSelection(object o)
        {
            return true;
        }
        #endregion
    }
}
