/*
 * Backs the first step of the recovery media flow, where the user picks USB or another drive type.
 * The choice lives in IsOnUsb, starting as true, and is copied into the shared
 * RecoveryMediaUserSelection only when the validate command runs, after which the disclaimer sub
 * view is shown. Title and Description are fetched by key from the translation manager once, at
 * construction.
 */
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.RecoveryMedia.Adr;

namespace BelmeRa.Implementation.RecoveryMedia.ADR
{
	using TranslateFrmk;

	internal class DeviceTypeSelectionViewModel : ViewModelBase
	{
		#region Properties

		private bool _isOnUsb;
		public bool IsOnUsb
		{
			get { return _isOnUsb; }
			set
			{
				_isOnUsb = value;
				OnPropertyChanged("IsOnUsb");
			}
		}

		private string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged("Title");
			}
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				OnPropertyChanged("Description");
			}
		}

		#endregion

		#region Commands

		public ICommand ValidateDeviceCommand { get; set; }

		#endregion

		#region Constructor

		public DeviceTypeSelectionViewModel()
		{
			ValidateDeviceCommand = new DelegateCommand<object>(ValidateDevice, OnCanValidateDevice);

			// Every new instance starts on USB, so returning here from later steps resets the
			// on-screen choice.
			IsOnUsb = true;
			// Looked up once; the stored strings do not follow a later change in the translation
			// source.
			Title = GenericTranslateManager.GetInstance().getValueByKey("IDS_BURN_013");
			Description = GenericTranslateManager.GetInstance().getValueByKey("IDS_ADR_002");
		}

		#endregion

		#region Methods

		#region ValidateDevice

		/// <summary>
		/// Replaces the current sub view. The chosen device type is kept in the recovery media
		/// selection for the disclaimer's next step.
		/// </summary>
		private void ValidateDevice(object o)
		{
			// Must be written before leaving this step: DisclaimerViewModel.Continue reads this
			// shared value to choose USB or drive selection.
			ApplicationEnvironment.GetInstance().RecoveryMediaUserSelection.IsOnUsb = IsOnUsb;
			DisclaimerView subView = new DisclaimerView();
			subView.VM = new DisclaimerViewModel();
            ViewBase.ChangeSubView(subView, true);
		}

		private static bool OnCanValidateDevice(object o)
		{
			return true;
		}

		#endregion

		#endregion
	}
}
