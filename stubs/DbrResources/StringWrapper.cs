// Stand-in for the maker's DbrResources.StringWrapper (absent): a bindable wrapper of one string for list controls.
using System.ComponentModel;

namespace DbrResources
{
    public class StringWrapper : INotifyPropertyChanged
    {
        private string _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("Value"));
            }
        }
    }
}
