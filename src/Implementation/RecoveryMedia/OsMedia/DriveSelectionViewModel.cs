/*
 * Backs an optical-drive selection screen for OS media whose drives come from a scripted scenario.
 * The constructor opens a modal scenario picker, wires the commands, raises the loading flag and
 * starts a 2-second timer. On its first tick the timer stops itself and, on the UI dispatcher,
 * ends loading and lets CreateDriveList set the drive list, selection and flags for the scenario.
 * Validating opens the media-creation screen, and cancelling goes back to the device-type screen
 * of this namespace.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using STUICore.RecoveryMedia;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Scenarios;
using STUIViews.Scenario;
using STUIViews;
using STUIViews.Common.Burning;
using Utilities = STUIMvvmCommon.View;

namespace BelmeRa.Implementation.RecoveryMedia.OsMedia
{
    class DriveSelectionViewModel : ViewModelBase
    {
        #region Properties
        
        /// <summary>
        /// Private auto-property acting as the backing store of IsDriveAvailable.
        /// </summary>
        private bool _isDriveAvailable { get; set; }

        public bool IsDriveAvailable
        {
            get { return _isDriveAvailable; }
            set { _isDriveAvailable = value; OnPropertyChanged("IsDriveAvailable"); }
        }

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
            // Raising IsBurningAllowed here too makes bindings re-read that flag on every
            // selection change, though the setter leaves its value alone.
            set { _selectedIndex = value; OnPropertyChanged("SelectedIndex"); OnPropertyChanged("IsBurningAllowed"); }
        }

        private long _contentSize;

        public long ContentSize
        {
            get { return _contentSize; }
            set { _contentSize = value; OnPropertyChanged("ContentSize"); }
        }

        /// <summary>
        /// Stays null until CreateDriveList runs, and stays null in scenario 3 and for any Action
        /// outside 1 to 3.
        /// </summary>
        private ObservableCollection<RmcDrvInfo> _oddDrivesList;

        public ObservableCollection<RmcDrvInfo> OddDrivesList
        {
            get { return _oddDrivesList; }
            set
            {
                _oddDrivesList = value;
                OnPropertyChanged("OddDrivesList");
            }
        }
        #endregion

        #region Commands

        public ICommand ValidateDriveCommand { get; set; }
        public ICommand CancelDriveCommand { get; set; }

        #endregion

        /// <summary>
        /// Started in the constructor and stopped by EndLoad on its first tick, so it fires once in
        /// practice.
        /// </summary>
        private readonly Timer _timer;
        private readonly Scenario _scenar;
        
        /// <summary>
        /// Action values 1 to 3 here match the branches in CreateDriveList; the Checked flag is set
        /// only on the first entry.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
            {
                new Scenario()
                {
                    Action = 1, 
                    Checked = true, 
                    Label = "Allowed Disk"
                },
                new Scenario()
                {
                    Action = 2, 
                    Checked = false, 
                    Label = "Not Allowed Disk"
                },
                new Scenario()
                {
                    Action = 3, 
                    Checked = false, 
                    Label = "No Disk"
                }
            };
        }
        public DriveSelectionViewModel()
        {
            var view = new ScenariosMainView();
            var scenarioViewModel = new ScenarioViewModel();
            scenarioViewModel.RequestClose += (e, o) => view.Close();

            scenarioViewModel.Scenarios = ConstructScenarios();
            view.VM = scenarioViewModel;
            // ShowDialog blocks, so _scenar holds the scenario picked before the dialog closed.
            view.ShowDialog();
            _scenar = scenarioViewModel.Scenario; 
           
            ValidateDriveCommand = new DelegateCommand<object>(this.ValidateDriveSelection, OnCanValidateDriveSelection);
            Title = "Change Drive";
            CancelDriveCommand = new DelegateCommand<object>(this.CancelDriveSelection, OnCanCancelDriveSelection);

            IsDriveAvailable = true;
            IsCancelVisible = true;

            // While this is true the list is unset; EndLoad clears it about 2000 ms later.
            IsLoadingDrives = true;
            _timer = new Timer();
            _timer.Elapsed += new ElapsedEventHandler(EndLoad);
            _timer.Interval = 2000;
            _timer.Enabled = true;
            _timer.Start();
        }

        /// <summary>
        /// Both sample drives are of Cdrom type: E: is empty with MediaAllowed true, and D: is not
        /// empty with MediaAllowed false. Scenario 1 lists and selects E: with burning allowed.
        /// Scenario 2 lists and selects D: and clears IsBurningAllowed. Scenario 3 lists nothing,
        /// selects nothing, sets SelectedIndex to -1 and clears IsDriveAvailable and
        /// IsBurningAllowed. Any other Action keeps burning allowed with no drive. ContentSize ends
        /// at 1024 in all cases.
        /// </summary>
        private void CreateDriveList()
        {
            RmcDrvInfo odd1 = new RmcDrvInfo {DriveLetter="E:", DriveName="Empty Disk", Capacity=4200000, MediaStatus = MediaStatus.Empty, DeviceIndex = 2, Index = 3, MediaAllowed = true, MediaType = MediaType.AdrCdDvd, TotalMedia = 4200000, Type = DriveTypeEnum.Cdrom };
            RmcDrvInfo odd2 = new RmcDrvInfo {DriveLetter="D:", DriveName="Empty Disk", Capacity=420, MediaStatus = MediaStatus.NotEmpty, DeviceIndex = 4, Index = 4, MediaAllowed = false, MediaType = MediaType.AdrCdDvd, TotalMedia = 42000, Type = DriveTypeEnum.Cdrom };
            
            IsBurningAllowed = true;

            if (_scenar.Action == 1)
            {
                OddDrivesList = new ObservableCollection<RmcDrvInfo>{odd1};
                SelectedDrive = odd1; }
            else
            {
                if (_scenar.Action == 2)
                {
                    OddDrivesList = new ObservableCollection<RmcDrvInfo> { odd2 };
                    SelectedDrive = odd2;
                    IsBurningAllowed = false;
                }
                else
                {
                    if (_scenar.Action == 3)
                    {
                        SelectedDrive = null;
                        SelectedIndex = -1;
                        IsDriveAvailable = false;
                        IsBurningAllowed = false;
                    }
                }
            }
            ContentSize = 1024;
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so stopping the timer and the property and list
        /// changes run synchronously on the UI dispatcher.
        /// </summary>
        private void EndLoad(object sender, ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new System.Action(() =>
                {
                    _timer.Stop();
                    IsLoadingDrives = false;
                    CreateDriveList();
                }));
            }

        /// <summary>
        /// The MediaCreationViewModel constructor opens its own modal scenario picker and starts
        /// its timer before the view is switched. The command checks neither IsBurningAllowed nor
        /// SelectedDrive.
        /// </summary>
        private void ValidateDriveSelection(object o)
        {
            var view = new MediaCreationView();
            view.VM = new MediaCreationViewModel();
            Utilities.ViewBase.ChangeSubView(view, true);

        }

        private static bool OnCanValidateDriveSelection(object o)
        {            
           return true;
        }

        /// <summary>
        /// The new OsMedia.DeviceTypeSelectionViewModel starts with IsOnUsb true. This view model's
        /// timer is not stopped here, so cancelling during the first 2 s still lets EndLoad run.
        /// </summary>
        private void CancelDriveSelection(object o)
        {
            DeviceTypeSelectionView view = new DeviceTypeSelectionView();
            view.VM = new OsMedia.DeviceTypeSelectionViewModel();
            Utilities.ViewBase.ChangeSubView(view, true);
        }

        private static bool OnCanCancelDriveSelection(object o)
        {
            return true;
        }
    }
}
