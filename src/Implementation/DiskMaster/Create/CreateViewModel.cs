namespace BelmeRa.Implementation.DiskMaster.Create
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Timers;
    using System.Windows;
    using System.Windows.Input;
    using DbrResources;
    using STUICore.Backup.SystemBackup;
    using STUICore.Logging;
    using STUIMvvmCommon.Service;
    using STUIMvvmCommon.View;
    using STUIMvvmCommon.ViewModel;
    using BelmeRa.Implementation.Scenarios;
    using STUIViews;
    using STUIViews.DiskMaster;
    using STUIViews.DiskMaster.Create;
    using STUIViews.Scenario;
    using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

    #endregion

    /// <summary>
    /// This class represents the ViewModel used to handle the UI of the Ife main screen
    /// </summary>
    public class CreateViewModel : ViewModelBase
    {
        #region Attributes

        private ObservableCollection<BkpDrvInfo> _availableDriveList;

        private BkpDrvInfo _preSelectedDrive;
        private bool _isCreateCommandEnable;
        private bool _isLoadingDrive;
        private bool _isDriveAvailable;
        private bool _isFsbAlreadyCreated;
        private bool _isFsbCopySelected;

        /// <summary>
        /// The timer
        /// </summary>
        private readonly Timer _timer;

        #endregion

        #region Bindable Attributes

        /// <summary>
        /// Gets or sets the selected destination drive
        /// </summary>
        public BkpDrvInfo PreSelectedDrive
        {
            get { return _preSelectedDrive; }
            set
            {
                _preSelectedDrive = value;
                OnPropertyChanged("PreSelectedDrive");
            }
        }

        /// <summary>
        /// Gets or sets whether the Create command is enabled or not
        /// </summary>
        public bool IsCreateCommandEnable
        {
            get { return _isCreateCommandEnable; }
            set
            {
                _isCreateCommandEnable = value;
                OnPropertyChanged("IsCreateCommandEnable");
            }
        }

        /// <summary>
        /// Gets or sets whether the destination drive is being loaded
        /// </summary>
        public bool IsLoadingDrive
        {
            get { return _isLoadingDrive; }
            set
            {
                _isLoadingDrive = value;
                OnPropertyChanged("IsLoadingDrive");
            }
        }

        /// <summary>
        /// Gets or sets whether the destination drive has been detected or not
        /// </summary>
        public bool IsDriveAvailable
        {
            get { return _isDriveAvailable; }
            set
            {
                _isDriveAvailable = value;
                OnPropertyChanged("IsDriveAvailable");
            }
        }

        /// <summary>
        /// Gets or sets is the FSB is already created
        /// </summary>
        public bool IsFsbAlreadyCreated
        {
            get { return _isFsbAlreadyCreated; }
            set
            {
                _isFsbAlreadyCreated = value;
                OnPropertyChanged("IsFsbAlreadyCreated");
            }
        }

        /// <summary>
        /// Gets or sets if the copy option is selected
        /// </summary>
        public bool IsFsbCopySelected
        {
            get { return _isFsbCopySelected; }
            set
            {
                _isFsbCopySelected = value;
                OnPropertyChanged("IsFsbCopySelected");
            }
        }

        // ***** Bindable Commands ***** //

        public ICommand OpenCreateRescueDiskCommand { get; set; }

        public ICommand OpenChangeDriveCommand { get; set; }

        #endregion Bindable Attributes

        #region Scenario Attributes

        /// <summary>
        /// Constructs the scenarios
        /// </summary>
        /// <returns>list of possible scenarios</returns>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>
                                        {
                                            new Scenario
                                                {
                                                    Action = 1,
                                                    Checked = true,                                                   
                                                    Label = "Fsb is already created && no disks"
                                                },
                                            new Scenario
                                                {
                                                    Action = 2,
                                                    Checked = false,                                                 
                                                    Label = "Fsb is not created && No Disk Detected"
                                                },
                                            new Scenario
                                                {
                                                    Action = 3,
                                                    Checked = false,
                                                    Label = "Fsb is already created && disks"
                                                },
                                            new Scenario
                                                {
                                                    Action = 4,
                                                    Checked = false,
                                                    Label = "Fsb is not created && disks"
                                                },
                                        };
        }

        /// <summary>
        /// The scenario
        /// </summary>
        private readonly Scenario _scenar;

        #endregion Scenario Attributes

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CreateViewModel class.
        /// </summary>
        public CreateViewModel()
        {
            // As in the other screens, a modal scenario dialog picks the simulated state before
            // any command or timer exists.
            ScenarioViewModel scenarioVm;

            scenarioVm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            scenarioVm.RequestClose += (e, o) => view.Close();
            scenarioVm.Scenarios = ConstructScenarios();
            view.VM = scenarioVm;
            view.ShowDialog();
            _scenar = scenarioVm.Scenario;

            OpenCreateRescueDiskCommand = new DelegateCommand<object>(CreateRescueDisk, OnCanCreateRescueDisk);
            OpenChangeDriveCommand = new DelegateCommand<object>(ChangeDrive, OnCanChangeDrive);
            IsCreateCommandEnable = false;
            IsLoadingDrive = true;
            // Actions 1 and 3 mean the rescue disk already exists and 2 and 4 mean it does not;
            // any other value leaves the flag false.
            if (_scenar.Action == 1 || _scenar.Action == 3) IsFsbAlreadyCreated = true;
            else if (_scenar.Action == 2 || _scenar.Action == 4) IsFsbAlreadyCreated = false;
            // The copy option only makes sense when a rescue disk already exists, so it is cleared
            // otherwise.
            if (!IsFsbAlreadyCreated) IsFsbCopySelected = false;
            // System.Timers.Timer fires on a thread-pool thread; after 4 seconds it ends the
            // simulated drive load.
            _timer = new Timer();
            _timer.Elapsed += EndLoad;
            _timer.Interval = 4000;
            _timer.Enabled = true;
            _timer.Start();
        }

        /// <summary>
        /// End the load of the MainView
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="elapsedEventArgs">the event</param>
        private void EndLoad(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Bound properties are changed here, so the work is marshalled to the UI thread;
            // Invoke blocks the timer thread until the work is done.
            Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    delegate()
                    {
                        // The timer is stopped first so the load finishes only once, even though
                        // the interval would repeat.
                        _timer.Stop();
                        // Only the scenarios that have disks fill the list; otherwise it stays
                        // null and UpdatePreSelectedDrive shows no drive.
                        if (_scenar.Action == 3 || _scenar.Action == 4)
                        {
                            UpdateAvailableDriveList();
                        }

                        UpdatePreSelectedDrive();
                    }));
        }

        #endregion Constructors

        #region User Actions CanExecute

        /// <summary>
        /// The action handler when the Ok button is pressed.
        /// It opens the Create view.
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        private void CreateRescueDisk(object o)
        {
            // Creation goes straight to the Yes path with no confirmation box, and does nothing
            // when no drive is selected.
            if (PreSelectedDrive != null)
                ConfirmCreationCallback(MessageBoxResult.Yes);
        }

        /// <summary>
        /// The CanExecute handler for the CreateRescueDiskCommand
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        /// <returns>A Boolean indicating if the command can be executed.</returns>
        private static bool OnCanCreateRescueDisk(object o)
        {
            return true;
        }

        /// <summary>
        /// Call back of the message box displaying the confirm delete warning
        /// </summary>
        /// <param name="messageBoxResult">The result of the confirmation window (Yes or No)</param>
        /// <returns>true the confirm window can be closed</returns>
        private bool ConfirmCreationCallback(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested = false;
                var processView = new ProcessView();
                processView.VM = new ProcessViewModel();
                ViewBase.ChangeSubView(processView);
            }

            return true;
        }

        /// <summary>
        /// The CanExecute handler for the ChangeDriveCommand
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        /// <returns>A Boolean indicating if the command can be executed.</returns>
        private static bool OnCanChangeDrive(object o)
        {
            return true;
        }

        /// <summary>
        /// The action handler when the Change Drive button is pressed.
        /// It opens the Change Drive view.
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        private void ChangeDrive(object o)
        {
             // The drive selection screen builds a new CreateViewModel when it closes, so the
             // scenario dialog and the load delay run again.
             var driveSelectionView = new DriveSelectionView();
            driveSelectionView.VM = new DriveSelectionViewModel();
            ViewBase.ChangeSubView(driveSelectionView); 
        }

        #endregion User Actions CanExecute

        #region Drive Handling

        /// <summary>
        /// Updates the list of available drives
        /// </summary>
        private void UpdateAvailableDriveList()
        {
            // The list is mock data: always two drives, with C: first, so C: becomes the
            // preselected drive.
            ObservableCollection<BkpDrvInfo> driveList = new ObservableCollection<BkpDrvInfo>();
            driveList.Add(new BkpDrvInfo { DriveLetter = "C:", DriveName = "TheMasterDisk", FreeSpace = 42, IsMasterDisk = true, TotalSpace = 4200000, Type = DriveTypeEnum.Fixed });
            driveList.Add(new BkpDrvInfo { DriveLetter = "D:", DriveName = "OtherMasterDisk", FreeSpace = 42, IsMasterDisk = true, TotalSpace = 4200000, Type = DriveTypeEnum.Fixed });
            UILoger.Log(string.Format("UpdateAvailableDriveList: {0}", driveList.Count));

            _availableDriveList = driveList;
        }

        /// <summary>
        /// Updates the pre selected value of the drive
        /// </summary>
        private void UpdatePreSelectedDrive()
        {
            // The loading flag is cleared before the early return so the spinner also stops when
            // there are no drives.
            IsLoadingDrive = false;
            if (_availableDriveList == null || _availableDriveList.Count == 0)
            {
                IsCreateCommandEnable = false;
                IsDriveAvailable = false;
                PreSelectedDrive = null;
                return;
            }

            PreSelectedDrive = _availableDriveList[0];
            IsCreateCommandEnable = true;
            IsDriveAvailable = true;
        }

        #endregion
    }
}
