/*
 * Wraps the shell folder picker from ShellLib for use from a WPF window. Each ShowDialog call
 * creates a new ShellBrowseForFolderDialog, owns it to the window's HWND, roots it at the desktop,
 * subscribes the two handlers and shows it; on success SelectedPath takes the chosen FullName and
 * the result is true, otherwise false. The IUnknown handler installs a StfFilter on the dialog's
 * IFolderFilterSite, and the selection handler resolves the selected item's parsing name. Dispose
 * drops the references to the dialog and owner.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using ShellLib;
using STUICore.Core;
using System.Runtime.InteropServices;
using ShellLib.Sample;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;

namespace STUIViewModels
{
    /// <summary>
    /// A Wrapper class that use the Shell32 in order to browse folders
    /// </summary>
    public class syrevanFolderBrowserDialog : IDisposable
    {
        private bool disposed = false;
        private Window owner;
        private string Title;

        /// <summary>
        /// Replaced on every ShowDialog call, so the handlers attach to a fresh instance each time.
        /// </summary>
        private ShellBrowseForFolderDialog FolderDialog;

        /// <summary>
        /// Gets the directory the user selected
        /// </summary>
        public string SelectedPath { get; private set; }

        /// <summary>
        /// Creates an instance FolderBrowserDialog
        /// </summary>
        ///<param name="Owner">the parent of this dialog</param>
        ///<param name="Title">the title of the dialog</param>
        public syrevanFolderBrowserDialog(Window Owner, string Title)
        {
            this.owner = Owner;
            this.Title = Title;
        }

        /// <summary>
        /// Shows the dialog a fixed size
        /// </summary>
        /// <returns>Nullable boolean depending of the status value of the call</returns>
        public bool? ShowDialog()
        {
            // Both branches below assign true or false, so the null start value is never returned.
            bool? myReturnValue = null;

            // WindowInteropHelper gives IntPtr.Zero if the owner window has no HWND yet, in which
            // case the dialog gets no owner.
            IntPtr handle = new WindowInteropHelper(owner).Handle;
            FolderDialog = new ShellBrowseForFolderDialog();
            
            FolderDialog.hwndOwner = handle;
            // New-style dialog only; unlike the other overload, no edit box or shareable flag is
            // set.
            FolderDialog.DetailsFlags = ShellBrowseForFolderDialog.BrowseInfoFlag.BIF_NEWDIALOGSTYLE;
            FolderDialog.RootType = ShellBrowseForFolderDialog.RootTypeOptions.doNotSkipAny;
            FolderDialog.RootSpecialFolder = ShellApi.CSIDL.CSIDL_DESKTOP;
            FolderDialog.Title = Title;

            FolderDialog.OnIUnknown += FolderDialog_OnIUnknown;
            FolderDialog.OnSelChanged += FolderDialog_OnSelChanged;

            // Passes false for the flag the other overload exposes as UseCurrentIdentity.
            if (FolderDialog.ShowDialog(false))
            {
                SelectedPath = FolderDialog.FullName;
                myReturnValue = true;
            }
            else
            {
                myReturnValue = false;
            }
            return myReturnValue;
        }

        /// <summary>
        /// Shows the dialog with the possibility to see / not see drives + possibility for the current identity to be used for explorations.
        /// </summary>
        /// <param name="ShowRemovableDrive"></param>
        /// <param name="ShowNetworkDrive"></param>
        /// <param name="UseCurrentIdentity"></param>
        /// <returns>Nullable boolean depending of the status value of the call</returns>
        public bool? ShowDialog(bool ShowRemovableDrive, bool ShowNetworkDrive, bool UseCurrentIdentity = false)
        {
            bool? myReturnValue = null;

            IntPtr handle = new WindowInteropHelper(owner).Handle;
            FolderDialog = new ShellBrowseForFolderDialog();
            
            FolderDialog.SetShowRemovableDrive(ShowRemovableDrive);
            FolderDialog.SetShowNetWorkDrive(ShowNetworkDrive);
            FolderDialog.hwndOwner = handle;

            // Adding either drive kind also enables the typed-path edit box and shows shared
            // resources; with both false this matches the fixed overload's flags.
            if (ShowNetworkDrive || ShowRemovableDrive)
            {
                FolderDialog.DetailsFlags = ShellBrowseForFolderDialog.BrowseInfoFlag.BIF_NEWDIALOGSTYLE | ShellBrowseForFolderDialog.BrowseInfoFlag.BIF_EDITBOX | ShellBrowseForFolderDialog.BrowseInfoFlag.BIF_SHAREABLE;
            }
            else
            {
                FolderDialog.DetailsFlags = ShellBrowseForFolderDialog.BrowseInfoFlag.BIF_NEWDIALOGSTYLE;
            }

            FolderDialog.RootType = ShellBrowseForFolderDialog.RootTypeOptions.doNotSkipAny;
            FolderDialog.RootSpecialFolder = ShellApi.CSIDL.CSIDL_DESKTOP;
            FolderDialog.Title = Title;

            FolderDialog.OnIUnknown += FolderDialog_OnIUnknown;
            FolderDialog.OnSelChanged += FolderDialog_OnSelChanged;

            if (FolderDialog.ShowDialog(UseCurrentIdentity))
            {
                SelectedPath = FolderDialog.FullName;
                myReturnValue = true;
            }
            else
            {
                myReturnValue = false;
            }
            return myReturnValue;
        }

        private void FolderDialog_OnIUnknown(ShellBrowseForFolderDialog sender, ShellBrowseForFolderDialog.IUnknownEventArgs e)
        {
            // No interface pointer means there is no site to query, so no filter is installed.
            if (e.iunknown == IntPtr.Zero)
            {
                return;
            }

            IntPtr unknown;
            // Asks the shell object for its IFolderFilterSite interface, the hook through which a
            // filter can hide or show items.
            Marshal.QueryInterface(e.iunknown, ref ShellGUIDs.IID_IFolderFilterSite, out unknown);

            // Wraps the raw pointer in a runtime-callable object of the type supplied by
            // ShellFunctions so it can be cast and called.
            var obj = Marshal.GetTypedObjectForIUnknown(unknown, ShellFunctions.GetFolderFilterSiteType());
            // The wrapper holds its own reference; the one QueryInterface added is released.
            Marshal.Release(unknown);

            IFolderFilterSite folderFilterSite = (IFolderFilterSite)obj;

            folderFilterSite.SetFilter(new StfFilter());
                       
        }

        private void FolderDialog_OnSelChanged(ShellBrowseForFolderDialog sender, ShellBrowseForFolderDialog.SelChangedEventArgs e)
        {
            ShellApi.STRRET strret = new ShellApi.STRRET();
            IShellFolder desktopFolder = ShellFunctions.GetDesktopFolder();
            // SHGDN_FORPARSING asks for the full parsing name, a file-system path for ordinary
            // folders, which StrRetToBSTR then turns into a string.
            desktopFolder.GetDisplayNameOf(e.pidl, (uint)ShellApi.SHGNO.SHGDN_FORPARSING, ref strret);

            string strName = string.Empty;
            ShellApi.StrRetToBSTR(ref strret, ShellBrowseForFolderDialog.PidlRoot, ref strName);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag is set only on the disposing path; the method clears references and
        /// calls nothing on the dialog itself.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    FolderDialog = null;
                    owner = null;
                    this.disposed = true;
                }
            }
        }
    }
}
