using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MidsizeDevicesStyle : ResourceDictionary
    {
        /// <summary>
        /// The one instance App merges into its resources.
        /// </summary>
        public static MidsizeDevicesStyle SharedInstance { get; } = new MidsizeDevicesStyle();

        public MidsizeDevicesStyle()
        {
            InitializeComponent();
        }
    }
}
