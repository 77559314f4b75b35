/*
 * Backs the screen where the user picks what content the scheduled cloud backup covers, editing
 * the CloudProfileInfo loaded at construction. Construction also puts three entries into the
 * shared WorkContext settings: the profile folder, the profile file name and a preselect tag. Both
 * commands remove them before leaving. Validation saves the profile only when at least one content
 * category flag is set or one file is listed. Either command returns to the view given to the
 * second constructor, refreshing its view model first, or, if none was given, to a newly built
 * schedule or cloud backup main view.
 */
using System;
using System.Collections.Generic;
using STCommonData.Context;
using STUIMvvmCommon.ViewModel;
using System.Windows.Input;
using STUICore.Backup.Cloud;

using STUIMvvmCommon.View;
using STUIViews.Backup.CloudBackup.Schedule;
using STUIViews.Backup.CloudBackup;

namespace BelmeRa.Implementation.Backup.CloudBackup.Schedule
{
    public class CloudBackupScheduleContentViewModel : ViewModelBase
    {
        #region Attributes

        /// <summary>
        /// Loaded by LoadContentInfo and written back only by ValidateContentSelection.
        /// </summary>
        private CloudProfileInfo _profileInfo;
        private List<string> _AdditionalExclusions;
        /// <summary>
        /// Null with the parameterless constructor; decides where both commands navigate.
        /// </summary>
        private ViewBase backToView;

        #endregion

        #region properties

        public CloudProfileInfo ProfileInfo
        {
            get
            {
                return _profileInfo;
            }
            set
            {
                _profileInfo = value;
                OnPropertyChanged("ProfileInfo");
            }
        }

        /// <summary>
        /// Created empty on first read, so the getter never returns null; assigning null lasts only
        /// until the next read.
        /// </summary>
        public List<string> AdditionalExclusions
        {
            get
            {
                if (this._AdditionalExclusions == null)
                {
                    this._AdditionalExclusions = new List<string>();
                }
                return this._AdditionalExclusions;
            }
            set
            {
                this._AdditionalExclusions = value;
                this.OnPropertyChanged("AdditionalExclusions");
            }
        }

        #endregion

        #region ValidateContentSelectionCommand
        public ICommand ValidateContentSelectionCommand { get; private set; }

        #endregion

        #region CancelContentSelectionCommand
        public ICommand CancelContentSelectionCommand { get; private set; }

        #endregion

        #region ctor
        /// <summary>
        /// Runs first for both constructors, so the commands exist and the profile is loaded before
        /// a back view is assigned.
        /// </summary>
        public CloudBackupScheduleContentViewModel()
        {
            this.backToView = null;

            this.ValidateContentSelectionCommand = new DelegateCommand<object>(
                new Action<object>(this.ValidateContentSelection),
                new Func<object, bool>(OnCanValidateContentSelection));

            this.CancelContentSelectionCommand = new DelegateCommand<object>(
                new Action<object>(this.CancelContentSelection),
                new Func<object, bool>(OnCanCancelContentSelection));

            this.LoadContentInfo();
        }

        public CloudBackupScheduleContentViewModel(ViewBase TargetBackView)
            : this()
        {
            this.backToView = TargetBackView;
        }
        #endregion

        #region load phone content information
        private void LoadContentInfo()
        {
            this.ProfileInfo = CloudProfileManagement.LoadProfileInfo();

            // These keys stay in the shared WorkContext settings until one of the two commands
            // removes them.
            WorkContext.Instance.ContextSettings["ProfileFilePath"] = CloudProfileManagement.GetProfilesFolderPath();
            WorkContext.Instance.ContextSettings["ProfileName"] = "profile.xml";
            WorkContext.Instance.ContextSettings["PreselectTag"] = "Types2";
        }
        #endregion

        #region check saved filter
        /// <summary>
        /// True when any of the six category flags is set; listed files are checked separately by
        /// the caller.
        /// </summary>
        private bool CheckFilter()
        {
            return this.ProfileInfo.IsPicture || this.ProfileInfo.IsAudio || this.ProfileInfo.IsVideo || this.ProfileInfo.IsDocument || this.ProfileInfo.IsEmail || this.ProfileInfo.IsFinancial;
        }
        #endregion

        #region ValidateContentSelection
        private void ValidateContentSelection(object o)
        {
            // With no content type and no listed file nothing is saved and the view stays open.
            if (!this.CheckFilter() && this.ProfileInfo.ListFiles.Count == 0)
            {
                return;
            }

            // The keys are removed only after passing the check, so a rejected validation keeps
            // them for the still-open screen.
            CloudProfileManagement.SaveProfileInfo(this.ProfileInfo);
            WorkContext.Instance.ContextSettings.Remove("ProfileFilePath");
            WorkContext.Instance.ContextSettings.Remove("ProfileName");
            WorkContext.Instance.ContextSettings.Remove("PreselectTag");
            // Without a back view, validation goes to a new schedule main view, whereas cancel
            // goes to the cloud backup main view.
            if (this.backToView == null)
            {
                CloudBackupScheduleMainView scheduleView = new CloudBackupScheduleMainView();

                scheduleView.VM = new CloudBackupScheduleMainViewModel();

                ViewBase.ChangeSubView(scheduleView, true);
            }
            else
            {
                // The reused view's data context is refreshed only when it is a ViewModelBase;
                // otherwise the view is shown again as it was.
                ViewModelBase backViewModel = this.backToView.DataContext as ViewModelBase;
                if (backViewModel != null)
                {
                    backViewModel.RefreshDataContent();
                }
                ViewBase.ChangeSubView(this.backToView, true);
            }
        }
        private static bool OnCanValidateContentSelection(object o)
        {
            return true;
        }
        #endregion

        #region CancelContentSelection
        /// <summary>
        /// Leaves without saving, so changes to ProfileInfo stay in this instance only.
        /// </summary>
        private void CancelContentSelection(object o)
        {
            WorkContext.Instance.ContextSettings.Remove("ProfileFilePath");
            WorkContext.Instance.ContextSettings.Remove("ProfileName");
            WorkContext.Instance.ContextSettings.Remove("PreselectTag");
            if (this.backToView == null)
            {
                CloudBackupMainView CBackupMainView = new CloudBackupMainView();

                CBackupMainView.VM = new CloudBackupMainViewModel();

                ViewBase.ChangeSubView(CBackupMainView, true);
            }
            else
            {
                // Same return path as validation, refreshing the back view's view model when it is
                // a ViewModelBase.
                ViewModelBase backViewModel = this.backToView.DataContext as ViewModelBase;
                if (backViewModel != null)
                {
                    backViewModel.RefreshDataContent();
                }
                ViewBase.ChangeSubView(this.backToView, true);
            }
        }
        private static bool OnCanCancelContentSelection(object o)
        {
            return true;
        }
        #endregion


    }
}
