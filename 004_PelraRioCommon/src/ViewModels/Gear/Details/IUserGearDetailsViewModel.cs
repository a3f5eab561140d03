/*
 * Contract for a user gear details screen. It has settable image bytes and notes, commands for
 * image, delete, edit and purchase, settable flags for which buttons show, and a page palette.
 */
using System;
using MvvmCross.Commands;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Enums;
using PelraRio.Domain.Gear;
using PelraRio.Common.Style;
using static System.String;

namespace PelraRio.Common.ViewModels.Gear.Details
{
    public interface IUserGearDetailsViewModel
    {
        byte[] ImageData { get; set; }

        string Notes { get; set; }

        IMvxAsyncCommand ImageCommand { get; }

        IMvxAsyncCommand DeleteCommand { get; }

        IMvxAsyncCommand EditCommand { get; }

        /// <summary>
        /// Purchase is a plain IMvxCommand, unlike the async image, delete and edit commands.
        /// </summary>
        IMvxCommand PurchaseCommand { get; }

        bool ShowEditButton { get; set; }

        bool ShowDeleteButton { get; set; }

        bool ShowPurchaseButton { get; set; }

        bool ShouldShowNotes { get; }

        IPageColorPalette ColorPalette { get; }
    }
}
