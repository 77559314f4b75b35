// Stand-in for the maker's shell window (absent): only its content host, which has no WPF window here.
using System.Windows.Controls;

namespace DbrResources
{
    /// <summary>
    /// The shell window. There is no WPF window in the stand-ins, so the content host is null and
    /// AnimationHelper navigates through ViewBase instead.
    /// </summary>
    public class MainWindow
    {
        private static readonly MainWindow _instance = new MainWindow();

        public static MainWindow GetInstance()
        {
            return _instance;
        }

        public ContentControl Placeholder
        {
            get { return null; }
        }
    }
}
