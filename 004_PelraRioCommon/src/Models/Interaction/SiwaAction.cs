/*
 * Holds async callbacks for a Siwa outcome: success receives the model, failure receives a string.
 */
using System;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Account;

namespace PelraRio.Common.Models.Interaction
{
    public class SiwaAction
    {
        public Func<SiwaModel, Task> OnSuccess { get; set; }
        public Func<string, Task> OnFailure { get; set; }
    }
}
