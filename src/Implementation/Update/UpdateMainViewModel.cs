/*
 * Runs the update page: it shows the current version in a translated text, stays in a checking
 * state for fifteen seconds and then marks an update as possible. A DispatcherTimer started in the
 * constructor is what moves IsCheckingUpdate to false and CanUpdate to true, and it stops itself
 * on its first tick. The back command leaves the page by making a new Home view the main view.
 */
using System;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using STUIViews.Restore.SystemRestore;
using STUIViews.Restore.DataRestore;
using STUIViews.Restore.AdrRestore;
using STUIViews.Restore.MyTorritixDownload;
using System.Windows;
using System.Windows.Threading;

namespace BelmeRa.Implementation.Update
{
    class UpdateMainViewModel : ViewModelBase
    {
        public System.Windows.Input.ICommand OpenBackCommand { get; set; }

        public System.Windows.Input.ICommand CheckBoxCommand { get; set; }

        public System.Windows.Input.ICommand ButtonCommand { get; set; }

        private bool isCheckingUpdate;

        public bool IsCheckingUpdate
        {
            get
            {
                return isCheckingUpdate;
            }
            set
            {
                isCheckingUpdate = value;
               base.OnPropertyChanged("IsCheckingUpdate");
            }
        }

        private bool canUpdate;

        public bool CanUpdate
        {
            get
            {
                return canUpdate;
            }
            set
            {
                canUpdate = value;
                base.OnPropertyChanged("CanUpdate");
            }
        }

        private bool _checked;

        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
                base.OnPropertyChanged("Checked");
            }
        }

        private String _description;

        public String Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                base.OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Created and started in the constructor and stopped on its first tick, so the
        /// fifteen-second switch happens once per view model.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;

        public UpdateMainViewModel()
        {
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            CheckBoxCommand = new DelegateCommand<object>(CheckBoxChecked, OnCanCheckBox);
            ButtonCommand = new DelegateCommand<object>(ButtonAction, OnCanButtonAction);
            CanUpdate = false;
            // The page starts busy: checking is true and an update is not yet allowed.
            IsCheckingUpdate = true;

            timer = new DispatcherTimer();
            // DispatcherTimer ticks on the dispatcher of the thread that created it, so when the
            // view model is built on the UI thread the handler already runs there.
            timer.Tick += new EventHandler(StopCheckingUpdate);
            timer.Interval = TimeSpan.FromSeconds(15);
            timer.Start();

            string currentVersion = STUICore.Core.Helper.GetVersion();
            // The text for key IDS_UPDT_002 is passed to String.Format with the version string as
            // its only argument, so the template may use {0} but no higher index, or Format
            // throws.
            Description = String.Format(TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey("IDS_UPDT_002"), currentVersion);
        }

        private void StopCheckingUpdate(object sender, EventArgs e)
        {
            // Called from the UI thread, Invoke runs the lambda at once; the timer is stopped
            // inside it, so no later tick repeats the switch.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            () =>
            {
                IsCheckingUpdate = false;
                CanUpdate = true;
                timer.Stop();
            }));
        }

        private void CheckBoxChecked(object o)
        {

        }

        private static bool OnCanCheckBox(object o)
        {
            return true;
        }

        private void ButtonAction(object o)
        {

        }

        private static bool OnCanButtonAction(object o)
        {
            return true;
        }

        private void TimerUpdateTick(object sender, EventArgs e)
        {
        }

        private void OpenBack(object o)
        {
            STUIViews.Home view = new STUIViews.Home();
            view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }
    }
}
