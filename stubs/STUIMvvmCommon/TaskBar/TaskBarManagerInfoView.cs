// Stand-in for the maker's STUIMvvmCommon.TaskBar (absent): the taskbar progress of a running process, kept as state.
namespace STUIMvvmCommon.TaskBar
{
    /// <summary>
    /// Keeps the progress the taskbar button would show; a host may display it.
    /// </summary>
    public class TaskBarManagerInfoView
    {
        private static readonly TaskBarManagerInfoView _instance = new TaskBarManagerInfoView();

        public static TaskBarManagerInfoView GetInstance()
        {
            return _instance;
        }

        public int ProgressValue { get; set; }

        /// <summary>
        /// Shows the end of a process: full.
        /// </summary>
        public void EndState(bool success)
        {
            ProgressValue = 100;
        }

        public void ResetState()
        {
            ProgressValue = 0;
        }
    }
}
