/*
 * Simulates a running merge: a modal scenario dialog picks success or crash, then a 100 ms
 * System.Timers.Timer raises MergeProgression by 5 per tick until the chosen scenario ends the
 * run. Ticks arrive on a thread-pool thread, so each property update and each message box is
 * marshalled to the UI thread with Dispatcher.Invoke. On success the message leads to Home; on a
 * crash it leads back to the merge entry page, which opens its own scenario dialog again.
 * ClearEvent closes the timer when the page is left.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Timer = System.Timers.Timer;
using STUICore.Logging;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Manage.Merge;
using STUIViews.Scenario;
using TranslateFrmk;
using BelmeRa.Implementation.Scenarios;
using STUIMvvmCommon.Service;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

using STUIMvvmCommon.View;

namespace BelmeRa.Implementation.Manage.Merge
{
    public class MergeProcessViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by the constructor, both tick branches and ClearEvent, each of which may stop or
        /// close it.
        /// </summary>
        private Timer _timer;
        public ICommand CancelMergeCommand { get; set; }
        private Scenario _scenar;
        private int _mergeProgression;

        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>
                                  {new Scenario { Action = 1, Checked = true, Label = "All good" },
				                  new Scenario { Action = 2, Checked = false, Label = "Crash Merge Backup" }
				                  };
        }

        public int MergeProgression
        {
            get { return _mergeProgression; }
            set { _mergeProgression = value; OnPropertyChanged("MergeProgression"); }
        }

        public MergeProcessViewModel()
        {
            CancelMergeCommand = new DelegateCommand<object>(CancelMerge, OnCanCancelMerge);
            MergeProgression = 0;

            var scenarioVm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            scenarioVm.RequestClose += (e, o) => view.Close();
            scenarioVm.Scenarios = ConstructScenarios();
            view.VM = scenarioVm;
            view.ShowDialog();
            _scenar = scenarioVm.Scenario;

            // Created only after the dialog has closed, so progression starts from 0 once a
            // scenario is chosen; setting Enabled to true already starts it, and Start repeats
            // that.
            _timer = new Timer();
            _timer.Elapsed += TimerTick;
            _timer.Interval = 100;
            _timer.Enabled = true;
            _timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Invoke is synchronous, so the checks below already see the raised value: from 0, the
            // 13th tick gives 65 and trips the crash branch after about 1.3 s, and the 21st gives
            // 105 and trips success after about 2.1 s.
            MergeUpdatePosition(MergeProgression + 5);

            // The test is strictly greater than 100, so a value of exactly 100 does not end the
            // run.
            if (_scenar.Action == 1 && MergeProgression > 100)
            {
                Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                    new Action(() =>
                        {
                                _timer.Close();

                                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey("IDS_MER_008"),
                                                                      MessageBoxButton.OK, GoToHomePage);

                        }
                    ));
            }

            if (_scenar.Action == 2 && MergeProgression > 60)
            {
                Application.Current.Dispatcher.Invoke(
            DispatcherPriority.Normal,
                new Action(() =>
                {
                    // The timer is stopped before the message, as in the success branch, so no
                    // tick shows it again while it is open.
                    _timer.Stop();
                    ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey("IDS_MER_009"),
                                                                      MessageBoxButton.OK, GoToMergeHomePage);
                        _timer.Close();
                    }
                ));
            }
        }

        /// <summary>
        /// The page is left: its timer is closed, so no later tick changes the view.
        /// </summary>
        public override void ClearEvent()
        {
            _timer.Close();
        }

        private void MergeUpdatePosition(int position)
        {
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        MergeProgression = position;
                    }
                    ));
        }

        /// <summary>
        /// Recreating MergeMainViewModel reopens its scenario dialog before the entry page is shown
        /// again.
        /// </summary>
        private bool GoToMergeHomePage(MessageBoxResult messageBoxResult)
        {
            var newSubView = new MergeMainView
                                {
                                    VM = new MergeMainViewModel()
                                };
            ViewBase.ChangeSubView(newSubView);
            return true;
        }

        /// <summary>
        /// Replaces the whole main view, not just the sub-view, with a new Home page.
        /// </summary>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            var newMainView = new Home
                                  {
                                      VM = new HomeViewModel()
                                  };
            ViewBase.ChangeMainView(newMainView);
            return true;
        }

        private void CancelMerge(object o)
        {
            // Asks a yes/no question; ConfirmCancelation returns true only for Yes and has no
            // other effect.
            ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_RDIS_025"),
											MessageBoxButton.YesNo, ConfirmCancelation);
        }

        private static bool OnCanCancelMerge(object o)
        {
            return true;
        }

        private bool ConfirmCancelation(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult != MessageBoxResult.Yes)
                return false;

            return true;
        }
    }
}
