// Stand-in for the maker's STUIMvvmCommon.View.ViewBase (absent): the base of every view and the main window's navigation state.
using System;
using STUIMvvmCommon.ViewModel;

namespace STUIMvvmCommon.View
{
    /// <summary>
    /// A view holds its view model. The statics keep the main view and sub view shown and whether a
    /// running process has locked the UI, so a host or a test can see where a command led.
    /// </summary>
    public class ViewBase
    {
        /// <summary>
        /// Raised on each view change with the view shown and true when it is the main view.
        /// </summary>
        public static event Action<ViewBase, bool> ViewShown;

        public static ViewBase CurrentMainView { get; private set; }

        public static ViewBase CurrentSubView { get; private set; }

        public static bool IsUILocked { get; private set; }

        public object DataContext { get; set; }

        public ViewModelBase VM
        {
            get { return DataContext as ViewModelBase; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Shows a whole page; its sub view is empty until the page sets one. The flag (animate) has no
        /// effect here.
        /// </summary>
        public static void ChangeMainView(ViewBase view, bool animate = false)
        {
            ClearEvents(CurrentSubView, view);
            ClearEvents(CurrentMainView, view);
            CurrentSubView = null;
            CurrentMainView = view;
            OnViewShown(view, true);
        }

        /// <summary>
        /// Shows a view in the sub-view area of the current page. The flag (animate) has no effect here.
        /// </summary>
        public static void ChangeSubView(ViewBase view, bool animate = false)
        {
            ClearEvents(CurrentSubView, view);
            CurrentSubView = view;
            OnViewShown(view, false);
        }

        /// <summary>
        /// Locks navigation while a process runs, until UnLockUI. The flag is not used here.
        /// </summary>
        public static void LockUI(bool flag)
        {
            IsUILocked = true;
        }

        public static void UnLockUI()
        {
            IsUILocked = false;
        }

        // The view model of a view that is left stops its timers and events.
        private static void ClearEvents(ViewBase leaving, ViewBase coming)
        {
            if (leaving != null && leaving != coming && leaving.VM != null)
                leaving.VM.ClearEvent();
        }

        private static void OnViewShown(ViewBase view, bool isMainView)
        {
            Action<ViewBase, bool> handler = ViewShown;
            if (handler != null)
                handler(view, isMainView);
        }
    }
}
