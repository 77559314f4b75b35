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
    using STUIMvvmCommon.View;
    using STUIMvvmCommon.ViewModel;
    using BelmeRa.Implementation.Scenarios;
    using STUIViews;
    using STUIViews.DiskMaster.Create;
    using STUIViews.Scenario;
    using TranslateFrmk;

    #endregion

    /// <summary>
    /// This class represents the ViewModel used to handle the UI of the drive selection screen
    /// </summary>
    public class DriveSelectionViewModel : ViewModelBase
    {
        #region Attributes

        private string _title;
        private string _description;
        private bool _isCancelVisible;
        private bool _isLoadingDrives;

        private BkpDrvInfo _selectedDrive;
        private int _selectedIndex;

        private ObservableCollection<BkpDrvInfo> _availableDrivesList;

        /// <summary>
        /// The timer
        /// </summary>
        private readonly Timer _timer;

        #endregion Attributes

        #region Bindable Attributes

        /// <summary>
        /// Gets or sets the title
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets if the Cancel button is visible
        /// </summary>
        public bool IsCancelVisible
        {
            get { return _isCancelVisible; }
            set
            {
                _isCancelVisible = value;
                OnPropertyChanged("IsCancelVisible");
            }
        }

        /// <summary>
        /// Gets or sets whether the drives are being loaded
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
        /// Gets or sets the selected drive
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
        /// Gets or sets the index of the selected drive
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

        /// <summary>
        /// Gets or sets the list of available drives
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

        // ***** Bindable Commands ***** //

        public ICommand ValidateDriveCommand { get; set; }

        public ICommand CancelDriveCommand { get; set; }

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
                                                    Label = "No disks detected"
                                                },
                                            new Scenario
                                                {
                                                    Action = 2,
                                                    Checked = false,                                                   
                                                    Label = "Disks Detected"
                                                }
                                        };
        }

        /// <summary>
        /// The scenario
        /// </summary>
        private readonly Scenario _scenar;

        #endregion Scenario Attributes

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DriveSelectionViewModel class.
        /// </summary>
        public DriveSelectionViewModel()
        {
            // The scenario chosen in the modal dialog decides whether the drive list is filled
            // after the simulated delay.
            ScenarioViewModel scenarioVm;

            scenarioVm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            scenarioVm.RequestClose += (e, o) => view.Close();
            scenarioVm.Scenarios = ConstructScenarios();
            view.VM = scenarioVm;
            view.ShowDialog();
            _scenar = scenarioVm.Scenario;

            ValidateDriveCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
            CancelDriveCommand = new DelegateCommand<object>(CancelDriveSelection, OnCanCancelDriveSelection);
            Title = GenericTranslateManager.Instance.getValueByKey("IDS_RDIS_014");
            IsLoadingDrives = true;

            // The timer fires once after 2 seconds on a thread-pool thread; EndLoad stops it and
            // marshals the work back to the UI thread.
            _timer = new Timer();
            _timer.Elapsed += EndLoad;
            _timer.Interval = 2000;
            _timer.Enabled = true;
            _timer.Start();
        }

        /// <summary>
        /// Ends the load of the DriveSelectionView
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="elapsedEventArgs">the event</param>
        private void EndLoad(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(
                    delegate()
                    {
                        IsLoadingDrives = false;
                        // The timer is stopped at once so that a repeated Elapsed event cannot
                        // refill or reselect the drives.
                        _timer.Stop();

                        // Only scenario 2 fills the list; otherwise AvailableDrivesList stays null
                        // and the empty branch below clears the selection.
                        if (_scenar.Action == 2) UpdateAvailableDrives();
                        UpdateDriveSelection();
                    }));
        }

        /// <summary>
        /// Updates the list of available drives
        /// </summary>
        private void UpdateAvailableDrives()
        {
            // Fixed mock list with two drives; the bound collection is replaced as a whole so the
            // view is notified through the property.
            ObservableCollection<BkpDrvInfo> driveList = new ObservableCollection<BkpDrvInfo>();
            driveList.Add(new BkpDrvInfo { DriveLetter = "C:", DriveName = "TheMasterDisk", FreeSpace = 42, IsMasterDisk = true, TotalSpace = 4200000, Type = DriveTypeEnum.Fixed });
            driveList.Add(new BkpDrvInfo { DriveLetter = "D:", DriveName = "OtherMasterDisk", FreeSpace = 42, IsMasterDisk = true, TotalSpace = 4200000, Type = DriveTypeEnum.Fixed });
            AvailableDrivesList = driveList;
        }

        /// <summary>
        /// Updates the selection of the drive
        /// </summary>
        private void UpdateDriveSelection()
        {
            // With no drives, SelectedIndex is set to -1 so a bound selector shows no item;
            // otherwise the first drive is selected at index 0.
            if (AvailableDrivesList == null || AvailableDrivesList.Count == 0)
            {
                SelectedDrive = null;
                SelectedIndex = -1;
                return;
            }

            SelectedDrive = AvailableDrivesList[0];
            SelectedIndex = 0;
        }

        #endregion Constructors

        #region User Actions CanExecute

        /// <summary>
        /// The action handler when the drive selection validation button is pressed.
        /// It opens the Create view.
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        private void ValidateDriveSelection(object o)
        {
            // Validate and Cancel do the same thing: both rebuild the Create screen, and the
            // selected drive is not passed on to it.
            var mainView = new MainView();
            mainView.VM = new CreateViewModel();
            ViewBase.ChangeSubView(mainView);
        }

        /// <summary>
        /// The CanExecute handler for the ValidateDriveSelectionCommand
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        /// <returns>A Boolean indicating if the command can be executed.</returns>
        private static bool OnCanValidateDriveSelection(object o)
        {
            return true;
        }

        /// <summary>
        /// The action handler when the drive selection cancel button is pressed.
        /// It opens the Create view.
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        private void CancelDriveSelection(object o)
        {
            var mainView = new MainView();
            mainView.VM = new CreateViewModel();
            ViewBase.ChangeSubView(mainView);
        }

        /// <summary>
        /// The CanExecute handler for the CancelDriveSelectionCommand
        /// </summary>
        /// <param name="o">The object Command is linked to</param>
        /// <returns>A Boolean indicating if the command can be executed.</returns>
        private static bool OnCanCancelDriveSelection(object o)
        {
            return true;
        }

        #endregion User Actions CanExecute
    }
}
