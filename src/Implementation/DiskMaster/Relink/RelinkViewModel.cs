/*
 * Simulates relinking a Rescue Disk. The relink command asks for a scenario in a modal dialog,
 * then a timer ends the run after a delay with either a success or an error message. While a run
 * is going, IsRelinkCommandEnable is false and IsRelinkProcessRunning is true.
 * RelinkMessageCallBack restores both when the user closes the message. One timer is created in
 * the constructor and reused across runs, with its Elapsed handler swapped on each run.
 */
using System;
using System.Windows.Input;
using System.Timers;
using STUIViews;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.ViewModel;
using System.Windows;
using System.Windows.Threading;
using BelmeRa.Implementation.Scenarios;
using STUIViews.Scenario;
using System.Collections.Generic;
using TranslateFrmk;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;
namespace BelmeRa.Implementation.DiskMaster.Relink
{
    /// <summary>
    ///     RelinkViewModel
    /// </summary>
    public class RelinkViewModel : ViewModelBase
    {
    #region Public Property(ies)

        /// <summary>
        /// False from the start of a run until the result message is closed, which keeps a second
        /// run from starting over the first.
        /// </summary>
        private bool _isRelinkCommandEnable;

        private bool _isRelinkProcessRunning;

        //Timer
        private readonly Timer _timer;

        /// <summary>
        /// Not readonly because each run replaces it with the scenario picked in the dialog.
        /// </summary>
        private Scenario _scenar;

        /// <summary>
        ///     Relink command enable property
        /// </summary>
        public bool IsRelinkCommandEnable
        {
            get 
            { 
                return _isRelinkCommandEnable;
            }
            set
            {
                _isRelinkCommandEnable = value;
                OnPropertyChanged("IsRelinkCommandEnable");
            }
        }

        /// <summary>
        ///     Is relink process running
        /// </summary>
        public bool IsRelinkProcessRunning
        {
            get
            {
                return _isRelinkProcessRunning;
            }
            set
            {
                _isRelinkProcessRunning = value;
                OnPropertyChanged("IsRelinkProcessRunning");
            }
        }
        #endregion

        #region Commands

        /// <summary>
        ///     The relink the Rescue Disk command
        /// </summary>
        public ICommand RelinkCommand { get; set; }

        #endregion

        #region Constructor(s)

            /// <summary>
            /// Action 1 leads to the success path in RelinkRescueDisk. Any other value, including
            /// 2, leads to the crash path.
            /// </summary>
            private List<Scenario> ConstructScenarios()
        {
            //2 different scenarios possible, relink ok, relink crash
            return new List<Scenario>
                        {
                            new Scenario { Action = 1, Checked = true, Label = "Relink ok" },
                            new Scenario { Action = 2, Checked = false, Label = "Crash Relink"}
                        };
        }
        /// <summary>
        ///     Default constructor
        /// </summary>
        public RelinkViewModel()
        {
            // The can-execute method always returns true, so the button's availability relies on
            // binding IsRelinkCommandEnable.
            RelinkCommand = new DelegateCommand<object>(RelinkRescueDisk, OnCanRelinkRescueDisk);
            IsRelinkCommandEnable = true;
            IsRelinkProcessRunning = false;
            // No handler or interval is set yet; RelinkRescueDisk attaches one of each before
            // every start.
            _timer = new Timer();
        }
        #endregion
        #region Private method(s)

        /// <summary>
        ///     Command that simulate a crash
        /// </summary>
        /// <param name="o">The current command parameter</param>
        private void Crash(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a worker thread, so stopping the timer and showing the message
            // are run on the UI thread through Dispatcher.Invoke.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                           {
                                                                               // The timer repeats by default, so it is stopped
                                                                               // before the message to end the run after this tick.
                                                                               _timer.Stop();
                                                                               ViewModelSimulationFactory.ShowMessageBox("An error occurred while relinking your Rescue Disk", MessageBoxButton.Ok, RelinkMessageCallBack);
                                                                           }
                                                                 ));
        }
        /// <summary>
        ///     Command that end the loading 
        /// </summary>
        /// <param name="o">The current command parameter</param>
        private void EndLoad(object sender, ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                           {
                                                                               _timer.Stop();
                                                                               // Unlike the crash text, the success message comes
                                                                               // from the translation table by key.
                                                                               ViewModelSimulationFactory.ShowMessageBox(
        GenericTranslateManager.GetInstance().getValueByKey("IDS_RDIS_048"), MessageBoxButton.Ok, RelinkMessageCallBack);
                                                                           }
                                                                 ));
        }
        /// <summary>
        ///     Command that asks for the scenario and launches the relink process
        /// </summary>
        /// <param name="o">The current command parameter</param>
        private void RelinkRescueDisk(object o)
        {
            //Popin with the 2 ctios
            var scenarioVm = new ScenarioViewModel();
            // ShowDialog blocks until the window is closed, which happens when the scenario view
            // model raises RequestClose.
            var scenarioWindow = new ScenariosMainView();
            scenarioVm.RequestClose += (s, e) => scenarioWindow.Close();
            scenarioVm.Scenarios = ConstructScenarios();
            scenarioWindow.VM = scenarioVm;
            scenarioWindow.ShowDialog();
            //regenerate according to the chosen scenario
            _scenar = scenarioVm.Scenario;

            // Both flags switch before the timer starts, so the view shows the run as busy for the
            // whole delay.
            IsRelinkCommandEnable = false;
            IsRelinkProcessRunning = true;

            // Removing both handlers first leaves exactly one attached per run. Removing a handler
            // that is not attached does nothing. Without this, a second run would add a handler
            // next to the previous one and both would fire.
            _timer.Elapsed -= EndLoad;
            _timer.Elapsed -= Crash;
            if (_scenar.Action == 1)
            {
                // Success waits 2000 ms. For example, choosing "Crash Relink" gives Action 2, so
                // Crash fires after about 400 ms instead.
                _timer.Elapsed += EndLoad;
                _timer.Interval = 2000;
            }
            else
            {
                _timer.Elapsed += Crash;
                _timer.Interval = 400;
            }
            // Setting Enabled to true already starts the timer; the Start call that follows has
            // the same effect.
            _timer.Enabled = true;
            _timer.Start();
        }
        /// <summary>
        ///     On Can Execute method
        /// </summary>
        /// <param name="o">The incoming command parameter</param>
        /// <returns>Simple Boolean</returns>
        private static bool OnCanRelinkRescueDisk(object o)
        {
            // Always true; blocking a second run is done through IsRelinkCommandEnable instead.
            return true;
        }

        /// <summary>
        ///     Relink message callback method
        /// </summary>
        /// <param name="messageBoxResult">The message result</param>
        /// <returns>Always true</returns>
        private bool RelinkMessageCallBack(MessageBoxResult messageBoxResult)
        {
            // Runs for whichever button closes the message, in both the success and crash paths,
            // and re-enables relinking for another run.
            IsRelinkCommandEnable = true;
            IsRelinkProcessRunning = false;
            return true;
        }
        #endregion
    }
}
