/*
 * Simulates the progress of writing recovery media, stepping a four-stage checklist forward on a
 * timer according to a scenario chosen at start. The constructor shows the scenario picker, builds
 * the four stages as Pending, locks the UI, puts the first stage in progress and starts a 400 ms
 * timer. On each tick, MoveStates adds 10 to Progression and hands off to the routine for the
 * chosen Action. That routine either advances a stage, finishes, or stops the timer and shows a
 * message. The endings shown lead to GoToHomePage, which unlocks the UI, stops the timer and shows
 * the Home page. The cancel command reaches it only after a Yes answer to a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DbrResources;
using STUICore.RecoveryMedia;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Common.Burning;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using STUICore.Backup.SystemBackup;
using STUIViews.Common;
using STUIMvvmCommon.View;
using TranslateFrmk;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;

namespace BelmeRa.Implementation.RecoveryMedia.RMC
{
    class MediaCreationViewModel : ViewModelBase
    {
        #region Attributes


        /// <summary>
        /// Counter for the current stage. It rises by 10 per tick and resets to 0 when a stage
        /// completes, so it passes 100 before a stage completes at 110.
        /// </summary>
        private int _progression;
        private bool _isCancelationAllowed;
        private ObservableCollection<ProcessInfo> _processInfos;

        #endregion

        #region Properties

        public int Progression
        {
            get { return _progression; }
            set { _progression = value; OnPropertyChanged("Progression"); }
        }

        public bool IsCancelationAllowed
        {
            get { return _isCancelationAllowed; }
            set { _isCancelationAllowed = value; OnPropertyChanged("IsCancelationAllowed"); }
        }

        public ObservableCollection<ProcessInfo> ProcessInfos
        {
            get { return _processInfos; }
            set { _processInfos = value; OnPropertyChanged("ProcessInfos"); }
        }

        public ICommand CancelCreationCommand { get; set; }

        #endregion

        //scenarios
        private readonly Scenario _scenar;

        /// <summary>
        /// Drives the simulation. It ticks every 400 ms until a scenario ending, a confirmed cancel
        /// or GoToHomePage stops it.
        /// </summary>
        private readonly Timer _timer;


        /// <summary>
        /// Action 1 runs all four stages to completion, 2 stops in the second stage, 3 in the
        /// third, and 4 fails in the first. Only the first entry starts Checked.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
            {
                new Scenario
                {
                    Action=1,
                    Checked=true,
                    Label= "All good"
                },
                new Scenario
                {
                    Action=2,
                    Checked=false,
                    Label= "Aborded"
                },
                 new Scenario
                {
                    Action=3,
                    Checked=false,
                    Label= "Copy failed"
                },
                  new Scenario
                {
                    Action=4,
                    Checked=false,
                    Label= "Random Crash"
                },
            };
        }

        #region Methods

        public MediaCreationViewModel()
        {

            #region Scenario initialisation 
            ScenarioViewModel scenarioViewModel = new ScenarioViewModel();
            ScenariosMainView scenarioView = new ScenariosMainView();
            scenarioViewModel.RequestClose += (e, v) => { scenarioView.Close(); };
            scenarioViewModel.Scenarios = ConstructScenarios();
            scenarioView.VM = scenarioViewModel;

            scenarioView.ShowDialog();
            #endregion

            // Every tick of MoveStates reads this, so a null Scenario here would throw inside the
            // tick handler.
            _scenar = scenarioViewModel.Scenario;

            Progression = 0;
            IsCancelationAllowed = true;
            CancelCreationCommand = new DelegateCommand<object>(CancelCreation, OnCanCancelCreation);

            // Stage order matters. The scenario routines address stages by index 0 to 3 and hand
            // InProgress from one index to the next, starting with index 0 just below.
            ProcessInfos = new ObservableCollection<ProcessInfo>
                {
                  new ProcessInfo{Description="Initiliazing Disc", State=ProcessControlState.Pending},
                new ProcessInfo{Description="Collecting Files", State=ProcessControlState.Pending},
                new ProcessInfo{Description="Writing Files", State=ProcessControlState.Pending},
                new ProcessInfo{Description="Verifying Disc",  State=ProcessControlState.Pending},
                };

            // Paired with ViewBase.UnLockUI in GoToHomePage. The UI stays locked until an ending
            // reaches that method.
            ViewBase.LockUI(false);

            ProcessInfos[0].State = ProcessControlState.InProgress;

            _timer = new Timer();
            _timer.Elapsed += MoveStates;
            // With 10 added per tick and stages completing at 110, each full stage takes 11 ticks,
            // about 4.4 seconds.
            _timer.Interval = 400;
            _timer.Enabled = true;
            _timer.Start();


        }

        #region private members

        /// <summary>
        /// Each time Progression reaches 110 while a stage is InProgress, marks that stage Ok,
        /// starts the next one and resets the counter. For example, stage 0 starts at 0, tick 11
        /// gives 110, and stage 1 becomes InProgress at 0. The last stage is marked Ok without a
        /// reset, so on the following tick (120) no stage is InProgress and the final branch sends
        /// the user home.
        /// </summary>
        private void AllGoodScenario()
        {
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Ok;
                ProcessInfos[1].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 110 && ProcessInfos[1].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[1].State = ProcessControlState.Ok;
                ProcessInfos[2].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 110 && ProcessInfos[2].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[2].State = ProcessControlState.Ok;
                ProcessInfos[3].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 110 && ProcessInfos[3].State == ProcessControlState.InProgress)
            {
                ProcessInfos[3].State = ProcessControlState.Ok;
            }
            else if (ProcessInfos[3].State == ProcessControlState.Ok)
            {
                GoToHomePage(MessageBoxResult.Ok);
            }
        }


        /// <summary>
        /// Completes the first stage like the normal run. It then stops at 60 in the second stage,
        /// six ticks or about 2.4 seconds in, and shows an aborted message whose OK callback is
        /// GoToHomePage. The second stage is left InProgress.
        /// </summary>
        private void AbortedScenario()
        {
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Ok;
                ProcessInfos[1].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 60 && ProcessInfos[1].State == ProcessControlState.InProgress)
            {
                // Ticks arrive off the UI thread, so the message box is shown through the
                // dispatcher. Stopping the timer first keeps later ticks from reaching this branch
                // again.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox(
                        "Rmc Creation aborted", MessageBoxButton.OK, GoToHomePage);
                    return;

                }));
            }
        }



        /// <summary>
        /// Completes stages 0 and 1 at 110 each, then fails two ticks into the third stage
        /// (Progression 20) with a cancelled message. Its OK callback goes home through
        /// GoToHomePage.
        /// </summary>
        private void CopyFailedScenario()
        {
           
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Ok;
                ProcessInfos[1].State = ProcessControlState.InProgress;
            }
            else if (Progression >= 110 && ProcessInfos[1].State == ProcessControlState.InProgress)
            {
                Progression = 0;
                ProcessInfos[1].State = ProcessControlState.Ok;
                ProcessInfos[2].State = ProcessControlState.InProgress;
            }
            else 
            if (Progression >= 20 && ProcessInfos[2].State == ProcessControlState.InProgress)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox(
                        "Rmc Creation cancelled", MessageBoxButton.OK, GoToHomePage);
                    return;

                }));
            }
        }



        /// <summary>
        /// Fails during the first stage once Progression reaches 80, eight ticks or about 3.2
        /// seconds after start, without completing any stage.
        /// </summary>
        private void RandomCrashScenario()
        {
            if (Progression >= 80 && ProcessInfos[0].State == ProcessControlState.InProgress)
            {


                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox(
                        "An error occurred while creating Rmc", MessageBoxButton.OK, GoToHomePage);
                    return;

                }));
            }
        }


        /// <summary>
        /// Handler for each 400 ms tick. Actions 1 to 3 pick their own routine, and every other
        /// value, including 4, runs the crash routine. The counter is raised before the routine
        /// runs, so each routine sees the new value.
        /// </summary>
        private void MoveStates(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Progression += 10;

            if (_scenar.Action ==1)
            {
                AllGoodScenario();
            }
            else if (_scenar.Action==2)
            {
                AbortedScenario();

            }
            else if (_scenar.Action == 3)
            {
                CopyFailedScenario();
            }
            else
            {
                //crash
                RandomCrashScenario();
            }


        }


        /// <summary>
        /// Common ending: unlocks the UI, stops the timer and replaces the main view with a new
        /// Home page, all on the UI thread. Its signature matches the message box callbacks and it
        /// returns true whatever the answer, so OK on any ending message leads home.
        /// </summary>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ViewBase.UnLockUI();
                _timer.Stop();
                var v = new Home();
                v.VM = new HomeViewModel();
                ViewBase.ChangeMainView(v);

            }));
            return true;

        }



        /// <summary>
        /// Yes stops the run and leaves as the end of a run does.
        /// </summary>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                // Turns off further cancel requests before leaving. Any answer other than Yes
                // leaves the timer running, and the simulation carries on.
                IsCancelationAllowed = false;
                _timer.Stop();
                GoToHomePage(messageBoxResult);
            }
            return true;
        }
        #endregion

        #endregion

        #region Commands implementation

        /// <summary>
        /// Asks for confirmation in a Yes/No box whose text comes from the translation manager
        /// under a fixed key. The timer is not stopped here; ConfirmCancellationCallback acts on
        /// the answer.
        /// </summary>
        private void CancelCreation(object o)
        {
            ViewModelSimulationFactory.ShowMessageBox(
                        GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_024"), MessageBoxButton.YesNo, ConfirmCancellationCallback);



        }

        /// <summary>
        /// Always true, so cancel stays enabled; IsCancelationAllowed is not consulted.
        /// </summary>
        private static bool OnCanCancelCreation(object o)
        {
            return true;
        }

        #endregion
    }
}
