// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): accepts only receipts the stand-in store issued.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored; Unity IAP parses them and checks each receipt's
        /// signature against them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Throws IAPSecurityException for a receipt the stand-in store did not issue.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (!StoreStandIn.WasIssued(unityIAPReceipt))
            {
                throw new IAPSecurityException("Receipt not issued by the store");
            }
            Dictionary<string, string> fields = JsonSerializer.Deserialize<Dictionary<string, string>>(unityIAPReceipt);
            return new IPurchaseReceipt[]
            {
                new PurchaseReceipt(fields["productID"], DateTime.Parse(fields["purchaseDate"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), fields["transactionID"])
            };
        }

        class PurchaseReceipt : IPurchaseReceipt
        {
            public PurchaseReceipt(string productID, DateTime purchaseDate, string transactionID)
            {
                this.productID = productID;
                this.purchaseDate = purchaseDate;
                this.transactionID = transactionID;
            }

            public string productID { get; private set; }

            public DateTime purchaseDate { get; private set; }

            public string transactionID { get; private set; }
        }
    }

    /// <summary>
    /// Generated per project in Unity; the stand-in validator needs no key.
    /// </summary>
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
