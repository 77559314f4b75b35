/*
 * Backs the main window: it keeps the window's current and default sizes, the screen orientation
 * and flags for the settings menu and the activity log, and exposes commands for help, settings,
 * About and the activity log page. The constructor fixes the starting sizes, wires each command to
 * a private handler and touches the shared application environment once. Handlers that change
 * pages build a view, give it a fresh view model and pass it to the static ViewBase helpers.
 */
using STUIMvvmCommon.ViewModel;
using System.Windows.Input;
using STUIMvvmCommon.View;
using System.Windows;
using STUIViews.About;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using STUIViews.ActivityLog;
using STUIViewModels.Implementation.ActivityLog;
using BelmeRa.Implementation.About;
using STUIMvvmCommon;

namespace BelmeRa.Implementation
{
    public class MainWindowViewModel : ViewModelBase, IMainWindowViewModel
    {
        private int moveProgression;
        private bool activityLogIsEnable;

        #region Commands
        public ICommand HelpCommand { get; set; }
        public ICommand SettingsCommand { get; set; }
        public ICommand OpenAbout { get; set; }
        public ICommand ContextHelpCommand { get; set; }
        public ICommand OpenActivityLogPageCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        #endregion

        #region Local variables

        /// <summary>
        /// Private auto-property used as the store for SettingsIsEnable; the constructor sets it to
        /// false, so the settings menu starts hidden.
        /// </summary>
        private bool _settingsIsEnable { get; set; }
        #endregion

        #region Getter/Setter
        public bool ActivityLogIsEnable
        {
            get
            {
                return this.activityLogIsEnable;
            }
            set
            {
                this.activityLogIsEnable = value;
                // The literal must match the property name or bound controls will not refresh; the
                // same holds for every setter in this class.
                base.OnPropertyChanged("ActivityLogIsEnable");
            }
        }


        public bool SettingsIsEnable
        {
            get 
            {
                return this._settingsIsEnable;
            }
            set
            {
                this._settingsIsEnable = value;
                base.OnPropertyChanged("SettingsIsEnable");
            }
        }

        public int MoveProgression
        {
            get
            {
                return this.moveProgression;
            }
            set
            {
                this.moveProgression = value;
                base.OnPropertyChanged("MoveProgression");
            }
        }

        /// <summary>
        /// Returns the base class's AllowWindowClosure unchanged; when it is false, the user also
        /// sees a modal message before the close is refused.
        /// </summary>
        public override bool IsWindowClosureAllowed()
        {
            if (!AllowWindowClosure)
            {
                MessageBox.Show("A process is running");
            }
            return AllowWindowClosure;
        }

        private double currentMainWindowWidth;

        public double CurrentMainWindowWidth
        {
            get
            {
                return this.currentMainWindowWidth;
            }
            set
            {
                this.currentMainWindowWidth = value;
                base.OnPropertyChanged("CurrentMainWindowWidth");
            }
        }

        private double currentMainWindowHeight;

        public double CurrentMainWindowHeight
        {
            get
            {
                return this.currentMainWindowHeight;
            }
            set
            {
                this.currentMainWindowHeight = value;
                base.OnPropertyChanged("CurrentMainWindowHeight");
            }
        }

        private double currentMainWindowMinWidth;

        public double CurrentMainWindowMinWidth
        {
            get
            {
                return this.currentMainWindowMinWidth;
            }
            set
            {
                this.currentMainWindowMinWidth = value;
                base.OnPropertyChanged("CurrentMainWindowMinWidth");
            }
        }

        private double currentMainWindowMinHeight;

        public double CurrentMainWindowMinHeight
        {
            get
            {
                return this.currentMainWindowMinHeight;
            }
            set
            {
                this.currentMainWindowMinHeight = value;
                base.OnPropertyChanged("CurrentMainWindowMinHeight");
            }
        }

        /// <summary>
        /// These auto-properties raise no change notification, so bindings are not told when they
        /// change later.
        /// </summary>
        public bool IsDscSize
        {
            get;
            set;
        }

        /// <summary>
        /// Only the constructor sets the Default* values, so they keep the starting sizes while the
        /// Current* values may change through their public setters.
        /// </summary>
        public double DefaultMainWindowHeight
        {
            get;
            private set;
        }

        public double DefaultMainWindowWidth
        {
            get;
            private set;
        }

