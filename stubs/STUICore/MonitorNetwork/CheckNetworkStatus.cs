// Stand-in for the maker's STUICore.MonitorNetwork (absent): watches the machine's network availability.
using System;
using System.Net.NetworkInformation;
using System.Threading;

namespace STUICore.MonitorNetwork
{
    /// <summary>
    /// Polls the machine's network availability every few seconds and calls NetworkUpdated when it
    /// changes, until StopNetworkCheck is called.
    /// </summary>
    public class CheckNetworkStatus
    {
        private const int PollMilliseconds = 5000;

        private readonly Timer _timer;
        private bool _available;

        public Action NetworkUpdated;

        public CheckNetworkStatus()
        {
            _available = NetworkInterface.GetIsNetworkAvailable();
            _timer = new Timer(Poll, null, PollMilliseconds, PollMilliseconds);
        }

        public void StopNetworkCheck()
        {
            _timer.Dispose();
        }

        private void Poll(object state)
        {
            bool available = NetworkInterface.GetIsNetworkAvailable();
            if (available == _available)
                return;
            _available = available;
            Action handler = NetworkUpdated;
            if (handler != null)
                handler();
        }
    }
}
