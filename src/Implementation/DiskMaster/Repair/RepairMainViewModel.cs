/*
 * Drives a simulated rescue-disk repair from scenario dialogs. The constructor shows a modal
 * dialog to choose whether a drive is available, then a one-shot 5-second DispatcherTimer turns
 * that choice into the availability and button flags. RepairRescueDisk shows a second dialog to
 * choose success or crash and arms the shared System.Timers.Timer with EndLoad (2000 ms) or Crash
 * (400 ms). Those handlers move to the UI thread, stop the timer and show a message box, and its
 * callback re-enables repair and clears the running flag.
 */
#region
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using STUICore;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using TranslateFrmk;

using System;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;
#endregion

namespace BelmeRa.Implementation.DiskMaster.Repair
{
    public class RepairMainViewModel : ViewModelBase
    {
        private BkpDrvInfo _preSelectDrive;
        /// <summary>
        /// Set true only by Tick when the first scenario's Action is 1, and by the two message-box
        /// callbacks after a repair ends.
        /// </summary>
        private bool _isRepairCommandEnable;
        /// <summary>
        /// True from the start of RepairRescueDisk until one of the message-box callbacks clears
        /// it.
        /// </summary>
        private bool _isRepairProcessRunning;
        private bool _isDriveAvailable;
        /// <summary>
        /// True from construction until Tick runs about 5 seconds later.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why Crash and
        /// EndLoad marshal onto the dispatcher. One instance is reused across repairs, and its
        /// handler and interval are chosen on each run.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// Outcome of the constructor's dialog; Tick reads its Action, where 1 means the drive is
        /// available.
        /// </summary>
        private Scenario _scenar;

        #region Property

        public BkpDrvInfo PreSelectedDrive
        {
            get { return _preSelectDrive; }
            set
            {
                _preSelectDrive = value;
                OnPropertyChanged("PreSelectedDrive");
            }
        }

        public bool IsRepairCommandEnable
        {
            get { return _isRepairCommandEnable; }
            set
            {
                _isRepairCommandEnable = value;
                OnPropertyChanged("IsRepairCommandEnable");
            }
        }

        public bool IsRepairProcessRunning
        {
            get { return _isRepairProcessRunning; }
            set
            {
                _isRepairProcessRunning = value;
                OnPropertyChanged("IsRepairProcessRunning");
            }
        }


        public bool IsDriveAvailable
        {
            get { return _isDriveAvailable; }
            set
            {
                _isDriveAvailable = value;
                OnPropertyChanged("IsDriveAvailable");
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>
                {
                       new Scenario {Action = 1, Checked = true,  Label="Is Drive Available"},
                       new Scenario {Action = 2, Checked = false, Label="Drive Unavailable"}
                };
        }



        /// <summary>
        /// Action 1 leads to EndLoad (success message after 2000 ms), and Action 2 leads to Crash
        /// (failure message after 400 ms).
        /// </summary>
        private List<Scenario> ConstructScenariosRepair()
        {
            return new List<Scenario>
                {
                       new Scenario {Action = 1, Checked = true,  Label="Repair ok"},
                       new Scenario {Action = 2, Checked = false, Label="Crash Repair"}
                };
        }


        public System.Windows.Input.ICommand RepairCommand { get; set; }

        #endregion

        /// <summary>
        /// ShowDialog blocks the constructor until the scenario window closes, so _scenar is set
        /// before the DispatcherTimer is even created.
        /// </summary>
        public RepairMainViewModel()
        {
            RepairCommand = new DelegateCommand<object>(RepairRescueDisk, OnCanRepairRescueDisk);
            IsRepairProcessRunning = false;
            IsRepairCommandEnable = false;
            IsDriveAvailable = false;
            IsBusy = true;
            // Created with no Elapsed handler; RepairRescueDisk attaches one before each start.
            _timer = new Timer();

            {
                var scenarioVm = new ScenarioViewModel();
                var view = new ScenariosMainView();
                // RequestClose closes the window, which is what ends ShowDialog and lets the
                // constructor go on.
                scenarioVm.RequestClose += (e, o) => view.Close();
                scenarioVm.Scenarios = ConstructScenarios();
                view.VM = scenarioVm;
                view.ShowDialog();
                _scenar = scenarioVm.Scenario;
            }


            // A DispatcherTimer ticks once on the UI thread after 5 seconds; Tick stops it, so
            // drive availability and the repair button state are set once and never in the middle
            // of a repair.
            var myTimer = new DispatcherTimer();
            myTimer.Tick += Tick;
            myTimer.Interval = new TimeSpan(0, 0, 5);
            myTimer.Start();
        }


        /// <summary>
        /// Stopping first makes this the only tick. Example: with _scenar.Action == 2,
        /// IsDriveAvailable and IsRepairCommandEnable become false while IsBusy becomes false, so
        /// the page leaves its busy state with repair disabled.
        /// </summary>
        private void Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                  new Action(() =>
                                                  {
                                                      IsDriveAvailable = (_scenar.Action == 1);
                                                      IsRepairCommandEnable = (_scenar.Action == 1);
                                                      IsBusy = false;
                                                  }));
        }



