// Stand-in for the maker's STUIComponents.AppDrvRestore (absent): the kinds and outcomes of an app/driver reinstall.
namespace STUIComponents.AppDrvRestore
{
    public enum RecoveryType
    {
        Empty,
        Application,
        Drivers,
        Utility
    }

    public enum DriverType
    {
        Empty,
        Network,
        Input,
        Printer,
        Display,
        Sound,
        Others
    }

    public enum InstallationStatus
    {
        Success,
        Unknown,
        Error
    }

    public enum ErrorCode
    {
        Success,
        Error
    }
}
