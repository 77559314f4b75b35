// Stand-in for the maker's STUIMvvmCommon.Service message-box types (absent): buttons, results and callbacks of the app's own message box.
namespace STUIMvvmCommon.Service
{
    public enum MessageBoxButton
    {
        OK,
        Ok = OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    public enum MessageBoxResult
    {
        OK,
        Ok = OK,
        Cancel,
        CANCEL = Cancel,
        Yes,
        No
    }

    /// <summary>
    /// Called with the button the user pressed; returns whether the message box may close.
    /// </summary>
    public delegate bool DialogCallbackDelegate(MessageBoxResult result);

    /// <summary>
    /// Called with the button the user pressed on the quotas message.
    /// </summary>
    public delegate bool QuotasDialogCallbackDelegate(MessageBoxResult result);
}
