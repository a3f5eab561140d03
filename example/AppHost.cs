using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.Runtime;
using LorveNex.Droid;
using LorveNex.Droid.Views.FormsFragments;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.Location;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using PelraRio.Common.ViewModels;
using Xamarin.Forms;

namespace LorveNex.Example
{
    /// <summary>
    /// Does Android's part for the head and is its screen: creates MainApplication and calls OnCreate,
    /// then shows what is on screen (the presenter's visible views, their view models, their Forms
    /// pages) and takes the user's typing and taps. The dialogs, sheets, pickers and toasts the head's own
    /// code shows are on screen here too, and the user answers them through their own buttons (AppHost.Dialogs).
    /// </summary>
    public sealed partial class AppHost
    {
        /// <summary>The folder of the app's files and database; without it, a new temporary folder.</summary>
        public const string DataFolderSetting = "LORVENEX_DATA_DIR";

        const int ItemsShown = 5;
        static readonly object Gate = new object();
        static Task<AppHost> _start;
        readonly List<object> _items = new List<object>();
        readonly List<string> _notices = new List<string>();
        int _changes;
        int _screenChanges;
        int _requests;
        int _callsBefore;
        volatile bool _itemsStale;

        AppHost(string dataFolder) => DataFolder = dataFolder;

        public string DataFolder { get; }

        public MainApplication Application { get; private set; }

        /// <summary>How long a tap may run before the screen is shown anyway.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>How long the screen must stay unchanged to count as settled.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(400);

        public MvxAndroidViewPresenter Presenter => (MvxAndroidViewPresenter)Mvx.IoCProvider.Resolve<IMvxViewPresenter>();

        /// <summary>The views on screen, newest first.</summary>
        public IReadOnlyList<MvxShownView> Visible => Presenter.VisibleViews.Reverse().ToList();

        /// <summary>
        /// The current screen: the newest view on screen, a dialog first, then a fragment (a back-stacked one before a
        /// bar that stays), then the activity.
        /// </summary>
        public MvxShownView Current
        {
            get
            {
                var visible = Visible;
                return visible.FirstOrDefault(s => s.IsDialog) ?? visible.FirstOrDefault(s => !s.IsActivity && s.AddedToBackStack)
                       ?? visible.FirstOrDefault(s => !s.IsActivity) ?? visible.FirstOrDefault();
            }
        }

        /// <summary>Starts the app as Android does, once per process, and waits for its first screen.</summary>
        /// <param name="log">Given, it receives a writer to the app's log (logcat.txt in the data folder).</param>
        public static Task<AppHost> StartAsync(string dataFolder = null, Action<TextWriter> log = null)
        {
            lock (Gate)
                return _start ?? (_start = Start(dataFolder, log));
        }

        static async Task<AppHost> Start(string dataFolder, Action<TextWriter> log)
        {
            dataFolder = dataFolder ?? Environment.GetEnvironmentVariable(DataFolderSetting);
            if (string.IsNullOrWhiteSpace(dataFolder))
                dataFolder = Path.Combine(Path.GetTempPath(), "lorvenex-" + Guid.NewGuid().ToString("N"));
            var host = new AppHost(Path.GetFullPath(dataFolder));
            Directory.CreateDirectory(host.DataFolder);
            if (log != null)
            {
                var writer = TextWriter.Synchronized(new AppLog(Path.Combine(host.DataFolder, "logcat.txt"), () => Interlocked.Increment(ref host._changes)) { AutoFlush = true });
                log(writer);
                Trace.Listeners.Add(new TextWriterTraceListener(writer));
                Trace.AutoFlush = true;
            }
            // The Android stand-in keeps the app's files under this machine's local application data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", host.DataFolder);
            // An exception nothing catches (from an async void handler) is shown, as a crash report would be, and the app goes on.
            ExceptionHandling.SetUnhandledExceptionHandler(e => { host.Report(e); return true; });

            host.Application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            host.Application.OnCreate();
            host.WatchViews();
            host.WatchRequests();
            // Numbers shown for items hold until the screen changes; then they count on the new screen.
            host.Presenter.ShownViewsChanged += (s, e) => { Interlocked.Increment(ref host._changes); Interlocked.Increment(ref host._screenChanges); host._itemsStale = true; };
            host.WatchDialogs();
            host.WatchStartedActivities();
            await host.Settle(host.Application.StartTask);
            return host;
        }

