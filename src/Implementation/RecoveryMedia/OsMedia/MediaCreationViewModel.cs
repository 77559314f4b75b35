/*
 * Simulates a four-step disc creation run so the burning view can be exercised without real
 * hardware. The constructor first shows a modal picker of test outcomes and keeps the chosen
 * Scenario. It then fills ProcessInfos with four Waiting steps, marks the first one Running and
 * starts a 400 ms timer. Each tick adds 10 to Progression and hands off, by the chosen Action, to
 * one scenario method. That method either advances the Running step or ends the run with a message
 * box. Every exit, including a confirmed cancel, goes through GoToHomePage, which stops the timer
 * and shows the home view on the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Scenarios;
using STUIViews.Common.Burning;
using TranslateFrmk;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;

namespace BelmeRa.Implementation.RecoveryMedia.OsMedia
{
    // ReSharper disable once InconsistentNaming
    internal class MediaCreationViewModel : ViewModelBase
    {
        #region Variables and Properties

        /// <summary>
        /// Progress of the current step only: MoveStates adds 10 per tick, and the scenario methods
        /// reset it to 0 each time a step is handed to the next one.
        /// </summary>
        private int _progression;
        public int Progression
        {
            get { return _progression; }
            set { _progression = value; OnPropertyChanged("Progression"); }
        }

        /// <summary>
        /// Starts true and is set to false only in ConfirmCancellationCallback, after the user
        /// answers Yes.
        /// </summary>
        private bool _isCancelationAllowed;
        public bool IsCancelationAllowed
        {
            get { return _isCancelationAllowed; }
            set { _isCancelationAllowed = value; OnPropertyChanged("IsCancelationAllowed"); }
        }

        /// <summary>
        /// The steps in run order. The scenario methods index them 0 to 3 directly, so reordering
        /// entries changes which step each threshold applies to.
        /// </summary>
        private ObservableCollection<ProcessInfo> _processInfos;
        public ObservableCollection<ProcessInfo> ProcessInfos
        {
            get { return _processInfos; }
            set { _processInfos = value; OnPropertyChanged("ProcessInfos"); }
        }

        #endregion

        public ICommand CancelCreationCommand { get; set; }

        private readonly Scenario _scenar;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so MoveStates and the
        /// scenario methods run off the UI thread and reach message boxes and view changes through
        /// Application.Current.Dispatcher.
        /// </summary>
        private readonly Timer _timer;

        // show the view to test some edge cases
        private System.Collections.Generic.List<Scenario> ConstructScenarios()
        {
            // Action values 1 to 4 are what MoveStates branches on; only the first entry is
            // created with Checked true.
            return new System.Collections.Generic.List<Scenario>
                                {
                                    new Scenario { Action = 1, Checked = true, Label = "All good" },
                                    new Scenario { Action = 2, Checked = false, Label = "Aborded" },
                                    new Scenario { Action = 3, Checked = false, Label = "Copy failed" },
                                    new Scenario { Action = 4, Checked = false, Label = "Random Crash" }
                                };
        }

        public MediaCreationViewModel()
        {
            // ShowDialog blocks until the picker is closed through the RequestClose handler, so
            // _scenar is read only after the dialog ends and before the timer exists.
            var vm = new ScenarioViewModel();
            var view = new STUIViews.Scenario.ScenariosMainView();
            vm.RequestClose += (sender, o) => view.Close();
            vm.Scenarios = ConstructScenarios();
            view.VM = vm;
            view.ShowDialog();
            _scenar = vm.Scenario;
            Progression = 0;
            IsCancelationAllowed = true;
            CancelCreationCommand = new DelegateCommand<object>(CancelCreation, OnCanCancelCreation);
            ProcessInfos = new ObservableCollection<ProcessInfo>
                               {
                                   new ProcessInfo {Description = "Initiliazing Disc", State = ProcessControlState.Waiting},
                                   new ProcessInfo {Description = "Collecting Files", State = ProcessControlState.Waiting},
                                   new ProcessInfo {Description = "Writing Files", State = ProcessControlState.Waiting},
                                   new ProcessInfo {Description = "Verifying Disc", State = ProcessControlState.Waiting},
                               };
            // Called with false before the timer starts; GoToHomePage calls UnLockUI, which runs on
            // the success path, after a failure message, or after a confirmed cancel.
            ViewBase.LockUI(false);
            // Every scenario method advances or fails only from a Running step, so without this no
            // scenario would ever leave the first step.
            ProcessInfos[0].State = ProcessControlState.Running;

            // With +10 per tick, a step that waits for Progression 110 lasts 11 ticks, about 4.4
            // seconds.
            _timer = new Timer();
            _timer.Elapsed += MoveStates;
            _timer.Interval = 400.0;
            _timer.Enabled = true;
            _timer.Start();
        }

        /// <summary>
        /// Each of the first three hand-offs needs Progression &gt;= 110, resets it to 0 and
        /// returns, so at most one transition happens per tick. Trace: step 3 is Completed at tick
        /// 44; on tick 45 no step is Running, so the code falls through to GoToHomePage, about 18
        /// seconds after start.
        /// </summary>
        private void AllGoodScenario()
        {
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.Running)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Completed;
                ProcessInfos[1].State = ProcessControlState.Running;
                return;
            }
            if (Progression >= 110 && ProcessInfos[1].State == ProcessControlState.Running)
            {
                Progression = 0;
                ProcessInfos[1].State = ProcessControlState.Completed;
                ProcessInfos[2].State = ProcessControlState.Running;
                return;
            }

            if (Progression >= 110 && ProcessInfos[2].State == ProcessControlState.Running)
            {
                Progression = 0;
                ProcessInfos[2].State = ProcessControlState.Completed;
                ProcessInfos[3].State = ProcessControlState.Running;

                return;
            }
            if (Progression >= 110 && ProcessInfos[3].State == ProcessControlState.Running)
            {
                ProcessInfos[3].State = ProcessControlState.Completed;

                return;
            }
            // No is passed only to fit the callback signature; GoToHomePage does not read the
            // result.
            if (ProcessInfos[3].State == ProcessControlState.Completed)
                GoToHomePage(MessageBoxResult.No);
        }

        /// <summary>
        /// Completes the first step normally, then stops partway through the second. Once step 1 is
        /// Running, 6 ticks (2.4 s) bring Progression to 60 and the abort message is shown with
        /// step 1 still Running.
        /// </summary>
        private void AbortedScenario()
        {
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.Running)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Completed;
                ProcessInfos[1].State = ProcessControlState.Running;
                return;
            }
            if (Progression >= 60 && ProcessInfos[1].State == ProcessControlState.Running)
            {
                // Invoke runs the lambda on the UI thread and blocks this timer thread until it
                // has run. The timer is stopped before the message so the run does not keep
                // advancing behind it, and GoToHomePage is given as the answer callback.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                                                                                                      {
                                                                                                                          _timer.Stop();
                                                                                                                          ViewModelSimulationFactory.ShowMessageBox("Rmc Creation aborted", MessageBoxButton.Ok, GoToHomePage);
                                                                                                                      }));
            }
        }

        /// <summary>
        /// Same as the all-good run for two steps, then fails early in the third: after the reset
        /// to 0, 2 ticks (0.8 s) reach 20 and the cancel message appears.
        /// </summary>
        private void CopyFailedScenario()
        {
            if (Progression >= 110 && ProcessInfos[0].State == ProcessControlState.Running)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Completed;
                ProcessInfos[1].State = ProcessControlState.Running;
                return;
            }
            if (Progression >= 110 && ProcessInfos[1].State == ProcessControlState.Running)
            {
                Progression = 0;
                ProcessInfos[1].State = ProcessControlState.Completed;
                ProcessInfos[2].State = ProcessControlState.Running;
                return;
            }
            if (Progression >= 20 && ProcessInfos[2].State == ProcessControlState.Running)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox("Rmc Creation cancelled", MessageBoxButton.Ok, GoToHomePage);
                }));
            }
        }

        /// <summary>
        /// Fails in the first step: Progression starts at 0, so the 8th tick, 3.2 s after start,
        /// reaches 80 while step 0 is still Running.
        /// </summary>
        private void RandomCrashScenario()
        {
            if (Progression >= 80 && ProcessInfos[0].State == ProcessControlState.Running)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox("An error occurred while creating Rmc", MessageBoxButton.Ok, GoToHomePage);
                }));
            }
        }


        #region Event Methods

        /// <summary>
        /// Progression is raised before the scenario call, so the thresholds compare against the
        /// value after this tick. Action 4 and any value other than 1 to 3 go to
        /// RandomCrashScenario.
        /// </summary>
        private void MoveStates(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Progression += 10;
            if (_scenar.Action == 1)
            {
                AllGoodScenario();
            }
            else if (_scenar.Action == 2)
            {
                AbortedScenario();
            }
            else if (_scenar.Action == 3)
            {
                CopyFailedScenario();
            }
            else
            {
                RandomCrashScenario();
            }
        }

        /// <summary>
        /// Invoke makes the unlock, the timer stop and the main-view swap run on the UI thread
        /// whichever thread calls. True is returned so the method fits the callback shape given to
        /// ShowMessageBox.
        /// </summary>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                                                                       {
                                                                                                                           ViewBase.UnLockUI();
                                                                                                                           _timer.Stop();
                                                                                                                           ViewBase.ChangeMainView(new STUIViews.Home { VM = new HomeViewModel() }, true);
                                                                                                                       }));
            return true;
        }

        /// <summary>
        /// Yes stops the run and leaves as the end of a run does.
        /// </summary>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            // Any answer other than Yes changes nothing here, so the timer keeps driving the run.
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                IsCancelationAllowed = false;
                _timer.Stop();
                GoToHomePage(messageBoxResult);
            }

            return true;
        }


        /// <summary>
        /// The prompt text comes from translation key IDS_HOME_024, and the Yes/No answer is
        /// handled in ConfirmCancellationCallback.
        /// </summary>
        private void CancelCreation(object o)
        {
            ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_024"), MessageBoxButton.YesNo, ConfirmCancellationCallback);
        }

        // ReSharper disable once UnusedParameter.Local
        private static bool OnCanCancelCreation(object o)
        {
            return true;
        }
        #endregion
    }
}
