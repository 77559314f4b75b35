/*
 * Collects the conflict rule and the target folder for a restore of indexed data. It writes both
 * into the profile it was given and opens the simulated process screen with that profile.
 * RestoreTypeList supplies the choices and RestoreType holds the current one, which starts as
 * Overwrite. RestoreTargetPath holds a prompt until TargetSelect stores a picked folder. Cancel
 * and Back both go to the home page without touching the profile.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using TranslateFrmk;
using STUICore;
using STUICore.Restore.Common;
using STUIViews.Restore.DataRestore;
using STUIComponents.SelectiveRecovery;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Restore.Data;
using STUIViews;
using STUIViews.Restore;
using STDataManagementLogic.ViewModels;

namespace BelmeRa.Implementation.Restore.Data
{
    internal class DataRestoreSettingsViewModel : ViewModelBase
    {

        /// <summary>
        /// The profile handed in by the index screen; validating writes the chosen rule and folder
        /// into it and passes it on to the restore.
        /// </summary>
        private readonly FileRestorationProfile _profile;
        /// <summary>
        /// Each property setter below raises a change notification under its own name, so those
        /// strings must match the property names.
        /// </summary>
        private Dictionary<RestorationTypeEnum, string> _restoreTypeList;
        private RestorationTypeEnum _restoreType;
        private string _restoreTargetPath;

        public Dictionary<RestorationTypeEnum,string> RestoreTypeList
        {
            get { return _restoreTypeList; }
            set
            {
                _restoreTypeList = value;
                OnPropertyChanged("RestoreTypeList");
            }
        }

        public RestorationTypeEnum RestoreType
        {
            get { return _restoreType; }
            set
            {
                _restoreType = value;
                OnPropertyChanged("RestoreType");
            }
        }

        public string RestoreTargetPath
        {
            get { return _restoreTargetPath; }
            set
            {
                _restoreTargetPath = value;
                OnPropertyChanged("RestoreTargetPath");
            }
        }

        /// <summary>
        /// Gets or sets the command used to validate the restore settings.
        /// </summary>
        /// <value>The validation command.</value>
        public ICommand ValidateContentSelectionCommand { get; set; }

        /// <summary>
        /// Manage cancellation of content selection.
        /// </summary>
        public ICommand CancelContentSelectionCommand { get; set; }

        public ICommand OpenBackCommand { get; set; }
        public ICommand TargetSelectCommand { get; set; }


        public DataRestoreSettingsViewModel(FileRestorationProfile profile)
        {
            ValidateContentSelectionCommand = new DelegateCommand<object>(ValidateContentSelection, OnCanValidateContentSelection);
            CancelContentSelectionCommand = new DelegateCommand<object>(CancelContentSelection, OnCanCancelContentSelection);
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            TargetSelectCommand = new DelegateCommand<object>(TargetSelect, OnCanTargetSelect);

            _profile = profile;

            // Each key is a rule that RestoreType can take, and each value is the label shown for
            // it.
            RestoreTypeList = new Dictionary<RestorationTypeEnum, string>()
                {
                    {RestorationTypeEnum.OverWrite, "Overwrite file"},
                    {RestorationTypeEnum.KeepOldFile, "Keep old file"},
                    {RestorationTypeEnum.KeepRecentFile, "Keep recent file"},
                    {RestorationTypeEnum.Rename, "Rename file"}
                };
            // Overwrite is preselected, so validating without making a choice writes OverWrite
            // into the profile.
            RestoreType = RestorationTypeEnum.OverWrite;
            // This literal marks that no folder was chosen. ValidateContentSelection compares
            // against the same text, so both must change together, or the prompt reaches the
            // profile as if it were a path.
            RestoreTargetPath = "Please choose target folder!";
        }


        private void ValidateContentSelection(object o)
        {
            // A null profile passes the constructor but throws at this assignment.
            _profile.RestorationType = RestoreType;
            // The prompt in the path means that no folder was chosen.
            _profile.TargetPath = RestoreTargetPath == "Please choose target folder!" ? null : RestoreTargetPath;
            // The initializer sets Profile only after the process view model's constructor has
            // run, which includes its modal scenario dialog and the start of its timer.
            ViewBase.ChangeMainView(new ProcessView { VM = new RestoreIndexedDataProcessViewModel { Profile = _profile } }, true);
        }


        private static bool OnCanValidateContentSelection(object o)
        {
            return true;
        }

        private void CancelContentSelection(object o)
        {
            // Nothing is written to the profile, so leaving here discards the chosen rule and
            // folder.
            ViewBase.ChangeMainView(new Home { VM = new HomeViewModel() }, true);
        }


        private static bool OnCanCancelContentSelection(object o)
        {
            return true;
        }

        private void OpenBack(object o)
        {
            ViewBase.ChangeMainView(new Home { VM = new HomeViewModel() }, true);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        private void TargetSelect(object o)
        {
            // The using block disposes the dialog whether or not a folder is picked.
            using (FolderBrowserDialog pickFolderDialog = new FolderBrowserDialog())
            {
                // Lets the user create the target folder from inside the dialog.
                pickFolderDialog.ShowNewFolderButton = true;
                // Only a chosen folder replaces the prompt or the earlier folder.
                if (pickFolderDialog.ShowDialog() == DialogResult.OK)
                {
                    RestoreTargetPath = pickFolderDialog.SelectedPath;
                }
            }
        }

        private static bool OnCanTargetSelect(object o)
        {
            return true;
        }
    }
}
