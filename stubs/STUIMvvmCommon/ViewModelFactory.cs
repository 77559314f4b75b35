// Stand-in for the maker's STUIMvvmCommon root contracts (absent): the view-model factory, its screen ids and the shell contract.
using STUIMvvmCommon.ViewModel;

namespace STUIMvvmCommon
{
    /// <summary>
    /// Screen ids the host asks the factory for.
    /// </summary>
    public enum ViewModelEnum
    {
        MainWindow,
        TabHome,
        TabBackupHome,
        TabBackupOnLine,
        TabBackupLocal,
        TabBackupRestoreExclusionList,
        TabBackupRestoreSystemBackupCreate,
        TabBackupRestoreDataBackupCreate,
        TabRecoveryMediaDeviceTypeSelection,
        TabProtectionIndex,
        TabUpgrade,
        TabQuantumXHardDrive,
        TabDiskMaster
    }

    public interface IViewModelFactory
    {
        ViewModelBase GetViewModel(ViewModelEnum viewModelType);
    }

    /// <summary>
    /// Marks the view model of the shell window.
    /// </summary>
    public interface IMainWindowViewModel
    {
    }
}
