// Stand-in for the maker's Cleverbridge purchase popup (absent): no billing service, so it answers unpaid.
namespace STOLIndexManagement
{
    /// <summary>
    /// The Cleverbridge purchase popup. There is no billing service: it answers unpaid unless a
    /// test sets PaidResult.
    /// </summary>
    public class CleverbridgePopup
    {
        public static bool PaidResult { get; set; }

        public bool Show()
        {
            return PaidResult;
        }
    }
}
