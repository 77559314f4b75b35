// Stand-in for the maker's STUIMvvmCommon.ViewModel.ViewModelBase (absent): the notifying base of every view model.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using STUIMvvmCommon.View;

namespace STUIMvvmCommon.ViewModel
{
    /// <summary>
    /// A DependencyObject (view models register dependency properties on themselves) that raises
    /// PropertyChanged, and RequestClose when its window should close.
    /// </summary>
    public class ViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler RequestClose;

        /// <summary>
        /// The UI dispatcher: the one captured by Execute.InitializeWithDispatcher, else the one
        /// this view model was created on.
        /// </summary>
        public Dispatcher MainDispatcher
        {
            get { return Execute.UIDispatcher ?? Dispatcher; }
        }

        /// <summary>
        /// A window may close while no process has locked the UI.
        /// </summary>
        public bool AllowWindowClosure
        {
            get { return !ViewBase.IsUILocked; }
        }

        public virtual bool IsWindowClosureAllowed()
        {
            return AllowWindowClosure;
        }

        /// <summary>
        /// Called by ViewBase on the view model of a view that is left, to stop its timers and events.
        /// </summary>
        public virtual void ClearEvent()
        {
        }

        /// <summary>
        /// Reloads the shown data when the view is shown again; nothing to reload by default.
        /// </summary>
        public virtual void RefreshDataContent()
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnRequestClose(object sender)
        {
            EventHandler handler = RequestClose;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }
    }
}
