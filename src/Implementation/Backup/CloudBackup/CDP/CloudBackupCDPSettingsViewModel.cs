/*
 * Edits the cloud CDP settings of a cloud profile loaded at construction: the version count, the
 * delay between versions, an optional temporary folder and a 168-entry grid of blocked-out hours.
 * The constructor loads the profile, then builds the commands, the delay choices and the hour
 * grid, which all read that profile. Edits go straight into the profile object or into
 * BlockOutFlags and are written only by Validate, which copies the grid back into the profile's
 * hours and saves. Cancel leaves without saving. InitFlags and Validate use inverse index shifts,
 * so an unchanged grid writes back the same hours.
 */
using System.Windows.Input;
using System.Collections.Generic;

using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;

using STUICore.Backup.Cloud;

using STUIViews.Backup.CloudBackup;
using STUIMvvmCommon.Service;

using t = TranslateFrmk;
using System.Configuration;
using STUICore.Core;
using STUIViews;
using STUIViewModels;


namespace BelmeRa.Implementation.Backup.CloudBackup.CDP
{
    public class CloudBackupCDPSettingsViewModel : ViewModelBase
    {

        #region Binding

        public ICommand ValidateCommand { get; private set; }
        
        public ICommand CancelCommand { get; private set; }
        
        public ICommand FolderSelectCommand { get; private set; }
        
        /// <summary>
        /// Starts true when the profile already has a temporary folder. If it is false at Validate,
        /// the folder path is cleared before saving.
        /// </summary>
        public bool bEnableTemporaryFolder { get; set; }
        
        public CloudProfileInfo CurrentCloudProfileInfo { get; private set; }

        public Dictionary<int, string> DelaysBetweenVersions { get; private set; }
        
        private CloudProfileInfo _BaseCloudProfile;

        private bool[] _BlockOutFlags;
        /// <summary>
        /// One flag per hour of the week in grid order, which differs from the order of the
        /// profile's hours array; InitFlags and Validate convert between the two.
        /// </summary>
        public bool[] BlockOutFlags
        {
            get { return _BlockOutFlags; }
            set { _BlockOutFlags = value; OnPropertyChanged("BlockOutFlags"); }
        }
                
        // number of versions to keep in cloud
        private int[] _VersionCountList = new int[]
            {
                1,
                3,
                7,
                16,
                28,
                32,
            };
        public int[] VersionCountList
        {
            get
            {
                return _VersionCountList;
            }
        }
        /// <summary>
        /// Reads and writes the profile directly; the value is persisted only when Validate saves.
        /// </summary>
        public int VersionCountSelectedItem
        {
            get { return CurrentCloudProfileInfo.VersionCount; }
            set
            {
                CurrentCloudProfileInfo.VersionCount = value;
                OnPropertyChanged("VersionCountSelectedItem");
            }
        }
        #endregion

        #region Traitement

        private void InitCommand()
        {
            ValidateCommand = new DelegateCommand<object>(Validate, OnCanValidate);
            CancelCommand = new DelegateCommand<object>(Cancel, OnCanCancel);
            FolderSelectCommand = new DelegateCommand<object>(FolderSelect, OnCanFolderSelect);
        }

        /// <summary>
        /// Builds the same semicolon-separated delay map as the local CDP screen: 0 gets the
        /// IDS_OCDP_042 text, any other number n gets "n " plus the IDS_BACK_023 text, entries that
        /// are not numbers are skipped, and a repeated number throws.
        /// </summary>
        private void InitRender()
        {
            DelaysBetweenVersions = new Dictionary<int, string>();
            string delaysSetting = ConfigurationManager.AppSettings["DelaysBetweenVersions"].ToString();
            string[] delays = delaysSetting.Split(new char[] { ';' });
            string translationText = t.GenericTranslateManager.GetInstance().getValueByKey("IDS_BACK_023");
            int ValAsInt = -1;
            foreach (string value in delays)
            {
                ValAsInt = -1;
                if (int.TryParse(value, out ValAsInt))
                {
                    if (ValAsInt == 0)
                        DelaysBetweenVersions.Add(ValAsInt, t.GenericTranslateManager.GetInstance().getValueByKey("IDS_OCDP_042"));
                    else
                        DelaysBetweenVersions.Add(ValAsInt, ValAsInt.ToString("D") + " " + translationText);
                }
            }
            bEnableTemporaryFolder = (!string.IsNullOrEmpty(CurrentCloudProfileInfo.TempFolderPath));
        }

