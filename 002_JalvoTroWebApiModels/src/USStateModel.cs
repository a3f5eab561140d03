/*
 * Location shapes. AddressModel keeps the city, state name and abbreviation as flat strings, while
 * UsCityStateZipModel nests a USStateModel that holds the state's id, abbreviation and name.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class AddressModel
    {
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string StateAbbr { get; set; }
    }

    public class UsCityStateZipModel
    {
        public string City { get; set; }
        public USStateModel State { get; set; }
        public string ZipCode { get; set; }
    }
   



    public class USStateModel
    {
        public int Id { get; set; }
        public string Abbreviation { get; set; }
        public string Name { get; set; }
    }
}
