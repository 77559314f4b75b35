// Stand-in for the maker's STCommonData.Context (absent): the process-wide key/value context.
using System.Collections.Generic;

namespace STCommonData.Context
{
    public sealed class WorkContext
    {
        private static readonly WorkContext _instance = new WorkContext();

        private readonly Dictionary<string, string> _contextSettings = new Dictionary<string, string>();

        public static WorkContext Instance
        {
            get { return _instance; }
        }

        public Dictionary<string, string> ContextSettings
        {
            get { return _contextSettings; }
        }
    }
}
