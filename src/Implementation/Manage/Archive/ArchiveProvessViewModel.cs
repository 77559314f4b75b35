/*
 * Simulates a four-stage disc archive for display. A 100 ms timer adds 10 to Progression on each
 * tick, and when Progression reaches 110 the current ProcessInfos entry is marked Completed, the
 * next one starts and the bar resets. Before the timer starts, the constructor shows a modal
 * scenario picker, and the chosen Scenario decides on every tick whether NormalProcess or
 * FailProcess advances the stages. Both paths end by stopping the timer and showing a translated
 * message box on the UI dispatcher, whose callback unlocks the UI and returns to the manage main
 * view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Input;
using STUICore.Logging;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.Service;
using STOLIndexManagement;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using BelmeRa.Implementation.Scenarios;
using STUIViews.Manage;
using STUIViews.Scenario;
using BelmeRa.Implementation.Manage;

using TranslateFrmk;
using STUIViews;

namespace BelmeRa.Implementation.Manage.Archive
{
    public class ArchiveProvessViewModel :ViewModelBase
    {
        /// <summary>
        /// No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread, which is
        /// why the final message boxes go through Application.Current.Dispatcher.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// Percentage of the current stage. Starting from 0 it reaches 110 on the 11th tick, about
        /// 1.1 s at the 100 ms interval, so the value briefly passes 100 before a stage resets it
        /// to 0.
        /// </summary>
        private int _progression;

        private bool _isCancelationAllowed;

        /// <summary>
        /// Four fixed stages addressed by index 0 to 3 in NormalProcess and FailProcess; at most
        /// one of them is InProgress at any time.
        /// </summary>
        private ObservableCollection<ProcessInfo> _processInfos;

        /// <summary>
        /// Chosen in the scenario dialog; Action 1 selects NormalProcess in TimerTick, and any
        /// other value selects FailProcess.
        /// </summary>
        private readonly Scenario _scenar;

        //----------- properties

        /// <summary>
        /// Gets or sets the progression percentage.
        /// </summary>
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



        /// <summary>
        /// Gets or sets a value indicating whether cancelation is allowed.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the cancel creation command.
        /// </summary>
        public ICommand CancelCreationCommand { get; set; }

        /// <summary>
        /// Gets or sets a collection of creation process infos.
        /// </summary>
        public ObservableCollection<ProcessInfo> ProcessInfos
        {
            get
            {
                return _processInfos;
            }
            set
            {
                _processInfos = value;
                OnPropertyChanged("ProcessInfos");
            }
        }


        /// <summary>
        /// Checked is true only for the Action 1 entry; Action is the value TimerTick tests on each
        /// tick.
        /// </summary>
        private List<Scenario> ConstructScenarios1()
        {
            return new List<Scenario>()
            {
                new Scenario {Action = 1, Checked = true ,Label = "All good"},
                new Scenario {Action = 2, Checked = false ,Label="Fail process"}
            };
        }
        public ArchiveProvessViewModel()
        {
            Progression = 0;

            IsCancelationAllowed = false;

            // Commands creation.
            CancelCreationCommand = new DelegateCommand<object>(CancelDriveCreation, OnCanCancelDriveCreation);

            // Paired with ViewBase.UnLockUI in GoToHomePage, which runs only after the final
            // message box is answered.
            ViewBase.LockUI(false);

            // List of process infos creation.
            // Initialize all process and start first at initializing.
            ProcessInfos = new ObservableCollection<ProcessInfo>
            {
                new ProcessInfo {Description = "Initiliazing Disc", State = ProcessControlState.None},
                new ProcessInfo {Description = "Collecting Files", State = ProcessControlState.None},
                new ProcessInfo {Description = "Writing Files", State = ProcessControlState.None},
                new ProcessInfo {Description = "Verifying Disc", State = ProcessControlState.None}
            };

            // Stage 0 starts InProgress so that the first time Progression reaches 110 there is a
            // stage to complete.
            ProcessInfos[0].State = ProcessControlState.InProgress;



            ///////////////////////////////////////////////////
            ///// Start Scenario

            ScenarioViewModel scenarioVm = new ScenarioViewModel();
            ScenariosMainView scenariosMainView = new ScenariosMainView();

            // Closing the picker from its view model is what ends the ShowDialog call below.
            scenarioVm.RequestClose += delegate
            {
                scenariosMainView.Close();
            };

            scenarioVm.Scenarios = ConstructScenarios1();
            scenariosMainView.VM = scenarioVm;
            // ShowDialog blocks until the picker closes, so _scenar is assigned and the timer is
            // created only after a scenario has been chosen.
            scenariosMainView.ShowDialog();

            // _scenar is read on every tick, so the tick handler depends on scenarioVm.Scenario
            // being set when the dialog closes.
            _scenar = scenarioVm.Scenario;

            ///////////////////////////////////////////////

            // Timer and event creation.
            _timer = new Timer();
            _timer.Elapsed += TimerTick;

            // With Interval 100 and a step of 10 per tick, each stage lasts 11 ticks, roughly 1.1
            // seconds.
            _timer.Interval = 100;
            _timer.Enabled = true;
            _timer.Start();
        }




        /// <summary>
        /// Walks stages 0 to 3, one step each time Progression reaches 110. Stage 3 is completed
        /// without a reset, so on the next tick Progression is 120 and no stage is InProgress; that
        /// tick takes the final branch. Example: stages 0 to 2 end on ticks 11, 22 and 33, stage 3
        /// ends on tick 44, and tick 45 (about 4.5 s) stops the timer and shows IDS_END_011.
        /// </summary>
        private void NormalProcess()
        {
            if (Progression >= 110)
            {
                if (ProcessInfos[0].State == ProcessControlState.InProgress)
                {
                    ProcessInfos[0].State = ProcessControlState.Completed;
                    ProcessInfos[1].State = ProcessControlState.InProgress;
                    Progression = 0;
                }
                else if (ProcessInfos[1].State == ProcessControlState.InProgress)
                {
                    ProcessInfos[1].State = ProcessControlState.Completed;
                    ProcessInfos[2].State = ProcessControlState.InProgress;
                    Progression = 0;
                }
                else if (ProcessInfos[2].State == ProcessControlState.InProgress)
                {
                    ProcessInfos[2].State = ProcessControlState.Completed;
                    ProcessInfos[3].State = ProcessControlState.InProgress;
                    Progression = 0;
                }
                else if (ProcessInfos[3].State == ProcessControlState.InProgress)
                {
                    ProcessInfos[3].State = ProcessControlState.Completed;
                }
                else
                {
                    // Finalize all.
                    _timer.Stop();
                    // Switch to main UI.

                    System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    (Action)(() =>
                                                    {
                                                        // Dispatcher.Invoke runs this on the UI thread and
                                                        // blocks the timer thread until it returns;
                                                        // GoToHomePage is the callback for the box's answer.
                                                        ViewModelSimulationFactory.ShowMessageBox(
                                                            TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey("IDS_END_011"),
                                                            MessageBoxButton.OK, GoToHomePage);
                                                    }
                                                    )
                                                    );
                }
            }


        }

        /// <summary>
        /// Completes only stages 0 and 1. When stage 2 is InProgress and Progression reaches 110,
        /// the final branch runs, so stage 2 stays InProgress and stage 3 never starts. Example:
        /// tick 11 ends stage 0, tick 22 ends stage 1, and tick 33 stops the timer and shows
        /// IDS_ERR_002.
        /// </summary>
        private void FailProcess()
        {
            if (Progression >= 110)
            {
                if (ProcessInfos[0].State == ProcessControlState.InProgress)
                {
                    ProcessInfos[0].State = ProcessControlState.Completed;
                    ProcessInfos[1].State = ProcessControlState.InProgress;
                    Progression = 0;
                }
                else if (ProcessInfos[1].State == ProcessControlState.InProgress)
                {
                    ProcessInfos[1].State = ProcessControlState.Completed;
                    ProcessInfos[2].State = ProcessControlState.InProgress;
                    Progression = 0;
                }
                else
                {
                    // Finalize all.
                    _timer.Stop();
                    // Switch to main UI.

                    System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    (Action)(() =>
                                                    {
                                                        ViewModelSimulationFactory.ShowMessageBox(
                                                            TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey("IDS_ERR_002"),
                                                            MessageBoxButton.OK, GoToHomePage);
                                                    }
                                                    )
                                                    );
                }
            }


        }

        /// <summary>
        /// Timer tick for test purpose.
        /// </summary>
        /// <param name="sender"> TimerTick object sender.</param>
        /// <param name="e"> EventArgs e.</param>
        private void TimerTick(object sender, EventArgs e)
        {
            // Just add 10 % to the progression bar.
            Progression += 10;

            // Progression is raised before this check, so a stage ends on the tick that brings it
            // to 110 and not on the tick after.
            if (_scenar.Action == 1)
            {
                NormalProcess();
            }
            else
            {
                FailProcess();
            }
        }


        /// <summary>
        /// Ignores the result. It releases the lock taken in the constructor, swaps the main view
        /// to ManageMainView, and only then assigns its view model.
        /// </summary>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            ViewBase.UnLockUI();
            ManageMainView manageMainView = new ManageMainView();

            ViewBase.ChangeMainView(manageMainView, false);
            manageMainView.VM = new ManageMainViewModel();
            return true;
        }



        /// <summary>
        /// OK clears IsCancelationAllowed; any other answer leaves it unchanged. Both cases return
        /// true.
        /// </summary>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == MessageBoxResult.OK)
            {
                IsCancelationAllowed = false;
            }

            return true;
        }

        /// <summary>
        /// Delegate command which confirms cancellation.
        /// </summary>
        /// <param name="o"> Object o.</param>
        private void CancelDriveCreation(object o)
        {
            ViewModelSimulationFactory.ShowMessageBox(TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey("IDS_RDIS_025"),
                                            MessageBoxButton.OKCancel, ConfirmCancellationCallback);
        }

        /// <summary>
        /// CanExecute of the command which confirms cancellation.
        /// </summary>
        /// <param name="o"> Object o.</param>
        /// <returns> True if command can be executed.</returns>
        private static bool OnCanCancelDriveCreation(object o)
        {
            // Always true, so the cancel command stays enabled whatever IsCancelationAllowed
            // holds.
            return true;
        }
    }
}
