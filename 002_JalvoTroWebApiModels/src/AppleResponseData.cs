/*
 * Wraps a receipt check reply: a numeric status, the receipt, the latest purchase entries and the
 * latest receipt string.
 */
using Newtonsoft.Json;

namespace JalvoTro.Web.Api.Models
{
    public class AppleResponseData
    {
        public int status { get; set; }
        public AppleReceiptModel receipt { get; set; }
        public InAppDataModel[] latest_receipt_info { get; set; }
        public string latest_receipt { get; set; }
        
        /// <summary>
        /// The JSON key holds a hyphen, which a C# name cannot, so it is mapped by attribute.
        /// </summary>
        [JsonProperty(PropertyName = "is-retryable")]
        public bool isRetryable { get; set; }
    }
}
