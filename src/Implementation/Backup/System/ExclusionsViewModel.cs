using System.Windows.Input;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.SystemBackup;
namespace BelmeRa.Implementation.Backup.System
{
    /// <summary>
    /// View-model class in charge of backup System-related exclusions configuration and navigation within the backup system section.
    /// </summary>
    class ExclusionsViewModel : ViewModelBase
    {
        #region Properties
        private ExclusionInfo _exclusion;
        private long _maximumSize;
        private long _minimumSize;
        private bool _categoriesIsExcluded;
        private bool _sizeIsExcluded;

        /// <summary>
        ///  Exclusion information to be kept.
        /// </summary>
        public ExclusionInfo Exclusion
        {
            get { return _exclusion; }
            set
            {
                _exclusion = value;
                OnPropertyChanged("Exclusion");
            }
        }

        /// <summary>
        ///  Exclusion of personal audio files.
        /// </summary>
        public bool ExclusionIsAudios
        {
            // Reads false rather than throwing when no exclusion info is loaded; the setter then
            // only raises the change notification.
            get { return Exclusion != null && Exclusion.IsAudios; }
            set
            {
                if (Exclusion != null)
                {
                    Exclusion.IsAudios = value;
                }
                OnPropertyChanged("ExclusionIsAudios");
            }
        }

        /// <summary>
        ///  Exclusion of personal picture files.
        /// </summary>
        public bool ExclusionIsPictures
        {
            get { return Exclusion != null && Exclusion.IsPictures; }
            set
            {
                if (Exclusion != null)
                {
                    Exclusion.IsPictures = value;
                }
                OnPropertyChanged("ExclusionIsPictures");
            }
        }

        /// <summary>
        ///  Exclusion of personal video files.
        /// </summary>
        public bool ExclusionIsVideos
        {
            get { return Exclusion != null && Exclusion.IsVideos; }
            set
            {
                if (Exclusion != null)
                {
                    Exclusion.IsVideos = value;
                }
                OnPropertyChanged("ExclusionIsVideos");
            }
        }

        /// <summary>
        ///  Exclusion of personal files exceeding the selected size.
        /// </summary>
        public long ExclusionSize
        {
            // Reports 0 when nothing is loaded; the value is in the same megabyte unit as
            // MinimumSize and MaximumSize.
            get { return Exclusion != null ? Exclusion.Size : 0; }
            set
            {
                if (Exclusion != null)
                {
                    Exclusion.Size = value;
                }
                OnPropertyChanged("ExclusionSize");
            }
        }

        /// <summary>
        ///  Maximum size in megabytes authorized for exclusion.
        /// </summary>
        public long MaximumSize
        {
            get { return _maximumSize; }
            set
            {
                _maximumSize = value;
                OnPropertyChanged("MaximumSize");
            }
        }

        /// <summary>
        /// Minimum size in megabytes authorized for exclusion.
        /// </summary>
        public long MinimumSize
        {
            get { return _minimumSize; }
            set
            {
                _minimumSize = value;
                OnPropertyChanged("MinimumSize");
            }
        }

        /// <summary>
        ///  Indicates whether the category-based exclusion is activated.
        /// </summary>
        public bool CategoriesIsExcluded
        {
            get { return _categoriesIsExcluded; }
            set
            {
                _categoriesIsExcluded = value;
                OnPropertyChanged("CategoriesIsExcluded");
                // Turning categories off clears all three flags on the shared Exclusion object, so
                // a later save never keeps category exclusions while the switch is off.
                if (!_categoriesIsExcluded)
                {
                    ExclusionIsAudios = false;
                    ExclusionIsPictures = false;
                    ExclusionIsVideos = false;
                }
            }
        }

        /// <summary>
        ///  Indicates whether the size-based exclusion is activated.
        /// </summary>
        public bool SizeIsExcluded
        {
            get { return _sizeIsExcluded; }
            set
            {
                _sizeIsExcluded = value;
                OnPropertyChanged("SizeIsExcluded");
            }
        }

        /// <summary>
        /// Command called when the user validates the changes made on exclusions.
        /// </summary>
        public ICommand ValidateExclusionsCommand { get; set; }

        /// <summary>
        /// Command called when the user cancels the changes made on exclusions.
        /// </summary>
        public ICommand CancelExclusionsCommand { get; set; }
        #endregion

        #region Constructors / Destructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExclusionsViewModel()
        {
            ValidateExclusionsCommand = new DelegateCommand<object>(ValidateExclusions, OnCanValidateExclusions);
            CancelExclusionsCommand = new DelegateCommand<object>(CancelExclusions, OnCanCancelExclusions);
            RetrieveExclusionsInfos();
            // Category exclusion starts enabled only when at least one category flag was saved;
            // this runs after loading because it reads Exclusion, and Exclusion is null-guarded
            // here while the other setters already tolerate null.
            CategoriesIsExcluded = Exclusion != null && (Exclusion.IsAudios || Exclusion.IsPictures || Exclusion.IsVideos);
            SizeIsExcluded = Exclusion != null && Exclusion.IsSize;
            // Bounds are in megabytes; they are set after the exclusion is loaded and are not
            // checked against ExclusionSize here.
            MaximumSize = 4812;
            MinimumSize = 200;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Retrieves exclusions information reads from file.
        /// </summary>
        public void RetrieveExclusionsInfos()
        {
            // Retrieve the exclusions from file; an empty record stands in when none can be loaded
            Exclusion = ExclusionManagement.LoadExclusionInfo() ?? new ExclusionInfo();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Validates exclusions selection, saves it and navigates back to SystemBackupMainView.
        /// </summary>
        private void ValidateExclusions(object o)
        {
            // Size exclusion is stored on Exclusion even while the switch is off, so it is cleared
            // here just before saving; otherwise a hidden size would persist.
            if (!SizeIsExcluded)
            {
                Exclusion.SetNoSize();
            }
            // Save updated exclusions to file
            ExclusionManagement.SaveExclusionInfo(Exclusion);

            // Both validate and cancel rebuild the main view model, so the main screen rereads its
            // data instead of reusing an old instance.
            var v = new SystemBackupMainView { VM = new SystemBackupMainViewModel() };
            ViewBase.ChangeSubView(v, true);
        }

        /// <summary>
        /// Indicates whether the command ValidateExclusions() can be called or not.
        /// </summary>
        private static bool OnCanValidateExclusions(object o)
        {
            return true;
        }

        /// <summary>
        /// Cancels exclusions selection and navigates back to SystemMainView.
        /// </summary>
        private void CancelExclusions(object o)
        {
            // Unsaved edits live only in this view model's Exclusion and are dropped simply by
            // leaving the screen.
            var v = new SystemBackupMainView { VM = new SystemBackupMainViewModel() };
            ViewBase.ChangeSubView(v, true);
        }

        /// <summary>
        /// Indicates whether the command CancelExclusions() can be called or not.
        /// </summary>
        private static bool OnCanCancelExclusions(object o)
        {
            return true;
        }
        #endregion
    }
}