        /// <summary>Runs one typed command and returns what the screen shows for it.</summary>
        public async Task<string> Execute(string line)
        {
            line = (line ?? string.Empty).Trim();
            // A note after " # " is not typed (as in the README's sample session).
            line = line.Contains(" # ") ? line.Substring(0, line.IndexOf(" # ", StringComparison.Ordinal)).Trim() : line;
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return string.Empty;
            var parts = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) => parts.Length > i ? parts[i].Trim() : null;
            var output = new StringBuilder();
            _callsBefore = Presenter.LifecycleCalls;
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "screen": output.Append(Screen(words.ElementAtOrDefault(1))); break;
                    case "screens": output.Append(Screens()); break;
                    case "set": await Set(Arg(1), Arg(2)); break;
                    case "tap": await Tap(Arg(1), Arg(2)); break;
                    case "answer": await Answer(line.Substring(words[0].Length).Trim()); break;
                    case "back": await Back(); break;
                    case "signin": await SignIn(line.Substring(words[0].Length).Trim()); break;
                    case "location": await Location(Number(words.ElementAtOrDefault(1)), Number(words.ElementAtOrDefault(2)), words.Length > 3 ? Number(words[3]) : 5); break;
                    case "link": output.Append(await Link(Arg(1))); break;
                    case "push": output.Append(await Push(Arg(1), Arg(2))); break;
                    case "notification": await TapNotification(); break;
                    case "button": await Button(words.ElementAtOrDefault(1), words.ElementAtOrDefault(2), words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
                    case "tracker": output.Append(await Tracker(words.ElementAtOrDefault(1), words.ElementAtOrDefault(2))); break;
                    case "press": await Press(Number(words.ElementAtOrDefault(1)), Number(words.ElementAtOrDefault(2))); break;
                    case "photo": await Photo(Arg(1)); break;
                    case "gallery": await Gallery(words.ElementAtOrDefault(1), words.Skip(2).ToArray()); break;
                    case "maptap": await MapTap(Number(words.ElementAtOrDefault(1)), Number(words.ElementAtOrDefault(2)), words.Skip(3).ToArray()); break;
                    case "wait": await Task.Delay(TimeSpan.FromSeconds(Number(words.ElementAtOrDefault(1)))); break;
                    default:
                        return "commands: screen [Screen|path], screens, set <path> <value>, tap <path> [#n|value], tap #n (a list row), answer [button|n|text] (the newest dialog; alone: back on it), back, signin [<id> <email> <name>], location <lat> <lon> [accuracy], press <lat> <lon> (a long press on the map), maptap <lat> <lon> [layer=<name> name=value ...] (a tap on the map, on a layer's feature), link <url>, push <url> [title | message], notification (tap it), button pair <address> [name] | button click|double|hold <address>, wait <seconds>, quit\n"
                            + "photo <file> answers the camera or photo picker the app opened; gallery <file> [label ...] puts a photo in the phone's gallery, showing what the labels say\n"
                            + "signin answers the pending Google or Facebook sign-in as the provider would, with the account typed (nothing typed: refused)\n"
                            + "tracker <address> [firmware]: a tracker comes within reach (firmware: the bundled one; one in reach restarts running the firmware typed); tracker cast|hook|press <address>: it notifies a cast, a hook set or a press\n"
                            + "a path names a property or command: Name (of the screen now: names, else the newest that has it), Screen.Name (e.g. BottomNavBar.SelectedTabIndex), n.Name (of item n), longer only to what a view on screen binds (as screen lists a row's buttons, e.g. 1.Relationship.RelationshipCommand); set types only into what a view on screen takes input for, tap refuses a command whose button on screen is disabled\n";
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                output.AppendLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            return output.Append(Notices()).ToString();
        }

        // What the screen shows

