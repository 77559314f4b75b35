using System.Windows;
using System.Windows.Input;
using TranslateFrmk;
using STUICore;
using STUICore.Restore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Restore;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

namespace BelmeRa.Implementation.Restore.Data
{
    /// <summary>
    /// Progress screen for a restore from a backup. In this class only the cancel confirmation
    /// changes its state: Yes ends the restore and goes back to the restore hub.
    /// </summary>
    internal class RestoreProcessViewModel : ViewModelBase
    {
        private int _progression;
        private bool _isCancelationAllowed;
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
        /// Gets or sets a value indicating whether this <see cref="RestoreProcessViewModel"/> is cancelation allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if cancelation is allowed; otherwise, <c>false</c>.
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
        /// Initializes a new instance of the <see cref="RestoreProcessViewModel"/> class.
        /// </summary>
        public RestoreProcessViewModel()
        {
            Progression = 0;
            IsCancelationAllowed = false;
            CancelCreationCommand = new DelegateCommand<object>(CancelRestore, OnCanCancelRestore);



            // Locks the UI while the restore runs; a confirmed cancel unlocks it.
            ViewBase.LockUI(false);
        }

        /// <summary>
        /// Manage confirmation of the cancellation.
        /// </summary>
        /// <param name="messageBoxResult">Results of the confirmation.</param>
        /// <returns>True if the callback has been processed</returns>
        private bool ConfirmCancellationCallback(MessageBoxResult messageBoxResult)
        {
            // Yes ends the restore: the UI is unlocked and the restore hub is shown as its content
            // screen's cancel shows it. No and Cancel leave the restore running.
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                IsCancelationAllowed = false;
                ViewBase.UnLockUI();
                var hub = new RestoreMain();
                ViewBase.ChangeMainView(hub, true);
                hub.VM = new RestoreMainViewModel();
            }

            return true;
        }

        /// <summary>
        /// Method called when we cancel restore procedure
        /// We ask the user to confirm the cancellation
        /// </summary>
        /// <param name="o">Object passed from the command</param>
        /// <see cref="ICommand"/>
        private void CancelRestore(object o)
        {
            // The prompt text comes from the shared translation key that the other process screens
            // also use.
            ViewModelSimulationFactory.ShowMessageBox.Invoke(GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_024"), MessageBoxButton.YesNoCancel,
                                                             ConfirmCancellationCallback);
        }

        /// <summary>
        /// Checks if the restore procedure can be cancelled.
        /// </summary>
        /// <param name="o">Object passed from the command</param>
        /// <returns>True if the cancellation is allowed, otherwise false</returns>
        private static bool OnCanCancelRestore(object o)
        {
            return true;
        }
    }
}
