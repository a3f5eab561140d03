using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace LorveNex.Tests.Forms
{
    public class ExploreTmp
    {
        readonly ITestOutputHelper o;
        public ExploreTmp(ITestOutputHelper o) { this.o = o; FormsHost.Start(); }
        [Fact]
        public void All()
        {
            var pages = typeof(PelraRio.Forms.App).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(PelraRio.Forms.Views.ContentPageBase<>));
            foreach (var p in pages)
            {
                var vmType = p.BaseType.GetGenericArguments()[0];
                string r;
                try
                {
                    object vm = vmType.IsAbstract ? null : MvvmCross.Mvx.IoCProvider.IoCConstruct(vmType);
                    var page = (Xamarin.Forms.Page)Activator.CreateInstance(p);
                    page.BindingContext = vm;
                    r = "OK " + string.Join(" | ", FormsHost.Texts(page).Take(6));
                }
                catch (Exception e) { var x = e; while (x.InnerException != null) x = x.InnerException; r = "FAIL " + x.GetType().Name + ": " + x.Message + " @ " + x.StackTrace?.Split('\n').FirstOrDefault(l => l.Contains("PelraRio"))?.Trim(); }
                o.WriteLine(p.Name + " : " + r);
            }
        }
    }
}
