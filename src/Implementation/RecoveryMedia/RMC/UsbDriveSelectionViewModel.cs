/*
 * Simulates the USB drive selection step of recovery media creation, using canned removable-drive
 * data. The constructor shows a scenario picker, keeps the chosen Scenario, marks the page as
 * loading and starts a 2-second timer. EndLoad then moves onto the UI thread, stops the timer,
 * clears the loading flag and calls CreateDriveList, which fills UsbDrivesList, the selection and
 * the availability flags according to the scenario's Action. The validate command opens the media
 * creation page, and the cancel command returns to device type selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using STUICore.RecoveryMedia;
using STUICore.Core;
using STUIMvvmCommon.ViewModel;
using STUIViews.Common.Burning;
using STUIMvvmCommon.Service;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using DbrResources;
using STUICore.Backup.SystemBackup;
using STUIViews.Common;
using STUIViews;
using TranslateFrmk;
using System.Timers;
using STUIMvvmCommon.View;
using System.Windows;
using Timer = System.Timers.Timer;

namespace BelmeRa.Implementation.RecoveryMedia.RMC
{
    /// <summary>
    /// Bindable state for the USB drive selection view. Each property setter raises PropertyChanged
    /// with its own name on every assignment.
    /// </summary>
    class UsbDriveSelectionViewModel : ViewModelBase
    {
        #region Attributes

        private string _title;
        private string _description;
        private bool _isCancelVisible;
        private bool _isBurningAllowed;
        private bool _isLoadingDrives;
        private RmcDrvInfo _selectedDrive;
        private int _selectedIndex;
        private long _contentSize;
        private ObservableCollection<RmcDrvInfo> _usbDrivesList;


        #endregion

        #region Properties

        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public bool IsCancelVisible
        {
            get { return _isCancelVisible; }
            set { _isCancelVisible = value; OnPropertyChanged("IsCancelVisible"); }
        }

        public bool IsBurningAllowed
        {
            get { return _isBurningAllowed; }
            set { _isBurningAllowed = value; OnPropertyChanged("IsBurningAllowed"); }
        }

        public bool IsLoadingDrives
        {
            get { return _isLoadingDrives; }
            set { _isLoadingDrives = value; OnPropertyChanged("IsLoadingDrives"); }
        }

        /// <summary>
        /// Private auto-property used as the backing store for IsDriveAvailable.
        /// </summary>
        private bool _isDriveAvailable { get; set; }
        public bool IsDriveAvailable
        {
            get { return _isDriveAvailable; }
            set { _isDriveAvailable = value; OnPropertyChanged("IsDriveAvailable"); }
        }

        public RmcDrvInfo SelectedDrive
        {
            get { return _selectedDrive; }
            set { _selectedDrive = value; OnPropertyChanged("SelectedDrive"); }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Also notifies IsBurningAllowed, so bindings on that flag are re-read when the
                // index changes, without changing its value.
                _selectedIndex = value; OnPropertyChanged("SelectedIndex"); OnPropertyChanged("IsBurningAllowed");

            }
        }

        public long ContentSize
        {
            get { return _contentSize; }
            set { _contentSize = value; OnPropertyChanged("ContentSize"); }
        }

        public ObservableCollection<RmcDrvInfo> UsbDrivesList
        {
            get { return _usbDrivesList; }
            set { _usbDrivesList = value; OnPropertyChanged("UsbDrivesList"); }
        }

        public ICommand ValidateDriveCommand { get; set; }
        public ICommand CancelDriveCommand { get; set; }

        #endregion

        //scenarios
        private readonly Timer _timer;
        /// <summary>
        /// Scenario chosen in the picker at construction. CreateDriveList branches on its Action.
        /// </summary>
        private readonly Scenario _scenar;


        /// <summary>
        /// Picker choices: Action 1 gives an allowed key, 2 a key that is not allowed, and 3 no
        /// key. The first entry starts Checked.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
            {
                new Scenario
                {
                    Action=1,
                    Checked=true,
                    Label= "Allowed Disk"
                },
                new Scenario
                {
                    Action=2,
                    Checked=false,
                    Label= "Not Allowed Disk"
                },
                new Scenario
                {
                    Action=3,
                    Checked=false,
                    Label= "No Disk"
                }

            };
        }


        #region Methods

        public UsbDriveSelectionViewModel()
        {

            #region Scenario initialisation 
            ScenarioViewModel scenarioViewModel = new ScenarioViewModel();
            ScenariosMainView scenarioView = new ScenariosMainView();
            scenarioViewModel.RequestClose += (e, v) => { scenarioView.Close(); };
            scenarioViewModel.Scenarios = ConstructScenarios();
            scenarioView.VM = scenarioViewModel;

            // _scenar is read from the picker right after this call. A null Scenario would make
            // CreateDriveList throw when it reads Action.
            scenarioView.ShowDialog();
            #endregion

            _scenar = scenarioViewModel.Scenario;

            ValidateDriveCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
            CancelDriveCommand = new DelegateCommand<object>(CancelDriveSelection, OnCanCancelDriveSelection);

        

            Title = "Change Drive";
            IsCancelVisible = true;
            // Cleared by EndLoad about two seconds later.
            IsLoadingDrives = true;
            IsDriveAvailable = true;


            // Elapsed runs on a thread-pool thread, and AutoReset keeps its default, so EndLoad
            // both dispatches to the UI and stops the timer to load only once.
            _timer = new Timer();
            _timer.Elapsed += EndLoad;
            _timer.Interval = 2000; // in milliseconds
            _timer.Enabled = true;
            _timer.Start();


        }

        #region private Members

        /// <summary>
        /// Publishes sample USB drive data. Action 1 lists the writable P: key and selects it.
        /// Action 2 lists the write-protected W: key, selects it and clears IsBurningAllowed.
        /// Action 3 assigns no list, sets SelectedIndex to -1 and marks no drive as available. Any
        /// other value keeps the previous list and selection, with burning allowed.
        /// </summary>
        private void CreateDriveList()
        {
            RmcDrvInfo allowedDrive = new RmcDrvInfo
            {
                DriveLetter = "P:",
                DriveName = "PersoKey",
                Capacity = 4200000,
                MediaStatus = MediaStatus.MediaStatusWritable,
                DeviceIndex = 2,
                Index = 3,
                MediaAllowed = true,
                MediaType = MediaType.MediaTypeUsb,
                TotalMedia = 4200000,
                Type = DriveTypeEnum.DriveRemovable,
            };
            RmcDrvInfo notAllowedDrive = new RmcDrvInfo
            {
                DriveLetter = "W:",
                DriveName = "WorkKey",
                Capacity = 420,
                MediaStatus = MediaStatus.MediaStatusWriteProtected,
                DeviceIndex = 4,
                Index = 4,
                MediaAllowed = false,
                MediaType = MediaType.MediaTypeUsb,
               TotalMedia = 42000,
               Type = DriveTypeEnum.DriveRemovable,
            };

            // Starting value that the Action 2 and 3 branches override, so it has to come before
            // them.
            IsBurningAllowed = true;

            if (_scenar.Action == 1)
            {
                UsbDrivesList = new ObservableCollection<RmcDrvInfo>() { allowedDrive };
                SelectedDrive = allowedDrive;
            }
            else if (_scenar.Action ==2)
            {
                UsbDrivesList = new ObservableCollection<RmcDrvInfo>() { notAllowedDrive };
                SelectedDrive = notAllowedDrive;
                IsBurningAllowed = false;

            }
            else if (_scenar.Action==3)
            {
                SelectedDrive = null;
                // -1 is the conventional selector value for nothing selected. It also re-raises
                // IsBurningAllowed through the setter.
                SelectedIndex = -1;
                IsDriveAvailable = false;
                IsBurningAllowed = false;

            }

           
            
            // The same sample content size is published whatever the scenario.
            ContentSize = 1024;
        }



      

        /// <summary>
        /// Runs off the UI thread, so the work goes through Dispatcher.Invoke, which waits for the
        /// UI thread. The timer is stopped there before the list is built.
        /// </summary>
        private void EndLoad(object sender, ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _timer.Stop();
                IsLoadingDrives = false;
                CreateDriveList();
            }));
        }
        #endregion




        #endregion

        #region Commands implementation

        /// <summary>
        /// Switches to the media creation page. Building MediaCreationViewModel shows its own
        /// scenario picker first.
        /// </summary>
        private void ValidateDriveSelection(object o)
        {

            MediaCreationView view = new MediaCreationView();
            view.VM = new MediaCreationViewModel();
            ViewBase.ChangeSubView(view);



        }

        /// <summary>
        /// Always true, so validation is enabled even when IsBurningAllowed is false.
        /// </summary>
        private static bool OnCanValidateDriveSelection(object o)
        {
            return true;
        }

        /// <summary>
        /// Goes back to device type selection with a new view model, dropping the current
        /// selection.
        /// </summary>
        private void CancelDriveSelection(object o)
        {
            DeviceTypeSelectionView dtsv = new DeviceTypeSelectionView();
            dtsv.VM = new DeviceTypeSelectionViewModel();
            ViewBase.ChangeSubView(dtsv);



        }

        private static bool OnCanCancelDriveSelection(object o)
        {
            return true;
        }

        #endregion
    }
}
