// Stand-in for the maker's purchase popup type (absent): src only declares a field of it and never creates one.
namespace STOLIndexManagement
{
    public class CleverbridgePopup
    {
    }
}
