// Stand-in for the maker's STOLIndexManagement.API.Model (absent): the online account as the server reports it.
using System;

namespace STOLIndexManagement.API.Model
{
    /// <summary>
    /// The online account as the server reports it. A new one is not signed in: no purchase, expired.
    /// </summary>
    public class OLAccountInfo
    {
        public OLAccountInfo()
        {
            PurchaseId = string.Empty;
            expireTime = DateTime.MinValue;
        }

        public string PurchaseId { get; private set; }

        public DateTime expireTime { get; private set; }
    }
}
