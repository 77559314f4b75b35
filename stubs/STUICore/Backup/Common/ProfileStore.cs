// Stand-in support for the maker's STUICore.Backup (absent): the profiles folder and XML load/save shared by the backup stand-ins.
using System;
using System.IO;
using System.Xml.Serialization;

namespace STUICore.Backup.Common
{
    internal static class ProfileStore
    {
        public static string FolderPath
        {
            get
            {
                var folder = Path.Combine(Stubs.StubSettings.DataRoot, "Profiles");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string PathOf(string fileName)
        {
            return Path.Combine(FolderPath, fileName);
        }

        // Null when nothing was saved yet or the file cannot be read as a T.
        public static T Load<T>(string fileName) where T : class
        {
            var path = PathOf(fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public static bool Save<T>(string fileName, T value) where T : class
        {
            if (value == null)
            {
                return false;
            }
            var path = PathOf(fileName);
            var temp = path + ".tmp";
            using (var stream = File.Create(temp))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Move(temp, path);
            return true;
        }
    }
}
