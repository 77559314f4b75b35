/*
 * Lets the user confirm or cancel a cloud CDP content selection against the cloud profile loaded
 * at construction. The constructor publishes the profiles folder and "profile.xml" into the shared
 * WorkContext settings and clears any PreselectTag. Cancel and Validate both remove those three
 * keys again before navigating. Validate saves the profile, then returns either to a fresh cloud
 * backup main screen or, when one was supplied, to the caller's view after refreshing its view
 * model.
 */
using System.Windows.Input;
using System.Windows.Controls;

using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;

using STCommonData.Context;

using STUIViews.Backup.CloudBackup;

using TranslateFrmk;


using STUICore.Backup.Cloud;
using System.Collections.Generic;
using STUIMvvmCommon.TaskBar;
using t = TranslateFrmk;
using System.Windows;
using STUICore.Core;
using ViewBase = STUIMvvmCommon.View.ViewBase;

namespace BelmeRa.Implementation.Backup.CloudBackup.CDP
{
    public class CloudBackupCDPContentViewModel : ViewModelBase
    {
        public ICommand ValidateCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        /// <summary>
        /// Returns the profile's own SelectionList, so edits made through it change the very
        /// profile that Validate saves.
        /// </summary>
        public List<string> CurrentSelection
        {
            get
            {
                return CurrentCloudProfileInfo.SelectionList;
            }
        }

        private List<string> _AdditionalExclusions;
        public List<string> AdditionalExclusions
        {
            get
            {
                return _AdditionalExclusions;
            }
            set
            {
                _AdditionalExclusions = value;
                OnPropertyChanged("AdditionalExclusions");
            }
        }

        public CloudProfileInfo CurrentCloudProfileInfo { get; private set; }
        /// <summary>
        /// The view to return to after Validate. It stays null when the parameterless constructor
        /// is used alone.
        /// </summary>
        ViewBase backToView = null;

        #region Contructors
        /// <summary>
        /// The parameterless constructor runs first, so the profile, the commands and the
        /// WorkContext keys exist before the back view is stored.
        /// </summary>
        public CloudBackupCDPContentViewModel(ViewBase TargetBackView) : this()
        {
            backToView = TargetBackView;
        }
        public CloudBackupCDPContentViewModel()
        {
            CurrentCloudProfileInfo = CloudProfileManagement.LoadProfileInfo();
            ValidateCommand = new DelegateCommand<object>(Validate, OnCanValidate);
            CancelCommand = new DelegateCommand<object>(Cancel, OnCanCancel);
            WorkContext.Instance.ContextSettings["ProfileFilePath"] = CloudProfileManagement.GetProfilesFolderPath();
            WorkContext.Instance.ContextSettings["ProfileName"] = "profile.xml";
            WorkContext.Instance.ContextSettings.Remove("PreselectTag");
        }
        #endregion
        /// <summary>
        /// Leaves without saving and always goes to a fresh cloud backup main screen, even when a
        /// back view was supplied.
        /// </summary>
        private void Cancel(object o)
        {
            WorkContext.Instance.ContextSettings.Remove("ProfileFilePath");
            WorkContext.Instance.ContextSettings.Remove("ProfileName");
            WorkContext.Instance.ContextSettings.Remove("PreselectTag");
            CloudBackupMainView _cbmv = new CloudBackupMainView();
            _cbmv.VM = new CloudBackupMainViewModel();
            ViewBase.ChangeSubView(_cbmv, true);
        }
        private static bool OnCanCancel(object o)
        {
            return true;
        }
        private void Validate(object o)
        {
            bool _canBackup = true;
            if (_canBackup)
            {
                // The profile is saved before the WorkContext keys are removed and before any
                // navigation.
                CloudProfileManagement.SaveProfileInfo(CurrentCloudProfileInfo);                    
                WorkContext.Instance.ContextSettings.Remove("ProfileFilePath");
                WorkContext.Instance.ContextSettings.Remove("ProfileName");
                WorkContext.Instance.ContextSettings.Remove("PreselectTag");
                if (backToView == null)
                {
                    CloudBackupMainView _cbmv = new CloudBackupMainView();
                    _cbmv.VM = new CloudBackupMainViewModel();
                    ViewBase.ChangeSubView(_cbmv, true);
                }
                else
                {
                    // The back view is reused as it is, so its view model is refreshed first; a
                    // data context that is not a ViewModelBase is skipped.
                    ViewModelBase _vm = backToView.DataContext as ViewModelBase;
                    if (_vm != null) _vm.RefreshDataContent();
                    ViewBase.ChangeSubView(backToView, true);
                }
            }
            else
                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_ERR_001"), STUIMvvmCommon.Service.MessageBoxButton.OK, null);
        }
        private static bool OnCanValidate(object o)
        {
            return true;
        }
    }
}
