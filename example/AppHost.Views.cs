using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;

namespace LorveNex.Example
{
    /// <summary>The head's views as their own code builds them: what their lifecycle throws, the rows of their lists, a tap on a row.</summary>
    public sealed partial class AppHost
    {
        /// <summary>An exception of a view's lifecycle code is shown, as a crash would be.</summary>
        void WatchViews()
            => Presenter.ViewFailed += (view, e) =>
            {
                e = e.GetBaseException();
                Console.WriteLine($"view failed: {view.GetType().Name}: {e}");
                lock (_notices)
                    _notices.Add($"view failed: {view.GetType().Name}: {e.GetType().Name}: {e.Message} ({e.TargetSite?.DeclaringType?.Name}.{e.TargetSite?.Name})");
            };

        /// <summary>A row of a list that a view's code filled: the list, its position, the view the adapter made for it.</summary>
        sealed class ListRow
        {
            public View List;
            public int Position;
            public View View;

            public override string ToString() => string.Join(" | ", Texts(View));
        }

        /// <summary>The rows of the lists in the shown view (a ListView's or RecyclerView's adapter set by its code), numbered as items.</summary>
        string ListRows(MvxShownView shown, string indent)
        {
            var text = new StringBuilder();
            foreach (var list in Descendants(RootOf(shown)))
            {
                List<ListRow> rows;
                try { rows = Rows(list).ToList(); }
                catch (Exception e) { text.AppendLine($"{indent}list {IdName(list.Id)}: its adapter failed: {e.GetBaseException().Message}"); continue; }
                if (rows.Count == 0)
                    continue;
                text.AppendLine($"{indent}list {IdName(list.Id)} ({rows.Count})");
                foreach (var row in rows)
                {
                    _items.Add(row);
                    text.AppendLine($"{indent}  [{_items.Count}] {row}");
                }
            }
            return text.ToString();
        }

        /// <summary>The rows as the list shows them: the view its adapter makes for each position.</summary>
        static IEnumerable<ListRow> Rows(View list)
        {
            if (list is ListView listView && listView.Adapter is IListAdapter adapter)
                for (var i = 0; i < adapter.Count; i++)
                    yield return new ListRow { List = list, Position = i, View = adapter.GetView(i, null, listView) };
            else if (list is RecyclerView recycler && recycler.GetAdapter() is RecyclerView.Adapter recyclerAdapter)
                for (var i = 0; i < recyclerAdapter.ItemCount; i++)
                {
                    var holder = recyclerAdapter.OnCreateViewHolder(recycler, recyclerAdapter.GetItemViewType(i));
                    recyclerAdapter.OnBindViewHolder(holder, i);
                    yield return new ListRow { List = list, Position = i, View = holder.ItemView };
                }
        }

        /// <summary>A tap on a numbered list row: through the list's item-click listener, else the row's click handler.</summary>
        async Task TapRow(string number)
        {
            var row = Item(int.Parse(number.TrimStart('#'))) as ListRow ?? throw new InvalidOperationException($"item {number} is no list row");
            if (row.List is AdapterView list && list.OnItemClickListener != null)
                list.OnItemClickListener.OnItemClick(list, row.View, row.Position, ((ListView)list).Adapter.GetItemId(row.Position));
            else if (!row.View.PerformClick())
                throw new InvalidOperationException($"row {number} takes no tap");
            await Settle(null);
        }

        /// <summary>
        /// The bindings of a shown view's binding contexts (its activity's or fragment's, its subviews'), as the MvvmCross stand-in
        /// keeps them: the target, the owner of the bound property and its name, and whether the user's input goes back to it (a
        /// two-way or source-ward binding, or by MvvmCross's default: an edit text's text, a target with a change event of it).
        /// </summary>
        static IEnumerable<(object View, object Owner, string Name, bool Input)> AndroidBindings(MvxShownView shown)
            => Descendants(RootOf(shown)).Prepend<object>(shown.View).OfType<IMvxBindingContextOwner>().Select(o => o.BindingContext)
                .Where(c => c?.DataContext != null).SelectMany(c => c.Bindings.Select(b => (b, path: (b.SourcePath ?? string.Empty).Split('.'), c.DataContext)))
                .Select(p => (p.b.Target, Walk(p.DataContext, p.path.Take(p.path.Length - 1)), p.path.Last(),
                    p.b.Mode == MvxBindingMode.TwoWay || p.b.Mode == MvxBindingMode.OneWayToSource || p.b.Mode == MvxBindingMode.Default
                    && (p.b.Target is EditText && (p.b.TargetName ?? "Text") == "Text" || p.b.Target?.GetType().GetEvent(p.b.TargetName + "Changed") != null)));

        /// <summary>The view an activity or fragment on screen shows (its content, or its fragment view).</summary>
        static View RootOf(MvxShownView shown) => shown.View is Activity activity ? activity.ContentView : (shown.View as Fragment)?.View;

        /// <summary>The views of the kind in the views on screen, newest first.</summary>
        IEnumerable<T> OnScreen<T>() => Visible.SelectMany(s => Descendants(RootOf(s))).OfType<T>();

        static IEnumerable<View> Descendants(View view)
        {
            if (view == null)
                yield break;
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Descendants(group.GetChildAt(i)))
                        yield return child;
        }

        static IEnumerable<string> Texts(View view)
            => Descendants(view).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t));

        /// <summary>The name the head's resources give a view id.</summary>
        static string IdName(int id)
            => typeof(LorveNex.Droid.Resource.Id).GetFields(BindingFlags.Public | BindingFlags.Static)
                   .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)?.Name ?? id.ToString();
    }
}
