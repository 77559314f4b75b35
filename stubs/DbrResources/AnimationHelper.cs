// Stand-in for the maker's DbrResources.AnimationHelper (absent): an animated page change, done here as a plain main-view change.
using System.Windows.Controls;
using ViewBase = STUIMvvmCommon.View.ViewBase;

namespace DbrResources
{
    public static class AnimationHelper
    {
        public enum TransitionChoose
        {
            None,
            NextView,
            SlideFromBottom
        }

        /// <summary>
        /// Shows the view as the main view (the host is the main window's content host); the
        /// animation is not played.
        /// </summary>
        public static void ChangeView(ContentControl host, ViewBase view, bool animate = false, TransitionChoose transition = TransitionChoose.None)
        {
            ViewBase.ChangeMainView(view, animate);
        }
    }
}
