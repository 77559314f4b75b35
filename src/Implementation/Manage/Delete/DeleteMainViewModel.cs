/*
 * A view model for the page that deletes full system backups, simulating detection and deletion
 * with timers and scenario dialogs. The constructor starts a 4-second timer that stands in for
 * locating the backups. Its tick shows a three-option dialog on the UI thread that decides whether
 * deletion is allowed. The delete command asks for confirmation; Yes shows a two-option outcome
 * dialog and starts a one-shot 4-second timer whose tick reports the result. A success message
 * leads back to the home view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using STUICore.Logging;



using STUIMvvmCommon.View;

namespace BelmeRa.Implementation.Manage.Delete
{
    public class DeleteMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced by ConfirmDeletion, so ClearEvent closes whichever timer was created last.
        /// </summary>
        private System.Timers.Timer _timer;

        public ICommand DeleteFsbCommand { get; set; }

        private Scenario _scenar;
        private bool _isDeletionAllowed;
        private bool _isDeletionProcessing;
        private bool _isDetecting;
        /// <summary>
        /// Set by FinishDetecting and cleared once the missing-chain message has been shown, so
        /// that message appears only once per detection.
        /// </summary>
        private bool _isFirstTimeCheckingLocation;

        /// <summary>
        /// Action 1 allows deletion, 2 means there is nothing to delete, and 3 means the chain is
        /// missing.
        /// </summary>
        private List<Scenario> ConstructScenarios1()
        {
            return new List<Scenario>
            {
                new Scenario{Action=1, Checked=true, Label="All good"},
                new Scenario{Action=2, Checked=false, Label="no Full System Backup to delete"},
                new Scenario{Action=3, Checked=false, Label="Full System Backup Chain is missing"}
            };
        }

        /// <summary>
        /// Action 1 is a successful delete. TimerTick treats any other action as a failure.
        /// </summary>
        private List<Scenario> ConstructScenarios2()
        {
            return new List<Scenario>
            {
                new Scenario{Action=1, Checked=true, Label="All good"},
                new Scenario{Action=2, Checked=false, Label="Delete Fail"}
            };
        }

        public bool IsDeletionAllowed
        {
            get { return _isDeletionAllowed; }
            set { _isDeletionAllowed = value; OnPropertyChanged("IsDeletionAllowed"); }
        }

        public bool IsDeletionProcessing
        {
            get { return _isDeletionProcessing; }
            set { _isDeletionProcessing = value; OnPropertyChanged("IsDeletionProcessing"); }
        }

        public bool IsDetecting
        {
            get { return _isDetecting; }
            set { _isDetecting = value; OnPropertyChanged("IsDetecting"); }
        }

        public DeleteMainViewModel()
        {
            this.DeleteFsbCommand = new DelegateCommand<object>(this.DeleteFsb, OnCanDeleteFsb);

            // Elapsed is raised on a pool thread. Enabling or starting the timer begins the 4000
            // ms wait.
            _timer = new Timer();
            _timer.Elapsed += FinishDetecting;
            _timer.Interval = 4000;
            _timer.Enabled = true;

            _timer.Start();

            // The page opens in the detecting state, with deletion off until the scenario answers.
            IsDeletionAllowed = false;
            IsDetecting = true;
        }

        /// <summary>
        /// The page is left: its timer is closed, so no later tick opens a dialog or changes the view.
        /// </summary>
        public override void ClearEvent()
        {
            _timer.Close();
        }

        /// <summary>
        /// The timer is stopped first because AutoReset is left at its default of true here, and a
        /// second tick would open the dialog again.
        /// </summary>
        private void FinishDetecting(Object sender, ElapsedEventArgs e)
        {
            _timer.Stop();

            IsDetecting = false;
            IsDeletionProcessing = false;
            IsDeletionAllowed = false;

            _isFirstTimeCheckingLocation = true;

            // Invoke blocks this pool thread until GetFsbLocationDone, including its modal dialog,
            // has finished on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(GetFsbLocationDone));
        }

        private void DeleteFsb(object o)
        {
            ViewModelSimulationFactory.ShowMessageBox("All Full System Backups will be deleted. Do you want to continue?", STUIMvvmCommon.Service.MessageBoxButton.YesNo, ConfirmDeletion);
        }

        private static bool OnCanDeleteFsb(object o)
        {
            return true;
        }

        /// <summary>
        /// For example, picking Action 3 the first time turns deletion off, shows the missing-chain
        /// message and clears the flag. A later Action 3 in the same detection only turns deletion
        /// off.
        /// </summary>
        private void GetFsbLocationDone()
        {
            var vm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            vm.RequestClose += (e, o) => view.Close();
            vm.Scenarios = ConstructScenarios1();
            view.VM = vm;
            view.ShowDialog();
            _scenar = vm.Scenario;

            if (_scenar.Action == 3)
            {
                IsDeletionAllowed = false;
                if (_isFirstTimeCheckingLocation)
                {
                    ViewModelSimulationFactory.ShowMessageBox("Your Full System Backup Chain is missing, please plug plug it in order to continue", STUIMvvmCommon.Service.MessageBoxButton.OK, null);
                    _isFirstTimeCheckingLocation = false;
                }
            }
            else
            {
                if (_scenar.Action == 2) //empty/ no folder store fbs
                {
                    UILoger.Log("No FSB to delete");
                    IsDeletionAllowed = false;
                    ViewModelSimulationFactory.ShowMessageBox("There is no Full System Backup to delete", STUIMvvmCommon.Service.MessageBoxButton.OK, null);
                }
                else
                {
                    IsDeletionAllowed = true;
                }
            }
        }

        private bool ConfirmDeletion(STUIMvvmCommon.Service.MessageBoxResult messageBoxResult)
        {
            // Any result other than Yes leaves every flag unchanged.
            if (messageBoxResult == STUIMvvmCommon.Service.MessageBoxResult.Yes)
            {
                IsDeletionAllowed = false;
                IsDeletionProcessing = true;
                var vm = new ScenarioViewModel();
                var view = new ScenariosMainView();
                vm.RequestClose += (e, o) => view.Close();
                vm.Scenarios = ConstructScenarios2();
                view.VM = vm;
                view.ShowDialog();
                _scenar = vm.Scenario;

                // A fresh timer is created and subscribed to TimerTick, so its tick reports the
                // outcome just chosen in _scenar.
                _timer = new Timer();
                _timer.Elapsed += TimerTick;
                _timer.Interval = 4000;
                // One tick reports the result: a repeat would show it again while its message is open.
                _timer.AutoReset = false;
                _timer.Enabled = true;

                _timer.Start();
            }
            return true;
        }

        /// <summary>
        /// The timer fires once (auto-reset is off), and Close on the UI thread disposes it.
        /// </summary>
        private void TimerTick(Object sender, System.EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                   new Action(() =>
                                   {
                                       // On failure, deletion is enabled again so the user can
                                       // retry. On success, the message's close handler leaves the
                                       // page.
                                       IsDeletionProcessing = false;

                                       if (_scenar.Action == 1)
                                       {
                                           ViewModelSimulationFactory.ShowMessageBox("Your Full System Backups have been deleted", STUIMvvmCommon.Service.MessageBoxButton.OK, FsbDeleted);
                                       }
                                       else
                                       {
                                           ViewModelSimulationFactory.ShowMessageBox("An error occured while deleting your Full System Backups", STUIMvvmCommon.Service.MessageBoxButton.OK, null);
                                           IsDeletionAllowed = true;
                                       }
                                       _timer.Close();
                                   }));
        }

        /// <summary>
        /// Ignores the message-box result and always replaces the main view with a new home view.
        /// </summary>
        private bool FsbDeleted(STUIMvvmCommon.Service.MessageBoxResult messageBoxResult)
        {
            var home = new Home();
            home.VM = new HomeViewModel();
            ViewBase.ChangeMainView(home, true);

            return true;
        }
    }
}