        /// <summary>
        /// The current screen (the newest view on screen): its view model's properties and commands, its page;
        /// then the other views on screen (see one with "screen Name") and the open dialogs.
        /// </summary>
        public string Screen(string name = null)
        {
            if (name == null && StartedScreen() is string started)
                return started;
            var visible = Visible;
            var shown = name == null ? Current : visible.FirstOrDefault(s => Names(s).Contains(name, StringComparer.OrdinalIgnoreCase));
            if (shown == null && name != null)
            {
                // The items of the path are numbered from 1, as shown.
                var value = Value(name);
                _items.Clear();
                _itemsStale = false;
                return Describe(value, "  ", Bindings().ToList());
            }
            if (shown == null)
                return "nothing is shown\n";
            _items.Clear();
            _itemsStale = false;
            var text = new StringBuilder();
            var page = PageOf(shown);
            var bindings = Bindings().ToList();
            text.AppendLine($"{shown.ViewType.Name} ({shown.ViewModel?.GetType().Name})" + (page == null ? string.Empty : $" page {page.GetType().Name}"));
            if (shown.ViewModel != null)
                text.Append(Describe(shown.ViewModel, "  ", bindings));
            text.Append(ListRows(shown, "  "));
            if (page != null)
            {
                foreach (var pageText in PageTexts(page).Take(40))
                    text.AppendLine("  | " + pageText);
                text.Append(PageLists(page, "  ", bindings));
            }
            if (visible.Count > 1)
                text.AppendLine("also on screen: " + string.Join(", ", visible.Where(s => s != shown).Select(s => s.ToString())));
            text.Append(OnTop());
            return text.ToString();
        }

        /// <summary>The stack of shown views, oldest first; * marks those on screen.</summary>
        public string Screens()
        {
            var text = new StringBuilder();
            foreach (var shown in Presenter.ShownViews)
            {
                var depth = 0;
                for (var host = shown.Host; host != null; host = host.Host) depth++;
                text.AppendLine($"{(shown.IsVisible ? "*" : " ")} {new string(' ', depth * 2)}{shown.ViewType.Name} ({shown.ViewModel?.GetType().Name})");
            }
            return text.ToString();
        }

        /// <summary>An object's properties with values (collections: count and first items, numbered) and its commands.</summary>
        string Describe(object target, string indent, List<(object View, object Owner, string Name, bool Input)> bindings)
        {
            var text = new StringBuilder();
            if (target == null || IsSimple(target.GetType()))
                return indent + Brief(target, 0) + "\n";
            if (target is IEnumerable items)
            {
                foreach (var item in items.Cast<object>())
                    text.Append(Numbered(item, indent, bindings));
                return text.ToString();
            }
            var commands = new List<string>();
            var common = new List<string>();
            var bound = bindings.Where(b => ReferenceEquals(b.Owner, target)).ToList();
            foreach (var property in Readable(target.GetType()))
            {
                if (property.DeclaringType.Assembly == typeof(MvxViewModel).Assembly)
                    continue;
                object value;
                try { value = property.GetValue(target); }
                catch (Exception e) { text.AppendLine($"{indent}{property.Name} = !{(e.InnerException ?? e).GetType().Name}"); continue; }
                if (value is ICommand command)
                    (property.DeclaringType == typeof(ViewModelBase) ? common : commands).Add($"{property.Name}{(CanExecute(command) && !Disabled(bound.Where(b => b.Name == property.Name)) ? string.Empty : " (disabled)")}");
                else if (typeof(ICommand).IsAssignableFrom(property.PropertyType) || IsInteraction(property.PropertyType) || property.PropertyType.Namespace?.EndsWith(".Style") == true)
                    continue;
                else if (value is IEnumerable list && !(value is string) && !(value is byte[]))
                {
                    var all = list.Cast<object>().ToList();
                    text.AppendLine($"{indent}{property.Name} ({all.Count})");
                    foreach (var item in all.Take(ItemsShown))
                        text.Append(Numbered(item, indent + "  ", bindings));
                }
                else
                    text.AppendLine($"{indent}{property.Name} = {Brief(value, 3)}");
            }
            commands.AddRange(HeldCommands(target, string.Empty, false, bindings));
            if (commands.Count > 0)
                text.AppendLine($"{indent}commands: {string.Join(", ", commands)}");
            if (common.Count > 0)
                text.AppendLine($"{indent}commands of every screen: {string.Join(", ", common)}");
            return text.ToString();
        }

