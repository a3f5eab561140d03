/*
 * Wraps one labelled catch field for display, keeping a typed value and its display string in
 * step. Assigning FieldValue reruns ConvertToString, and the FieldValueAsString setter raises a
 * property change.
 */
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.FishMode.CatchFish
{
    /// <summary>
    /// Subclasses choose how a T becomes its displayed text by overriding ConvertToString.
    /// </summary>
    public class CatchFishItem<T> : CatchFishItem
    {
        protected T _fieldValue;
        public T FieldValue
        {
            get => _fieldValue;
            set
            {
                _fieldValue = value;
                FieldValueAsString = ConvertToString();
            }
        }

        public CatchFishItem(string fieldName, T fieldValue, IMvxCommand selectItemCommand = null, string icon = null) : base (fieldName, selectItemCommand, icon)
        {
            // Goes through the property so the display string exists from construction. Overrides
            // run before a subclass constructor body, so they should rely only on _fieldValue.
            FieldValue = fieldValue;
        }

        /// <summary>
        /// Converts the field value to a string
        /// </summary>
        protected virtual string ConvertToString()
        {
            // A null value yields a null display string here.
            return _fieldValue?.ToString();
        }
    }

    public class CatchFishItem : DefaultItemBase
    {
        /// <summary>
        /// Only FieldValueAsString can change after construction.
        /// </summary>
        private string _fieldName, _fieldValueAsString, _icon;
        private IMvxCommand _selectItemCommand;

        public string FieldName => _fieldName;

        public string Icon => _icon;

        public IMvxCommand SelectItemCommand => _selectItemCommand;

        public string FieldValueAsString
        {
            get => _fieldValueAsString;
            set
            {
                _fieldValueAsString = value;
                RaisePropertyChanged(nameof(FieldValueAsString));
            }
        }

        public CatchFishItem(string fieldName, IMvxCommand selectItemCommand = null, string icon = null)
        {
            _fieldName = fieldName;
            _icon = icon;
            _selectItemCommand = selectItemCommand;
        }
    }
}
