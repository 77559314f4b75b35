using System.Collections.ObjectModel;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Text;
using STUICore.Core;
using STUICore.Logging;
using STUICore.RecoveryMedia;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUIMvvmCommon.ViewModel;
using STUIViews.Manage.Archive;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using System.Timers;
using DbrResources.Converters;


using TranslateFrmk;
using STUIViews.Common;
using STUIViews.Common.Burning;



namespace BelmeRa.Implementation.Manage.Archive
{
    /// <summary>
    /// Simulated optical drive picker. After a 4-second delay it shows either two test drives or an
    /// empty list, depending on the outcome picked in the dialog.
    /// </summary>
    public class DriveSelectionViewModel : ViewModelBase
    {
        private string _title;
        private string _description;
        private bool _isCancelVisible;
        private bool _isBurningAllowed;
        private bool _isLoadingDrives;
        private RmcDrvInfo _selectedDrive;
        private int _selectedIndex;
        private long _contentSize;
        private ObservableCollection<RmcDrvInfo> _oddDrivesList;

        private readonly Scenario _scenar;
        private readonly Timer _timer;


        /// <summary>
        /// Gets or sets the view title.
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
        /// Gets or sets the view description.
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
        /// Gets or sets a value indicating whether cancel button is 
        /// visible.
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
        /// Gets or sets a value indicating whether the disc can 
        /// be burned with the selected odd drive.
        /// </summary>
        public bool IsBurningAllowed
        {
            get
            {
                return _isBurningAllowed;
            }
            set
            {
                _isBurningAllowed = value;
                OnPropertyChanged("IsBurningAllowed");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether odd drives 
        /// are being loaded.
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
        /// Gets or sets the selected drive.
        /// </summary>
        public RmcDrvInfo SelectedDrive
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                _selectedDrive = value;
                OnPropertyChanged("SelectedDrive");
                // IsBurningAllowed is raised here because the view re-reads it when the selection
                // changes. The stored flag itself is set separately.
                OnPropertyChanged("IsBurningAllowed");
            }
        }

        /// <summary>
        /// Gets or sets the selected drive index.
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
        /// Gets or sets the content size.
        /// </summary>
        public long ContentSize
        {
            get
            {
                return _contentSize;
            }
            set
            {
                _contentSize = value;
                OnPropertyChanged("ContentSize");
            }
        }


        /// <summary>
        /// Gets or sets a collection of odd drives.
        /// </summary>
        public ObservableCollection<RmcDrvInfo> OddDrivesList
        {
            get { return _oddDrivesList; }
            set
            {
                _oddDrivesList = value;
                OnPropertyChanged("OddDrivesList");
            }
        }

        /// <summary>
        /// Gets or sets the validate drive command.
        /// </summary>
        public ICommand ValidateDriveCommand { get; set; }


        /// <summary>
        /// Gets or sets the cancel drive command.
        /// </summary>
        public ICommand CancelDriveCommand { get; set; }


        //-------------------------------------------------------


        private List<Scenario> ConstructScenarios1()
        {
            return new List<Scenario>()
            {
                new Scenario {Action = 1, Checked = true ,Label = "All good"},
                new Scenario {Action = 2, Checked = false ,Label="no drive"}
            };
        }


        public DriveSelectionViewModel()
        {

            // Initializes attributes.

            // Commands creation.
            ValidateDriveCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
            CancelDriveCommand = new DelegateCommand<object>(CancelDriveSelection, OnCanCancelDriveSelection);

            Title = "Change Drive";
            SizeToTextConverter converter = new SizeToTextConverter();
            // The value 5000 is passed through SizeToTextConverter only to build the description
            // text. The remaining converter arguments are null.
            Description = string.Format("The minium amount of space needed is {0}", converter.Convert(5000, null, null, null));

            IsCancelVisible = true;
            IsLoadingDrives = true;

            ///////////////////////////////////////////////////
            ///// Start Scenario

            ScenarioViewModel scenarioVm = new ScenarioViewModel();
            ScenariosMainView scenariosMainView = new ScenariosMainView();

            scenarioVm.RequestClose += delegate
            {
                scenariosMainView.Close();
            };

            scenarioVm.Scenarios = ConstructScenarios1();
            scenariosMainView.VM = scenarioVm;
            // ShowDialog blocks until an outcome is chosen, so _scenar is set before the timer can
            // tick.
            scenariosMainView.ShowDialog();
            _scenar = scenarioVm.Scenario;

            ///////////////////////////////////////////////

            // Timer and event creation.
            _timer = new Timer();
            // Elapsed fires on a thread-pool thread. Property changes from here rely on WPF
            // marshalling PropertyChanged for scalar bindings.
            _timer.Elapsed += TimerTick;
            // A single simulated drive scan takes 4 seconds. Both branches stop the timer, so the
            // handler runs once.
            _timer.Interval = 4000;
            _timer.Enabled = true;
            _timer.Start();
        }





