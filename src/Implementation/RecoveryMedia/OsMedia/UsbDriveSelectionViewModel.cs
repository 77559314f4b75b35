/*
 * Simulates loading the USB drives for recovery media creation and picking one. The constructor
 * shows a modal picker of three outcomes and keeps the chosen Scenario. It then sets
 * IsLoadingDrives and starts a 2-second timer. The first tick stops the timer, clears the loading
 * flag, and fills the drive list, the selection and the burning flag according to the outcome.
 * Validating moves on to the simulated media creation view, and cancelling returns to the
 * device-type choice.
 */
using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using STUICore.RecoveryMedia;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.RecoveryMedia.OsMedia;
using BelmeRa.Implementation.Scenarios;

namespace BelmeRa.Implementation.RecoveryMedia.OsMedia
{
    // ReSharper disable once InconsistentNaming
    internal class UsbDriveSelectionViewModel : ViewModelBase
    {
        #region Variables and Properties
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        private bool _isCancelVisible;
        public bool IsCancelVisible
        {
            get { return _isCancelVisible; }
            set { _isCancelVisible = value; OnPropertyChanged("IsCancelVisible"); }
        }

        private bool _isBurningAllowed;
        public bool IsBurningAllowed

        {
            get { return _isBurningAllowed; }
            set { _isBurningAllowed = value; OnPropertyChanged("IsBurningAllowed"); }
        }

        private bool _isLoadingDrives;
        public bool IsLoadingDrives
        {
            get { return _isLoadingDrives; }
            set { _isLoadingDrives = value; OnPropertyChanged("IsLoadingDrives"); }
        }

        private RmcDrvInfo _selectedDrive;
        public RmcDrvInfo SelectedDrive
        {
            get { return _selectedDrive; }
            set { _selectedDrive = value; OnPropertyChanged("SelectedDrive"); }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            // Also raises a change for IsBurningAllowed, so bindings re-read it whenever the index
            // moves, although its value is not recomputed here.
            set { _selectedIndex = value; OnPropertyChanged("SelectedIndex"); OnPropertyChanged("IsBurningAllowed"); }
        }

        private bool _isDriveAvailable;
        public bool IsDriveAvailable
        {
            get { return _isDriveAvailable; }
            set { _isDriveAvailable = value; OnPropertyChanged("IsDriveAvailable"); }
        }

        /// <summary>
        /// Size of the content to write; set to 1024 once loading ends, whatever the outcome.
        /// </summary>
        private long _contentSize;
        public long ContentSize
        {
            get { return _contentSize; }
            set { _contentSize = value; OnPropertyChanged("ContentSize"); }
        }

        private ObservableCollection<RmcDrvInfo> _usbDrivesList;
        public ObservableCollection<RmcDrvInfo> UsbDrivesList
        {
            get { return _usbDrivesList; }
            set { _usbDrivesList = value; OnPropertyChanged("UsbDrivesList"); }
        }

        #endregion

        public ICommand ValidateDriveCommand { get; set; }
        public ICommand CancelDriveCommand { get; set; }

        /// <summary>
        /// Used as a one-shot delay: EndLoad stops it on its first tick, 2000 ms after start.
        /// </summary>
        private readonly Timer _timer;
        private readonly Scenario _scenar;

        // show the view to test some edge cases
        private System.Collections.Generic.List<Scenario> ConstructScenarios()
        {
            // Action 1 to 3 select the branches in CreateDriveList; only the first entry is
            // created with Checked true.
            return new System.Collections.Generic.List<Scenario>
                                {
                                    new Scenario { Action = 1, Checked = true, Label = "Allowed Disk" },
                                    new Scenario { Action = 2, Checked = false, Label = "Not Allowed Disk" },
                                    new Scenario { Action = 3, Checked = false, Label = "No Disk" }
                                };
        }

        public UsbDriveSelectionViewModel()
        {
            var vm = new ScenarioViewModel();
            var view = new STUIViews.Scenario.ScenariosMainView();
            vm.RequestClose += (sender, o) => view.Close();
            vm.Scenarios = ConstructScenarios();
            view.VM = vm;
            // ShowDialog blocks until the picker closes through the RequestClose handler, so
            // _scenar is set before the commands and the timer exist.
            view.ShowDialog();
            _scenar = vm.Scenario;
            ValidateDriveCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
            CancelDriveCommand = new DelegateCommand<object>(CancelDriveSelection, OnCanCancelDriveSelection);
            
            Title = "Change Drive";
            IsCancelVisible = true;
            // Stays true until EndLoad runs; until then UsbDrivesList has not been assigned and is
            // null.
            IsLoadingDrives = true;
            IsDriveAvailable = true;
            
            _timer = new Timer();
            _timer.Elapsed += EndLoad;
            _timer.Interval = 2000.0;
            _timer.Enabled = true;
            _timer.Start();
        }