        /// <summary>
        /// Stop is needed because a System.Timers.Timer keeps raising Elapsed by default; without
        /// it, a failure box would appear every 400 ms.
        /// </summary>
        private void Crash(object sender, ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                  new Action(() =>
                                                  {
                                                      _timer.Stop();
                                                      ViewModelSimulationFactory.ShowMessageBox(
                                                          "The Rescue Disk has not been repaired",
                                                          MessageBoxButton.OK, ConfirmRepairErrorCallback);
                                                  }));
        }



        /// <summary>
        /// Same pattern as Crash, but it reports success with the translated IDS_RDIS_043 text and
        /// goes on to ConfirmRepairSuccessCallback.
        /// </summary>
        private void EndLoad(object sender, ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                  new Action(() =>
                                                  {
                                                      _timer.Stop();
                                                      ViewModelSimulationFactory.ShowMessageBox(
                                                          TranslateFrmk.GenericTranslateManager.Instance.
                                                              getValueByKey("IDS_RDIS_043"), MessageBoxButton.OK,
                                                          ConfirmRepairSuccessCallback);
                                                  }));
        }



        private void RepairRescueDisk(object o)
        {
            Scenario repairScenario;
            {
                // A second scenario dialog chooses the outcome of this repair run; the
                // drive-availability scenario in _scenar stays as it is.
                var sc = ConstructScenariosRepair();
                var scenarioVm = new ScenarioViewModel();
                var view = new ScenariosMainView();
                scenarioVm.RequestClose += (e, s) => view.Close();
                scenarioVm.Scenarios = sc;
                view.VM = scenarioVm;
                view.ShowDialog();
                repairScenario = scenarioVm.Scenario;
            }
            // Display the Cancel Button
            IsRepairProcessRunning = true;

            // Both handlers are detached first so that a repeated repair never leaves two handlers
            // on the shared timer.
            _timer.Elapsed -= EndLoad;
            _timer.Elapsed -= Crash;
            if (repairScenario.Action == 1)
            {
                _timer.Elapsed += EndLoad;
                // Example: choosing "Repair ok" shows the success box about 2 seconds after the
                // click.
                _timer.Interval = 2000;
            }
            else
            {
                _timer.Elapsed += Crash;
                _timer.Interval = 400;
            }
            // Enabled = true already starts a System.Timers.Timer, and Start() leaves it running
            // as well.
            _timer.Enabled = true;
            _timer.Start();
        }

        /// <summary>
        /// Never refuses; IsRepairCommandEnable is the flag this class keeps for whether repair is
        /// offered.
        /// </summary>
        static bool OnCanRepairRescueDisk(object o)
        {
            return true;
        }

        #region Confirm callback

        /// <summary>
        /// Both callbacks ignore the button result and put the page back into its idle,
        /// repair-enabled state.
        /// </summary>
        private bool ConfirmRepairErrorCallback(MessageBoxResult messageBoxResult)
        {
            IsRepairCommandEnable = true;
            IsRepairProcessRunning = false;

            return true;
        }

        private bool ConfirmRepairSuccessCallback(MessageBoxResult messageBoxResult)
        {
            IsRepairCommandEnable = true;
            IsRepairProcessRunning = false;

            return true;
        }
        #endregion

    }
}