        /// <summary>
        /// Timer tick for test purpose.
        /// </summary>
        /// <param name="sender"> Event sender.</param>
        /// <param name="e"> Event e.</param>
        private void TimerTick(object sender, EventArgs e)
        {
            // Just add test drives
            IsLoadingDrives = false;
            // A new collection is built on every tick and replaces the previous list.
            _oddDrivesList = new ObservableCollection<RmcDrvInfo>();
            // Only the system drive has a capacity. The data drive keeps its default values.
            RmcDrvInfo systemDrive = new RmcDrvInfo {DriveLetter = "E:", DriveName = "System", Capacity = 500};
            RmcDrvInfo dataDrive = new RmcDrvInfo {DriveLetter = "F:", DriveName = "Data"};

            if (_scenar.Action == 1)
            {
                _oddDrivesList.Add(systemDrive);
                _oddDrivesList.Add(dataDrive);
                // The property setter is used so the view gets a change notification. Adding to
                // the backing field alone raises none.
                OddDrivesList = _oddDrivesList;

                // Selectionne le premier lecteur.
                SelectedDrive = systemDrive;
                _timer.Enabled = false;
                _timer.Stop();
                IsBurningAllowed = true;
                ContentSize = 4242;
            }
            else
            {
                // No drive available.
                OddDrivesList = _oddDrivesList;
                _timer.Enabled = false;
                _timer.Stop();
                // This true is overridden immediately, because UpdateDriveSelection sees the empty
                // list and sets the flag back to false.
                IsBurningAllowed = true;
                ContentSize = 0;
                UpdateDriveSelection();
            }
        }


        /// <summary>
        /// Allows to update the drive selection.
        /// </summary>
        private void UpdateDriveSelection()
        {
            // Selects first drive in list, if available.
            if (OddDrivesList == null || OddDrivesList.Count == 0)
            {
                // For an empty or null list, the selection is cleared and index -1 is set so the
                // view shows nothing selected.
                SelectedDrive = null;
                SelectedIndex = -1;
                IsBurningAllowed = false;
            }
            else
            {
                SelectedDrive = OddDrivesList[0];
                SelectedIndex = 0;
                // With drives present, burning is allowed only when the first drive reports
                // MediaAllowed.
                IsBurningAllowed = _selectedDrive != null && _selectedDrive.MediaAllowed;
            }
        }


        /// <summary>
        /// Validate drive selection and change to next view.
        /// </summary>
        /// <param name="o"> Object o.</param>
        private void ValidateDriveSelection(object o)
        {
            // Builds the archive progress screen. Its constructor shows its own outcome dialog
            // modally before the view is swapped in.
            MediaCreationView mediaCreationView = new MediaCreationView
                                                     {
                                                         VM =
                                                             new ArchiveProvessViewModel()
                                                     };

            ViewBase.ChangeSubView(mediaCreationView, true);
        }

        /// <summary>
        /// Gets a value indicating whether user can 
        /// validate drive selection.
        /// </summary>
        /// <param name="o"> Object o.</param>
        /// <returns> True if command can be executed.</returns>
        private static bool OnCanValidateDriveSelection(object o)
        {
            return true;
        }


        /// <summary>
        /// Cancels drive selection.
        /// </summary>
        /// <param name="o"> Object o.</param>
        private void CancelDriveSelection(object o)
        {
            // Cancel returns to the archive main screen with a new view model, so the drive
            // selection is discarded.
            ArchiveMainView archiveMainView = new ArchiveMainView
                                                 {
                                                     VM =
                                                         new ArchiveMainViewModel()
                                                 };

            ViewBase.ChangeSubView(archiveMainView, true);
        }

        /// <summary>
        /// Indicates if click on Cancel is available.
        /// </summary>
        /// <param name="o"> Object o.</param>
        /// <returns> True if command can be executed.</returns>
        private static bool OnCanCancelDriveSelection(object o)
        {
            return true;
        }
    }
}
