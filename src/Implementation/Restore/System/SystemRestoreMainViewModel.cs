/*
 * Drives the system restore page: one command fills the list of restore points shown to the user,
 * and a restart command shows a busy state for two seconds before returning to the home page. The
 * view binds to RepoList and to the IsSelectionStarted and IsRestarting flags. Work that touches
 * the list or builds views is passed to the WPF dispatcher, because the restart path finishes on a
 * timer thread.
 */
using System;
using System.Collections.ObjectModel;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using STUIViews;
using System.Timers;
using System.Windows;
using STUICore.Backup.SystemBackup;

namespace BelmeRa.Implementation.Restore.System
{
    class SystemRestoreMainViewModel : ViewModelBase
    {
        private Timer _timer;

        private bool _isRestarting;
        public global::System.Windows.Input.ICommand OpenFsbListCommand { get; set; }
        public global::System.Windows.Input.ICommand RestartCommand { get; set; }

        public bool IsRestarting
        {
            get
            {
                return this._isRestarting;
            }
            set
            {
                this._isRestarting = value;
                base.OnPropertyChanged("IsRestarting");
            }
        }

        private bool _isSelectionStarted;

        public bool IsSelectionStarted
        {
            get
            {
                return this._isSelectionStarted;
            }
            set
            {
                this._isSelectionStarted = value;
                base.OnPropertyChanged("IsSelectionStarted");
            }
        }
        
        /// <summary>
        /// Created empty in the constructor; entries appear only after OpenFsbList runs.
        /// </summary>
        public ObservableCollection<Description> RepoList { get; set; }

        public SystemRestoreMainViewModel()
        {
            IsSelectionStarted = true;

            IsRestarting = false;

            OpenFsbListCommand = new DelegateCommand<object>(OpenFsbList, OnCanOpenFsbList);
            RestartCommand = new DelegateCommand<object>(RestartComputer, OnCanRestartComputer);

            RepoList = new ObservableCollection<Description>();
        }

        private void OpenFsbList(object o)
        {
            IsSelectionStarted = false;
            // Invoke runs the lambda on the UI thread and waits for it, since the bound collection
            // is changed there. Each call appends the same two sample entries again, so pressing
            // twice gives four rows.
            Application.Current.Dispatcher.Invoke(global::System.Windows.Threading.DispatcherPriority.Normal, new Action(
                          () =>
                          {
                              RepoList.Add(new Description() { CreationDate = DateTime.Now, Location = DriveTypeEnum.Sata, NbFiles = 48, Size = 4200, Value = "Backup #1" });
                              RepoList.Add(new Description() { CreationDate = DateTime.Now, Location = DriveTypeEnum.Esata, NbFiles = 4242, Size = 424200, Value = "Backup #2" });
                          }));
            
        }

        private static bool OnCanOpenFsbList(object o)
        {
            return true;
        }

        private void RestartComputer(object o)
        {
            IsRestarting = true;
            // A new timer is created on every call; each tick stops the timer that raised it.
            _timer = new Timer();
            _timer.Elapsed += new ElapsedEventHandler(GoToHome);
            // System.Timers.Timer raises Elapsed on a thread-pool thread after 2000 ms, not on the
            // UI thread.
            _timer.Interval = 2000;
            _timer.Enabled = true;
            _timer.Start();
        }

        private void GoToHome(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            ((Timer)sender).Stop();
            // IsRestarting drops back to false before the Home view is swapped in.
            IsRestarting = false;

            // Building the Home view needs the UI thread, hence the dispatcher call from this
            // timer thread.
            Application.Current.Dispatcher.Invoke(global::System.Windows.Threading.DispatcherPriority.Normal, new Action(
                          () =>
                          {
                              Home view = new Home();
                              view.VM = new HomeViewModel();
                              ViewBase.ChangeMainView(view);
                          }));
        }

        private static bool OnCanRestartComputer(object o)
        {
            return true;
        }
    }
}
