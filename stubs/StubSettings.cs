// Stand-in support (not the maker's code): where the stand-ins keep the files they load and save.
using System;
using System.Configuration;
using System.IO;

namespace Stubs
{
    /// <summary>
    /// The root folder of the stand-ins' data (profiles, schedules, exclusions, online storage, log):
    /// the "StubDataRoot" setting, else a folder under the temp path. A host or a test may point it elsewhere.
    /// </summary>
    public static class StubSettings
    {
        private static string _dataRoot;

        public static string DataRoot
        {
            get
            {
                if (_dataRoot == null)
                    _dataRoot = ConfigurationManager.AppSettings["StubDataRoot"] ?? Path.Combine(Path.GetTempPath(), "BelmeRa");
                Directory.CreateDirectory(_dataRoot);
                return _dataRoot;
            }
            set { _dataRoot = value; }
        }
    }
}
