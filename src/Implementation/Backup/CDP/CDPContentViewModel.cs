using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using STUIMvvmCommon.Service;
using STUIViews.Backup.CDP;
using STUICore.Core;
using STUICore.Backup.Cdp;
using STUICore.Backup.DataBackup;
using STCommonData.Context;
using TranslateFrmk;

namespace BelmeRa.Implementation.Backup.CDP
{
    /// <summary>
    /// Edits the content selection of the continuous data protection profile and returns either to
    /// a given view or to the main CDP view.
    /// </summary>
    public class CDPContentViewModel : ViewModelBase
    {
        #region fields
        STUICore.Backup.Cdp.CDPProfileInfo _profileInfo;
        List<string> _AdditionalExclusions;

        ViewBase backToView;
        #endregion

        #region Properties

        /// <summary>
        /// Gets / sets information regarding content selection
        /// </summary>
        public STUICore.Backup.Cdp.CDPProfileInfo ProfileInfo
        {
            get { return _profileInfo; }       
            set 
            {
                _profileInfo = value;
                OnPropertyChanged("ProfileInfo");
            }
        }

        /// <summary>
        /// Gets / sets the list that contains some logical drives to exclude from backup
        /// </summary>
        public List<string> AdditionalExclusions
        {
            get { return _AdditionalExclusions; }
            set 
            { 
                _AdditionalExclusions = value;
                OnPropertyChanged("AdditionalExclusions");
            }
        }

        /// <summary>
        /// Gets / sets the command used to validate content selection
        /// </summary>
        public ICommand ValidateContentSelectionCommand { get; private set; }

        /// <summary>
        /// Gets / sets the command used to cancel content selection
        /// </summary>
        public ICommand CancelContentSelectionCommand { get; private set; }
        #endregion

        #region CTor
        /// <summary>
        /// Default CTor
        /// </summary>
        public CDPContentViewModel()
        {
            backToView = null;
            ValidateContentSelectionCommand = new DelegateCommand<object>(ValidateContentSelection, OnCanValidateContentSelection);
            CancelContentSelectionCommand = new DelegateCommand<object>(CancelContentSelection, OnCanCancelContentSelection);
            LoadContentInfo();
        }

        /// <summary>
        /// Ctor wich will take a View as param for changing back after cende
        /// </summary>
        /// <param name="TargetBackView">View to put back on sucess or failure</param>
        public CDPContentViewModel(ViewBase TargetBackView)
        {
            // When a return view is given, validation and cancel both go back to it instead of a
            // new main CDP view.
            backToView = TargetBackView;
            ValidateContentSelectionCommand = new DelegateCommand<object>(ValidateContentSelection, OnCanValidateContentSelection);
            CancelContentSelectionCommand = new DelegateCommand<object>(CancelContentSelection, OnCanCancelContentSelection);
            LoadContentInfo();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Load initial content information
        /// </summary>
        private void LoadContentInfo()
        {
            // The recovery partition letters come first in the list, followed by the profile's
            // excluded extensions.
            ProfileInfo = CDPProfileManagement.LoadProfileInfo();
            //Set Exclusions
            List<string> copy = new List<string>() { 
                    SystemEnvironment.GetInstance().RecoveryPartition.GetLetterPath(),
                    SystemEnvironment.GetInstance().RecoveryImagePartition.GetLetterPath()
            };

            // A missing extension list is replaced with an empty one so AddRange below does not
            // fail and the profile stays usable later.
            if (ProfileInfo.ExcludedExtensions == null)
            {
                ProfileInfo.ExcludedExtensions = new List<string>();
            }

            copy.AddRange(ProfileInfo.ExcludedExtensions);
            // A new list is assigned so bindings receive a change notification; the profile's own
            // list is not altered.
            AdditionalExclusions = copy;

            // These context entries tell the content controls where to read and write the
            // exclusion file and the CDP profile.
            WorkContext.Instance.ContextSettings["ExcludeFilePath"] = DataBackupHandler.GetExclusionsFilePath();
            WorkContext.Instance.ContextSettings["ProfileFilePath"] = CDPProfileManagement.GetProfilesFolderPath();
            WorkContext.Instance.ContextSettings["ProfileName"] = "CDPProfile.xml";
        }

        /// <summary>
        /// Check if at least one filter is selected
        /// </summary>
        /// <returns>True if at least one, false otherwise</returns>
        private bool CheckFilter()
        {
            // True when at least one content category is chosen.
            return ProfileInfo.IsPicture || ProfileInfo.IsAudio || ProfileInfo.IsVideo || ProfileInfo.IsDocument || ProfileInfo.IsEmail || ProfileInfo.IsFinancial;
        }

        #endregion

        #region Events

        /// <summary>
        /// Event called on select Content Validation
        /// </summary>
        /// <param name="o"></param>
        private void ValidateContentSelection(object o)
        {
            // Without a content category or a listed file the view stays open and the
            // no-selection message is shown.
            if(CheckFilter() || ProfileInfo.ListFiles.Count > 0)
            {
                ActionToChangeView();
            }
            else
            {
                //Show Message for no selection
                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.GetInstance().getValueByKey("IDS_ERR_001"), STUIMvvmCommon.Service.MessageBoxButton.OK, null);

            }
            
        }

        private static bool OnCanValidateContentSelection(object o)
        {
            return true;
        }

        /// <summary>
        /// Event called to cancel content selection view
        /// </summary>
        /// <param name="o"></param>
        private void CancelContentSelection(object o)
        {
            ActionToChangeView();
            
        }


        private void ActionToChangeView()
        {
            // Without a return view a fresh main CDP view is built each time.
            if(backToView==null)
            {
                CDPMainView targetView = new CDPMainView()
                {
                    VM = new CDPMainViewModel()
                };
                ViewBase.ChangeSubView(targetView);
            }
            else
            {
                //give the opportunity for refreshing UI
                ViewModelBase viewModel = backToView.DataContext as ViewModelBase;
                if (viewModel != null)
                {
                    viewModel.RefreshDataContent();
                }
                ViewBase.ChangeSubView(backToView);
            }
        }

        private static bool OnCanCancelContentSelection(object o)
        {
            return true;
        }
        #endregion
    }
}
