// Stand-in for the maker's STCommonData.BackupManagement (absent): the shapes of backed-up files, folders and versions.
namespace STCommonData.BackupManagement
{
    public interface IFolder
    {
        string Name { get; }

        string FullPath { get; }
    }

    public interface IFile
    {
        string Name { get; }

        IFolder ParentFolder { get; }
    }

    public interface IFileVersion
    {
        IFile File { get; }
    }
}
