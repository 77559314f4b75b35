/*
 * Holds no state and adds nothing beyond what ViewModelBase provides.
 */
using STUIMvvmCommon.ViewModel;

namespace BelmeRa.Implementation.RecoveryMedia.ADR
{
    class RecoverSpaceViewModel : ViewModelBase
    {
         public RecoverSpaceViewModel()
        {
        }
    }
}
