/*
 * Pairs a label and a value string with the page palette used to draw them. All three are fixed at
 * construction, and this plain class raises no change notifications.
 */
using PelraRio.Common.Style;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class AttributeItemViewModel
    {
        public string LabelText { get; private set; }
        public string ValueText { get; private set; }
        public IPageColorPalette ColorPalette { get; }

        public AttributeItemViewModel(string labelText, string valueText, IPageColorPalette colorPalette)
        {
            LabelText = labelText;
            ValueText = valueText;
            ColorPalette = colorPalette;
        }
    }
}
