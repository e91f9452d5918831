// Stand-in for the app store's billing (Unity IAP over Google Play billing; neither is available
// here). It answers unpaid: every purchase fails. The only way to a paid answer is the hook
// TestPayment, which only tests set (nothing in src, stubs or example does); Engine.Reset clears
// it. A paid purchase gets a receipt JSON (orderId, productId, purchaseTime) and a signature,
// which here is the receipt's SHA-256 digest in Base64 (no store key exists to sign with).
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        // Tests only: answers whether the buyer pays for the product id. Null: nobody pays.
        public static Func<string, bool> TestPayment;

        static Store()
        {
            Engine.Resetting += () => TestPayment = null;
        }

        // Answers at once: onPaid(receipt, signature) for a paid purchase, otherwise onFailed.
        public static void Purchase(string productId, Action<string, string> onPaid, Action onFailed)
        {
            if (TestPayment == null || !TestPayment(productId))
            {
                onFailed();
                return;
            }
            string receipt = JsonSerializer.Serialize(new
            {
                orderId = "order." + Guid.NewGuid().ToString("N"),
                productId = productId,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            });
            string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt)));
            onPaid(receipt, signature);
        }
    }
}