        /// <summary>An item, numbered, in one line, and the commands that views on screen bind on it or the view models it holds.</summary>
        string Numbered(object item, string indent, List<(object View, object Owner, string Name, bool Input)> bindings)
        {
            _items.Add(item);
            var number = _items.Count;
            var commands = HeldCommands(item, number + ".", true, bindings).ToList();
            return $"{indent}[{number}] {Brief(item, 4)}\n" + (commands.Count > 0 ? $"{indent}    commands: {string.Join(", ", commands)}\n" : string.Empty);
        }

        static IEnumerable<PropertyInfo> Readable(Type type)
            => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name).Select(g => g.First())
                .OrderBy(p => p.Name, StringComparer.Ordinal);

        static bool IsInteraction(Type type)
            => typeof(IMvxInteraction).IsAssignableFrom(type)
               || type.GetInterfaces().Append(type).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxInteraction<>));

        static bool CanExecute(ICommand command)
        {
            try { return command.CanExecute(null); }
            catch (Exception) { return false; }
        }

        static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                   || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        /// <summary>A value in one line: simple values as they are, objects with their first few simple properties.</summary>
        static string Brief(object value, int properties)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return "\"" + (s.Length > 80 ? s.Substring(0, 77) + "..." : s).Replace("\n", "\\n") + "\"";
                case IFormattable f when IsSimple(value.GetType()): return f.ToString(null, CultureInfo.InvariantCulture);
                case byte[] bytes: return $"{bytes.Length} bytes";
                case IEnumerable list: return $"[{list.Cast<object>().Count()} items]";
                case MvxGeoLocation fix: return $"({fix.Coordinates?.Latitude.ToString(CultureInfo.InvariantCulture)}, {fix.Coordinates?.Longitude.ToString(CultureInfo.InvariantCulture)}) at {fix.Timestamp:u}";
            }
            var type = value.GetType();
            if (IsSimple(type) || type.GetMethod(nameof(ToString), Type.EmptyTypes)?.DeclaringType != typeof(object) && !(value is MvxNotifyPropertyChanged))
                return value.ToString();
            var shown = Readable(type).Where(p => IsSimple(p.PropertyType))
                .OrderBy(p => new[] { "Name", "Title", "Text", "Label", "Message" }.Any(p.Name.Contains) ? 0 : 1)
                .Select(p => { try { return (p.Name, Value: p.GetValue(value)); } catch (Exception) { return (p.Name, Value: null); } })
                .Where(p => p.Value != null && !(p.Value is string s && s.Length == 0)).Take(properties)
                .Select(p => $"{p.Name}={Brief(p.Value, 0)}");
            return $"{type.Name} {{{string.Join(", ", shown)}}}";
        }

        // Forms pages

        /// <summary>
        /// The Forms page of a view hosted by FormsFragmentBase or FormsActivityBase, built as the head
        /// builds it (Forms set up first, then the page with the view's view model), once per view.
        /// </summary>
        public static Page PageOf(MvxShownView shown)
        {
            var host = BaseOf(shown.ViewType, typeof(FormsFragmentBase<,>)) ?? BaseOf(shown.ViewType, typeof(FormsActivityBase<,>));
            if (host == null)
                return null;
            typeof(FormsFragmentBase<,>).MakeGenericType(host.GetGenericArguments())
                .GetMethod("SetupForms", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null });
            return (Page)host.GetProperty("Page", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(shown.View);
        }

        static Type BaseOf(Type type, Type genericDefinition)
        {
            for (; type != null; type = type.BaseType)
                if (type.IsGenericType && type.GetGenericTypeDefinition() == genericDefinition)
                    return type;
            return null;
        }

        /// <summary>The page's visible labels, entries and buttons with their bound values, also in the rows a list makes from its template.</summary>
        public static IEnumerable<string> PageTexts(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()):
                    yield return $"Label \"{label.Text ?? label.FormattedText?.ToString()}\""; break;
                case InputView input:
                    yield return $"{input.GetType().Name} \"{(input as Entry)?.Placeholder ?? (input as SearchBar)?.Placeholder}\": \"{input.Text}\""; break;
                case Button button:
                    yield return $"Button \"{button.Text}\"" + (button.IsEnabled ? string.Empty : " (disabled)"); break;
                case WebView web when web.Source is UrlWebViewSource page:
                    yield return $"WebView \"{page.Url}\""; break;
                case View view when !(view is Label) && (view.GetType().GetProperty("Label") ?? view.GetType().GetProperty("Text"))?.GetValue(view) is string caption && caption.Length > 0:
                    yield return $"{view.GetType().Name} \"{caption}\""; break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var text in PageTexts(child))
                    yield return text;
            foreach (var row in Rows(element))
                foreach (var text in PageTexts(row))
                    yield return "  " + text;
        }

        /// <summary>The items of the page's lists on screen that the view model's are not, numbered, with the commands that their rows' views bind.</summary>
        string PageLists(Element element, string indent, List<(object View, object Owner, string Name, bool Input)> bindings)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return string.Empty;
            var text = new StringBuilder();
            if (((element as ItemsView)?.ItemsSource ?? (element as ListView)?.ItemsSource) is IEnumerable source
                && source.Cast<object>().ToList() is var all && all.Count > 0 && !all.Take(ItemsShown).Any(item => _items.Contains(item)))
            {
                text.AppendLine($"{indent}page list ({all.Count})");
                foreach (var item in all.Take(ItemsShown))
                    text.Append(Numbered(item, indent + "  ", bindings));
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                text.Append(PageLists(child, indent, bindings));
            return text.ToString();
        }

        /// <summary>The first rows a list shows, each made from its template for its item, as the list makes them.</summary>
        static IEnumerable<View> Rows(Element element)
        {
            var source = (element as ItemsView)?.ItemsSource ?? (element as ListView)?.ItemsSource;
            var template = (element as ItemsView)?.ItemTemplate ?? (element as ListView)?.ItemTemplate;
            if (source == null || template == null)
                yield break;
            foreach (var item in source.Cast<object>().Take(ItemsShown))
            {
                var rowTemplate = template is DataTemplateSelector selector ? selector.SelectTemplate(item, element) : template;
                var content = rowTemplate.CreateContent();
                var row = content as View ?? (content as ViewCell)?.View;
                if (row == null)
                    continue;
                row.Parent = element;
                row.BindingContext = item;
                yield return row;
            }
        }

        /// <summary>
        /// The bindings of the element and its children (its list's rows and its gestures too), as Xamarin.Forms keeps them (it
        /// has no public reader): the view, the object that owns the bound property and its name, and whether the user's input
        /// goes back to it (a two-way or source-ward binding, also by the property's default, as an Entry's text, a switch or a
        /// picker's selection bind).
        /// </summary>
        static IEnumerable<(object View, object Owner, string Name, bool Input)> FormsBindings(Element element)
        {
            var contexts = (IDictionary)typeof(BindableObject).GetField("_properties", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(element);
            foreach (var context in contexts.Values.Cast<object>().ToList())
            {
                var binding = context.GetType().GetField("Binding").GetValue(context) as BindingBase;
                var mode = binding?.Mode == BindingMode.Default ? ((BindableProperty)context.GetType().GetField("Property").GetValue(context)).DefaultBindingMode : binding?.Mode;
                var input = mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource;
                // A compiled binding listens to each part of its path: the last part's owner and name.
                var handlers = binding?.GetType().GetField("_handlers", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(binding) as Array;
                if (binding is Binding plain && plain.Path != null)
                {
                    var parts = plain.Path.Split('.');
                    yield return (element, Walk(plain.Source ?? element.BindingContext, parts.Take(parts.Length - 1)), parts.Last(), input);
                }
                else if (handlers?.Length > 0 && handlers.GetValue(handlers.Length - 1) is object last)
                    yield return (element, Member(last, "Part"), (string)Member(last, "PropertyName"), input);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.Concat(Rows(element)).Concat((element as View)?.GestureRecognizers.OfType<Element>() ?? Enumerable.Empty<Element>()))
                foreach (var bound in FormsBindings(child))
                    yield return bound;
        }

        static object Member(object target, string name)
            => target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>The bindings of the views on screen (Android views' and Forms pages') to the owner's property or command (any, for no name).</summary>
        IEnumerable<(object View, object Owner, string Name, bool Input)> Bound(object owner, string name)
            => Bindings().Where(b => owner != null && ReferenceEquals(b.Owner, owner) && (name == null || b.Name == name));

        IEnumerable<(object View, object Owner, string Name, bool Input)> Bindings()
            => Visible.SelectMany(s => AndroidBindings(s).Concat(PageOf(s) is Page page ? FormsBindings(page) : Enumerable.Empty<(object View, object Owner, string Name, bool Input)>()));

        /// <summary>
        /// The commands that views on screen bind on view models the object holds (a row's or a header's own buttons; with the
        /// object's own, for an item), by their path from the prefix, "(disabled)" where so.
        /// </summary>
        IEnumerable<string> HeldCommands(object target, string prefix, bool own, List<(object View, object Owner, string Name, bool Input)> bindings)
        {
            var held = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            Hold(target, string.Empty, 3, held);
            return bindings.Where(b => b.Owner != null && held.TryGetValue(b.Owner, out var path) && (own || path.Length > 0) && FindProperty(b.Owner, b.Name)?.GetValue(b.Owner) is ICommand)
                .GroupBy(b => (path: held[b.Owner], b.Name)).Select(g => prefix + g.Key.path + g.Key.Name
                    + (CanExecute((ICommand)Property(g.First().Owner, g.Key.Name).GetValue(g.First().Owner)) && !Disabled(g) ? string.Empty : " (disabled)"));
        }

        /// <summary>The object and the view models it holds (not in lists), each with its property path from the object ("A.B.", empty for itself).</summary>
        static void Hold(object from, string path, int depth, Dictionary<object, string> held)
        {
            if (from == null || !held.TryAdd(from, path) || depth == 0 || !(from is INotifyPropertyChanged))
                return;
            foreach (var property in Readable(from.GetType()).Where(p => typeof(INotifyPropertyChanged).IsAssignableFrom(p.PropertyType) && !typeof(IEnumerable).IsAssignableFrom(p.PropertyType)))
            {
                try { Hold(property.GetValue(from), path + property.Name + ".", depth - 1, held); }
                catch (Exception) { }
            }
        }

        /// <summary>A command's views on screen are all disabled (a Forms view's IsEnabled, an Android view's Enabled); with none, it is not.</summary>
        static bool Disabled(IEnumerable<(object View, object Owner, string Name, bool Input)> bound)
        {
            var views = bound.Select(b => b.View).ToList();
            return views.Count > 0 && views.All(v => v is VisualElement forms ? !forms.IsEnabled : v is Android.Views.View android && !android.Enabled);
        }

        // The user's input

        /// <summary>Types into a property (of the newest view model on screen that has it, or a path such as 3.Name).</summary>
        public async Task Set(string path, string value)
        {
            var target = Resolve(path, out var name);
            var property = Property(target, name);
            // The user types or chooses only through a view on screen that takes input for the property.
            if (!Bound(target, property.Name).Any(b => b.Input))
                throw new InvalidOperationException($"no view on screen takes input for {property.Name}");
            // No value types an empty text, as clearing a field does.
            property.SetValue(target, value == null && property.PropertyType == typeof(string) ? string.Empty : Convert(value, property.PropertyType));
            await Settle(null);
        }

        /// <summary>Taps a command; its argument may be #n (a numbered item of the screen) or a value. "#n" alone taps list row n.</summary>
        public async Task Tap(string path, string argument)
        {
            if (path?.StartsWith("#") == true)
            {
                await TapRow(path);
                return;
            }
            var target = Resolve(path, out var name);
            var property = Property(target, name);
            var command = property.GetValue(target) as ICommand ?? throw new InvalidOperationException($"{name} is not a command");
            if (Disabled(Bound(target, property.Name)))
                throw new InvalidOperationException($"{name}: its button on screen is disabled");
            var parameterType = command.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxCommand<>))?.GetGenericArguments()[0];
            var parameter = argument == null ? null : Convert(argument, parameterType ?? typeof(object));
            if (!command.CanExecute(parameter))
                throw new InvalidOperationException($"{name} cannot execute now");
            var executeAsync = command.GetType().GetMethods().FirstOrDefault(m => m.Name == "ExecuteAsync" && m.GetParameters().Length == 1
                && (parameterType == null || m.GetParameters()[0].ParameterType == parameterType));
            Task work = null;
            var dialogs = Asking;
            var screens = _screenChanges;
            if (executeAsync != null)
                work = (Task)executeAsync.Invoke(command, new[] { parameter });
            else
                command.Execute(parameter);
            await Settle(work, dialogs, screens);
        }

        /// <summary>The system back button.</summary>
        public async Task Back()
        {
            if (!BackFromStarted() && !BackFromDialog())
                (Presenter.CurrentActivity ?? throw new InvalidOperationException("no activity is shown")).OnBackPressed();
            await Settle(null);
        }

        /// <summary>The device reports a position fix to the location watcher.</summary>
        public async Task Location(double latitude, double longitude, double accuracy = 5)
        {
            ((MvxLocationWatcher)Mvx.IoCProvider.Resolve<IMvxLocationWatcher>()).OnLocation(new MvxGeoLocation
            {
                Coordinates = new MvxCoordinates { Latitude = latitude, Longitude = longitude, Accuracy = accuracy },
                Timestamp = DateTimeOffset.Now,
            });
            await Settle(null);
        }

        /// <summary>
        /// The object a path names, and the member left at its end: "Name" is on the current screen, else on the
        /// newest view model on screen that has it; "3.Name" on item 3; "Screen.Name" on that screen's view model, or on
        /// the view model a property of a view model on screen holds (a part of the screen, e.g. StatsViewModel.Command).
        /// A longer path reaches only what a view on screen binds (a row's or a header's button, through the view model it holds);
        /// into services, the renderer, other objects it is no finger's reach.
        /// </summary>
        public object Resolve(string path, out string member)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentException("say which property or command");
            var parts = path.Split('.');
            member = parts[parts.Length - 1];
            if (parts.Length > 2)
            {
                // Longer: only to what a view on screen binds (a row's or a header's own view, through the view model it holds).
                var owner = Walk(Value(parts[0] + "." + parts[1]), parts.Skip(2).Take(parts.Length - 3));
                return FindProperty(owner, member) is PropertyInfo bound && Bound(owner, bound.Name).Any() ? owner
                    : throw new InvalidOperationException($"{path}: a path is Name, Screen.Name, n.Name (of a view model on screen or a numbered item) or the path of what a view on screen binds");
            }
            if (parts.Length == 1 && int.TryParse(member, out var alone))
                return Item(alone);
            var first = parts.Length == 1 ? member : parts[0];
            var screen = parts.Length == 1 ? null : Visible.FirstOrDefault(s => Names(s).Contains(first, StringComparer.OrdinalIgnoreCase))?.ViewModel;
            object target = int.TryParse(first, out var n) ? Item(n)
                : screen ?? Visible.OrderBy(s => s == Current ? 0 : 1).Select(s => (object)s.ViewModel).FirstOrDefault(vm => vm != null && FindProperty(vm, first) != null)
                  ?? throw new InvalidOperationException($"nothing on screen has {first}");
            if (parts.Length == 1)
                return target;
            if (screen == null && !int.TryParse(first, out _))
                target = Property(target, first).GetValue(target) as IMvxViewModel ?? throw new InvalidOperationException($"{first} is no screen, numbered item or view model on screen");
            return target;
        }

        /// <summary>What a path names: a numbered item, or a property's value.</summary>
        public object Value(string path)
        {
            var target = Resolve(path, out var member);
            return int.TryParse(member, out _) && !path.Contains('.') ? target : Property(target, member).GetValue(target);
        }

        /// <summary>The names a view on screen goes by: its view's and view model's, with and without their suffix.</summary>
        static IEnumerable<string> Names(MvxShownView shown)
            => new[] { shown.ViewType.Name, shown.ViewModel?.GetType().Name ?? string.Empty }
                .SelectMany(name => new[] { name, name.Replace("ViewModel", string.Empty).Replace("Fragment", string.Empty).Replace("Activity", string.Empty) });

        object Item(int number)
        {
            if (_items.Count == 0 || _itemsStale)
                Screen();
            return number >= 1 && number <= _items.Count ? _items[number - 1] : throw new InvalidOperationException($"no item {number} is shown");
        }

        static PropertyInfo FindProperty(object target, string name)
            => target?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.Name == name ? 0 : 1)
                .FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>The value at the end of the property names from the object (null where one is missing).</summary>
        static object Walk(object from, IEnumerable<string> names) => names.Aggregate(from, (value, name) => FindProperty(value, name)?.GetValue(value));

        static PropertyInfo Property(object target, string name)
            => FindProperty(target, name) ?? throw new InvalidOperationException($"{target?.GetType().Name ?? "null"} has no {name}");

        /// <summary>Typed text as a value of the type: #n (or n, for a type that is no simple value) is a numbered item.</summary>
        object Convert(string text, Type type)
        {
            if (string.IsNullOrEmpty(text) || text == "null")
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (text.StartsWith("#") && int.TryParse(text.Substring(1), out var numbered))
                return Item(numbered);
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            if (plain == typeof(bool) && (text == "yes" || text == "no"))
                return text == "yes";
            if (IsSimple(plain))
                return TypeDescriptor.GetConverter(plain).ConvertFromInvariantString(text);
            if (int.TryParse(text, out var n) && type != typeof(object))
                return Item(n);
            return type.IsInstanceOfType(text) ? text : throw new InvalidOperationException($"\"{text}\" is no {type.Name}");
        }

        static double Number(string text)
            => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : throw new ArgumentException($"\"{text}\" is no number");

        // Background: notices, settling

        /// <summary>An exception nothing caught: its message on screen, where it was thrown in the log.</summary>
        void Report(Exception e)
        {
            e = e.GetBaseException();
            Console.WriteLine("unhandled: " + e);
            lock (_notices)
                _notices.Add($"unhandled: {e.Message} ({e.TargetSite?.DeclaringType?.Name}.{e.TargetSite?.Name})");
        }

        string Notices()
        {
            var text = new StringBuilder();
            lock (_notices)
            {
                foreach (var notice in _notices)
                    text.AppendLine(notice);
                _notices.Clear();
            }
            text.Append(DialogsShown(NewDialogs()));
            var current = Current;
            return text.Append(current == null ? string.Empty : $"now: {current}\n").ToString();
        }

        /// <summary>
        /// The app's requests to its server count as work on its way (as a UI test's idling resource counts them): the screens
        /// their answers bring come before a command returns.
        /// </summary>
        void WatchRequests()
            => ActivitySource.AddActivityListener(new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.PropagationData,
                ActivityStarted = request => Interlocked.Increment(ref _requests),
                ActivityStopped = request => { Interlocked.Decrement(ref _requests); Interlocked.Increment(ref _changes); },
            });

        /// <summary>
        /// Waits until what the command brings has landed: no request of the app on its way, no view's lifecycle work since the
        /// command on its way to a screen (unless a dialog waits for the user), the screen quiet; and then for the work to finish or
        /// for a dialog or screen to have opened (the work then waits on it; work given without counts of them: for any change).
        /// </summary>
        async Task Settle(Task work, int? dialogs = null, int? screens = null)
        {
            var start = _changes;
            var seen = start;
            var quietSince = DateTime.UtcNow;
            var deadline = DateTime.UtcNow + Timeout;
            while (DateTime.UtcNow < deadline)
            {
                if (_changes != seen)
                {
                    seen = _changes;
                    quietSince = DateTime.UtcNow;
                }
                var quiet = DateTime.UtcNow - quietSince >= Quiet && !Busy && Volatile.Read(ref _requests) == 0
                            && (Asking > 0 || !Presenter.IsWorking(_callsBefore));
                // A dialog or screen the work opened even before this wait began counts too (a dialog waits for an answer, so the work does).
                var opened = screens == null ? seen != start : Asking > dialogs || _screenChanges > screens;
                if (quiet && (work == null || work.IsCompleted || opened))
                    break;
                await Task.Delay(50);
            }
            if (work?.IsFaulted == true)
                Report(work.Exception);
        }

        /// <summary>The app's log (logcat.txt): a line the app writes counts as a change, so a command waits while the app works in the background.</summary>
        sealed class AppLog : StreamWriter
        {
            readonly Action _written;

            public AppLog(string path, Action written) : base(path, true) => _written = written;

            public override void Write(string value)
            {
                base.Write(value);
                _written();
            }

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                _written();
            }
        }
    }
}
