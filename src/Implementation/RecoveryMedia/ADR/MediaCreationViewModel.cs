/*
 * Runs a scripted, timer-driven media-creation progress screen. The constructor opens a modal
 * scenario picker, builds four steps that start Waiting, marks the first one Running and starts a
 * 400 ms timer. On each tick MoveStates adds 10 to Progression and calls the handler for the
 * picked scenario, which completes a step at its threshold and resets Progression for the next
 * step. A run ends in GoToHomePage, which is called directly after full success, or passed as or
 * called from a message-box callback after a simulated failure or a confirmed cancel. Progression
 * and the step states change on the timer's thread, while stopping the timer, message boxes and
 * navigation go through the UI dispatcher.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Input;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Scenarios;
using STUIViews;
using STUIViews.Scenario;
using TranslateFrmk;
using Utilities = STUIMvvmCommon.View;

namespace BelmeRa.Implementation.RecoveryMedia.ADR
{
    class MediaCreationViewModel : ViewModelBase
    {

        #region Properties


        /// <summary>
        /// Raised by 10 on every tick and reset to 0 when a step completes; step thresholds reach
        /// 110, so it goes past 100 before a reset.
        /// </summary>
        private int _progression;

        /// <summary>
        /// True from construction until the user confirms cancellation; the cancel command's
        /// can-execute does not read it.
        /// </summary>
        private bool _isCancelationAllowed;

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

        /// <summary>
        /// Scenario chosen in the picker during construction; its Action selects the handler
        /// MoveStates calls on each tick.
        /// </summary>
        private readonly Scenario _scenar;

        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs on a thread-pool thread; every path that ends the
        /// run stops it.
        /// </summary>
        private readonly Timer _timer;

        private ObservableCollection<ProcessInfo> _processInfos;

        public ObservableCollection<ProcessInfo> ProcessInfos {
            get { return _processInfos; }
            set { _processInfos = value; OnPropertyChanged("ProcessInfos"); }
        }

        #endregion

        #region Command

        public ICommand CancelCreationCommand { get; set; }

        #endregion


        /// <summary>
        /// Action values 1 to 4 must match the branches in MoveStates, where any value other than
        /// 1, 2 or 3 runs RandomCrashScenario.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
            {
                new Scenario()
                {
                    Action = 1, 
                    Checked = true, 
                    Label = "All good"
                },
                new Scenario()
                {
                    Action = 2, 
                    Checked = false, 
                    Label = "Aborded"
                },
                new Scenario()
                {
                    Action = 3, 
                    Checked = false, 
                    Label = "Copy failed"
                },
                new Scenario()
                {
                    Action = 4, 
                    Checked = false, 
                    Label = "Random Crash"
                }
            };
        }

        public MediaCreationViewModel() {

            var view = new ScenariosMainView();
            var scenarioViewModel = new ScenarioViewModel();
            scenarioViewModel.RequestClose += (e, o) => view.Close();
            scenarioViewModel.Scenarios = ConstructScenarios();
            view.VM = scenarioViewModel;
            // ShowDialog blocks until the picker closes, so the Scenario read next is the one
            // chosen there.
            view.ShowDialog();
            _scenar = scenarioViewModel.Scenario;

            Progression = 0;
            IsCancelationAllowed = true;

            this.CancelCreationCommand = new DelegateCommand<object>(this.CancelCreation, OnCanCancelCreation);

            ProcessInfos = new ObservableCollection<ProcessInfo> {

                new ProcessInfo()
                {
                    Description = "Initiliazing Disc",
                    State = ProcessControlState.Waiting
                },
                new ProcessInfo()
                {
                    Description = "Collecting Files",
                    State = ProcessControlState.Waiting
                },
                new ProcessInfo()
                {
                    Description = "Writing Files",
                    State = ProcessControlState.Waiting
                },
                new ProcessInfo()
                {
                    Description = "Verifying Disc",
                    State = ProcessControlState.Waiting
                },
            };

            // Paired with UnLockUI inside GoToHomePage, which the success, failure and
            // cancellation paths call or pass as a callback.
            Utilities.ViewBase.LockUI(false);
            ProcessInfos[0].State = ProcessControlState.Running;

            _timer = new Timer();
            _timer.Elapsed += new ElapsedEventHandler(MoveStates);
            // At 10 points per 400 ms tick, a threshold of 110 is met on the eleventh tick, about
            // 4.4 s per step.
            _timer.Interval = 400;
            _timer.Enabled = true;
            _timer.Start();

        }

        /// <summary>
        /// Each 110-point cycle moves the Running mark one step on. Step 3 is marked Success
        /// without resetting Progression, so on the next tick no step is Running and the last
        /// branch navigates home.
        /// </summary>
        private void AllGoodScenario() {
            if (Progression>=110 && ProcessInfos[0].State.Equals(ProcessControlState.Running))
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Success;
                ProcessInfos[1].State = ProcessControlState.Running;
            }
            else if (Progression >= 110 && ProcessInfos[1].State.Equals(ProcessControlState.Running))
            {
                Progression = 0;
                ProcessInfos[1].State = ProcessControlState.Success;
                ProcessInfos[2].State = ProcessControlState.Running;
            }
            else if (Progression >= 110 && ProcessInfos[2].State.Equals(ProcessControlState.Running))
            {
                Progression = 0;
                ProcessInfos[2].State = ProcessControlState.Success;
                ProcessInfos[3].State = ProcessControlState.Running;
            }
            else if (Progression >= 110 && ProcessInfos[3].State.Equals(ProcessControlState.Running))
            {
                ProcessInfos[3].State = ProcessControlState.Success;
            }
            else if (ProcessInfos[3].State.Equals(ProcessControlState.Success))
            {
                GoToHomePage(MessageBoxResult.Ok);
            }
        }

        /// <summary>
        /// Completes step 0 like the normal run, then stops in step 1 at Progression 60 (six ticks,
        /// about 2.4 s), leaving step 1 Running.
        /// </summary>
        private void AbortedScenario()
        {
            if (Progression >= 110 && ProcessInfos[0].State.Equals(ProcessControlState.Running))
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Success;
                ProcessInfos[1].State = ProcessControlState.Running;
            }
            else if (Progression >= 60 && ProcessInfos[1].State.Equals(ProcessControlState.Running))
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new System.Action(() =>
                {//On utilise Invoke pour le Dispatcher car le Timer est asynchrone et bloquera sinon l'application avec une exception
                    // The timer must stop before the box opens: step 1 stays Running and
                    // Progression keeps rising, so each later tick would match this branch and
                    // open another box.
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox("Rmc Creation aborted", MessageBoxButton.Ok, GoToHomePage);
                }));
            }
        }

        /// <summary>
        /// Completes steps 0 and 1, then stops two ticks (about 0.8 s) into step 2, which stays
        /// Running.
        /// </summary>
        private void CopyFailedScenario()
        {
            if (Progression >= 110 && ProcessInfos[0].State.Equals(ProcessControlState.Running))
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.Success;
                ProcessInfos[1].State = ProcessControlState.Running;
            }
            else if (Progression >= 110 && ProcessInfos[1].State.Equals(ProcessControlState.Running))
            {
                Progression = 0;
                ProcessInfos[1].State = ProcessControlState.Success;
                ProcessInfos[2].State = ProcessControlState.Running;
            }
            else if (Progression >= 20 && ProcessInfos[2].State.Equals(ProcessControlState.Running))
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new System.Action(() =>
                {//On utilise Invoke pour le Dispatcher car le Timer est asynchrone et bloquera sinon l'application avec une exception
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox("Rmc Creation cancelled",
                    MessageBoxButton.Ok,GoToHomePage);
                }));
            }
        }

        /// <summary>
        /// Completes no step: eight ticks (Progression 80, about 3.2 s) into step 0 it stops the
        /// timer and shows an error message.
        /// </summary>
        private void RandomCrashScenario()
        {
            if (Progression >= 80 && ProcessInfos[0].State.Equals(ProcessControlState.Running))
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new System.Action(() =>
                {//On utilise Invoke pour le Dispatcher car le Timer est asynchrone et bloquera sinon l'application avec une exception
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox("An error occurred while creating Rmc",
                    MessageBoxButton.Ok,GoToHomePage);
                }));
            }
        }

        /// <summary>
        /// The increment comes before the handler, so a handler sees 10 on the first tick after
        /// each reset.
        /// </summary>
        private void MoveStates(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Progression += 10;
            if (_scenar.Action == 1) { AllGoodScenario(); } 
            else {
                if (_scenar.Action == 2) { AbortedScenario(); } 
                else {
                    if (_scenar.Action == 3) { CopyFailedScenario(); } 
                    else { RandomCrashScenario(); }
                }
            }
        }

        /// <summary>
        /// The result argument is not read, so this works both as a message-box callback and as a
        /// direct call. Invoke runs the body synchronously on the UI thread, unlocking the UI,
        /// stopping the timer and replacing the main view with a new Home; the return value is
        /// always true.
        /// </summary>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new System.Action(() =>
                {
                    Utilities.ViewBase.UnLockUI();
                    _timer.Stop();
                    var view = new Home();
                    view.VM = new HomeViewModel();
                    Utilities.ViewBase.ChangeMainView(view, true);
                }));
            return true;
        }

        /// <summary>
        /// Yes stops the run and leaves as the end of a run does.
        /// </summary>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            // Any answer but Yes leaves the timer running, so the run carries on where it was.
            if (messageBoxResult.Equals(MessageBoxResult.Yes))
            {
                IsCancelationAllowed = false;
                _timer.Stop();
                GoToHomePage(messageBoxResult);
            }
            return true;
        }

        private void CancelCreation(object o)
        {
            // The text comes from the translation key IDS_HOME_024; the Yes/No answer is handled
            // by ConfirmCancellationCallback.
            ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey("IDS_HOME_024"), MessageBoxButton.YesNo, this.ConfirmCancellationCallback);
        }

        /// <summary>
        /// Always true, so the command stays executable even after IsCancelationAllowed turns
        /// false.
        /// </summary>
        private static bool OnCanCancelCreation(object o)
        {
            return true;
        }

    }
}
