/*
 * Backs the repository content screen: validating shows the repository restore progress screen,
 * and cancelling returns to the data restore choice screen. Both switches use ChangeSubView, not
 * the ChangeMainView used by the content and index screens.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using TranslateFrmk;
using STUICore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Restore.DataRestore;
using STUIComponents.SelectiveRecovery;

namespace BelmeRa.Implementation.Restore.Data
{
    internal class RepoContentViewModel : ViewModelBase
    {

        /// <summary>
        /// Gets or sets the command used to validate the content selection.
        /// </summary>
        /// <value>The validation command.</value>
        public ICommand ValidateContentSelectionCommand { get; set; }

        /// <summary>
        /// Gets or sets the command used to cancel the content selection.
        /// </summary>
        /// <value>The cancellation command.</value>
        public ICommand CancelContentSelectionCommand { get; set; }


        public RepoContentViewModel()
        {
            ValidateContentSelectionCommand = new DelegateCommand<object>(ValidateContentSelection, OnCanValidateContentSelection);
            CancelContentSelectionCommand = new DelegateCommand<object>(CancelContentSelection, OnCanCancelContentSelection);
        }


        private void ValidateContentSelection(object o)
        {
            // Building RestoreFromRepoProcessViewModel wires its recovery handler events and locks
            // the UI until a confirmed cancel.
            var processView = new ProcessView { VM = new RestoreFromRepoProcessViewModel() };
            ViewBase.ChangeSubView(processView, true);
        }


        private static bool OnCanValidateContentSelection(object o)
        {
            return true;
        }

        private void CancelContentSelection(object o)
        {
            // A fresh DataRestoreMainViewModel is built each time; the shared RestoreProfile is
            // reset only when one of its commands runs.
            ViewBase.ChangeSubView(new DataRestoreMain { VM = new DataRestoreMainViewModel() }, true);
        }


        private static bool OnCanCancelContentSelection(object o)
        {
            return true;
        }
    }
}
