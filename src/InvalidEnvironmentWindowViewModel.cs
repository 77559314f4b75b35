/*
 * Holds the text for the invalid environment window; Message is null until a caller sets it, and
 * setting it notifies the bound view.
 */
using STUIMvvmCommon.ViewModel;
using System.Windows;

namespace BelmeRa
{
    public class InvalidEnvironmentWindowViewModel : ViewModelBase
    {
        private string _message;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }    

        public InvalidEnvironmentWindowViewModel()
        {
            
        }
    }
}
