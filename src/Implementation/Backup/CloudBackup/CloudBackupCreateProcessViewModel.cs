/*
 * Holds the bindable state for a cloud backup creation progress screen: overall and per-file
 * progress, whether cancellation is allowed, and a list of process entries. Setting Progression
 * also pushes the value to the taskbar progress through the TaskBarManagerInfoView instance.
 * ClearEvent hands CloseEvent to the thread pool and returns without waiting. An optional view to
 * go back to can be passed to the constructor.
 */
using System.Threading;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Controls;

using DbrResources;

using TranslateFrmk;
using t = TranslateFrmk;
using tf = TranslateFrmk;

using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using STUIMvvmCommon.Service;
using STUICore.Backup.Cloud;

using STUIViews.Backup.CloudBackup;


using System.Windows.Threading;
using System.Windows.Automation;

using STCommonData.Context;
using STUIMvvmCommon.TaskBar;
using ViewBase = STUIMvvmCommon.View.ViewBase;

namespace BelmeRa.Implementation.Backup.CloudBackup
{
    public class CloudBackupCreateProcessViewModel : ViewModelBase
    {
        #region Enums
        /// <summary>
        /// Result codes a backup run can end with. NONE is the first member, so it is the enum's
        /// default value.
        /// </summary>
        public enum BackupError
        {
            NONE,
            SUCESS,
            BACKUP_CANCEL_BY_USER,
            BACKUP_ERROR,
            BACKUP_ERROR_NETWORK
        }
        #endregion

        #region Variables
        private int _progression = 0;
        private int _fileProgression = 0;
        private bool _isCancelationAllowed = false;
        private ObservableCollection<ProcessInfo> _processInfos;

        /// <summary>
        /// The view to return to; it stays null when the parameterless constructor is used alone.
        /// </summary>
        private ViewBase backToView = null;
        #endregion

        #region Binding
        /// <summary>
        /// Each assignment also updates the taskbar progress, even when the value is unchanged.
        /// </summary>
        public int Progression
        {
            get
            {
                return _progression;
            }
            set
            {
                _progression = value;
                TaskBarManagerInfoView.GetInstance().ProgressValue = _progression;
                OnPropertyChanged("Progression");
            }
        }
        /// <summary>
        /// Raises the change only when the value differs, so repeated identical updates cause no
        /// binding refresh.
        /// </summary>
        public int FileProgression
        {
            get { return _fileProgression; }
            set
            {
                if (_fileProgression != value)
                {
                    _fileProgression = value;
                    OnPropertyChanged("FileProgression");
                }
            }
        }
        public bool IsCancelationAllowed
        {
            get
            {
                return _isCancelationAllowed;
            }
            set
            {
                _isCancelationAllowed = value;
                OnPropertyChanged("IsCancelationAllowed");
            }
        }
        public ObservableCollection<ProcessInfo> ProcessInfos
        {
            get
            {
                return _processInfos;
            }
            set
            {
                _processInfos = value;
                OnPropertyChanged("ProcessInfos");
            }
        }
        public ICommand CancelCreationCommand { get; private set; }

        /// <summary>
        /// Queues CloseEvent on a thread pool thread and does not wait for it to finish.
        /// </summary>
        public override void ClearEvent()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(CloseEvent));
        }

        private void CloseEvent(object state)
        {
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Runs the parameterless constructor first, then records the view to return to.
        /// </summary>
        public CloudBackupCreateProcessViewModel(ViewBase TargetBackView) : this()
        {
            backToView = TargetBackView;
        }

        public CloudBackupCreateProcessViewModel()
        {
        }
        #endregion
    }
}
