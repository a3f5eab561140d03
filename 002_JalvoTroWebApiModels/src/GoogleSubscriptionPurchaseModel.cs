/*
 * Carries a Google subscription id and purchase token for a subscription purchase request, both
 * plain strings.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class GoogleSubscriptionPurchaseModel
    {
        public string GoogleSubscriptionId { get; set; }

        public string GooglePurchaseToken { get; set; }
    }
}
