using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace PelraRio.Common.ViewModels
{
    public class AcknowledgementsViewModel : ViewModelBase
    {
        public MvxObservableCollection<AcknowledgementItemViewModel> Items => new MvxObservableCollection<AcknowledgementItemViewModel>(new List<AcknowledgementItemViewModel>
        {
            new AcknowledgementItemViewModel("FluentMigrator", "Apache 2.0", "https://github.com/fluentmigrator/fluentmigrator/blob/master/LICENSE.txt", "Copyright (c) FluentMigrator and Contributors"),
            new AcknowledgementItemViewModel("SQLite-Net", "", "https://github.com/praeclarum/sqlite-net/blob/master/LICENSE.md", "Copyright (c) 2009-2016 Krueger Systems, Inc."),
            new AcknowledgementItemViewModel("MvvmCross", "MS-PL", "https://github.com/MvvmCross/MvvmCross/blob/develop/LICENSE", "Copyright (c) .NET Foundation and Contributors"),
            new AcknowledgementItemViewModel("InAppBillingPlugin", "MIT", "https://github.com/jamesmontemagno/InAppBillingPlugin/blob/master/LICENSE", "Copyright (c) 2017 James Montemagno / Refractored LLC"),
            new AcknowledgementItemViewModel("Newtonsoft.Json", "MIT", "https://github.com/JamesNK/Newtonsoft.Json/blob/master/LICENSE.md", "Copyright (c) 2007 James Newton-King"),
            new AcknowledgementItemViewModel("PermissionsPlugin", "MIT", "https://github.com/jamesmontemagno/PermissionsPlugin/blob/master/LICENSE", "Copyright (c) 2016 James Montemagno"),
            new AcknowledgementItemViewModel("Xamarin.Auth", "Apache 2.0", "https://github.com/xamarin/Xamarin.Auth/blob/master/License.md", "Copyright (c) Xamarin.Auth and Contributors"),
            new AcknowledgementItemViewModel("GeolocatorPlugin", "MIT", "https://github.com/jamesmontemagno/GeolocatorPlugin/blob/master/LICENSE", "Copyright (c) 2016 James Montemagno"),
            new AcknowledgementItemViewModel("ConnectivityPlugin", "MIT", "https://github.com/jamesmontemagno/ConnectivityPlugin/blob/master/LICENSE", "Copyright (c) 2017 James Montemagno"),
            new AcknowledgementItemViewModel("AsyncEx", "MIT", "https://github.com/StephenCleary/AsyncEx/blob/master/LICENSE", "Copyright (c) 2014 StephenCleary"),
            new AcknowledgementItemViewModel("Deque", "MIT", "https://github.com/StephenCleary/Deque/blob/master/LICENSE", "Copyright (c) 2015 Stephen Cleary"),
            new AcknowledgementItemViewModel("Oxyplot", "MIT", "https://github.com/oxyplot/oxyplot/blob/develop/LICENSE", "Copyright (c) 2014 OxyPlot contributors"),
            new AcknowledgementItemViewModel("Xamarin.iOS.DatePickerDialog", "MIT", "https://github.com/alexsorokoletov/Xamarin.iOS.DatePickerDialog", "Copyright (c) 2016 Alex Sorokoletov"),
            new AcknowledgementItemViewModel("MoreLINQ", "Apache 2.0", "https://github.com/morelinq/MoreLINQ/blob/master/COPYING.txt", "Copyright (c) MoreLINQ Developers"),
            new AcknowledgementItemViewModel("SharpZipLib", "MIT", "https://github.com/icsharpcode/SharpZipLib/blob/master/LICENSE.txt", "Copyright © 2000-2018 SharpZipLib Contributors"),
            new AcknowledgementItemViewModel("Mvx.Forms.PageWrapper", "", "https://github.com/dornerworks/Mvx.Forms.PageWrapper/blob/main/LICENSE.md", "Copyright DornerWorks 2020-2021")
        });

        /// <summary>
        /// The command is also rebuilt on every read. Its handler passes the selected item's
        /// LicenseLink to the base class's InvokeWebUrl, and a null item throws before that call.
        /// </summary>
        public IMvxCommand<AcknowledgementItemViewModel> ItemSelectedCommand => new MvxCommand<AcknowledgementItemViewModel>((item) => InvokeWebUrl(item.LicenseLink));
    }
}
