/*
 * Backs the RMC device-type choice. The title and description come from translation keys, IsOnUsb
 * starts true, and validating opens either the USB drive selection or the general drive selection
 * sub-view depending on that flag.
 */
using System.Windows.Input;
using STUICore.RecoveryMedia;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Common.Burning;
using TranslateFrmk;

namespace BelmeRa.Implementation.RecoveryMedia.RMC {
    // ReSharper disable once InconsistentNaming
    internal class DeviceTypeSelectionViewModel : ViewModelBase
    {
        private bool _isOnUsb;
        public bool IsOnUsb
        {
            get { return _isOnUsb; }
            set { _isOnUsb = value; OnPropertyChanged("IsOnUsb"); }
        }
        
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }
        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }
        public ICommand ValidateDeviceCommand { get; set; }

        public DeviceTypeSelectionViewModel()
            : base()
        {
            ValidateDeviceCommand = new DelegateCommand<object>(ValidateDevice, OnCanValidateDevice);
            // USB is preselected, so validating without changing the choice opens the USB drive
            // selection.
            IsOnUsb = true;
            Title = GenericTranslateManager.GetInstance().getValueByKey("IDS_HOME_003");
            Description = GenericTranslateManager.GetInstance().getValueByKey("IDS_RMC_001");
            
        }

        private void ValidateDevice(object o)
        {
            // Each branch creates a new view model on every call, replacing the current sub-view.
            if (IsOnUsb)
            {
                ViewBase.ChangeSubView(new UsbDriveSelectionView { VM = new UsbDriveSelectionViewModel() }, true);
            }
            else
            {
                ViewBase.ChangeSubView(new DriveSelectionView { VM = new DriveSelectionViewModel() }, true);
            }
        }

        // ReSharper disable once UnusedParameter.Local
        private static bool OnCanValidateDevice(object o)
        {
            return true;
        }
    }
}
