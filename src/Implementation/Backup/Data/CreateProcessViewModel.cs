namespace BelmeRa.Implementation.Backup.Data {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Collections.ObjectModel;
    using global::System.Windows.Input;
    using global::System.Timers;
    using global::System.Windows;
    using global::System.Windows.Threading;

    using STUIMvvmCommon.ViewModel;
    using STUICore.Core;
    using BelmeRa.Implementation.Scenarios;
    using STUIViews.Scenario;
    using STUICore.Backup.Common;
    using STUICore.Backup.DataBackup;
    using DbrResources;
    using STUIViews.Common;
    using STUIMvvmCommon.Service;
    using STUIViews;
    using STUIMvvmCommon.View;
    using STUIViews.Backup.LocalDataBackup;
    using STUIViews.Backup.DataBackup;
    using BelmeRa.Implementation.Backup;
    using TranslateFrmk;

    using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
    using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

    /// <summary>
    /// Displays proccessing stuffs.
    /// </summary>
    internal class CreateProcessViewModel : ViewModelBase {
        private int _progression;

        /// <summary>
        /// Gets or sets the process state.
        /// </summary>
        /// <value>
        /// The state of the process.
        /// </value>
        public int Progression {
            get { return _progression; }

            set {
                _progression = value;
                OnPropertyChanged("Progression");
            }
        }

        private bool _isCancelationAllowed;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is cancelation allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is cancelation allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelationAllowed {
            get { return _isCancelationAllowed; }

            set {
                _isCancelationAllowed = value;
                OnPropertyChanged("IsCancelationAllowed");
            }
        }

        /// <summary>
        /// Gets or sets CancelCreationCommand
        /// </summary>
        /// <value>
        /// The cancel CancelCreationCommand.
        /// </value>
        public ICommand CancelCreationCommand { get; set; }

        private ObservableCollection<ProcessInfo> _processInfos;

        /// <summary>
        /// Gets or sets the process states.
        /// </summary>
        /// <value>
        /// The process states.
        /// </value>
        public ObservableCollection<ProcessInfo> ProcessInfos {
            get { return _processInfos; }

            set {
                _processInfos = value;
                OnPropertyChanged("ProcessInfos");
            }
        }

        private readonly Timer _timer;

        private readonly Scenario _scenar;
        
        /// <summary>
        /// Builds the scenario choices offered to the tester. Action 1 runs the normal flow and
        /// Action 2 the failing flow, and TimerTick dispatches on exactly these two values.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
                                    {
            new Scenario{Action =1,Checked =true,Label ="All good"},
            new Scenario{Action = 2,Checked =false, Label ="Crash Backup"}
        };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateProcessViewModel"/> class.
        /// </summary>
        public CreateProcessViewModel() {


            // The scenario picker is shown modally before anything else is set up, so the
            // constructor blocks until the tester closes it. _scenar is read only after the dialog
            // returns.
            ScenarioViewModel vM = new ScenarioViewModel();
            {
                ScenariosMainView view = new ScenariosMainView();
                vM.RequestClose += delegate { view.Close(); };

                vM.Scenarios = ConstructScenarios();

                view.VM = vM;

                view.ShowDialog();
            }

            // Whatever the picker holds when it closes becomes the scenario for this run.
            // TimerTick reads _scenar.Action on every tick, so a null here would fail on the first
            // tick.
            this._scenar = vM.Scenario;

            Progression = 0;
            IsCancelationAllowed = true;
            CancelCreationCommand = new DelegateCommand<Object>(CancelBackupCreation, OnCanCancelBackupCreation);
            this.ProcessInfos =
                    new ObservableCollection<ProcessInfo>
                        {
                            new ProcessInfo{Description = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_042"), State = ProcessControlState.Waiting},
                            new ProcessInfo{Description = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_043"), State = ProcessControlState.Waiting},
                            new ProcessInfo{Description = "Indexing", State = ProcessControlState.Waiting},
                        };
            // The first step starts as Running so that the step logic has a current step to
            // advance from.
            this.ProcessInfos[0].State = ProcessControlState.Running;

            // The UI is locked for the duration of the simulated run. GoToHome is the only place
            // shown that unlocks it, and every end path (success, failure, confirmed cancel)
            // reaches it.
            STUIMvvmCommon.View.ViewBase.LockUI(false);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread. For
            // that reason the message boxes below are marshalled through the application
            // dispatcher.
            _timer = new Timer();
            _timer.Elapsed += TimerTick;
            // Each tick adds 10 to Progression, so one step needs 11 ticks to reach 110, about 4.4
            // seconds at 400 ms per tick.
            _timer.Interval = 400;
            _timer.Enabled = true;
            _timer.Start();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateProcessViewModel"/> class.
        /// </summary>
        /// <param name="TargetBackView">The target back view.</param>
        public CreateProcessViewModel(ViewBase TargetBackView): this() {
            // this() runs first, so the scenario dialog and the timer are already running before
            // backToView is assigned.
            this.backToView = TargetBackView;
        }

        /// <summary>
        /// Manages the simple (without  problem) process state.
        /// </summary>
        private void NormalProcess() {
            // A step advances at 110 rather than 100, which gives one extra tick at or past full
            // before it moves on. Progression is reset to 0 for the next step.
            if (Progression >= 110) {
                if (this.ProcessInfos[0].State == ProcessControlState.Running) {
                    this.ProcessInfos[0].State = ProcessControlState.Completed;
                    this.ProcessInfos[1].State = ProcessControlState.Running;
                    Progression = 0;
                }else if (this.ProcessInfos[1].State == ProcessControlState.Running) {
                    this.ProcessInfos[1].State = ProcessControlState.Completed;
                    this.ProcessInfos[2].State = ProcessControlState.Running;
                    Progression = 0;
                  } else if (this.ProcessInfos[2].State == ProcessControlState.Running) {
                    this.ProcessInfos[2].State = ProcessControlState.Completed;
                } else {
                    // The timer is stopped before the dispatcher call so that no further ticks
                    // queue behind the blocking Invoke.
                    this._timer.Stop();


                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => {
                        ViewModelSimulationFactory.ShowMessageBox("Data Back up ended successfuly",
                            MessageBoxButton.OK, GoToHome
                            );
                    })
                                                  );
                }

            }
        }

        private void CrashBackup()
        {
            // In the failure scenario the first step completes normally after 11 ticks. The second
            // step then fails once Progression reaches 50, which is 5 ticks later.
            if (Progression >= 110 && this.ProcessInfos[0].State == ProcessControlState.Running) {
                this.ProcessInfos[0].State = ProcessControlState.Completed;
                this.ProcessInfos[1].State = ProcessControlState.Running;
                Progression = 0;
            }

            // Invoke blocks the timer thread until the UI thread runs the lambda, so the timer is
            // stopped first: no further ticks queue behind it and show the error box again.
            if (Progression >= 50 && this.ProcessInfos[1].State == ProcessControlState.Running) {
                this._timer.Stop();

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => {
                    ViewModelSimulationFactory.ShowMessageBox("An error occurred while Backing up your Data",
                        MessageBoxButton.OK, GoToHome
                        );
                })
                    );
            }
        }

        /// <summary>
        /// Increments progress bar and manage the local process state.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TimerTick(object sender, EventArgs e) {
            // The value is incremented before dispatch, so each scenario method sees the updated
            // value. Action values other than 1 or 2 only grow Progression and never end the run.
            Progression += 10;

            if (this._scenar.Action == 1)
                NormalProcess();
            else if (_scenar.Action == 2)
                CrashBackup();
        }

        /// <summary>
        /// Callback passed to the message box to get back to the wanted View.
        /// </summary>
        /// <param name="messageBoxResult">The message box result.</param>
        /// <returns>Returns a bool.</returns>
        private bool GoToHome(MessageBoxResult messageBoxResult) {
            ViewBase.UnLockUI();
            // Stopping a timer that is already stopped has no effect, so this call is harmless on
            // the paths that stopped it earlier.
            this._timer.Stop();
            // A target view given at creation is shown again; else the local backup view.
            if (null != backToView) {
                ReturnToBackView();
                return true;
            }
            LocalDataBackupMainView view = new LocalDataBackupMainView();
            view.VM = new LocalDataBackupMainViewModel();
            ViewBase.ChangeSubView(view, true);
            return true;
        }

        /// <summary>
        /// Gets back to the target view, or to the data backup view when none is set.
        /// </summary>
        private void ReturnToBackView() {
            // With no target view, this falls back to a fresh data backup screen.
            if (null == backToView) {
                DataBackupMainView view = new DataBackupMainView();
                view.VM = new DataBackupMainViewModel();
                ViewBase.ChangeSubView(view, true);

            } else {
                // The target view's data context is refreshed before the view is shown again, so
                // that it reflects any changes. Non-ViewModelBase contexts are skipped.
                ViewModelBase viewModel = this.backToView.DataContext as ViewModelBase;
                if (viewModel != null) {
                    viewModel.RefreshDataContent();
                }
                ViewBase.ChangeSubView(this.backToView, true);
            }
        }

        /// <summary>
        /// Handles the cancellation confirmation; if confirmed, goes back to the home view.
        /// </summary>
        /// <param name="messageBoxResult">The result.</param>
        /// <returns></returns>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult) {
            // Only OK confirms the cancel. On any other result the run goes on.
            if (STUIMvvmCommon.Service.MessageBoxResult.OK == messageBoxResult) {
                this.IsCancelationAllowed = false;
                // The argument is ignored by GoToHome, so the value passed here has no effect.
                GoToHome(STUIMvvmCommon.Service.MessageBoxResult.Cancel);
            } else {
                this._timer.Start();
            }
            return true;
        }

        /// <summary>
        /// Cancels the backup creation.
        /// </summary>
        /// <param name="o">The o.</param>
        private void CancelBackupCreation(Object o) {
                Application.Current.Dispatcher.Invoke(global::System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => {
                    // The timer is paused while the confirmation is shown, so progress does not
                    // advance behind the dialog.
                    this._timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_024"), STUIMvvmCommon.Service.MessageBoxButton.OKCancel, ConfirmCancellationCallback);
                }));
        }

        private static bool OnCanCancelBackupCreation(Object o) { return true; }

        private ViewBase backToView;
   }

    
}
