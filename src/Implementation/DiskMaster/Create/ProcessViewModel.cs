using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BelmeRa.Implementation.Scenarios;
using STUIViews;
using STUIViews.DiskMaster.Create;
using STUIViews.Scenario;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using System.Timers;
using TranslateFrmk;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

namespace BelmeRa.Implementation.DiskMaster.Create
{
    /// <summary>
    ///     Process View Model class
    /// </summary>
    public class ProcessViewModel : ViewModelBase
    {
        #region Private Properties

        private int _progression;

        private bool _isCancelationAllowed;

        private bool _isRecoveryPointMoveRequested;

        private ObservableCollection<ProcessInfo> _processInfos;

        private readonly System.Timers.Timer _timer;

        //Chosen scenario
        private readonly Scenario _scenar;
        #endregion

        #region Public Property(ies)

        /// <summary>
        ///     Get or set the progression of the recovery points backup process
        /// </summary>
        public int Progression
        {
            get { return _progression; }
            set
            {
                _progression = value;
                OnPropertyChanged("Progression");
            }
        }

        /// <summary>
        ///     Get or set if the cancel button is available or not
        /// </summary>
        public bool IsCancelationAllowed
        {
            get { return _isCancelationAllowed; }
            set
            {
                _isCancelationAllowed = value;
                OnPropertyChanged("IsCancelationAllowed");
            }
        }
        /// <summary>
        ///     Get or set if the recovery points move is requested or not
        /// </summary>
        public bool IsRecoveryPointsMoveRequested
        {
            get { return _isRecoveryPointMoveRequested; }
            set
            {
                _isRecoveryPointMoveRequested = value;
                OnPropertyChanged("IsRecoveryPointsMoveRequested");
            }
        }

        /// <summary>
        ///     Get or sets the actual chosen process if there is a backup process
        /// </summary>
        public ObservableCollection<ProcessInfo> ProcessInfos
        {
            get { return _processInfos; }
            set
            {
                _processInfos = value;
                OnPropertyChanged("ProcessInfos");
            }
        }

        #endregion

        #region Command(s)

        /// <summary>
        ///     The cancel the Drive Creation command
        /// </summary>
        public ICommand CancelCreationCommand { get; set; }

        #endregion

        #region Constructor(s)

