/*
 * Hands out view models by enum value from a single shared factory. GetInstance creates the
 * factory on first use, which logs its creation and runs Init, and returns the same object after
 * that. GetViewModel builds a new view model on every call, so callers never share state through
 * it. Two static delegates let the host decide how message boxes and quota messages are shown.
 */
using STUIMvvmCommon.ViewModel;
using System.Windows.Controls;
using STUIMvvmCommon;
using STUIViewModels;
using STUIViewModels.Implementation.ActivityLog;
using BelmeRa.Implementation;
using STUIViews;
using STUIMvvmCommon.Service;

namespace BelmeRa
{
    public class ViewModelSimulationFactory : IViewModelFactory
    {
        //Show message box implementation!
        public delegate void ShowMessageBoxDelegate(string caption, MessageBoxButton messageBoxButton, DialogCallbackDelegate callback);
        /// <summary>
        /// Both delegates are null until the host assigns them; invoking one before that throws
        /// NullReferenceException.
        /// </summary>
        public static ShowMessageBoxDelegate ShowMessageBox { get; set; }
        public delegate void ShowQuotasMessageDelegate(string message, QuotasDialogCallbackDelegate callback, int option);
        public static ShowQuotasMessageDelegate ShowQuotasMessage { get; set; }

        /// <summary>
        /// Shared instance behind GetInstance; it stays null until the first call.
        /// </summary>
        private static IViewModelFactory _instance;

        private ViewModelSimulationFactory()
        {
            STUICore.Logging.UILoger.Log("ViewModelSimulationFactory");
            Init();
        }

        public static IViewModelFactory GetInstance()
        {
            if (_instance != null)
                return _instance;

            // Only the first call reaches this line and builds the factory; later calls return
            // early above.
            _instance = new ViewModelSimulationFactory();
            return _instance;
        }

        public ViewModelBase GetViewModel(ViewModelEnum viewModelType)
        {
            ViewModelBase viewModel = null;
            // Each listed value maps to a new object; any value without a case reaches default and
            // returns null, so callers must handle null.
            switch (viewModelType)
            {
                case ViewModelEnum.MainWindow:
                    viewModel = new MainWindowViewModel();
                    break;
                case ViewModelEnum.TabBackupRestoreExclusionList:
                    viewModel = new BelmeRa.Implementation.Backup.System.ExclusionsViewModel();
                    break;
                case ViewModelEnum.TabHome:
                    viewModel = new HomeViewModel();
                    break;
                // TabBackupHome, TabBackupOnLine and TabBackupLocal all create
                // BackupMainViewModel: with no argument, with 2 and with 1 respectively.
                case ViewModelEnum.TabBackupHome:
                    viewModel = new BelmeRa.Implementation.Backup.BackupMainViewModel();
                    break;
                case ViewModelEnum.TabBackupOnLine:
                    viewModel = new BelmeRa.Implementation.Backup.BackupMainViewModel(2);
                    break;
                case ViewModelEnum.TabBackupLocal:
                    viewModel = new BelmeRa.Implementation.Backup.BackupMainViewModel(1);
                    break;
                case ViewModelEnum.TabBackupRestoreSystemBackupCreate:
                    viewModel = new BelmeRa.Implementation.Backup.System.CreateProcessViewModel();
                    break;
                case ViewModelEnum.TabBackupRestoreDataBackupCreate:
                    viewModel = new BelmeRa.Implementation.Backup.Data.CreateProcessViewModel();
                    break;
                case ViewModelEnum.TabRecoveryMediaDeviceTypeSelection:
                    viewModel = new BelmeRa.Implementation.RecoveryMedia.ADR.DeviceTypeSelectionViewModel();
                    break;
                case ViewModelEnum.TabProtectionIndex:
                    viewModel = new BelmeRa.Implementation.ProtectionIndex.ProtectionIndexMainViewModel();
                    break;
                case ViewModelEnum.TabUpgrade:
                    viewModel = new BelmeRa.Implementation.Upgrade.UpgradeMainViewModel();
                    break;
                case ViewModelEnum.TabQuantumXHardDrive:
                    viewModel = new BelmeRa.Implementation.QXHDD.QuantumViewModel();
                    break;
                case ViewModelEnum.TabDiskMaster:
                    viewModel = new BelmeRa.Implementation.DiskMaster.DiskMasterMainViewModel();
                    break;
                default:
                    break;
            }
            return viewModel;
        }


        /// <summary>
        /// Only writes a log line; it runs once, from the private constructor.
        /// </summary>
        private void Init()
        {
            STUICore.Logging.UILoger.Log("Init");
        }
    }
}
