// Stand-in for the maker's STUIMvvmCommon.TaskBar (absent): the taskbar progress of a running process, kept as state.
namespace STUIMvvmCommon.TaskBar
{
    public enum TaskBarProgressState
    {
        None,
        Normal,
        Error
    }

    /// <summary>
    /// Keeps the progress and state the taskbar button would show; a host may display them.
    /// </summary>
    public class TaskBarManagerInfoView
    {
        private static readonly TaskBarManagerInfoView _instance = new TaskBarManagerInfoView();

        public static TaskBarManagerInfoView GetInstance()
        {
            return _instance;
        }

        private int _progressValue;

        /// <summary>
        /// Setting a progress puts the button in the normal progress state.
        /// </summary>
        public int ProgressValue
        {
            get { return _progressValue; }
            set { _progressValue = value; State = TaskBarProgressState.Normal; }
        }

        public TaskBarProgressState State { get; private set; }

        /// <summary>
        /// Shows the end of a process: full and normal on success, error state otherwise.
        /// </summary>
        public void EndState(bool success)
        {
            _progressValue = 100;
            State = success ? TaskBarProgressState.Normal : TaskBarProgressState.Error;
        }

        public void ResetState()
        {
            _progressValue = 0;
            State = TaskBarProgressState.None;
        }
    }
}
