// Stand-in support (not the maker's code): the hook that answers modal dialogs when there is no screen, and the base of the window stand-ins.
using System;
using STUIMvvmCommon.ViewModel;

namespace Stubs
{
    /// <summary>
    /// A host or a test sets Show; each modal dialog (a window stand-in or the shell folder picker) is handed
    /// to it when it opens, and the hook acts as the user there (pick a scenario and apply, answer, close).
    /// With no hook set a dialog returns at once.
    /// </summary>
    public static class DialogHost
    {
        public static Action<object> Show { get; set; }
    }

    /// <summary>
    /// A modal window without a screen: ShowDialog hands the window to DialogHost.Show and returns when the
    /// hook returns; Close records that the window was closed.
    /// </summary>
    public abstract class DialogWindow
    {
        public ViewModelBase VM { get; set; }

        public bool IsClosed { get; private set; }

        public void ShowDialog()
        {
            Action<object> show = DialogHost.Show;
            if (show != null)
                show(this);
        }

        public void Close()
        {
            IsClosed = true;
        }
    }
}