        public double DefaultMainWindowMinWidth
        {
            get;
            private set;
        }

        public double DefaultMainWindowMinHeight
        {
            get;
            private set;
        }
 
        public bool IsLandscapeOrientation
        {
            get;
            set;
        }

        public Window MainWindow
        {
            get;
            set;
        }
        #endregion

        #region Translation
        /// <summary>
        /// Disable the activity log page.
        /// </summary>
        public void DisableSettings()
        {
            // Only ActivityLogIsEnable changes here; SettingsIsEnable, which drives the settings
            // menu, is left as it is.
            ActivityLogIsEnable = false;
        }

        /// <summary>
        /// Enable the activity log page.
        /// </summary>
        public void EnableSettings()
        {
            ActivityLogIsEnable = true;
        }
        #endregion

        #region Constructor
        public MainWindowViewModel()
        {
            // Each chained assignment gives a Default* and Current* pair one start value: 779 high
            // by 1350 wide, with minimums of 480 high and 1350 wide, so at start the minimum width
            // equals the width.
            DefaultMainWindowHeight = CurrentMainWindowHeight = 779;
            DefaultMainWindowMinHeight = CurrentMainWindowMinHeight = 480;
            DefaultMainWindowMinWidth = CurrentMainWindowMinWidth = 1350;
            DefaultMainWindowWidth = CurrentMainWindowWidth = 1350;



            // Computed once from the primary screen: 1920 by 1080 gives true, 1080 by 1920 gives
            // false, and a square screen gives false; it is not refreshed later.
            IsLandscapeOrientation = SystemParameters.PrimaryScreenWidth > SystemParameters.PrimaryScreenHeight;

            ActivityLogIsEnable = true;
            HelpCommand = new DelegateCommand<object>(OpenHelp);
            SettingsCommand = new DelegateCommand<object>(OpenSettings);
            OpenActivityLogPageCommand = new DelegateCommand<object>(OpenActivityLog);

            OpenAbout = new DelegateCommand<object>(this.About);
            // ContextHelpCommand and CloseCommand both run CloseMenu, so either one only hides the
            // settings menu.
            ContextHelpCommand = new DelegateCommand<object>(this.CloseMenu);
            CloseCommand = new DelegateCommand<object>(CloseMenu);
            SettingsIsEnable = false;

            // Init instance
            ApplicationEnvironment.GetInstance();
        }

        #endregion
        #region Methods

        /// <summary>
        /// Open ActivityLog Page
        /// </summary>
        private void OpenActivityLog(object obj)
        {
            var view = new ActivityLogMainView();
            // The view is handed to ViewBase before it gets its view model, and a new
            // ActivityLogViewModel is made on every call.
            ViewBase.ChangeMainView(view, false);
            view.VM = new ActivityLogViewModel();
        }

        #region Help
        /// <summary>
        /// Open help .chm file
        /// </summary>
        private void OpenHelp(object o)
        {
            string lang = CultureInfo.CurrentUICulture.ToString();
            // With culture fr-FR this gives <InstallPath>\locale\fr-FR_DbrHelp.chm, the culture
            // name coming from CultureInfo.ToString; there is no fallback to another language, so
            // a culture with no file of its own takes the not-found branch.
            string file_name = STUICore.Core.RegistryHelper.ReadInRegistryDataSafe("InstallPath") + "\\locale\\" + lang + "_DbrHelp.chm";

            if (!File.Exists(@file_name))
            {
                // Cas où le fichier n'existe pas
                STUICore.Logging.UILoger.Log("HELP : File not found : " + file_name);
            }
            else
            {
                Process.Start(new ProcessStartInfo(file_name));
            }
        }
        #endregion

        #region Settings
        private void OpenSettings(object o)
        {
            // Each press flips the menu: closed becomes open, and open becomes closed.
            this.SettingsIsEnable = !this.SettingsIsEnable;
        }

        public void CloseMenu(object obj)
        {
            this.SettingsIsEnable = false;
        }
        #endregion

        #region About
        private void About(object o)
        {
            // The settings menu is hidden first; ShowDialog then blocks this handler until the
            // About window closes, and each opening gets a new AboutViewModel.
            CloseMenu(o);
            AboutViewModel vm = new AboutViewModel();
            STUIViews.About.About view = new STUIViews.About.About();
            view.VM = vm;
            view.ShowDialog();
        }
        #endregion

        #endregion
    }
}
