/*
 * Drives the local CDP main screen. At construction it reads the enabled flag from the registry
 * and loads the CDP profile. It then builds the delay choices from the DelaysBetweenVersions app
 * setting and fills the exclusion and content summary lists from that profile. Each navigation
 * command builds a new view with a new view model and swaps it in, either as a sub view or, for
 * OpenBack, in the main window placeholder. Choosing a destination folder is the only action here
 * that writes the profile back through CDPProfileManagement. RenderSchedulerInfoProfile is a
 * static helper that turns a profile's delay into display text.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Security.Cryptography;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Windows.Controls;

using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUICore.Backup.Cdp;
using STUIViews.Backup.CDP;
using Microsoft.Win32;
using System.Windows.Threading;
using System;
using System.Windows;
using BelmeRa.Implementation.Backup.Data;
using STUIViews.Backup.LocalDataBackup;
using STUIMvvmCommon.Service;
using DbrResources;
using STUIViews.Backup.CloudBackup;
using TranslateFrmk;
using System.Windows.Automation;
using STUIViewModels;
using STUIViews;
using Core = STUICore.Core;

namespace BelmeRa.Implementation.Backup.CDP
{
    public class CDPMainViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Backing field for CDPBackupEnabled. The constructor fills it straight from the registry
        /// value, so start-up neither runs the setter's UpdateServiceState call nor raises a change
        /// notification.
        /// </summary>
        private bool _CDPBackupEnabled;
        /// <summary>
        /// Fixed choices exposed through VersionCountList; the getter hands out this same array
        /// instance.
        /// </summary>
        private int[] _VersionCountList = new int[]
            {
                1,
                3,
                7,
                16,
                28,
                32,
            };
        private CDPProfileInfo _profileInfo;
        private ObservableCollection<StringWrapper> _ExclusionsContent;
        private ObservableCollection<StringWrapper> _BackupContent;

        #endregion

        #region Binding

        public bool CDPBackupEnabled
        {
            get
            {
                return _CDPBackupEnabled;
            }
            // Every assignment, even of the value already held, runs UpdateServiceState and then
            // raises the notification.
            set
            {
                _CDPBackupEnabled = value;
                UpdateServiceState();
                OnPropertyChanged("CDPBackupEnabled");
            }
        }

        public int[] VersionCountList
        {
            get
            {
                return _VersionCountList;
            }
        }

        public ICommand OpenEditContentCommand { get; private set; }
        public ICommand OpenEditLocationCommand { get; private set; }
        public ICommand OpenBackCommand { get; private set; }
        public ICommand OpenEditExclusionsCommand { get; private set; }
        public ICommand GoBackCommand { get; private set; }
        /// <summary>
        /// Unlike the other commands, this one has a public setter and no can-execute predicate,
        /// and it reuses GoBack.
        /// </summary>
        public ICommand CancelContentSelectionCommand { get; set; }

        public CDPProfileInfo ProfileInfo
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
        /// Maps each delay value read from configuration to its display text; it is filled once, in
        /// the constructor.
        /// </summary>
        public Dictionary<int, string> DelaysBetweenVersions { get; private set; }
        public ObservableCollection<StringWrapper> ExclusionsContent
        {
            get
            {
                return _ExclusionsContent;
            }
            set
            {
                _ExclusionsContent = value;
                OnPropertyChanged("ExclusionsContent");
            }
        }
        public ObservableCollection<StringWrapper> BackupContent
        {
            get
            {
                return _BackupContent;
            }
            set
            {
                _BackupContent = value;
                OnPropertyChanged("BackupContent");
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// The order matters. The collections must exist before RenderContent clears them, and
        /// ProfileInfo must be loaded before RenderContent reads it.
        /// </summary>
        public CDPMainViewModel()
        {
            OpenEditContentCommand = new DelegateCommand<object>(OpenEditContent, OnCanOpenEditContent);
            OpenEditExclusionsCommand = new DelegateCommand<object>(OpenEditExclusion, OnCanOpenEditExclusion);
            OpenEditLocationCommand = new DelegateCommand<object>(OpenEditLocation, OnCanOpenEditLocation);
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            GoBackCommand = new DelegateCommand<object>(GoBack, OnCanGoBack);
            CancelContentSelectionCommand = new DelegateCommand<object>(GoBack);
            _ExclusionsContent = new ObservableCollection<StringWrapper>();
            _BackupContent = new ObservableCollection<StringWrapper>();
            // TryParse leaves the field false when the registry value is missing or is not boolean
            // text such as "True".
            bool.TryParse(Core.RegistryHelper.ReadInRegistryDataSafe("LocalCDPEnabled"), out _CDPBackupEnabled);

            ProfileInfo = CDPProfileManagement.LoadProfileInfo();

            // delay part filling
            DelaysBetweenVersions = new Dictionary<int, string>();
            // The setting must be present: for a missing key AppSettings returns null and the
            // ToString call throws. Its entries are separated by semicolons.
            string delaysSetting = ConfigurationManager.AppSettings["DelaysBetweenVersions"].ToString();
            string[] delays = delaysSetting.Split(new char[] { ';' });
            string translationText = GenericTranslateManager.GetInstance().getValueByKey("IDS_BACK_023");
            int ValAsInt = -1;
            // For example, "0;15;abc;60" yields key 0 with the IDS_OCDP_042 text, key 15 with "15
            // " plus the IDS_BACK_023 text, and key 60 likewise. "abc" and empty entries fail to
            // parse and are skipped, while a repeated number makes Dictionary.Add throw and aborts
            // construction.
            foreach (string value in delays)
            {
                ValAsInt = -1;
                if (int.TryParse(value, out ValAsInt))
                {
                    if (ValAsInt == 0)
                        DelaysBetweenVersions.Add(ValAsInt, GenericTranslateManager.GetInstance().getValueByKey("IDS_OCDP_042"));
                    else
                        DelaysBetweenVersions.Add(ValAsInt, ValAsInt.ToString("D") + " " + translationText);
                }
            }

            RenderContent();
        }
        #endregion

        #region Traitement
        private void UpdateServiceState()
        {
        }

        private void UpdateService(object state)
        {
        }

        /// <summary>
        /// Rebuilds both summaries from scratch. The bound lists are cleared, new lists are filled,
        /// and then the new lists are swapped in through the setters so the property change
        /// notifications fire.
        /// </summary>
        private void RenderContent(){
            ExclusionsContent.Clear();
            BackupContent.Clear();
            // The exclusion flags come from a newly constructed CdpExcludeInfo, not from
            // ProfileInfo.
            CdpExcludeInfo settings = new CdpExcludeInfo();
            ObservableCollection<StringWrapper> exclusions = new ObservableCollection<StringWrapper>();
            ObservableCollection<StringWrapper> content = new ObservableCollection<StringWrapper>();
            // With no profile, nothing is added here: the exclusions end with the single "None"
            // entry and the backup content stays empty.
            if (ProfileInfo != null){
                if (settings.ExcludePictures) exclusions.Add(new StringWrapper() { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_010") });
                if (settings.ExcludeMusic) exclusions.Add(new StringWrapper() { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_011") });
                if (settings.ExcludeMovies) exclusions.Add(new StringWrapper() { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_012") });
                if (settings.ExcludeDocuments) exclusions.Add(new StringWrapper() { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_048") });
                if (settings.ExcludeEmails) exclusions.Add(new StringWrapper() { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_063") });
                if (settings.ExcludeFinancial) exclusions.Add(new StringWrapper() { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_064") });
                if (settings.ExcludeByExtension) exclusions.Add(new StringWrapper() { Value = "Specific Rules" });

                // When a profile exists, the content list gets exactly one entry: the IDS_BACK_065
                // text if the profile lists any files, otherwise "No data selected".
                if (ProfileInfo.ListFiles.Count > 0) content.Add(new StringWrapper() { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_065") });
                else content.Add(new StringWrapper() { Value = "No data selected" });
            }

            // Keeps the exclusion summary from being blank when no flag is set.
            if (exclusions.Count == 0) exclusions.Add(new StringWrapper() { Value = "None" });

            ExclusionsContent = exclusions;
            BackupContent = content;
        }
        /// <summary>
        /// Static, so it can be called without an instance. A delay of 15 gives the IDS_OCDP_032
        /// text, "15" and the IDS_BACK_023 text joined by spaces. A null profile, or a delay of
        /// zero or less, gives the IDS_OCDP_042 text, the same label used for key 0 in
        /// DelaysBetweenVersions.
        /// </summary>
        public static string RenderSchedulerInfoProfile(CDPProfileInfo TargetProfile)
        {
            string retRes = string.Empty;
            if (TargetProfile != null && TargetProfile.DelayBetweenVersions > 0)
            {
                retRes = "{0} {1} {2}";
                retRes = string.Format(retRes, GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_032"), TargetProfile.DelayBetweenVersions, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_023"));
            }
            else
            {
                retRes = GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_042");
            }
            return retRes;
        }
        #endregion

        #region OpenEditContent
        /// <summary>
        /// Switches the sub view to a new content editor with its own new view model; nothing from
        /// this instance is passed on.
        /// </summary>
        private void OpenEditContent(object o)
        {
            CDPContentView editContentView = new CDPContentView();     
            editContentView.VM = new CDPContentViewModel();

            ViewBase.ChangeSubView(editContentView, true);
        }
        private static bool OnCanOpenEditContent(object o)
        {
            return true;
        }
        #endregion
        #region OpenEditExclusionsContent
        /// <summary>
        /// Same pattern as OpenEditContent, for the exclusion editor.
        /// </summary>
        private void OpenEditExclusion(object o)
        {
            CDPExcludeView exclusionColumnView = new CDPExcludeView();          
            exclusionColumnView.VM = new CDPExcludeViewModel();
  
            ViewBase.ChangeSubView(exclusionColumnView, true);
        }
        private static bool OnCanOpenEditExclusion(object o)
        {
            return true;
        }
        #endregion

        #region GoBack
        /// <summary>
        /// Returns to the local data backup main screen by building it anew. This handler also
        /// backs CancelContentSelectionCommand.
        /// </summary>
        private void GoBack(object o)
        {
            LocalDataBackupMainView baseView = new LocalDataBackupMainView();
            baseView.VM = new LocalDataBackupMainViewModel();
            ViewBase.ChangeSubView(baseView, true);
        }
        private static bool OnCanGoBack(object o)
        {
            return true;
        }
        #endregion

        #region OpenEditLocation
        private void OpenEditLocation(object o)
        {
            // Device detection events are suspended while the folder dialog is open and turned
            // back on once it is closed, even when handling the chosen folder fails.
            Core.DeviceDetectionHelper.GetInstance().DisableEvent();
            try
            {
                using (syrevanFolderBrowserDialog dlg = new syrevanFolderBrowserDialog(Application.Current.MainWindow,GenericTranslateManager.Instance.getValueByKey("IDS_BACK_066")))
                {
                    bool? result = dlg.ShowDialog(true, true, false);
                    // The folder is used only when the dialog returns true and the path still
                    // exists; a cancelled dialog or a vanished path leaves the profile unchanged.
                    if (result.HasValue && result.Value && global::System.IO.Directory.Exists(dlg.SelectedPath))
                    {
                        // The backup goes into a CDP subfolder of the chosen folder, so E:\Backups
                        // becomes E:\Backups\CDP, which is created if it is missing.
                        string dest = global::System.IO.Path.Combine(dlg.SelectedPath, "CDP");
                        if (!global::System.IO.Directory.Exists(dest))
                            global::System.IO.Directory.CreateDirectory(dest);

                        ProfileInfo.DestinationFolder = dest;
                        // The profile is saved at once, with no separate confirm step.
                        CDPProfileManagement.SaveProfileInfo(ProfileInfo);
                            
                        Core.VolumeDataEx volumeData = new Core.VolumeDataEx();
                        // GetPathRoot reduces the destination to its volume root, for example
                        // E:\Backups\CDP to E:\. That root is used to initialize the volume data,
                        // whose VolumeID is then read.
                        volumeData.Initialize(global::System.IO.Path.GetPathRoot(ProfileInfo.DestinationFolder));
                        string volumeId = volumeData.VolumeID;
                    }
                }
            }
            finally
            {
                Core.DeviceDetectionHelper.GetInstance().EnableEvent();
            }
        }
        private static bool OnCanOpenEditLocation(object o)
        {
            return true;
        }
        #endregion

        #region OpenBack
        /// <summary>
        /// Unlike the other navigation, this replaces the whole main window placeholder with the
        /// Home view through an animated transition instead of changing the sub view.
        /// </summary>
        private void OpenBack(object o)
        {
            ContentControl placeHolder = MainWindow.GetInstance().Placeholder;           
            Home homeView = new Home();
            homeView.VM = new HomeViewModel();
            AnimationHelper.ChangeView(placeHolder, homeView, true, AnimationHelper.TransitionChoose.NextView);
        }
        private static bool OnCanOpenBack(object o)
        {
            return true;
        }
        #endregion
    }
}
