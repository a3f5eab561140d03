/*
 * One purchase entry of a receipt: product and transaction ids as strings, and times as long
 * millisecond values.
 */
namespace JalvoTro.Web.Api.Models
{
    public class InAppDataModel
    {
            public string quantity { get; set; }
            public string product_id { get; set; }
            public string transaction_id { get; set; }
            public string original_transaction_id { get; set; }
            public long purchase_date_ms { get; set; }
            public long original_purchase_date_ms { get; set; }
            /// <summary>
            /// Non-nullable longs and bools read 0 or false when the JSON omits the key.
            /// </summary>
            public long expires_date_ms { get; set; }

            public bool is_trial_period { get; set; }

            public bool is_in_intro_offer_period { get; set; }
    }
}
