using System.Collections.Generic;

namespace Common
{
    namespace ObjectModel
    {
        /// <summary>
        /// The store's receipt of a purchase: the store's name and its own payload
        /// </summary>
        public class ReceiptInfo
        {
            public string Store;
            public string Payload;
        }

        /// <summary>
        /// Google Play's payload: the purchase's JSON and its signature
        /// </summary>
        public class GooglePayloadInfo
        {
            public string Json;
            public string Signature;
        }

        /// <summary>
        /// The Google receipt as the verification server takes it
        /// </summary>
        public class GoogleReceiptInfo
        {
            public string data;
            public string signature;
        }

        /// <summary>
        /// The verification server's answer: result 1 when verified, with the products bought
        /// </summary>
        public class PurchaseResultInfo
        {
            public int result;
            public List<PurchaseDataInfo> PurchaseData;
        }

        public class PurchaseDataInfo
        {
            public string productId;
        }
    }
}
