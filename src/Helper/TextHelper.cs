/*
 * Offers a lookup helper for translated text; GetIds prepares a binding to the TranslateManager
 * resource for key IDS_BACK_004 but always returns an empty string.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using TranslateFrmk;

namespace BelmeRa.Helper
{
    public class TextHelper
    {
        #region Methods

        
        public string GetIds()
        {

            Application.Current.TryFindResource("TranslateManager");
            Binding bnd = new Binding("Path");
            bnd.Path = new PropertyPath("[IDS_BACK_004]");
            bnd.TargetNullValue = new PropertyPath("[IDS_BACK_004]");
            bnd.Source = Application.Current.TryFindResource("TranslateManager");
                    
            return string.Empty;
        }

        #endregion
    }
}
