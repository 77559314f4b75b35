using System;
using System.Configuration;
using System.Windows.Input;
using STUICore.Core;
using STUIMvvmCommon.ViewModel;

namespace BelmeRa.Implementation.Restore.Mdd
{
    /// <summary>
    /// Opens the configured download page in an external browser.
    /// </summary>
    public class MddMainViewModel : ViewModelBase
    {  
        public MddMainViewModel()
        {
            OpenMddCommand = new DelegateCommand<object>(OpenMdd, OnCanOpenMdd);
        }

        public ICommand OpenMddCommand { get; set; }

        private static bool OnCanOpenMdd(object o)
        {
            return true;
        }

        private static void OpenMdd(object o)
        {
            // If the "MyTorritixDownloadUrl" setting is missing, the value is null and the Uri
            // constructor throws. A relative value also throws.
            STUICore.Core.Helper.OpenUrl(new Uri(ConfigurationManager.AppSettings["MyTorritixDownloadUrl"]));
            
        }
    }
}
