using System.Windows;
using System.Windows.Input;
using TranslateFrmk;
using STUICore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUICore.Backup.DataBackup;
using STUIViews.Restore.DataRestore;
using STUIComponents.SelectiveRecovery;
using STUIViews.Restore;
using System.Windows.Forms;
using STDataManagementLogic.ViewModels;

namespace BelmeRa.Implementation.Restore.Data
{
    /// <summary>
    /// Lets the user confirm restoring from a backup, using the profile shared in
    /// ApplicationEnvironment.
    /// </summary>
    internal class ContentViewModel : ViewModelBase
    {
        private STUICore.Restore.Common.RestoreProfile _profileInfo;

        public STUICore.Restore.Common.RestoreProfile ProfileInfo
        {
            get { return _profileInfo; }
            set
            {
                _profileInfo = value;
                OnPropertyChanged("ProfileInfo");
            }
        }

        /// <summary>
        /// Gets or sets the command used to validate the content selection.
        /// </summary>
        /// <value>The validation command.</value>
        public ICommand ValidateContentSelectionCommand { get; set; }

        /// <summary>
        /// Gets or sets the command used to cancel the content selection.
        /// </summary>
        /// <value>The cancellation command.</value>
        public ICommand CancelContentSelectionCommand { get; set; }

 
        public ContentViewModel()
        {
            ValidateContentSelectionCommand = new DelegateCommand<object>(ValidateContentSelection, OnCanValidateContentSelection);
            CancelContentSelectionCommand = new DelegateCommand<object>(CancelContentSelection, OnCanCancelContentSelection);
            // This has to run before LoadContentInfo, which reads ProfileInfo to fill in the
            // profile name.
            ProfileInfo = ApplicationEnvironment.GetInstance().RestoreProfile;
            LoadContentInfo();
        }

        private void LoadContentInfo()
        {
            // These entries in the shared context are overwritten each time this view model is
            // built.
            STCommonData.Context.WorkContext.Instance.ContextSettings["ExcludeFilePath"] = DataBackupHandler.GetExclusionsFilePath();
            STCommonData.Context.WorkContext.Instance.ContextSettings["ProfileFilePath"] = ProfileManagement.GetProfilesFolderPath();
            
            // A null profile stores an empty name instead of throwing.
            STCommonData.Context.WorkContext.Instance.ContextSettings["ProfileName"] = ProfileInfo != null ? ProfileInfo.ProfileFilePath : string.Empty;
        }


        private void ValidateContentSelection(object o)
        {
            // The profile is written back so that RestoreProcessViewModel sees the same instance.
            ApplicationEnvironment.GetInstance().RestoreProfile = ProfileInfo;
            ViewBase.ChangeMainView(new ProcessView { VM = new RestoreProcessViewModel() }, true);
        }


        private static bool OnCanValidateContentSelection(object o)
        {
            return true;
        }

        private void CancelContentSelection(object o)
        {
            var hub = new RestoreMain();
            // Goes back without the flag value true that the other navigation calls use.
            ViewBase.ChangeMainView(hub, false);
            // The hub is shown before its view model is built, so the system restore page it
            // opens on lands in the hub (as the Home tile does).
            hub.VM = new RestoreMainViewModel();
        }


        private static bool OnCanCancelContentSelection(object o)
        {
            return true;
        }

    }
}
