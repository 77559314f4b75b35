// Stand-in for the maker's STDataManagementLogic.ViewModels (absent): the backup index browser over real folders (online storage, or the local data backup's destination).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using STCommonData.BackupManagement;
using STCommonData.MVVMPatterns;
using STOLIndexManagement;
using STUICore.Backup.DataBackup;

namespace STDataManagementLogic.ViewModels
{
    public enum ManageTargetType
    {
        LocalFile,
        CloudFile
    }

    /// <summary>
    /// Lists the files of a backup store as a tree (SearchRoot), searches them by name and builds
    /// the lists of checked items to delete. The cloud store is the online storage folder; the local
    /// one is the destination folder of the local data backup profile.
    /// </summary>
    public class VMDataIndexManager : INotifyPropertyChanged
    {
        public VMDataIndexManager()
            : this(ManageTargetType.LocalFile)
        {
        }

        public VMDataIndexManager(ManageTargetType targetType)
        {
            SearchRoot = new VMSearchRoot(RootFolderOf(targetType));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public VMSearchRoot SearchRoot { get; private set; }

        /// <summary>
        /// The items StartBuildDeleteList found checked: an IFileVersion per file, an IFolder per folder.
        /// </summary>
        public List<object> DeleteListFileAndFolder { get; private set; }

        /// <summary>
        /// Collects the checked items of the tree into DeleteListFileAndFolder and raises
        /// PropertyChanged("DeleteList"). A checked folder stands for all it holds.
        /// </summary>
        public void StartBuildDeleteList()
        {
            var list = new List<object>();
            foreach (VMSavedItemTreeViewItem item in SearchRoot.Children)
            {
                AddChecked(item, list);
            }
            DeleteListFileAndFolder = list;
            OnPropertyChanged("DeleteList");
        }

        /// <summary>
        /// The file versions of an item: the file itself, or every file under a folder.
        /// </summary>
        public List<IFileVersion> StartBuildDeleteFile(VMSavedItemTreeViewItem item)
        {
            var list = new List<IFileVersion>();
            AddFileVersions(item, list);
            return list;
        }

        /// <summary>
        /// Reads again from disk the items beside the given one (its parent's children).
        /// </summary>
        public void RefreshParentChildren(VMSavedItemTreeViewItem item)
        {
            if (item.Parent == null)
            {
                SearchRoot.RequestSearch();
            }
            else
            {
                item.Parent.LoadChildren(SearchRoot.Query);
            }
        }

        private static string RootFolderOf(ManageTargetType targetType)
        {
            if (targetType == ManageTargetType.CloudFile)
            {
                return OnlineStorage.FolderPath;
            }
            ProfileInfo profile = ProfileManagement.LoadProfileInfo();
            return profile != null ? profile.DestinationFolder : null;
        }

        private static void AddChecked(VMSavedItemTreeViewItem item, List<object> list)
        {
            if (item.IsChecked)
            {
                list.Add(item.IsFolder ? (object)new SavedFolder(item.FullPath) : SavedFileVersion.Of(item.FullPath));
                return;
            }
            foreach (VMSavedItemTreeViewItem child in item.Children)
            {
                AddChecked(child, list);
            }
        }

        private static void AddFileVersions(VMSavedItemTreeViewItem item, List<IFileVersion> list)
        {
            if (!item.IsFolder)
            {
                list.Add(SavedFileVersion.Of(item.FullPath));
                return;
            }
            foreach (string file in Directory.GetFiles(item.FullPath, "*", SearchOption.AllDirectories))
            {
                list.Add(SavedFileVersion.Of(file));
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The root of the index tree and its search query.
    /// </summary>
    public class VMSearchRoot
    {
        private readonly string rootFolder;

        internal VMSearchRoot(string rootFolder)
        {
            this.rootFolder = rootFolder;
            Query = new SearchQuery();
            Children = new ObservableCollection<VMSavedItemTreeViewItem>();
        }

        public SearchQuery Query { get; private set; }

        public ObservableCollection<VMSavedItemTreeViewItem> Children { get; private set; }

        /// <summary>
        /// Fills Children with the store's files whose names match the query, and their folders.
        /// </summary>
        public void RequestSearch()
        {
            Children.Clear();
            if (string.IsNullOrEmpty(rootFolder) || !Directory.Exists(rootFolder))
            {
                return;
            }
            foreach (VMSavedItemTreeViewItem item in VMSavedItemTreeViewItem.Load(rootFolder, null, Query))
            {
                Children.Add(item);
            }
        }
    }

    public class SearchQuery
    {
        /// <summary>
        /// A file name pattern (with * and ?) or a part of the name; empty matches every file.
        /// </summary>
        public string FileNameConstraint { get; set; }

        internal bool Matches(string fileName)
        {
            if (string.IsNullOrEmpty(FileNameConstraint))
            {
                return true;
            }
            string pattern = FileNameConstraint.IndexOfAny(new[] { '*', '?' }) >= 0
                ? "^" + Regex.Escape(FileNameConstraint).Replace(@"\*", ".*").Replace(@"\?", ".") + "$"
                : Regex.Escape(FileNameConstraint);
            return Regex.IsMatch(fileName, pattern, RegexOptions.IgnoreCase);
        }
    }

    /// <summary>
    /// A saved file or folder of the index tree.
    /// </summary>
    public class VMSavedItemTreeViewItem : MVVMTreeViewItemBase
    {
        private VMSavedItemTreeViewItem(string fullPath, bool isFolder, VMSavedItemTreeViewItem parent)
        {
            FullPath = fullPath;
            IsFolder = isFolder;
            Parent = parent;
            Children = new ObservableCollection<VMSavedItemTreeViewItem>();
        }

        public string FullPath { get; private set; }

        public bool IsFolder { get; private set; }

        public bool IsChecked { get; set; }

        public VMSavedItemTreeViewItem Parent { get; private set; }

        public ObservableCollection<VMSavedItemTreeViewItem> Children { get; private set; }

        internal void LoadChildren(SearchQuery query)
        {
            Children.Clear();
            if (!Directory.Exists(FullPath))
            {
                return;
            }
            foreach (VMSavedItemTreeViewItem item in Load(FullPath, this, query))
            {
                Children.Add(item);
            }
        }

        // The folders and files of a folder: files whose names match, folders that hold a match
        // (every folder when there is no constraint).
        internal static List<VMSavedItemTreeViewItem> Load(string folder, VMSavedItemTreeViewItem parent, SearchQuery query)
        {
            var items = new List<VMSavedItemTreeViewItem>();
            foreach (string directory in Directory.GetDirectories(folder))
            {
                var item = new VMSavedItemTreeViewItem(directory, true, parent);
                item.LoadChildren(query);
                if (item.Children.Count > 0 || string.IsNullOrEmpty(query.FileNameConstraint))
                {
                    items.Add(item);
                }
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                if (query.Matches(Path.GetFileName(file)))
                {
                    items.Add(new VMSavedItemTreeViewItem(file, false, parent));
                }
            }
            return items;
        }
    }

    internal class SavedFolder : IFolder
    {
        public SavedFolder(string fullPath)
        {
            FullPath = fullPath;
            Name = Path.GetFileName(fullPath);
        }

        public string Name { get; private set; }

        public string FullPath { get; private set; }
    }

    internal class SavedFile : IFile
    {
        public string Name { get; set; }

        public IFolder ParentFolder { get; set; }
    }

    internal class SavedFileVersion : IFileVersion
    {
        public IFile File { get; private set; }

        public static SavedFileVersion Of(string path)
        {
            var file = new SavedFile { Name = Path.GetFileName(path), ParentFolder = new SavedFolder(Path.GetDirectoryName(path)) };
            return new SavedFileVersion { File = file };
        }
    }
}
