/*
 * Simulates a restore of indexed data. The constructor first shows a modal dialog to pick a
 * scenario, then starts a System.Timers timer whose ticks raise Progression by 10. Once the chosen
 * scenario's threshold is reached, a message box reports success or failure, and its callback
 * returns to the home page. Ticks run off the UI thread, so each end-of-run step is passed through
 * the application dispatcher. A confirmed cancel takes the same home-page path, which also stops
 * the timer. Profile is set by the settings screen's object initializer, so only after this
 * constructor has run.
 */
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using TranslateFrmk;
using STUICore;
using STUICore.Restore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIComponents.SelectiveRecovery;
using System;
using STUIViews;
using BelmeRa.Implementation.Scenarios;
using STUIViews.Scenario;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

namespace BelmeRa.Implementation.Restore.Data
{
    internal class RestoreIndexedDataProcessViewModel : ViewModelBase
    {
        private int _progression;
        private bool _isCancelationAllowed;
        /// <summary>
        /// Created once in the constructor; it is stopped when a run ends or by GoToHomePage.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// The scenario picked in the startup dialog. Its Action selects the outcome in RunProcess:
        /// 1 succeeds at 110, 2 fails at 60.
        /// </summary>
        private readonly Scenario _scenar;
        private string _askForMediaMessage = string.Empty;
        /// <summary>
        /// Gets or sets the RestorationProfile
        /// </summary>
        /// <value>The restoration profile</value>
        public FileRestorationProfile Profile { get; set; }


        /// <summary>
        /// Gets or sets the progression.
        /// </summary>
        /// <value>The progression.</value>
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
        /// Gets or sets a value indicating whether this <see cref="RestoreIndexedDataProcessViewModel"/> is cancelation allowed.
        /// </summary>
        /// <value>
        /// <c>true</c> if cancelation is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelationAllowed
        {
            get { return _isCancelationAllowed; }
            set
            {
                _isCancelationAllowed = value;
                OnPropertyChanged("IsCancelationAllowed");
            }

        }

        public string AskForMediaMessage
        {
            get { return _askForMediaMessage; }
           set{
                _askForMediaMessage = value;
                OnPropertyChanged("AskForMediaMessage");
            }
        }

        /// <summary>
        /// Gets or sets the command used to cancel the restore.
        /// </summary>
        /// <value>The cancellation command.</value>
        public ICommand CancelCreationCommand { get; set; }

