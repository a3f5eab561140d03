/*
 * Carries raw receipt data and a transaction id for a subscription purchase request.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class AppleSubscriptionPurchaseModel
    {
        public string AppleReceiptData { get; set; }

        public string TransactionId { get; set; }
    }
}
