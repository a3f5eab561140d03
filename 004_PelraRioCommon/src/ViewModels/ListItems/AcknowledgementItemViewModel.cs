using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    /// <summary>
    /// Row for one third-party library in the acknowledgements list.
    /// </summary>
    public class AcknowledgementItemViewModel: MvxViewModel
    {
        public string LibraryName {get; private set; }
        public string LicenseType { get; private set; }
        public string LicenseLink { get; private set; }
        public string CopyrightText { get; private set; }

        public AcknowledgementItemViewModel(string libraryName, string licenseType, string licenseLink, string copyrightText)
        {
            LibraryName = libraryName;
            LicenseType = licenseType;
            LicenseLink = licenseLink;
            CopyrightText = copyrightText;
        }
    }
}
