/*
 * Holds the text shown by the crash window and raises a change notification when it is set, so a
 * bound view updates.
 */
using STUIMvvmCommon.ViewModel;

namespace BelmeRa
{
    public class CrashWindowViewModel : ViewModelBase
    {
        public CrashWindowViewModel()
        {
        
        }

        #region Fields

        private string _message;

        #endregion

        #region Properties


        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        #endregion
    }
}
