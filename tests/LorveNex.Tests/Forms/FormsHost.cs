using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using PelraRio;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Sync;
using PelraRio.OldModels;
using Wellaro.Xamarin.Images;
using Xamarin.Forms;

namespace LorveNex.Tests.Forms
{
    /// <summary>
    /// Starts the app's core as the Android head does (MvvmCross setup, then App.Initialize), with the
    /// device's part played by a temporary folder, and Xamarin.Forms as FormsFragmentBase sets it up:
    /// Forms.Init, then PelraRio.Forms.App as the current application.
    /// </summary>
    public static class FormsHost
    {
        static readonly object Gate = new object();
        static bool started;

        public static void Start()
        {
            lock (Gate)
            {
                if (started) return;
                new Setup().Initialize();
                // The pages a job opens are those of a signed-in angler.
                LoginManager.SaveLoginKeyLocally("jwt", Guid.NewGuid().ToString(), "angler@example.com", "angler", "refresh");
                Xamarin.Forms.Forms.Init(null, null);
                Application.Current = new PelraRio.Forms.App();
                started = true;
            }
        }

        /// <summary>A view model as the navigation service builds one.</summary>
        public static T ViewModel<T>() where T : class => Mvx.IoCProvider.IoCConstruct<T>();

        /// <summary>The page as the head builds it: page first, then its view model as binding context.</summary>
        public static TPage Page<TPage>(object viewModel) where TPage : Page, new()
        {
            var page = new TPage();
            page.BindingContext = viewModel;
            return page;
        }

        public static IEnumerable<Element> Tree(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren)
                foreach (var e in Tree(child))
                    yield return e;
        }

        /// <summary>
        /// The texts a person would read: labels, entries and buttons, including the rows a list makes
        /// from its item template for each item (there is no renderer to make them here).
        /// </summary>
        public static IEnumerable<string> Texts(Element root)
        {
            foreach (var e in Tree(root))
            {
                var text = e is Label l ? l.Text ?? l.FormattedText?.ToString() : e is InputView i ? i.Text : (e as Button)?.Text;
                if (text != null)
                    yield return text;
                if (!(e is ItemsView list) || list.ItemsSource == null || list.ItemTemplate == null)
                    continue;
                foreach (var item in list.ItemsSource)
                {
                    var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                    var row = (View)template.CreateContent();
                    row.Parent = list;
                    row.BindingContext = item;
                    foreach (var rowText in Texts(row))
                        yield return rowText;
                }
            }
        }

        sealed class Setup : MvxSetup<PelraRio.Common.AppStart.App>
        {
            protected override void InitializePlatformServices(IMvxIoCProvider ioc)
            {
                var folder = Path.Combine(Path.GetTempPath(), "lorvenex-forms-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                ioc.RegisterSingleton<IDeviceSpecific>(new Device(folder));
                ioc.RegisterSingleton<IPreferencesProvider>(new Preferences());
                ioc.RegisterSingleton<IHttpClientProvider>(new HttpClients());
                // Every other service only a platform provides (sign-in, billing, devices, images,
                // config) answers defaults; App.Initialize then registers the app's own services.
                var platformServices = new[] { typeof(IDeviceSpecific), typeof(PelraRio.Common.AppStart.App), typeof(IResizeImageCommand) }
                    .SelectMany(t => t.Assembly.GetExportedTypes())
                    .Where(t => t.IsInterface && !t.ContainsGenericParameters && !ioc.CanResolve(t));
                var registerFake = typeof(Setup).GetMethod(nameof(RegisterFake), BindingFlags.NonPublic | BindingFlags.Static);
                foreach (var service in platformServices)
                    registerFake.MakeGenericMethod(service).Invoke(null, new object[] { ioc });
            }

            static void RegisterFake<T>(IMvxIoCProvider ioc) where T : class => ioc.RegisterSingleton(DispatchProxy.Create<T, DefaultsProxy>());

            protected override IMvxViewPresenter CreateViewPresenter() => new Presenter();

            /// <summary>
            /// The image sync service allows one instance per process, bound to the API client of
            /// the container that made it. These pages get their own and leave the process's slot as
            /// they found it, so the other tests' service, made before or after, stays theirs.
            /// </summary>
            protected override void InitializeLastChance(IMvxIoCProvider ioc)
            {
                var slot = typeof(ImageSyncService).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
                ioc.RegisterSingleton(() =>
                {
                    var before = slot.GetValue(null);
                    slot.SetValue(null, null);
                    var own = ioc.IoCConstruct<ImageSyncService>();
                    slot.SetValue(null, before);
                    return own;
                });
            }
        }

        public class DefaultsProxy : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.Name == "get_ServerUrlApiV1" ? "http://127.0.0.1:9/api/v1/"
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }

        sealed class HttpClients : IHttpClientProvider
        {
            public HttpClient GetClient() => new HttpClient();
        }

        sealed class Presenter : IMvxViewPresenter
        {
            public Task<bool> Show(MvxViewModelRequest request) => Task.FromResult(true);
            public Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(true);
            public Task<bool> Close(IMvxViewModel viewModel) => Task.FromResult(true);
        }

        sealed class Preferences : IPreferencesProvider
        {
            readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public void SavePreferenceString(string key, string value) => values[key] = value;
            public void SavePreferenceInt(string key, int value) => values[key] = value;
            public void SavePreferenceBool(string key, bool value) => values[key] = value;
            public string GetPreferenceString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
            public bool GetPreferenceBool(string key) => values.TryGetValue(key, out var v) && v is bool b && b;
            public int GetPreferenceInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
            public void RemovePreference(string key) => values.Remove(key);
        }

        sealed class Device : IDeviceSpecific
        {
            readonly string folder;
            public Device(string folder) => this.folder = folder;
            public string GetAppDataDirectory() => folder;
            public Version Version => new Version(1, 0, 0, 0);
            public string AppProtocolVersion => "1";
            public Platform Platform => default;
            public ClientBaseModel GetDeviceInfo() => new ClientBaseModel();
            public Task PlaySoundAsyncDevice(DeviceSounds soundToPlay) => Task.CompletedTask;
            public int OsMajorVersion => 0;
            public string AppName => "tests";
            public bool IsInForeground => true;
            public bool ScreenIsOn => true;
            public string ClipboardText { get; set; }
            public string NotificationToken => null;
        }
    }
}
