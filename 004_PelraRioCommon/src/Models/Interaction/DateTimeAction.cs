/*
 * Options for a date or time picker; by default both parts are picked, with the default value
 * captured when the object is created.
 */
using System;

namespace PelraRio.Common.Models.Interaction
{
    public class DateTimeAction
    {
        public DateOrTime DateOrTime { get; set; } = DateOrTime.Both;

        public DateTime DefaultDateTime { get; set; } = DateTime.Now;

        public DateTime? MinDateTime { get; set; }

        public DateTime? MaxDateTime { get; set; }
        
        public Action<DateTime?> Callback { get; set; }
    }
}
