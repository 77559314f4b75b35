/*
 * Drives the restore progress screen for the recovery item chosen earlier. Construction first
 * shows a modal dialog where one of three outcomes is picked. It keeps that choice, loads the
 * texts for the current recovery type and starts a BackgroundWorker. The worker waits four seconds
 * and turns the chosen outcome into an ErrorCode and an InstallationStatus. The completion handler
 * then sets the progress and the single ProcessInfos entry, unlocks the UI and shows a Yes/No
 * message for the status, and the answer leads either to the ADR main menu (Yes) or to the home
 * screen (No).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using STUIComponents.AppDrvRestore;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews;
using STUIViews.Restore;
using STUIViews.Restore.AdrRestore;
using STUIViews.Scenario;
using TranslateFrmk;
using BelmeRa.Implementation.Scenarios;

namespace BelmeRa.Implementation.Restore.Adr
{
    public class RestoreProcessViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds 0 before the worker runs and is set once at completion: 100 on success, back to 0
        /// on error. It has no intermediate values.
        /// </summary>
        private int _progression;
        private bool _isInstallationRunning;
        private string _restoreTitle;
        private string _restoreDescription;
        /// <summary>
        /// Written on the worker thread by InstallRecoveryItem and read in the completion handler,
        /// which runs only after the worker has finished.
        /// </summary>
        private InstallationStatus _installationStatus;
        private string _finishErrorText;
        private string _finishUnknownText;
        private string _finishSuccessText;

        private string _installOtherItem;

        private ObservableCollection<ProcessInfo> _processInfos;

        /// <summary>
        /// Outcome picked in the scenario dialog. It is readonly, so it stays fixed for the life of
        /// this view model and is read on the worker thread.
        /// </summary>
        private readonly Scenario _scenar;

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

        public bool IsInstallationRunning
        {
            get
            {
                return _isInstallationRunning;
            }
            set
            {
                _isInstallationRunning = value;
                OnPropertyChanged("IsInstallationRunning");
            }
        }

        public string RestoreTitle
        {
            get
            {
                return _restoreTitle;
            }
            set
            {
                _restoreTitle = value;
                OnPropertyChanged("RestoreTitle");
            }
        }

        public string RestoreDescription
        {
            get
            {
                return _restoreDescription;
            }
            set
            {
                _restoreDescription = value;
                OnPropertyChanged("RestoreDescription");
            }
        }

        public ICommand CancelCreationCommand
        {
            get;
            set;
        }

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
        /// Builds three choices with Action 1, 2 and 3, of which only the first starts checked.
        /// InstallRecoveryItem maps these Action values to results.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
            {
                new Scenario{ Action = 1, Checked = true, Label = "All good"},
                new Scenario{ Action = 2, Checked = false, Label = "Unknown"},
                new Scenario{ Action = 3, Checked = false, Label = "Error"}
            };
        }

        /// <summary>
        /// Order matters: the modal scenario dialog blocks until closed, then texts are loaded, the
        /// UI is locked and the worker starts; the UI is unlocked when the install ends.
        /// </summary>
        public RestoreProcessViewModel()
        {
            Progression = 0;
            IsInstallationRunning = true;
            var scenarioViewModel = new ScenarioViewModel();
            ScenariosMainView view = new ScenariosMainView();
            // Closing the dialog is left to the view model's RequestClose event. ShowDialog
            // returns only after that close.
            scenarioViewModel.RequestClose += (e, o) =>
            {
                view.Close();
            };
            scenarioViewModel.Scenarios = ConstructScenarios();
            view.VM = scenarioViewModel;
            view.ShowDialog();
            // Read after ShowDialog returns, so it holds whatever the dialog view model exposes as
            // the final choice.
            _scenar = scenarioViewModel.Scenario;


            // Retrieves Ids
            ProcessInfos = new ObservableCollection<ProcessInfo>{ new ProcessInfo{ Description = GenericTranslateManager.Instance.getValueByKey("IDS_ADRLGG_008"), State = ProcessControlState.NotProcessed }};

            // Index 0 is the only entry. The completion handler later moves it to Processed or
            // back to NotProcessed.
            ProcessInfos[0].State = ProcessControlState.Processing;
            // The texts must be loaded before the worker starts because the completion handler
            // shows one of them.
            RetrieveIds();
            ViewBase.LockUI(false);

            var bgwInstallAdr = new BackgroundWorker();
            bgwInstallAdr.DoWork += BgwInstallAdrDoWork;
            bgwInstallAdr.RunWorkerCompleted += BgwInstallAdrRunWorkerCompleted;
            // Handlers are attached before RunWorkerAsync so the completion event cannot be
            // missed. When started from the WPF UI thread, BackgroundWorker raises
            // RunWorkerCompleted back on that thread, so the handler can update bound properties.
            bgwInstallAdr.RunWorkerAsync();
        }

        /// <summary>
        /// Loads the texts for the current recovery type. For Drivers, the install-other text is
        /// cut at its first CRLF, so "A\r\nB" becomes "A"; without a CRLF, IndexOf returns -1 and
        /// the text is kept whole.
        /// </summary>
        private void RetrieveIds()
        {
            _finishErrorText = GenericTranslateManager.Instance.getValueByKey("IDS_INSTALL_FAILURE");
            _finishUnknownText = GenericTranslateManager.Instance.getValueByKey("IDS_INSTALL_NO_RETURN");

            switch (ApplicationEnvironment.GetInstance().AppDrvRestoreUserSelection.RecoveryType)
            {
                case RecoveryType.Application:
                    RestoreTitle = GenericTranslateManager.Instance.getValueByKey("IDS_REINSTALLING_INSTALL_SOFTWARE");
                    RestoreDescription = GenericTranslateManager.Instance.getValueByKey("IDS_REINSTALLING_INSTALL_SOFTWARE_DESC");
                    _finishSuccessText = GenericTranslateManager.Instance.getValueByKey("IDS_CONGRATULATIONS_INSTALL_SOFTWARE");
                    _installOtherItem = GenericTranslateManager.Instance.getValueByKey("IDS_NEXT_FINISH_APP");
                    GenericTranslateManager.Instance.getValueByKey("IDS_SOFTWARE_RECOVERY");
                    break;
                case RecoveryType.Drivers:
                    RestoreTitle = GenericTranslateManager.Instance.getValueByKey("IDS_REINSTALLING_INSTALL_DRV");
                    RestoreDescription = GenericTranslateManager.Instance.getValueByKey("IDS_REINSTALLING_INSTALL_DRV_DESC");
                    _finishSuccessText = GenericTranslateManager.Instance.getValueByKey("IDS_CONGRATULATIONS_INSTALL_DRV");
                    GenericTranslateManager.Instance.getValueByKey("IDS_DEVICE_DRIVER_RECOVER");
                    _installOtherItem = GenericTranslateManager.Instance.getValueByKey("IDS_NEXT_FINISH_DRV");
                    if (_installOtherItem.IndexOf("\r\n", StringComparison.Ordinal) != -1)
                        _installOtherItem = _installOtherItem.Substring(0, _installOtherItem.IndexOf("\r\n", StringComparison.Ordinal));
                    break;
                case RecoveryType.Utility:
                    RestoreTitle = GenericTranslateManager.Instance.getValueByKey("IDS_REINSTALLING_INSTALL_APP");
                    RestoreDescription = GenericTranslateManager.Instance.getValueByKey("IDS_REINSTALLING_INSTALL_APP_DESC");
                    _finishSuccessText = GenericTranslateManager.Instance.getValueByKey("IDS_CONGRATULATIONS_INSTALL_APP");
                    _installOtherItem = GenericTranslateManager.Instance.getValueByKey("IDS_NEXT_FINISH_UTIL");
                    GenericTranslateManager.Instance.getValueByKey("IDS_APPLICATION_RECOVERY");
                    break;
            }
            // The success and unknown endings get the reboot notice appended; the error text does
            // not. If the recovery type matched no case, _finishSuccessText is null and C#
            // concatenation yields only the reboot text.
            _finishSuccessText += GenericTranslateManager.Instance.getValueByKey("IDS_REBOOT_MESSAGE");
            _finishUnknownText += GenericTranslateManager.Instance.getValueByKey("IDS_REBOOT_MESSAGE");
        }

        /// <summary>
        /// Install selected ADR item
        /// </summary>
        private ErrorCode InstallRecoveryItem()
        {
            // Runs on the worker thread, so the four-second sleep blocks only the worker, not the
            // UI.
            Thread.Sleep(4000);
            if (_scenar.Action == 1)
            {
                _installationStatus = InstallationStatus.Success;
                return ErrorCode.Success;
            }
            // The Unknown and Error outcomes both return ErrorCode.Error; only the status tells
            // them apart. An Action outside 1 to 3 leaves the status unchanged and also returns
            // Error.
            if (_scenar.Action == 2)
            {
                _installationStatus = InstallationStatus.Unknown;
            }
            else if (_scenar.Action == 3)
            {
                _installationStatus = InstallationStatus.Error;
            }
            return ErrorCode.Error;
        }

        private void BgwInstallAdrDoWork(object sender, DoWorkEventArgs e)
        {
            // The ErrorCode is boxed into e.Result for the completion handler to unbox.
            e.Result = InstallRecoveryItem();
        }

        private void BgwInstallAdrRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reading e.Result rethrows if DoWork threw, and the cast expects an ErrorCode. For
            // example, Action 2 yields Error here, so progress returns to 0 and the entry becomes
            // NotProcessed even though the unknown message is shown.
            if ((ErrorCode)e.Result == ErrorCode.Error)
            {
                Progression = 0;
                ProcessInfos[0].State = ProcessControlState.NotProcessed;
            }
            else
            {
                Progression = 100;
                ProcessInfos[0].State = ProcessControlState.Processed;
            }

            // The running flag and UI lock are released before the message box opens, so the
            // follow-up choice is made with the UI unlocked.
            IsInstallationRunning = false;
            ViewBase.UnLockUI();

            // Every case passes ConfirmInstallOtherAdr as the Yes/No callback. A status outside
            // these three cases shows no message.
            switch (_installationStatus)
            {
                case InstallationStatus.Unknown:
                    ViewModelSimulationFactory.ShowMessageBox(_finishUnknownText, MessageBoxButton.YesNo, ConfirmInstallOtherAdr);
                    break;
                case InstallationStatus.Success:
                    ViewModelSimulationFactory.ShowMessageBox(_finishSuccessText, MessageBoxButton.YesNo, ConfirmInstallOtherAdr);
                    break;
                case InstallationStatus.Error:
                    ViewModelSimulationFactory.ShowMessageBox(_finishErrorText, MessageBoxButton.YesNo, ConfirmInstallOtherAdr);
                    break;
            }
        }

        /// <summary>
        /// Yes rebuilds the restore main view with ADR selected and its menu as the sub view;
        /// constructing AdrRestoreMainViewModel resets the shared selection for the next item. Any
        /// other answer goes to Home. The method always returns true.
        /// </summary>
        private bool ConfirmInstallOtherAdr(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                var restoreMain = new RestoreMainViewModel();
                RestoreMain main;
                MainView mainView;

                main = new RestoreMain { VM = restoreMain };
                ViewBase.ChangeMainView(main, true);

                // Index 2 has to be set after the restore view is shown and before the ADR sub
                // view is placed.
                restoreMain.SelectedFeatureIndex = 2;
                mainView = new MainView() { VM = new AdrRestoreMainViewModel() };
                ViewBase.ChangeSubView(mainView, true);
            }
            else
            {
                ViewBase.ChangeMainView(new Home { VM = new HomeViewModel() }, true);
            }
            return true;
        }
    }
}
