/*
 * Maps a view model type to the window type that shows it, with a single entry:
 * MainWindowViewModel to DbrResources.MainWindow.
 */
using System;
using System.Collections.Generic;

namespace BelmeRa.Implementation.WindowViewModelMapping
{
    public class WindowViewModelMappings : STUIMvvmCommon.WindowViewModelMapping.IWindowViewModelMappings
    {
        private readonly IDictionary<Type, Type> mappings;

        public WindowViewModelMappings()
        {
           mappings = new Dictionary<Type, Type>() 
           { 
                {typeof(MainWindowViewModel), typeof(DbrResources.MainWindow)}
           };
        }

        public Type GetWindowTypeFromViewModelType(Type viewModelType)
        {
            // The dictionary indexer throws KeyNotFoundException for any other type and
            // ArgumentNullException for null.
            return mappings[viewModelType];
        }
    }
}
