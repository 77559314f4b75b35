/*
 * Backs the drive selection step for non-USB recovery media, fed with test data chosen through a
 * modal scenario dialog. The constructor first blocks on that dialog and keeps the chosen
 * scenario, then sets up commands and starts a two-second timer while IsLoadingDrives is true.
 * When the timer fires, EndLoad moves to the UI thread, stops the timer and calls CreateDriveList,
 * which fills the drive list, selection and burning flags from the scenario's Action value.
 * Validate moves on to media creation; cancel goes back to device type selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

using System.Windows;
using STUIMvvmCommon;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Common.Burning;
using STUIViews.Scenario;
using STUICore.RecoveryMedia;
using BelmeRa.Implementation.Scenarios;


namespace BelmeRa.Implementation.RecoveryMedia.ADR
{
	using System.Timers;

	internal class DriveSelectionViewModel : ViewModelBase
	{
		#region Constructor

		public DriveSelectionViewModel()
		{
			#region ScenarioOpening

			// ShowDialog is modal, so the constructor does not continue until the scenario window
			// closes.
			ScenarioViewModel scenario = new ScenarioViewModel();

			var scenarioView = new ScenariosMainView();

			// Closing the window on RequestClose is what ends ShowDialog and lets construction
			// continue.
			scenario.RequestClose += (i, o) => scenarioView.Close();
			scenario.Scenarios = ConstructScenarios();

			scenarioView.VM = scenario;

			// Show the Window
			scenarioView.ShowDialog();

			// Read after the dialog closes; CreateDriveList later reads _scenar.Action, so this
			// must not be null by then.
			_scenar = scenario.Scenario;

			#endregion

			ValidateDriveCommand = new DelegateCommand<object>(ValidateDriveSelection, OnCanValidateDriveSelection);
			CancelDriveCommand = new DelegateCommand<object>(CancelDriveSelection, OnCanCancelDriveSelection);

			Title = "Change Drive";
			IsCancelVisible = true;

			IsLoadingDrives = true;
			IsDriveAvailable = true;

			// A System.Timers.Timer raises Elapsed on a worker thread after 2000 ms; until then
			// IsLoadingDrives stays true.
			_timer = new Timer();
			_timer.Elapsed += EndLoad;
			_timer.Interval = 2000;
			_timer.Enabled = true;
			_timer.Start();
		}

		/// <summary>
		/// The Action values 1, 2 and 3 are the cases CreateDriveList branches on; the first one
		/// starts out checked.
		/// </summary>
		private List<Scenario> ConstructScenarios()
		{
			return new List<Scenario>
			                      	{
			                      		new Scenario
			                      			{
			                      				Action = 1,
			                      				Checked = true,
			                      				Label = "Allowed Disk"
			                      			},
			                      		new Scenario
			                      			{
			                      				Action = 2,
			                      				Checked = false,
			                      				Label = "Not Allowed Disk"
			                      			},
			                      		new Scenario
			                      			{
			                      				Action = 3,
			                      				Checked = false,
			                      				Label = "No Disk"
			                      			}
			                      	};
		}

		/// <summary>
		/// Readonly and created in the constructor; EndLoad stops it after the first tick.
		/// </summary>
		private readonly Timer _timer;

		#endregion

		#region Properties

		private string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged("Title");
			}
		}

		bool _isDriveAvailable { get; set; }
		public bool IsDriveAvailable
		{
			get { return _isDriveAvailable; }
			set { _isDriveAvailable = value;
				OnPropertyChanged("IsDriveAvailable");
			}
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				OnPropertyChanged("Description");
			}
		}

		bool _isCancelVisible;
		public bool IsCancelVisible
		{
			get { return _isCancelVisible; }
			set
			{
				_isCancelVisible = value;
				OnPropertyChanged("IsCancelVisible");
			}
		}

		private bool _isBurningAllowed;
		public bool IsBurningAllowed
		{
			get { return _isBurningAllowed; }
			set
			{
				_isBurningAllowed = value;
				OnPropertyChanged("IsBurningAllowed");
			}
		}

		private bool _isLoadingDrives;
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
		/// Set once from the dialog result; it fixes which drive list is built.
		/// </summary>
		private readonly Scenario _scenar;


		private RmcDrvInfo _selectedDrive;
		public RmcDrvInfo SelectedDrive
		{
			get { return _selectedDrive; }
			set
			{
				_selectedDrive = value;
				OnPropertyChanged("SelectedDrive");
			}
		}

		/// <summary>
		/// Also raises IsBurningAllowed without changing it, so bindings re-read that flag whenever
		/// the selection changes.
		/// </summary>
		private int _selectedIndex;
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				_selectedIndex = value;
				OnPropertyChanged("SelectedIndex");
				OnPropertyChanged("IsBurningAllowed");
			}
		}

		private long _contentSize;
		public long ContentSize
		{
			get { return _contentSize; }
			set
			{
				_contentSize = value;
				OnPropertyChanged("ContentSize");
			}
		}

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

		#region Methods

		/// <summary>
		/// Builds the two sample drives and picks one by _scenar.Action. For example, Action 2
		/// lists only D:, selects it and sets IsBurningAllowed false, since driveNok has
		/// MediaAllowed false.
		/// </summary>
		private void CreateDriveList()
		{
			//Add Test Data
			var driveOk = new RmcDrvInfo
			              	{
			              		DriveLetter     = "E:",
			              		DriveName       = "Empty Disk",
			              		Capacity        = 4200000,
			              		MediaStatus     = MediaStatus.MEDIA_EMPTY,
			              		DeviceIndex     = 2,
			              		Index           = 3,
			              		MediaAllowed    = true,
			              		MediaType       = MediaType.MEDIA_TYPE_CD,
			              		TotalMedia      = 4200000,
			              		Type            = default(STUICore.Backup.SystemBackup.DriveTypeEnum)
			              	};

			var driveNok = new RmcDrvInfo
			               	{
			               		DriveLetter     = "D:",
			               		DriveName       = "Empty Disk",
			               		Capacity        = 420,
			               		MediaStatus     = MediaStatus.MEDIA_CDRECORDABLE,
			               		DeviceIndex     = 4,
			               		Index           = 4,
			               		MediaAllowed    = false,
			               		MediaType       = MediaType.MEDIA_TYPE_CD,
			               		TotalMedia      = 42000,
			               		Type            = default(STUICore.Backup.SystemBackup.DriveTypeEnum)
			               	};

			if (_scenar.Action == 1)
			{
				OddDrivesList = new ObservableCollection<RmcDrvInfo> { driveOk };
				SelectedDrive = driveOk;
				IsBurningAllowed = true;
			}
			else if (_scenar.Action == 2)
			{
				OddDrivesList = new ObservableCollection<RmcDrvInfo> { driveNok };
				SelectedDrive = driveNok;
				IsBurningAllowed = false;
			}
			else if (_scenar.Action == 3)
			{
				// With Action 3 no list is assigned, so OddDrivesList stays null on first load;
				// SelectedIndex -1 clears the selection and IsDriveAvailable turns false.
				SelectedDrive = null;
				SelectedIndex = -1;

				IsDriveAvailable = false;
				IsBurningAllowed = false;
			}

			// Set in every case, including any Action outside 1 to 3, where nothing else changes.
			ContentSize = 1024;
		}

		/// <summary>
		/// Invoke runs the body synchronously on the UI thread, so the property changes and new
		/// collection are made there rather than on the timer thread.
		/// </summary>
		private void EndLoad(object sender, ElapsedEventArgs e)
		{
			Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				// Stopping first matters: the timer repeats by default, so without this the list
				// would be rebuilt every 2000 ms.
				_timer.Stop();
				IsLoadingDrives = false;

				CreateDriveList();

			}));
		}

		#region Validate Drive Selection

		/// <summary>
		/// Moves to media creation without reading SelectedDrive or IsBurningAllowed.
		/// </summary>
		private void ValidateDriveSelection(object o)
		{
			MediaCreationView subView = new MediaCreationView();
			subView.VM = new MediaCreationViewModel();
            ViewBase.ChangeSubView(subView, true);
		}

		private static bool OnCanValidateDriveSelection(object o)
		{
			return true;
		}

		#endregion

		#region Cancel Drive Selection

		/// <summary>
		/// Back to device type selection; its new view model shows USB again.
		/// </summary>
		private void CancelDriveSelection(object o)
		{
			DeviceTypeSelectionView subView = new DeviceTypeSelectionView();
			subView.VM = new DeviceTypeSelectionViewModel();
            ViewBase.ChangeSubView(subView, true);
		}

		private static bool OnCanCancelDriveSelection(object o)
		{
			return true;
		}

		#endregion



		#endregion
	}
}
