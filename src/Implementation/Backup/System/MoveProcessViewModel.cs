#region Using directives

using System;
using System.Windows;
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.SystemBackup;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using STUIMvvmCommon.Service;
using STUIViews;
using System.Collections.Generic;
using System.Windows.Threading;
#endregion

namespace BelmeRa.Implementation.Backup.System
{
    /// <summary>
    /// Class providing fields and methods for MoveProcess window.
    /// </summary>
    public class MoveProcessViewModel : ViewModelBase
    {
        #region Properties
        private int _progression;
        private bool _isCancelationAllowed;
        private bool _isCancelCommandVisible;
        public global::System.Timers.Timer Timer;

        private readonly Scenario _scenar;

        /// <summary>
        /// Progression of MoveProcessVM.
        /// </summary>
        public int Progression { get { return _progression; } set { _progression = value; OnPropertyChanged("Progression"); } }

        /// <summary>
        /// Gets or sets a value indicating whether canceling the creation process is authorized. 
        /// </summary>
        public bool IsCancelationAllowed { get { return _isCancelationAllowed; } set { _isCancelationAllowed = value; OnPropertyChanged("IsCancelationAllowed"); } }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel creation button visibility. 
        /// </summary>
        public bool IsCancelCommandVisible { get { return _isCancelCommandVisible; } set { _isCancelCommandVisible = value; OnPropertyChanged("IsCancelCommandVisible"); } }

        /// <summary>
        /// Gets or sets a value indicating the CancelMoveCommand;
        /// </summary>
        public ICommand CancelMoveCommand { get; set; }

        List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>
                                      {
                                          new Scenario() {Action = 1, Checked = true, Label = "All good"},
                                          new Scenario() {Action = 2, Checked = false, Label = "Crash Move"}
                                      };
        }

        /// <summary>
        /// Initializes a new instance of the Move Process by backup system section VM class.
        /// </summary>
        public MoveProcessViewModel()
        {
            // The constructor blocks on a modal dialog until a test outcome is chosen; that choice
            // decides success or a failed move.
            var scenarVm = new ScenarioViewModel();
            var win = new ScenariosMainView();
            scenarVm.RequestClose += delegate { win.Close(); };

            scenarVm.Scenarios = ConstructScenarios();

            win.VM = scenarVm;
            win.ShowDialog();

            // The chosen scenario is read after the dialog closes and is used by every tick
            // without a null check.
            _scenar = scenarVm.Scenario;

            Progression = 0;
            IsCancelationAllowed = false;
            IsCancelCommandVisible = false;
            CancelMoveCommand = new DelegateCommand<object>(CancelDriveCreation, OnCanCancelDriveCreation);

            Timer = new global::System.Timers.Timer();
            Timer.Elapsed += TimerTick;
            // 5 percent every 400 ms: success reaches 100 after 20 ticks, about 8 seconds, and the
            // failure path stops at 30 after 6 ticks.
            Timer.Interval = 400;
            Timer.Enabled = true;
            Timer.Start();
            IsCancelCommandVisible = true;
        }

        private bool GoToHome(STUIMvvmCommon.Service.MessageBoxResult messageBoxResult)
        {
            Timer.Stop();

            // Ticks run off the UI thread, so navigation is marshalled to the dispatcher.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    var v = new SystemBackupMainView { VM = new SystemBackupMainViewModel() };
                    ViewBase.ChangeSubView(v, true);
                }));

            return true;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            Progression = Progression + 5;

            // Action 1 finishes at 100; Action 2 fails once progress reaches 30.
            if (Progression >= 100 && _scenar.Action == 1)
            {
                GoToHome(STUIMvvmCommon.Service.MessageBoxResult.OK);
            }
            else if (Progression >= 30 && _scenar.Action == 2)
            {
                // The timer stops before the message box so that further ticks do not stack more
                // error dialogs.
                Timer.Stop();
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                     new Action(delegate
                     {
                         ViewModelSimulationFactory.ShowMessageBox("An error occurred during the move process", STUIMvvmCommon.Service.MessageBoxButton.OK, GoToHome);
                     }));
            }
        }

        /// <summary>
        /// Cancels drive creation and navigate back to SystemBackupMainView.
        /// </summary>
        private void CancelDriveCreation(object o)
        {
            Timer.Stop();
            var v = new SystemBackupMainView { VM = new SystemBackupMainViewModel() };
            ViewBase.ChangeSubView(v, true);
        }

        /// <summary>
        /// Indicates whether the command CancelDriveCreation() can be called or not.
        /// </summary>
        private static bool OnCanCancelDriveCreation(object o)
        {
            return true;
        }

        #endregion
    }
}
