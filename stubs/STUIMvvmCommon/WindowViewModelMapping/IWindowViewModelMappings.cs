// Stand-in for the maker's STUIMvvmCommon.WindowViewModelMapping (absent): the window type that shows a view model.
using System;

namespace STUIMvvmCommon.WindowViewModelMapping
{
    public interface IWindowViewModelMappings
    {
        Type GetWindowTypeFromViewModelType(Type viewModelType);
    }
}
