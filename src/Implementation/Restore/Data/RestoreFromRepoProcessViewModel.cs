using System.Windows.Input;
using TranslateFrmk;
using STUIComponents.SelectiveRecovery;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Restore.DataRestore;

namespace BelmeRa.Implementation.Restore.Data
{
    /// <summary>
    /// Tracks a repository restore through handler callbacks and maps the outcome to a result code.
    /// </summary>
    internal class RestoreFromRepoProcessViewModel : ViewModelBase
    {
        private int _progression;
        private bool _isCancelationAllowed;
        private RestoreErrorCode _restoreErrorCode;

        /// <summary>
        /// Gets or sets the progression.
        /// </summary>
        /// <value>The progression.</value>
        public int Progression
        {
            get { return _progression; }
            set
            {
                _progression = value;
                OnPropertyChanged("Progression");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="RestoreFromRepoProcessViewModel"/> is cancelation allowed.
        /// </summary>
        /// <value>
        /// <c>true</c> if cancelation is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelationAllowed
        {
            get { return _isCancelationAllowed; }
            set
            {
                _isCancelationAllowed = value;
                OnPropertyChanged("IsCancelationAllowed");
            }
        }

        /// <summary>
        /// Gets or sets the command used to cancel the restore.
        /// </summary>
        /// <value>The cancellation command.</value>
        public ICommand CancelCreationCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreFromRepoProcessViewModel"/> class.
        /// </summary>
        public RestoreFromRepoProcessViewModel()
        {
            Progression = 0;
            IsCancelationAllowed = false;
            CancelCreationCommand = new DelegateCommand<object>(CancelRestore, OnCanCancelRestore);

            // The handler is held only in a local variable. Its callbacks point back to this
            // instance.
            var recoveryHandler = new PhSelectRecoveryHandler();
            recoveryHandler.RestoreEndEvent = RestoreEnd;
            recoveryHandler.PositionChanged = PositionChangedEventHandler;
            recoveryHandler.RangeChanged = ExtractionRangeChangedEventHandler;
            recoveryHandler.RestoreErrorEvent = RestoreErrorEventhandler;
            recoveryHandler.Cancelled = CancelledEventHandler;
            recoveryHandler.RestoreOverwrite = RestoreOverWriteFileInformationEventHandler;

            // Locks the UI once the handlers are wired; a confirmed cancel unlocks it.
            ViewBase.LockUI(false);
        }

        private void RestoreEnd(RestoreEndEventArgs e)
        {
            // A cancel or an error seen earlier outranks the end event, so only a clean run is
            // recorded as success.
            if (_restoreErrorCode != RestoreErrorCode.Cancelled && _restoreErrorCode != RestoreErrorCode.Error)
            {
                _restoreErrorCode = RestoreErrorCode.Success;
            }
        }

        private void ExtractionRangeChangedEventHandler(ExtractionRangeChangedEventArgs e)
        {
        }

        private void RestoreErrorEventhandler(RestoreErrorEventArgs e)
        {
            _restoreErrorCode = RestoreErrorCode.Error;
        }

        private void PositionChangedEventHandler(PositionChangedEventArgs e)
        {
            // The position is cast to int. Any fractional part is dropped.
            Progression = (int)e.newPosition;
        }

        private void CancelledEventHandler(CancelEventArgs e)
        {
            _restoreErrorCode = RestoreErrorCode.Cancelled;
        }

        private void RestoreOverWriteFileInformationEventHandler(RestoreOverWriteFileInformationeventArgs e)
        {
        }

        /// <summary>
        /// Manage confirmation of the cancellation.
        /// </summary>
        /// <param name="messageBoxResult">Results of the confirmation.</param>
        /// <returns>True if the callback has been processed</returns>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            // Yes ends the restore: the UI is unlocked and the data restore choice is shown again,
            // as the content screen's cancel shows it. No and Cancel change nothing, and the
            // callback returns true for every answer.
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                IsCancelationAllowed = false;
                ViewBase.UnLockUI();
                ViewBase.ChangeSubView(new DataRestoreMain { VM = new DataRestoreMainViewModel() }, true);
            }

            return true;
        }

        private void CancelRestore(object o)
        {
            ViewModelSimulationFactory.ShowMessageBox.Invoke(GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_024"), MessageBoxButton.YesNoCancel,
                                                             ConfirmCancellationCallback);
        }

        private static bool OnCanCancelRestore(object o)
        {
            return true;
        }

        private enum RestoreErrorCode
        {
            Success = 0,
            Cancelled = 1,
            Error = 2
        }
    }
}
