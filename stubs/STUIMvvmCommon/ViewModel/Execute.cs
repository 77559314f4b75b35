// Stand-in for the maker's STUIMvvmCommon.ViewModel.Execute (absent): keeps the UI dispatcher for later use.
using System.Windows.Threading;

namespace STUIMvvmCommon.ViewModel
{
    public static class Execute
    {
        internal static Dispatcher UIDispatcher { get; private set; }

        /// <summary>
        /// Keeps the dispatcher of the calling (UI) thread.
        /// </summary>
        public static void InitializeWithDispatcher()
        {
            UIDispatcher = Dispatcher.CurrentDispatcher;
        }
    }
}
