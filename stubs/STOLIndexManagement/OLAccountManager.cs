// Stand-in for the maker's STOLIndexManagement (absent): the online backup client over a local "OnlineStorage" folder; sign-in is a plain not-signed-in stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using STCommonData.BackupManagement;
using STOLIndexManagement.API.Model;
using Stubs;

namespace STOLIndexManagement
{
    public enum DeleteReasonCodeError
    {
        Success,
        ErrorAllFile,
        ErrorSomeFile,
        ErrorTimeOut
    }

    public class OLAccount
    {
        public string Login { get; set; }
        public string PassWord { get; set; }
    }

    public class OLAccountSettings
    {
        public string accountname { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public int autorenew { get; set; }
        public string brand { get; set; }
        public string businessphone { get; set; }
        public string cellphone { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string customernumber { get; set; }
        public string emailaddress { get; set; }
        public string firstname { get; set; }
        public string homenumber { get; set; }
        public string language { get; set; }
        public string lastname { get; set; }
        public string licensekey { get; set; }
        public string lob { get; set; }
        public string mod { get; set; }
        public string postal { get; set; }
        public string servicetag { get; set; }
        public string sku { get; set; }
        public string state { get; set; }
    }

    /// <summary>
    /// The online account and the deletion of its stored files. The online storage is the folder
    /// OnlineStorage.FolderPath; there is no account server, so nobody is signed in.
    /// </summary>
    public class OLAccountManager
    {
        public event Action<int, string> OnNotifyDeleteFileProgressInfo;

        public event Action<List<object>, DeleteReasonCodeError> OnDeleteEnd;

        public OLAccountInfo CurrentAccount { get; private set; }

        /// <summary>
        /// Reads the account from the server. There is none, so the account is a not-signed-in one:
        /// no purchase, already expired.
        /// </summary>
        public void RefreshCurrentAccountInfoExtended(bool forceRefresh)
        {
            CurrentAccount = new OLAccountInfo();
        }

        /// <summary>
        /// Deletes one stored file version from the online storage.
        /// </summary>
        public void StartDeleteFile(IFileVersion fileVersion)
        {
            Delete(fileVersion);
        }

        /// <summary>
        /// Deletes stored file versions (IFileVersion) and folders (IFolder), reporting progress after
        /// each one, and raises OnDeleteEnd with the items that could not be deleted before returning.
        /// A failed file version is reported by its IFile.
        /// </summary>
        public void StartDeleteFileAndFolderCollection(List<object> items)
        {
            var errors = new List<object>();
            for (int i = 0; i < items.Count; i++)
            {
                var fileVersion = items[i] as IFileVersion;
                var folder = items[i] as IFolder;
                string name = fileVersion != null ? fileVersion.File.Name : folder != null ? folder.Name : string.Empty;
                if (!Delete(items[i]))
                {
                    errors.Add(fileVersion != null ? fileVersion.File : items[i]);
                }

                var progress = OnNotifyDeleteFileProgressInfo;
                if (progress != null)
                {
                    progress((i + 1) * 100 / items.Count, name);
                }
            }

            DeleteReasonCodeError code = errors.Count == 0 ? DeleteReasonCodeError.Success
                : errors.Count == items.Count ? DeleteReasonCodeError.ErrorAllFile
                : DeleteReasonCodeError.ErrorSomeFile;
            var end = OnDeleteEnd;
            if (end != null)
            {
                end(errors, code);
            }
        }

        // Deletes a stored file version or folder; false when it is not in the online storage or the
        // delete fails.
        private static bool Delete(object item)
        {
            var fileVersion = item as IFileVersion;
            var folder = item as IFolder;
            try
            {
                if (fileVersion != null)
                {
                    string path = Path.Combine(fileVersion.File.ParentFolder.FullPath, fileVersion.File.Name);
                    if (!OnlineStorage.Contains(path) || !File.Exists(path))
                    {
                        return false;
                    }
                    File.Delete(path);
                    return true;
                }
                if (folder != null)
                {
                    if (!OnlineStorage.Contains(folder.FullPath) || !Directory.Exists(folder.FullPath))
                    {
                        return false;
                    }
                    Directory.Delete(folder.FullPath, true);
                    return true;
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return false;
        }
    }

    /// <summary>
    /// The local folder that stands in for the online backup storage.
    /// </summary>
    internal static class OnlineStorage
    {
        public static string FolderPath
        {
            get
            {
                string path = Path.Combine(StubSettings.DataRoot, "OnlineStorage");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Whether the path lies inside the online storage folder (not the folder itself).
        public static bool Contains(string path)
        {
            string root = Path.GetFullPath(FolderPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return !string.IsNullOrEmpty(path) && Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
