/*
 * Page-type lookup. FromEnum builds an instance from the enum, taking Id from its integer value
 * and Type from its name.
 */
using JalvoTro.Shared.Enums;
using System;

namespace JalvoTro.Web.Api.Models
{
    public class SharedPageTypeModel
    {
        /// <summary>
        /// An undefined enum value still converts, and Type then becomes its number as text.
        /// </summary>
        public static SharedPageTypeModel FromEnum(SharedPageTypeEnum pageType) => new SharedPageTypeModel { Id = (int)pageType, Type = pageType.ToString() };
        public long Id { get; set; }
        public string Type { get; set; }
    }
}
