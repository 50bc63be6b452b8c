// Part of the phone stand-in (not a device): reads what the app shows as lines of text, and finds
// the thing a typed touch is aimed at. Everything here runs on the app's main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Phone
{
    public class ScreenItem
    {
        public string Line;
        public List<string> Keys = new List<string>();
        public Action Tap;
        public Action<string> Type;
        public Action<string> Pick;
    }

    public partial class Screen
    {
        readonly List<ScreenItem> items = new List<ScreenItem>();
        readonly Dictionary<Element, string> names = new Dictionary<Element, string>();

        public string Text => string.Join(Environment.NewLine, items.Where(x => x.Line != null).Select(x => x.Line));

        // Items taps may reach: only the topmost layer (alert, prompt, popup, page) answers touches.
        public List<ScreenItem> Touchable { get; private set; } = new List<ScreenItem>();

        public ScreenItem Find(string target)
        {
            return Touchable.LastOrDefault(x => x.Keys.Any(k => string.Equals(k, target, StringComparison.OrdinalIgnoreCase)))
                ?? Touchable.LastOrDefault(x => x.Keys.Any(k => k.StartsWith(target, StringComparison.OrdinalIgnoreCase)));
        }

        void Add(string line, params string[] keys)
        {
            items.Add(new ScreenItem { Line = line, Keys = keys.Where(k => !string.IsNullOrEmpty(k)).ToList() });
        }

        ScreenItem Last => items[items.Count - 1];

        void AddPage(Page page)
        {
            CollectNames(page);
            if (page is NavigationPage navigation)
            {
                if (actionBar && navigation.Navigation.NavigationStack.Count > 1)
                {
                    Add("<- back", "back");
                    Last.Tap = () => navigation.PopAsync();
                }
                AddPage(navigation.CurrentPage);
                return;
            }
            if (page is MasterDetailPage master)
            {
                if (master.IsPresented)
                {
                    AddPage(master.Master);
                    return;
                }
                // A page pushed over the detail shows its back arrow in place of the menu button.
                if (actionBar && !(master.Detail is NavigationPage detail && detail.Navigation.NavigationStack.Count > 1))
                {
                    Add("= menu", "menu");
                    Last.Tap = () => master.IsPresented = true;
                }
                AddPage(master.Detail);
                return;
            }
            if (actionBar && !string.IsNullOrEmpty(page.Title))
            {
                Add("== " + page.Title + " ==");
            }
            foreach (var toolbarItem in actionBar ? page.ToolbarItems : new List<ToolbarItem>())
            {
                var item = toolbarItem;
                Add("[" + item.Text + "]", item.Text);
                Last.Tap = () => ((IMenuItemController)item).Activate();
            }
            if (page is ContentPage content && content.Content != null)
            {
                AddView(content.Content, page);
            }
        }

        void CollectNames(Element root)
        {
            foreach (var element in new[] { root }.Concat(root.Descendants()))
            {
                foreach (var field in element.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(element) is Element named && !names.ContainsKey(named))
                    {
                        names[named] = field.Name;
                    }
                }
            }
        }

        string NameOf(Element element) => names.TryGetValue(element, out var name) ? name : null;

        static bool OnScreen(VisualElement element, Page page)
        {
            // Bounds are relative to the parent: add them up, with translations, and look whether
            // any of the element lies inside the page. What a scroll view holds counts as shown.
            double x = 0, y = 0;
            for (Element e = element; e != null && e != page; e = e.Parent)
            {
                if (e is VisualElement v)
                {
                    x += v.X + v.TranslationX;
                    y += v.Y + v.TranslationY;
                }
                if (e.Parent is ScrollView)
                {
                    return true;
                }
            }
            if (element.Width <= 0 || element.Height <= 0 || page.Width <= 0)
            {
                return true;
            }
            return x < page.Width && y < page.Height && x + element.Width > 0 && y + element.Height > 0;
        }

        // Tap gesture recognizers of the element or its nearest ancestor that has some.
        static Action TapOf(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    return () =>
                    {
                        foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            recognizer.SendTapped(view);
                        }
                    };
                }
                if (e is Page)
                {
                    break;
                }
            }
            return null;
        }

        void AddView(View view, Page page)
        {
            if (view == null || !view.IsVisible || view.Opacity <= 0 || !OnScreen(view, page))
            {
                return;
            }

            var name = NameOf(view);
            if (AddNative(view))
            {
                return;
            }

            switch (view)
            {
                case Button button when string.IsNullOrEmpty(button.Text):
                    return;
                case Button button:
                    Add("(" + button.Text + (button.IsEnabled ? "" : ", disabled") + ")", button.Text, name);
                    if (button.IsEnabled)
                    {
                        // SendClicked raises Clicked alone; a touch on a Xamarin.Forms button on
                        // Android also raises Pressed and Released, which this tap does not raise.
                        Last.Tap = () => ((IButtonController)button).SendClicked();
                    }
                    return;
                case Label label:
                    if (!string.IsNullOrWhiteSpace(label.Text))
                    {
                        Add(label.Text, label.Text, name);
                        Last.Tap = TapOf(label);
                    }
                    return;
                case Entry entry:
                    var shown = entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text;
                    Add("[" + entry.Placeholder + ": " + shown + "]", entry.Placeholder, name);
                    // Typing sets Text in one step, without the focus change and the per-keystroke
                    // text changes that typing on an Android device would bring, so handlers of
                    // Focused, Unfocused or Completed are not reached by this.
                    Last.Type = text => entry.Text = text;
                    return;
                case Editor editor:
                    Add("[" + editor.Placeholder + ": " + editor.Text + "]", editor.Placeholder, name);
                    Last.Type = text => editor.Text = text;
                    return;
                case SearchBar searchBar:
                    Add("[" + searchBar.Placeholder + ": " + searchBar.Text + "]", searchBar.Placeholder, name);
                    Last.Type = text => searchBar.Text = text;
                    return;
                case Switch toggle:
                    Add((toggle.IsToggled ? "<on>" : "<off>") + (name == null ? "" : " " + name), name);
                    if (!toggle.InputTransparent)
                    {
                        Last.Tap = () => toggle.IsToggled = !toggle.IsToggled;
                    }
                    else
                    {
                        Last.Tap = TapOf(toggle);
                    }
                    return;
                case Picker picker:
                    var choices = picker.ItemsSource?.Cast<object>().Select(x => x?.ToString()).ToList() ?? picker.Items.ToList();
                    Add("{" + picker.Title + ": " + picker.SelectedItem + "} (" + choices.Count + " choices)", picker.Title, name);
                    // Choosing sets SelectedIndex at once; on Android a Picker opens a dialog of
                    // its choices when tapped and is chosen from there, and no such dialog is
                    // opened here.
                    Last.Pick = choice =>
                    {
                        var index = choices.FindIndex(x => string.Equals(x, choice, StringComparison.OrdinalIgnoreCase));
                        if (index < 0)
                        {
                            throw new ArgumentException("no choice " + choice + " in " + string.Join(", ", choices));
                        }
                        picker.SelectedIndex = index;
                    };
                    return;
                case WebView web:
                    Add("web: " + (web.Source as UrlWebViewSource)?.Url, name);
                    return;
                case ListView list:
                    AddRows(list, page);
                    return;
                case ContentView contentView:
                    AddView(contentView.Content, page);
                    break;
                case ScrollView scroll:
                    AddView(scroll.Content, page);
                    break;
                case Layout<View> layout:
                    var first = items.Count;
                    foreach (var child in layout.Children.ToList())
                    {
                        AddView(child, page);
                    }
                    // A row of views reads as one line.
                    var lines = items.Skip(first).Where(x => x.Line != null).ToList();
                    if (layout is StackLayout row && row.Orientation == StackOrientation.Horizontal && lines.Count > 1)
                    {
                        lines[0].Line = string.Join("  ", lines.Select(x => x.Line));
                        lines.Skip(1).ToList().ForEach(x => x.Line = null);
                    }
                    break;
            }

            // A tappable container named in the code can be tapped by its name.
            if (name != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                Add(null, name);
                Last.Tap = TapOf(view);
            }
        }

        void AddRows(ListView list, Page page)
        {
            var cells = list.TemplatedItems;
            // Every templated row is read and made tappable whatever the scroll position, while an
            // Android list view shows, and takes taps on, only the rows in view.
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                var index = i;
                if (cell is TextCell textCell)
                {
                    Add("- " + textCell.Text, textCell.Text);
                }
                else if (cell is ViewCell viewCell)
                {
                    var start = items.Count;
                    AddView(viewCell.View, page);
                    for (var j = start; j < items.Count; j++)
                    {
                        items[j].Tap = items[j].Tap ?? (() => list.NotifyRowTapped(index, cell));
                    }
                    if (items.Count > start)
                    {
                        items[start].Line = "- " + items[start].Line;
                    }
                    continue;
                }
                Last.Tap = () => list.NotifyRowTapped(index, cell);
            }
        }
    }
}
