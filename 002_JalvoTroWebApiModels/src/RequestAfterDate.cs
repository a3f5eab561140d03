/*
 * Paging request for items after a date; Skip and Take are optional.
 */
using System;

namespace JalvoTro.Web.Api.Models
{
    public class RequestAfterDate
    {
        public DateTimeOffset AfterDate { get; set; }
        public int? Skip { get; set; }
        public int? Take { get; set; }
    }
}
