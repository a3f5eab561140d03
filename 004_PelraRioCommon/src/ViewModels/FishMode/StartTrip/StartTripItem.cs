/*
 * A list row with a fixed field label, a value that raises change notifications and can be edited,
 * and the command to run when the row is chosen.
 */
using System.Windows.Input;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class StartTripItem : DefaultItemBase
    {
        private string _fieldValue;

        public string FieldName { get;}
        public ICommand SelectItemCommand { get; }

        public string FieldValue
        {
            get => _fieldValue;
            set => SetProperty(ref _fieldValue, value);
        }

        public StartTripItem(string fieldName, string fieldValue, ICommand selectItemCommand)
        {
            FieldName = fieldName;
            // Assigned through the property, so SetProperty already runs during construction.
            FieldValue = fieldValue;
            SelectItemCommand = selectItemCommand;
        }
    }
}
