// Stand-in for the maker's STUIMvvmCommon.ViewModel.ProcessInfo (absent): one notifying row of a step-progress list.
using System.ComponentModel;

namespace STUIMvvmCommon.ViewModel
{
    /// <summary>
    /// The state of a step. The files spell each state several ways; the spellings of one state are one value.
    /// </summary>
    public enum ProcessControlState
    {
        // Not started yet.
        None,
        Idle = None,
        Wait = None,
        Waiting = None,
        Pending = None,
        NotProcessed = None,
        nonselected = None,
        // Not started, shown with the error look.
        IdleInError,
        // Not known yet.
        Inconsistent,
        // Running.
        Running,
        InProgress = Running,
        Processing = Running,
        selected = Running,
        // Finished.
        Completed,
        Done = Completed,
        Processed = Completed,
        Success = Completed,
        Ok = Completed,
        ok = Completed
    }

    public class ProcessInfo : INotifyPropertyChanged
    {
        private string _description;
        private string _descriptionEx;
        private string _currentFile;
        private ProcessControlState _state;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        public string DescriptionEx
        {
            get { return _descriptionEx; }
            set { _descriptionEx = value; OnPropertyChanged("DescriptionEx"); }
        }

        public string CurrentFile
        {
            get { return _currentFile; }
            set { _currentFile = value; OnPropertyChanged("CurrentFile"); }
        }

        public ProcessControlState State
        {
            get { return _state; }
            set { _state = value; OnPropertyChanged("State"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