        /// <summary>
        /// Constructs the list of test scenarios.
        /// </summary>
        /// <returns>List of test scenarios.</returns>
        private List<Scenario> ConstructScenarios()
        {

            // Action 1 is the success run and Action 2 the failure run; these are the two values
            // RunProcess tests.
            return new List<Scenario>()
            {
                new Scenario {Action = 1, Checked = true, Label = "All good"},
                new Scenario {Action = 2, Checked = false, Label = "Crash "}
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreIndexedDataProcessViewModel"/> class.
        /// </summary>
        public RestoreIndexedDataProcessViewModel()
        {
            // The dialog is modal, so ShowDialog blocks the constructor until RequestClose closes
            // it; only then is the picked scenario read and the timer started.
            ScenarioViewModel vm;
            {
             vm = new ScenarioViewModel();
            var dlg = new STUIViews.Scenario.ScenariosMainView();
            vm.RequestClose += delegate { dlg.Close(); };
            vm.Scenarios = ConstructScenarios();
            dlg.VM = vm;

            dlg.ShowDialog();
            }
             // Read only after the dialog has closed; this value drives every tick.
             _scenar=vm.Scenario;
            Progression = 0;
            IsCancelationAllowed = false;
            CancelCreationCommand = new DelegateCommand<object>(CancelRestore, OnCanCancelRestore);



            // Elapsed is raised on a thread-pool thread, not the UI thread. With a 400 ms interval
            // and 10 per tick, the success run reaches 110 after 11 ticks (about 4.4 s), and the
            // failure run reaches 60 after 6 ticks (about 2.4 s).
            _timer = new Timer();
            _timer.Elapsed += RunProcess;
            _timer.Interval = 400;
            _timer.Enabled = true;
            _timer.Start();
        }

        private void RunProcess(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Progression is updated from the timer thread. On the success run it passes 100
            // before the run ends, because the check below waits for 110.
            Progression += 10;
            // With an Action other than 1 or 2, neither branch matches, and the timer keeps
            // ticking until GoToHomePage stops it.
            if (Progression >= 110 && _scenar.Action == 1)
            {
                // Stopped here, before Invoke blocks this thread, so no later tick runs meanwhile.
                _timer.Stop();
                // Invoke is synchronous: this tick's thread waits until the message box call has
                // returned on the UI thread, where message boxes and view changes have to run.
                Application.Current.Dispatcher.Invoke(global::System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                                                                      {
                                                                                                                          // Calling Stop on a timer that is already stopped
                                                                                                                          // has no further effect.
                                                                                                                          _timer
                                                                                                                              .
                                                                                                                              Stop
                                                                                                                              ();
                                                                  
                                                                                                                          // GoToHomePage is passed as the callback, so the OK
                                                                                                                          // answer leads to the home page; the answer value
                                                                                                                          // itself is not examined there.
                                                                                                                          ViewModelSimulationFactory
                                                                                                                              .
                                                                                                                              ShowMessageBox
                                                                                                                              .
                                                                                                                              Invoke
                                                                                                                              ("Restore process ended successfuly",
                                                                                                                               MessageBoxButton
                                                                                                                                   .
                                                                                                                                   OK,
                                                                                                                               GoToHomePage
                                                                                                                                  );


                                                                                                                      }));
            }
            else if (Progression >= 60 && _scenar.Action == 2)
            {
                // Same order as in the success branch: the timer is stopped on this thread first,
                // then the error message is passed to the UI thread.
                _timer.Stop();
                Application.Current.Dispatcher.Invoke(global::System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                                                                                                                      {
                                                                                                                          _timer
                                                                                                                              .
                                                                                                                              Stop
                                                                                                                              ();

                                                                                                                          ViewModelSimulationFactory
                                                                                                                              .
                                                                                                                              ShowMessageBox
                                                                                                                              .
                                                                                                                              Invoke
                                                                                                                              ("An error occurred while restoring your Data",
                                                                                                                               MessageBoxButton
                                                                                                                                   .
                                                                                                                                   OK,
                                                                                                                               GoToHomePage
                                                                                                                                  );

                                                                                                                      }));

            }
        }

        /// <summary>
        /// Shared end point for both outcomes and for a confirmed cancel. Called from the UI
        /// thread, Invoke runs the delegate directly; called from another thread, it waits for the
        /// delegate. In both cases the timer is stopped before the view changes, so no further tick
        /// starts against the replaced screen.
        /// </summary>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            Application.Current.Dispatcher.Invoke(global::System.Windows.Threading.DispatcherPriority.Normal,
                                                   new Action(() =>
                                                                  {
                                                                      _timer.Stop();
                                                                      ViewBase.ChangeMainView(new STUIViews.Home { VM = new HomeViewModel() }, true);
                                                                  }));
            // Returns true whatever the answer was.
            return true;
        }

        /// <summary>
        /// Yes ends the simulation: GoToHomePage stops the timer and shows the home page.
        /// </summary>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            // No and Cancel return without any change, so the timer keeps running and the run can
            // still end on its own.
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                IsCancelationAllowed = false;
                GoToHomePage(messageBoxResult);
            }

            return true;
        }

        private void CancelRestore(object o)
        {
            // The prompt text comes from the translation manager by key, and the answer is
            // delivered to ConfirmCancellationCallback.
            ViewModelSimulationFactory.ShowMessageBox.Invoke(GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_024"), MessageBoxButton.YesNoCancel,
                                                             ConfirmCancellationCallback);
        }



        private static bool OnCanCancelRestore(object o)
        {
            return true;
        }
    }
}