        /// <summary>
        /// The Action values 1, 2 and 3 are what MoveProgress switches on, so they must stay in
        /// step with the branches there; any other value falls through to RandomCrash.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            //3 different scenarios possible
            return new List<Scenario>
                        {
                            new Scenario { Action = 1, Checked = true, Label = "All Good" },
                            new Scenario { Action = 2, Checked = false, Label = "Full System Backup Location missing"},
                            new Scenario { Action = 3, Checked = false, Label = "Error during move process" }
                        };
        }
        /// <summary>
        ///     Default constructor
        /// </summary>
        public ProcessViewModel()
        {
            // The scenario window is shown modally inside the constructor, so the view model is
            // not built until the user closes the picker.
            var scenarioVm = new ScenarioViewModel();
            var scenarioWindow = new ScenariosMainView();
            scenarioVm.RequestClose += (o, e) => scenarioWindow.Close();
            scenarioVm.Scenarios = ConstructScenarios();
            scenarioWindow.VM = scenarioVm;
            scenarioWindow.ShowDialog();
            // The scenario is read only after ShowDialog returns; MoveProgress dereferences it on
            // every tick.
            _scenar = scenarioVm.Scenario;
            IsRecoveryPointsMoveRequested = ApplicationEnvironment.GetInstance().RescueDiskUserSelection.IsRecoveryPointsMoveRequested;

            // Each step counts up from zero in steps of ten, so a threshold of 110 means eleven
            // ticks, about 4.4 seconds at the 400 ms interval.
            Progression = 0;
            IsCancelationAllowed = false;

            //Commands
            CancelCreationCommand = new DelegateCommand<object>(CancelDriveCreation, OnCanCancelDriveCreation);

            //Define the process list
            var speedFileProcessInfo = new ProcessInfo
            {
                Description = GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_003"),
                State = ProcessControlState.IdleInError
            };
            var applicationsDriversProcessInfo = new ProcessInfo
            {
                Description = "Applications && Drivers",
                State = ProcessControlState.IdleInError
            };
            var RecoveryPointsBackupProcessInfo = new ProcessInfo
            {
                Description = GenericTranslateManager.GetInstance().getValueByKey("IDS_BACK_001"),
                State = ProcessControlState.IdleInError
            };

            // The order here matters: AllGood and RandomCrash address the steps by index 0, 1 and
            // 2 and hand progress from one to the next in that order.
            ProcessInfos = new ObservableCollection<ProcessInfo>
                {
                    speedFileProcessInfo,
                    applicationsDriversProcessInfo,
                    RecoveryPointsBackupProcessInfo
                };

            // The UI stays locked while the simulation runs; GoToHomePage unlocks it.
            ViewBase.LockUI(false);

            //Start the first process
            ProcessInfos[0].State = ProcessControlState.InProgress;

            // This is a System.Timers.Timer, so Elapsed runs on a thread-pool thread; any code
            // that must touch the UI is marshalled through the dispatcher.
            _timer = new Timer();
            _timer.Elapsed += MoveProgress;
            _timer.Interval = 400;
            _timer.Enabled = true;
            _timer.Start();

        }
        /// <summary>
        /// When the operation is all good
        /// </summary>
        private void AllGood()
        {
            // Each step advances only once Progression has passed 100, so a full bar is shown for
            // one tick before it resets to zero.
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Done;
                ProcessInfos[1].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 110 && ProcessInfos[1].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[1].State = ProcessControlState.Done;
                ProcessInfos[2].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 110 && ProcessInfos[2].State == ProcessControlState.InProgress)
            {
                // The last step does not reset Progression; ticks may keep arriving until the
                // dispatcher call stops the timer.
                ProcessInfos[2].State = ProcessControlState.Done;
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    () =>
                    {
                        //stop the move process
                        //Go back t the Drive creation home page
                        // A tick queued here before the timer stopped (a result shown or Cancel) shows nothing.
                        if (!_timer.Enabled) return;
                        _timer.Stop();
                        ViewModelSimulationFactory.ShowMessageBox("Rescue Disk creation ended successfuly", MessageBoxButton.Ok, GoToHomePage);
                    }
                                                          ));
                
            }
        }
        /// <summary>
        /// When Full Sytem backup location is missing
        /// </summary>
        private void SysBackupMissing()
        {
            // This scenario fails on the second tick of the first step, about 800 ms in, and never
            // marks any step Done.
            if (Progression >= 10 && ProcessInfos[0].State == ProcessControlState.InProgress)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    () =>
                    {
                        //stop the move process
                        //Go back t the Drive creation home page
                        if (!_timer.Enabled) return;
                        _timer.Stop();
                        ViewModelSimulationFactory.ShowMessageBox("Full System Backup Location missing", MessageBoxButton.Ok, GoToHomePage);
                    }
                                                          ));
            }
        }
        /// <summary>
        /// When a random crash occurs during the move process
        /// </summary>
        private void RandomCrash()
        {
            //Artificial crash during the Move process
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Done;
                ProcessInfos[1].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 30 && ProcessInfos[1].State == ProcessControlState.InProgress)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    () =>
                    {
                        //stop the move process
                        //Go back t the Drive creation home page
                        if (!_timer.Enabled) return;
                        _timer.Stop();
                        ViewModelSimulationFactory.ShowMessageBox("An error occurred during the move process", MessageBoxButton.Ok, GoToHomePage);
                    }
                                                                  ));

            }
        }
        #endregion

        #region Private Method(s)

        /// <summary>
        ///     Timer callback that moves the process forward according to the chosen scenario
        /// </summary>
        /// <param name="sender">The timer</param>
        /// <param name="e">The elapsed event arguments</param>
        private void MoveProgress(object sender, ElapsedEventArgs e)
        {
            // This runs on every tick whatever the scenario, so the progress bar keeps moving
            // until the timer is stopped.
            Progression += 10;

            // Action 1 runs the success path and 2 the missing-location path; every other value,
            // including 3, simulates a crash.
            if (_scenar.Action == 1)
                //Everything is ok
                AllGood();
            else if (_scenar.Action == 2)
                //No Operating System location is detected
                SysBackupMissing();
            else
                RandomCrash();
        }
        /// <summary>
        ///     Message box callback that goes back to the Drive creation home page
        /// </summary>
        /// <returns>a boolean</returns>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            // The message box callback may not arrive on the UI thread, so the view change is
            // dispatched.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                           {
                                                                               ViewBase.UnLockUI();
                                                                               var createView = new MainView
                                                                                   {
                                                                                       VM =
                                                                                           new CreateViewModel
                                                                                           ()
                                                                                   };
                                                                               ViewBase.ChangeSubView(createView, true);
                                                                           }
                                                                 ));
            // The return value is handed back to the message box service; this callback always
            // reports true.
            return true;
        }
        /// <summary>
        ///     Command that cancel the Move process
        /// </summary>
        /// <param name="o">The current command parameter</param>
        private void CancelDriveCreation(object o)
        {
            _timer.Stop();
            ViewBase.UnLockUI();
            var diskMasterView = new MainView();
            diskMasterView.VM = new CreateViewModel();
            ViewBase.ChangeSubView(diskMasterView,true);
        }

        /// <summary>
        ///     On Can Execute method
        /// </summary>
        /// <param name="o">The current command parameter</param>
        /// <returns>a boolean</returns>
        private static bool OnCanCancelDriveCreation(object o)
        {
            return true;
        }

        #endregion
    }
}
