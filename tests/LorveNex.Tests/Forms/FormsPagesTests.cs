using System.Linq;
using PelraRio.Common.ViewModels.Login;
using PelraRio.Forms.Views.Login;
using Xamarin.Forms;
using Xunit;

namespace LorveNex.Tests.Forms
{
    public class FormsPagesTests
    {
        public FormsPagesTests() => FormsHost.Start();

        [Fact]
        public void AppLoadsTheThemeAndTheStylesForTheScreenSize()
        {
            var resources = Application.Current.Resources;
            Assert.True(resources.TryGetValue("RequiredFieldIndicator", out _));
            Assert.True(resources.TryGetValue("PrimaryButton", out var primary));
            Assert.Equal(15d, ((Style)primary).Setters.Single(s => s.Property == Button.FontSizeProperty).Value);
        }

        [Fact]
        public void LoginPageShowsTheSignInFields()
        {
            var vm = FormsHost.ViewModel<LoginViewModel>();
            vm.Username = "angler@example.com";
            var page = FormsHost.Page<LoginPage>(vm);
            Assert.Contains("angler@example.com", FormsHost.Texts(page));
        }
    }
}
