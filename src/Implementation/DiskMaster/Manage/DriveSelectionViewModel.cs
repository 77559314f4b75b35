using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using STUICore.Backup.SystemBackup;
using STUIViews.DiskMaster.Manage;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using System.Timers;
using TranslateFrmk;

namespace BelmeRa.Implementation.DiskMaster.Manage
{
    /// <summary>
    ///     Drive selection ViewModel
    /// </summary>
    public class DriveSelectionViewModel : ViewModelBase
    {
    #region Public Property(ies)

        private string _title;
        
        private string _description;
        
        private bool _isCancelVisible;

        private bool _isLoadingDrives;

        private BkpDrvInfo _selectedDrive;
        
        private bool _isDriveAvailable;

        private int _selectedIndex;
        
        private ObservableCollection<BkpDrvInfo> _availableDrivesList;

        //Timer
        private readonly Timer _timer;

        //Chosen scenario
        private readonly Scenario _scenar;

        /// <summary>
        ///     Drive selection title
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        ///     Drive selection description
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        ///     Cancel button visibility on the View
        /// </summary>
        public bool IsCancelVisible
        {
            get
            {
                return _isCancelVisible;
            }
            set
            {
                _isCancelVisible = value;
                OnPropertyChanged("IsCancelVisible");
            }
        }

        /// <summary>
        ///     IsLoadingDrives set if the system is loading the available disk
        /// </summary>
        public bool IsLoadingDrives
        {
            get
            {
                return _isLoadingDrives;
            }
            set
            {
                _isLoadingDrives = value;
                OnPropertyChanged("IsLoadingDrives");
            }
        }

        /// <summary>
        ///     The selected drive by the user
        /// </summary>
        public BkpDrvInfo SelectedDrive
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                _selectedDrive = value;
                OnPropertyChanged("SelectedDrive");
            }
        }

        /// <summary>
        ///     Is there a Rescue Disk ?
        /// </summary>
        public bool IsDriveAvailable
        {
            get
            {
                return _isDriveAvailable;
            }
            set
            {
                _isDriveAvailable = value;
                OnPropertyChanged("IsDriveAvailable");
            }
        }

        /// <summary>
        ///     The selected drive index selected by the user in the datagrid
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
        ///     The list of available drives
        /// </summary>
        public ObservableCollection<BkpDrvInfo> AvailableDrivesList
        {
            get
            {
                return _availableDrivesList;
            }
            set
            {
                _availableDrivesList = value;
                OnPropertyChanged("AvailableDrivesList");
            }
        }


    #endregion
        
    #region Command(s)

        /// <summary>
        ///     The validate the selected Drive the Drive Creation command
        /// </summary>
        public ICommand ValidateDriveCommand { get; set; }

    #endregion

    #region Constructor(s)

        /// <summary>
        /// Action 1 leaves the drive list null and Action 2 fills it; no other value sets the list.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            //2 different scenarios possible
            return new List<Scenario>
                        {
                            new Scenario { Action = 1, Checked = true, Label = "Without Disk" },
                            new Scenario { Action = 2, Checked = false, Label = "With Disks"}
                        };
        }
        /// <summary>
        ///     Default constructor
        /// </summary>
        public DriveSelectionViewModel()
        {
            // The scenario picker blocks here, so constructing this view model opens a modal
            // window.
            var scenarioVm = new ScenarioViewModel();
            var scenarioWindow = new ScenariosMainView();
            scenarioVm.RequestClose += (o, e) => scenarioWindow.Close();
            scenarioVm.Scenarios = ConstructScenarios();
            scenarioWindow.VM = scenarioVm;
            scenarioWindow.ShowDialog();
            _scenar = scenarioVm.Scenario;

            //Commands
            ValidateDriveCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);

            ///Set the title, the description
            Title = "Select Drive";
            Description = GenericTranslateManager.Instance.getValueByKey("IDS_RDIS_027");

            IsCancelVisible = false;

            // With no disk the list stays null rather than empty, so bindings must accept null.
            if (_scenar.Action == 1)
            {
                AvailableDrivesList = null;
                IsDriveAvailable = false;
                //Drive is not updated
            }
            else if (_scenar.Action == 2)
            {
                IsDriveAvailable = true;
                //Let's populate the available disk list
                AvailableDrivesList = new ObservableCollection<BkpDrvInfo>
                                                   {
                                                       new BkpDrvInfo
                                                           {
                                                               // Both sample drives report a free space of 42 and a
                                                               // total of 4200000, in whatever unit BkpDrvInfo
                                                               // uses.
                                                               DriveLetter = "C:",
                                                               DriveName = "Rescue1",
                                                               FreeSpace = 42,
                                                               IsMasterDisk = true,
                                                               TotalSpace = 4200000,
                                                               Type = DriveTypeEnum.Hdd
                                                           },
                                                           new BkpDrvInfo
                                                               {
                                                                   DriveLetter = "D:",
                                                                   DriveName = "Rescue2",
                                                                   FreeSpace = 42,
                                                                   IsMasterDisk = true,
                                                                   TotalSpace = 4200000,
                                                                   Type = DriveTypeEnum.Hdd
                                                               }};
            }

            // The timer only clears the loading flag after about one second; EndLoad stops it.
            _timer = new Timer();
            _timer.Elapsed += EndLoad;
            _timer.Interval = 1000;
            _timer.Enabled = true;
            _timer.Start();
            IsLoadingDrives = true;
        }

#endregion

        #region Private Method(s)
        /// <summary>
        ///     Command that end the loading 
        /// </summary>
        /// <param name="o">The current command parameter</param>
        private void EndLoad(object sender, ElapsedEventArgs e)
        {
            // This runs on a timer thread, and PropertyChanged is raised from that thread.
            _timer.Stop();
            IsLoadingDrives = false;
        }
        
        /// <summary>
        ///     Command that open the home drive page for Rescue Disk managing
        /// </summary>
        /// <param name="o">The incoming command parameter</param>
        private void ValidateDriveSelection(object o)
        {
            // Validation does nothing until a drive is selected, because the command can always
            // execute.
            if (SelectedDrive == null) return;
            var manageHomeView = new ManageView {VM = new ManageViewModel()};
            ViewBase.ChangeSubView(manageHomeView, true);
        }
        /// <summary>
        ///     On Can Execute method
        /// </summary>
        /// <param name="o">The incoming command parameter</param>
        /// <returns>Simple Boolean</returns>
        private static bool OnCanValidateDriveSelection(object o)
        {
            return true;
        }
        #endregion
    }
}
