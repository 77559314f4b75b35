/*
 * Simulates the progress view of a system backup. The constructor first shows a modal scenario
 * picker and then starts a timer that adds 5 to Progression every 400 ms. With scenario Action 1,
 * the run reaches 100 after 20 ticks and returns to the system backup main view. With Action 2, it
 * stops at 40 after 8 ticks and shows an error box whose callback, GoToHome, returns to that view.
 * Cancelling also goes through GoToHome.
 */
using System;
using System.Timers;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Threading;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.SystemBackup;
using STUIViews.Scenario;
using System.Windows.Input;
using System.Collections.Generic;
using BelmeRa.Implementation.Scenarios;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

namespace BelmeRa.Implementation.Backup.System
{
    internal class CreateProcessViewModel : ViewModelBase
    {
        #region Attributes
        private int _progression;
        private bool _isCancelationAllowed;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so TimerTick hands every
        /// view change to the application dispatcher.
        /// </summary>
        private readonly Timer _timer;
        private readonly Scenario _scenar;

        #endregion Attributes

        #region Properties
        public int Progression
        {
            get
            {
                return _progression;
            }
            set
            {
                _progression = value;
                OnPropertyChanged("Progression");
            }
        }

        public bool IsCancelationAllowed
        {
            get
            {
                return _isCancelationAllowed;
            }
            set
            {
                _isCancelationAllowed = value;
                OnPropertyChanged("IsCancelationAllowed");
            }
        }
        #endregion Properties

        #region Commands
        public ICommand CancelCreationCommand
        {
            get;
            set;
        }
        #endregion Commands
        #region Constructors
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
            {
                new Scenario() { Action =1, Checked=true, Label = "All good" },
                new Scenario() { Action =2, Checked=false, Label = "Crash Backup" },
            };
        }
        public CreateProcessViewModel()
        {
            ScenarioViewModel scenarioVm;
            {
                scenarioVm = new ScenarioViewModel();
                var view = new ScenariosMainView();

                scenarioVm.RequestClose += (e, o) => view.Close();

                scenarioVm.Scenarios = ConstructScenarios();
                view.VM = scenarioVm;

                // Blocks until the picker view model raises RequestClose, and its selected
                // Scenario is read right after.
                view.ShowDialog();
            };
            _scenar = scenarioVm.Scenario;
            Progression = 0;
            IsCancelationAllowed = false;
            CancelCreationCommand = new DelegateCommand<object>(CancelDriveCreation, OnCanCancelDriveCreation);
            _timer = new Timer();
            _timer.Elapsed += TimerTick;
            // At 5 per tick, 400 ms per tick means 8 seconds to reach 100 and 3.2 seconds to reach
            // 40.
            _timer.Interval = 400d;
            _timer.Enabled = true;
            _timer.Start();
        }
        #endregion Constructors
        #region Methods

        private void TimerTick(Object sender, EventArgs e)
        {
            // Incremented before the checks, so the first tick already shows 5.
            Progression += 5;
            if (Progression >= 100 && _scenar.Action == 1)
            {
                _timer.Enabled = false;
                _timer.Stop();
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,new Action(() =>
                {
                    var subView = new SystemBackupMainView
                    {
                        VM = new SystemBackupMainViewModel(),
                    };
                    ViewBase.ChangeSubView(subView, true);
                }));
            }
            else if (Progression >= 40 && _scenar.Action == 2)
            {
                // Stopped before the blocking Invoke, so further ticks don't show the error box again.
                _timer.Stop();
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    ViewModelSimulationFactory.ShowMessageBox("An error occurred while Backing up your system", MessageBoxButton.OK, GoToHome);
                }));
            }

        }
        /// <summary>
        /// Ignores the box result, which lets CancelDriveCreation reuse it. The timer is stopped
        /// again inside the dispatched action, so cancelling also ends the ticks.
        /// </summary>
        private bool GoToHome(MessageBoxResult boxResult)
        {
   
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _timer.Stop();
                var subView = new SystemBackupMainView
                {
                    VM = new SystemBackupMainViewModel(),
                };
                ViewBase.ChangeSubView(subView, true);
            }));
            return true;
        }
        private void CancelDriveCreation(object o)
        {
            IsCancelationAllowed = false;
            GoToHome(MessageBoxResult.CANCEL);
        }

        private static bool OnCanCancelDriveCreation(object o)
        {
            return true;
        }

        #endregion Methods
    }
}
