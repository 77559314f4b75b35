/*
 * Holds the device choice for OS media: IsOnUsb, true by default, decides whether ValidateDevice
 * opens the USB drive screen or the DriveSelectionViewModel screen, each with a newly built view
 * model. The title and description are read from translation keys once, in the constructor.
 */
using STUIMvvmCommon.ViewModel;
using System.Windows.Input;
using TranslateFrmk;
using Utilities = STUIMvvmCommon.View;

namespace BelmeRa.Implementation.RecoveryMedia.OsMedia
{
    class DeviceTypeSelectionViewModel : ViewModelBase
    {
        #region Properties

            #region IsOnUsb

        private bool _isOnUsb;
        public bool IsOnUsb
        {
            get { return _isOnUsb; }
            set { _isOnUsb = value; OnPropertyChanged("IsOnUsb"); }
        }

        #endregion

            #region Title

        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        #endregion

            #region Description

        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        #endregion

        #endregion

        #region Commands

        public ICommand ValidateDeviceCommand { get; set; }

        #endregion

        public DeviceTypeSelectionViewModel()
        {

            ValidateDeviceCommand = new DelegateCommand<object>(this.ValidateDevice, OnCanValidateDevice);

            // USB is the default choice, so validating without changing it opens the USB screen.
            IsOnUsb = true;

            Title = GenericTranslateManager.GetInstance().getValueByKey("IDS_BURN_012");
            Description = GenericTranslateManager.GetInstance().getValueByKey("IDS_OSMD_001");
        }

        private void ValidateDevice(object o)
        {

            if (IsOnUsb)
            {
                var view = new STUIViews.Common.Burning.UsbDriveSelectionView();
                view.VM = new UsbDriveSelectionViewModel();
                Utilities.ViewBase.ChangeSubView(view, true);
            }
            else
            {
                // DriveSelectionViewModel's constructor opens a modal scenario picker, so the
                // picker appears before the screen switches.
                var view = new STUIViews.Common.Burning.DriveSelectionView();
                view.VM = new DriveSelectionViewModel();
                Utilities.ViewBase.ChangeSubView(view, true);
            }



        }

        /// <summary>
        /// Always true, so validation is allowed whatever IsOnUsb holds.
        /// </summary>
        private static bool OnCanValidateDevice(object o)
        {
            return true;
        }
    }
}