        private void InitFlags()
        {
            BlockOutFlags = new bool[168]; 
            // Ensure hours is long enough (7 days * 24 hours = 168).
            if (CurrentCloudProfileInfo.hours.Length < 168)
            {
                // A shorter array is replaced by an all-false one, discarding its values; a longer
                // one is kept, and its entries past index 167 are never touched.
                CurrentCloudProfileInfo.hours = new bool[168];
            }

            // First, fill BlockOutFlags[144–167] with hours 0–23.
            for (int h = 0; h < 24; h++)
            {
                BlockOutFlags[6 * 24 + h] = CurrentCloudProfileInfo.hours[h];
                // 6 * 24 = 144
            }

            // Next, fill BlockOutFlags[0–143] with hours 24–167.
            for (int h = 24; h < 168; h++)
            {
                // For example, hours[24] lands in BlockOutFlags[0] and hours[167] in
                // BlockOutFlags[143], while the first loop put hours[0] in BlockOutFlags[144].
                BlockOutFlags[h - 24] = CurrentCloudProfileInfo.hours[h];
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The load must come first because InitRender and InitFlags read the profile. InitFlags
        /// also ensures hours has at least 168 entries, which Validate writes into.
        /// </summary>
        public CloudBackupCDPSettingsViewModel()
        {
            CurrentCloudProfileInfo = CloudProfileManagement.LoadProfileInfo();
            InitCommand();
            InitRender();
            InitFlags();            
            _BaseCloudProfile = CurrentCloudProfileInfo;
        }
        #endregion

        #region Cancel
        /// <summary>
        /// Navigates away without saving, so edits already made to the loaded profile object are
        /// not persisted.
        /// </summary>
        private void Cancel(object o)
        {
            CloudBackupMainView _cbmv = new CloudBackupMainView();
            _cbmv.VM = new CloudBackupMainViewModel();
            ViewBase.ChangeSubView(_cbmv, true);
        }
        private static bool OnCanCancel(object o)
        {
            return true;
        }
        #endregion
        #region Validate
        private void Validate(object o)
        {
            // Clearing the path is what turns the temporary folder off in the saved profile.
            if (!bEnableTemporaryFolder)
                CurrentCloudProfileInfo.TempFolderPath = string.Empty;

            // Assign blocked-out hours to the range 24–167
            for (int i = 0; i < 6 * 24; i++)
            {
                // 6 * 24 = 144
                CurrentCloudProfileInfo.hours[24 + i] = BlockOutFlags[i];
            }

            // Assign blocked-out hours to the range 0–23
            for (int i = 6 * 24; i < 168; i++)
            {
                // This is the inverse of InitFlags: BlockOutFlags[144] goes back to hours[0], and
                // BlockOutFlags[10] goes to hours[34].
                CurrentCloudProfileInfo.hours[i - 6 * 24] = BlockOutFlags[i];
            }

            CloudProfileManagement.SaveProfileInfo(CurrentCloudProfileInfo);

            CloudBackupMainView _cbmv = new CloudBackupMainView();
            _cbmv.VM = new CloudBackupMainViewModel();
            ViewBase.ChangeSubView(_cbmv, true);
        }
        private static bool OnCanValidate(object o)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Any confirmed choice is stored as returned. The change is then raised for
        /// CurrentCloudProfileInfo so that bindings to its TempFolderPath re-read it.
        /// </summary>
        private void FolderSelect(object o)
        {
            using (syrevanFolderBrowserDialog dlg = new syrevanFolderBrowserDialog(global::System.Windows.Application.Current.MainWindow, t.GenericTranslateManager.Instance.getValueByKey("IDS_BACK_066")))
            {
                bool? result = dlg.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    CurrentCloudProfileInfo.TempFolderPath = dlg.SelectedPath;
                    OnPropertyChanged("CurrentCloudProfileInfo");
                }
            }
        }

        private static bool OnCanFolderSelect(object o)
        {
            return true;
        }
    }
}
