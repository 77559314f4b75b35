// Stand-in for the maker's STUICore.MonitorNetwork (absent): src never creates one; it only stops it and
// clears its callback on fields that nothing assigns.
using System;

namespace STUICore.MonitorNetwork
{
    public class CheckNetworkStatus
    {
        public Action NetworkUpdated;

        public void StopNetworkCheck()
        {
        }
    }
}