        #region Methods
        /// <summary>
        /// Builds two sample drives: an allowed one with MediaUsed and Capacity 4200000, and a
        /// read-only one with MediaAllowed false and Capacity 420. IsBurningAllowed is set true
        /// first and only the failing outcomes clear it, so an Action outside 1 to 3 ends with
        /// burning allowed and no drive list.
        /// </summary>
        private void CreateDriveList()
        {// create a drive with data so we can see the result in view for some scenarios
            var rightDrive = new RmcDrvInfo { DriveLetter = "P:", DriveName = "PersoKey", Capacity = 4200000, MediaStatus = MediaStatus.MediaUsed, DeviceIndex = 2, Index = 3, MediaAllowed = true, MediaType = MediaType.RMC_SPECIFIC, TotalMedia = 4200000, Type = STUICore.Backup.SystemBackup.DriveTypeEnum.DRVT_REMOVABLE_DISK };
            var wrongDrive = new RmcDrvInfo { DriveLetter = "W:", DriveName = "WorkKey", Capacity = 420, MediaStatus = MediaStatus.MediaReadOnly, DeviceIndex = 4, Index = 4, MediaAllowed = false, MediaType = MediaType.RMC_SPECIFIC, TotalMedia = 42000, Type = STUICore.Backup.SystemBackup.DriveTypeEnum.DRVT_REMOVABLE_DISK };
            IsBurningAllowed = true;

            if (_scenar.Action == 1)
            {
                // Outcome 1: a single allowed drive, already selected, with burning still allowed.
                UsbDrivesList = new ObservableCollection<RmcDrvInfo> { rightDrive };
                SelectedDrive = rightDrive;
            }
            else if (_scenar.Action == 2)
            {
                // Outcome 2: the drive is listed and selected, but burning is refused.
                UsbDrivesList = new ObservableCollection<RmcDrvInfo> { wrongDrive };
                SelectedDrive = wrongDrive;
                IsBurningAllowed = false;
            }
            else if (_scenar.Action == 3)
            {
                // Outcome 3: UsbDrivesList is never assigned, so it stays null. SelectedIndex -1
                // means no selection, and IsDriveAvailable false marks that no drive exists.
                SelectedDrive = null;
                SelectedIndex = -1;
                IsDriveAvailable = false;
                IsBurningAllowed = false;
            }
            ContentSize = 1024;
        }
        #endregion

        #region Event Methods
        private void EndLoad(object sender, ElapsedEventArgs e)
        {
            // Invoke moves the work from the timer's thread-pool thread to the UI thread. Stopping
            // first keeps the 2000 ms interval from firing again and rebuilding the list.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                                                                      {
                                                                                                                          _timer.Stop();
                                                                                                                          IsLoadingDrives = false;
                                                                                                                          CreateDriveList();
                                                                                                                      }));
        }

        private void ValidateDriveSelection(object o)
        {
            // Creating MediaCreationViewModel at once opens its own outcome picker and starts its
            // run timer.
            ViewBase.ChangeSubView(new STUIViews.Common.Burning.MediaCreationView { VM = new MediaCreationViewModel() }, true);
        }

        // ReSharper disable once UnusedParameter.Local
        private static bool OnCanValidateDriveSelection(object o)
        {
            // Returns true for any argument, so the command itself never disables validation.
            return true;
        }


        private void CancelDriveSelection(object o)
        {
            // Written unqualified inside the OsMedia namespace, this DeviceTypeSelectionViewModel
            // resolves to the OsMedia one, so cancel steps back within the same flow.
            ViewBase.ChangeSubView(new STUIViews.Common.Burning.DeviceTypeSelectionView { VM = new DeviceTypeSelectionViewModel() }, true);
        }

        // ReSharper disable once UnusedParameter.Local
        private static bool OnCanCancelDriveSelection(object o)
        {
            return true;
        }
        #endregion
    }
}
