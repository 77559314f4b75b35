/*
 * Supplies the About screen's version and key as fixed values assigned in the constructor; only
 * Key raises a change notification when reassigned, Version does not.
 */
using STUIMvvmCommon.ViewModel;

namespace BelmeRa.Implementation.About
{
    public class AboutViewModel :ViewModelBase
    {
        private string _key;

        public string Version { get; set; }

        public string Key
        {
            get { return _key; }
            set 
            { 
                _key = value;
                OnPropertyChanged("Key");
            }
        }

        public AboutViewModel()
        {
            Version = "0.0.0.42";
            Key = "GE41-WEF2-BNSO-WERF";
        }
    }
}
