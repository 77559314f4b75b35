// Stand-in for the maker's ShellLib (absent): the Shell32 folder picker, with no shell here; the dialog goes to Stubs.DialogHost and a "pidl" is the path as a native string.
using System;
using System.Runtime.InteropServices;
using Stubs;

namespace ShellLib
{
    /// <summary>
    /// The folder picker. ShowDialog hands the dialog to DialogHost.Show; the hook picks a folder by setting
    /// FullName, or leaves it empty to cancel.
    /// </summary>
    public class ShellBrowseForFolderDialog
    {
        [Flags]
        public enum BrowseInfoFlag
        {
            BIF_EDITBOX = 0x0010,
            BIF_NEWDIALOGSTYLE = 0x0040,
            BIF_SHAREABLE = 0x8000
        }

        public enum RootTypeOptions
        {
            doNotSkipAny
        }

        public class IUnknownEventArgs : EventArgs
        {
            public IntPtr iunknown;
        }

        public class SelChangedEventArgs : EventArgs
        {
            public IntPtr pidl;
        }

        public IntPtr hwndOwner;
        public BrowseInfoFlag DetailsFlags;
        public RootTypeOptions RootType;
        public ShellApi.CSIDL RootSpecialFolder;
        public string Title;

        /// <summary>
        /// Raised when the dialog opens; with no shell there is no browser object, so the IUnknown is zero.
        /// </summary>
        public event Action<ShellBrowseForFolderDialog, IUnknownEventArgs> OnIUnknown;

        public event Action<ShellBrowseForFolderDialog, SelChangedEventArgs> OnSelChanged;

        /// <summary>
        /// The pidl of the root (the desktop); with no shell it has none.
        /// </summary>
        public static IntPtr PidlRoot
        {
            get { return IntPtr.Zero; }
        }

        /// <summary>
        /// The full path of the chosen folder, set by the hook.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Which drive kinds the caller lets the user browse: the hook's answer is not filtered here.
        /// </summary>
        public void SetShowRemovableDrive(bool show)
        {
        }

        public void SetShowNetWorkDrive(bool show)
        {
        }

        /// <summary>
        /// True when a folder was chosen. The listeners hear of the selection through its pidl, as from the
        /// shell. The identity flag has no effect here.
        /// </summary>
        public bool ShowDialog(bool useCurrentIdentity)
        {
            Action<ShellBrowseForFolderDialog, IUnknownEventArgs> iUnknown = OnIUnknown;
            if (iUnknown != null)
                iUnknown(this, new IUnknownEventArgs { iunknown = IntPtr.Zero });

            Action<object> show = DialogHost.Show;
            if (show != null)
                show(this);
            if (string.IsNullOrEmpty(FullName))
                return false;

            Action<ShellBrowseForFolderDialog, SelChangedEventArgs> selChanged = OnSelChanged;
            if (selChanged != null)
            {
                IntPtr pidl = ShellFunctions.GetPidlFromPath(FullName);
                try
                {
                    selChanged(this, new SelChangedEventArgs { pidl = pidl });
                }
                finally
                {
                    ShellFunctions.FreePidl(pidl);
                }
            }
            return true;
        }
    }

    public static class ShellApi
    {
        public enum CSIDL
        {
            CSIDL_DESKTOP = 0x0000
        }

        public enum SHGNO
        {
            SHGDN_FORPARSING = 0x8000
        }

        /// <summary>
        /// A name handed back by a shell folder: a native Unicode string.
        /// </summary>
        public struct STRRET
        {
            public IntPtr pOleStr;
        }

        /// <summary>
        /// Copies the name out of the STRRET and frees it there. The pidl is not needed for this form.
        /// </summary>
        public static void StrRetToBSTR(ref STRRET pstr, IntPtr pidl, ref string pbstr)
        {
            if (pstr.pOleStr == IntPtr.Zero)
                return;
            pbstr = Marshal.PtrToStringUni(pstr.pOleStr);
            Marshal.FreeHGlobal(pstr.pOleStr);
            pstr.pOleStr = IntPtr.Zero;
        }
    }

    public static class ShellGUIDs
    {
        public static Guid IID_IFolderFilterSite = new Guid("C0A651F5-B48B-11d2-B5ED-006097C686F6");
    }

    public interface IShellFolder
    {
        void GetDisplayNameOf(IntPtr pidl, uint uFlags, ref ShellApi.STRRET pName);
    }

    public interface IFolderFilterSite
    {
        void SetFilter(object filter);
    }

    public static class ShellFunctions
    {
        public static IShellFolder GetDesktopFolder()
        {
            return new DesktopFolder();
        }

        public static Type GetFolderFilterSiteType()
        {
            return typeof(IFolderFilterSite);
        }

        internal static IntPtr GetPidlFromPath(string path)
        {
            return Marshal.StringToHGlobalUni(path);
        }

        internal static string GetPathFromPidl(IntPtr pidl)
        {
            return pidl == IntPtr.Zero ? null : Marshal.PtrToStringUni(pidl);
        }

        internal static void FreePidl(IntPtr pidl)
        {
            if (pidl != IntPtr.Zero)
                Marshal.FreeHGlobal(pidl);
        }

        /// <summary>
        /// The desktop folder: every name is the full path the pidl holds, whatever the flags.
        /// </summary>
        private class DesktopFolder : IShellFolder
        {
            public void GetDisplayNameOf(IntPtr pidl, uint uFlags, ref ShellApi.STRRET pName)
            {
                string path = GetPathFromPidl(pidl);
                pName.pOleStr = path == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(path);
            }
        }
    }
}

namespace ShellLib.Sample
{
    /// <summary>
    /// The folder filter the picker is given through IFolderFilterSite; with no shell nothing asks it.
    /// </summary>
    public class StfFilter
    {
    }
}
