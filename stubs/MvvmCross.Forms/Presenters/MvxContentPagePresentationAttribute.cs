// Stand-in for MvvmCross.Forms (presenters): the attribute marking a page that is shown as a content page.
using System;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Forms.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxContentPagePresentationAttribute : MvxBasePresentationAttribute
    {
    }
}
