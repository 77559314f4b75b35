/*
 * Backs the disclaimer step of the recovery media flow, reached from device type selection.
 * Continue branches on the IsOnUsb value kept in the shared RecoveryMediaUserSelection. Decline
 * returns to device type selection, and the excluded items command opens a list whose Back returns
 * here. Each move replaces the current sub view with a newly built view and view model.
 */
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Common.Burning;
using STUIViews.RecoveryMedia.Adr;

namespace BelmeRa.Implementation.RecoveryMedia.ADR
{
	internal class DisclaimerViewModel : ViewModelBase
	{
		#region Commands

		public ICommand ContinueCommand { get; set; }
		public ICommand DeclineCommand { get; set; }
		public ICommand ExludedItemsCommand { get; set; }

		#endregion

		#region Constructor

		public DisclaimerViewModel()
		{
			ContinueCommand = new DelegateCommand<object>(Continue, OnCanContinue);
			DeclineCommand = new DelegateCommand<object>(Decline, OnCanDecline);
			ExludedItemsCommand = new DelegateCommand<object>(OpenExcludedItems, OnCanOpenExcludedItems);
		}

		#endregion

		#region Methods

		#region Continue

		private void Continue(object o)
		{
			// Reads the shared selection written by DeviceTypeSelectionViewModel.ValidateDevice,
			// not any state in this class.
			if (ApplicationEnvironment.GetInstance().RecoveryMediaUserSelection.IsOnUsb)
			{
				ViewBase.ChangeSubView(new UsbDriveSelectionView { VM = new UsbDriveSelectionViewModel() }, true);
				// Returning here keeps the drive selection view from replacing the USB view just
				// shown.
				return;
			}
			DriveSelectionView subView = new DriveSelectionView();
			subView.VM = new DriveSelectionViewModel();
            ViewBase.ChangeSubView(subView, true);
		}

		private static bool OnCanContinue(object o)
		{
			return true;
		}

		#endregion

		#region Decline

		/// <summary>
		/// The new DeviceTypeSelectionViewModel shows USB again, while the shared selection keeps
		/// the last value until ValidateDevice runs again.
		/// </summary>
		private void Decline(object o)
		{
			DeviceTypeSelectionView subView = new DeviceTypeSelectionView();
			subView.VM = new DeviceTypeSelectionViewModel();
            ViewBase.ChangeSubView(subView, true);
		}

		private static bool OnCanDecline(object o)
		{
			return true;
		}

		#endregion

		#region Open ExcludedItems

		/// <summary>
		/// ExcludedViewViewModel.Back rebuilds this disclaimer with a new view model.
		/// </summary>
		private void OpenExcludedItems(object o)
		{
			ExcludedView view = new ExcludedView();
			view.VM = new ExcludedViewViewModel();
            ViewBase.ChangeSubView(view, true);
		}

		private static bool OnCanOpenExcludedItems(object o)
		{
			return true;
		}

	#endregion

		#endregion
	}
}
