/*
 * Holds a decoded purchase receipt whose properties are named exactly as its snake_case JSON keys,
 * so they bind without renaming; the individual purchases sit in the in_app array.
 */
namespace JalvoTro.Web.Api.Models
{
    public class AppleReceiptModel
    {
        public string receipt_type { get; set; }
        /// <summary>
        /// These numeric ids are nullable, so a missing or null key leaves null rather than 0.
        /// </summary>
        public int? adam_id { get; set; }
        public int? app_item { get; set; }
        public string bundle_id { get; set; }
        public string application_version { get; set; }
        public long? download_id { get; set; }
        public int? version_external_identifier { get; set; }
        /// <summary>
        /// Dates stay as strings, each in a plain and an _ms form and some also in a _pst form;
        /// nothing here parses them.
        /// </summary>
        public string receipt_creation_date { get; set; }
        public string receipt_creation_date_ms { get; set; }
        public string request_date { get; set; }
        public string request_date_ms { get; set; }
        public string request_date_pst { get; set; }
        public string original_purchase_date { get; set; }
        public string original_purchase_date_ms { get; set; }
        public string original_purchase_date_pst { get; set; }
        public string original_application_version { get; set; }
        public InAppDataModel[] in_app { get; set; }
    }
}
