/*
 * A labelled row for a device details list. FieldName is fixed at construction, while FieldValue
 * raises change notification through SetProperty, so a bound view updates whenever it is
 * reassigned.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class DeviceDetailItem : MvxViewModel
    {
        public string FieldName { get; }

        private string _fieldValue;

        public string FieldValue { get => _fieldValue; set => SetProperty(ref _fieldValue, value); }

        public DeviceDetailItem(string fieldName, string fieldValue)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
        }
    }
}
