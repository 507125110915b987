// The phone host: reads what is on the phone's screen as text lines. It walks the layer on top (dialog,
// browser, popup, bottom sheet, flyout, modal page, then the navigation stack's page), realises list item
// templates for each item, and keeps what was read so that taps and typing find their element.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using IElement = AngleSharp.Dom.IElement;
using AngleSharp.Html.Dom;
using HeadlessAndroid;
using Element = Xamarin.Forms.Element;
using Xamarin.Forms;

namespace AndroidHost
{
    /// <summary>One thing read off the screen: its text, the element behind it and, inside a list, its item.</summary>
    public sealed class ScreenNode
    {
        public string Text;
        public string Match;
        public string AutomationId;
        public object Element;
        public int Depth;
        public bool Printed = true;
        public bool Actionable;
        public bool Input;
        public ListItem Item;
        public ScreenDialog Dialog;
    }

    /// <summary>A realised list item: its list, its data item and the view made from the item template.</summary>
    public sealed class ListItem
    {
        public View List;
        public object Data;
        public int Index;
        public Element Root;
        public Cell Cell;
    }

    public sealed class ScreenReader
    {
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, (DataTemplate Template, View View)>> Realised =
            new ConditionalWeakTable<ItemsView, Dictionary<object, (DataTemplate, View)>>();

        public List<ScreenNode> Nodes { get; } = new List<ScreenNode>();

        public string Header { get; private set; }

        /// <summary>The top layer's page (null for a dialog or the browser).</summary>
        public Page Page { get; private set; }

        /// <summary>A popup that covers the screen without showing anything (it takes the taps).</summary>
        public Rg.Plugins.Popup.Pages.PopupPage Cover { get; private set; }

        public void Read()
        {
            Nodes.Clear();
            Page = null;
            Cover = null;
            var dialog = AndroidSystem.Dialogs?.Top;
            if (dialog != null)
            {
                ReadDialog(dialog);
                return;
            }
            if (AndroidSystem.Browser != null)
            {
                ReadBrowser(AndroidSystem.Browser);
                return;
            }
            var popup = HeadlessForms.Popups.LastOrDefault();
            Page top = popup;
            if (popup != null && popup.Opacity <= 0)
            {
                Cover = popup as Rg.Plugins.Popup.Pages.PopupPage;
                top = null;
            }
            top ??= HeadlessForms.Chain(HeadlessForms.RootPage).LastOrDefault(p => !(p is FlyoutPage) && !(p is IPageContainer<Page>));
            var flyout = HeadlessForms.Chain(HeadlessForms.RootPage).OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (popup == null && flyout != null)
                top = HeadlessForms.Chain(flyout.Flyout).Last();
            if (top == null)
            {
                Header = "(no page)";
                return;
            }
            Page = top;
            var title = HeadlessForms.Chain(HeadlessForms.RootPage).Reverse().Prepend(top).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t));
            Header = $"== {title ?? top.GetType().Name} ({top.GetType().Name}) ==";
            if (popup != null && popup != top)
                Header += "\n(an invisible popup covers the screen)";
            if (top.IsBusy)
                Header += "\n(busy)";
            var sheet = (top.GetType().GetProperty("OpenBottomSheets")?.GetValue(top) as IEnumerable)?.OfType<View>().LastOrDefault();
            if (sheet != null)
            {
                Header += "\n-- bottom sheet --";
                Walk(sheet, 0, null);
                return;
            }
            // The navigation bar's drawer button of a flyout whose menu is closed.
            var closed = popup == null ? HeadlessForms.Chain(HeadlessForms.RootPage).OfType<FlyoutPage>().FirstOrDefault(f => !f.IsPresented) : null;
            if (closed?.Detail is NavigationPage nav && nav.CurrentPage != null && NavigationPage.GetHasNavigationBar(nav.CurrentPage))
                Add(new ScreenNode { Text = "[ ≡ ] (side menu)", Match = "side menu", Element = closed, Actionable = true });
            var toolbar = top.ToolbarItems.Concat(HeadlessForms.Chain(HeadlessForms.RootPage).OfType<NavigationPage>().SelectMany(n => n.ToolbarItems)).ToList();
            foreach (var item in toolbar)
                Add(new ScreenNode { Text = $"[ {item.Text} ] (toolbar)", Match = item.Text, AutomationId = item.AutomationId, Element = item, Actionable = true });
            if (top is ContentPage cp)
                Walk(cp.Content, 0, null);
            else
                foreach (var child in ((IElementController)top).LogicalChildren)
                    Walk(child, 0, null);
        }

        void Add(ScreenNode node) => Nodes.Add(node);

        void ReadDialog(ScreenDialog d)
        {
            Header = $"== Dialog: {d.Title} ==";
            if (!string.IsNullOrEmpty(d.Message))
                Add(new ScreenNode { Text = d.Message, Match = d.Message });
            if (d.HasInput)
                Add(new ScreenNode { Text = $"{{ input: {d.Input} }}", Match = "input", Input = true, Dialog = d });
            foreach (var b in d.Buttons)
                Add(new ScreenNode { Text = $"[ {b} ]", Match = b, Actionable = true, Dialog = d });
        }

        void ReadBrowser(CustomTab tab)
        {
            Header = $"== Browser: {tab.Engine.Url} ==";
            if (tab.Error != null)
                Add(new ScreenNode { Text = "! " + tab.Error, Match = tab.Error });
            var doc = tab.Engine.Document;
            if (doc?.Body == null)
                return;
            if (!string.IsNullOrEmpty(doc.Title))
                Header = $"== Browser: {doc.Title} ({tab.Engine.Url}) ==";
            foreach (var e in doc.Body.QuerySelectorAll("h1,h2,h3,label,p,li,a,input,textarea,button,select"))
            {
                switch (e)
                {
                    case IHtmlInputElement i when i.Type == "hidden":
                        break;
                    case IHtmlInputElement i when i.Type is "submit" or "button":
                        Add(new ScreenNode { Text = $"[ {i.Value} ]", Match = i.Value, AutomationId = i.Id ?? i.Name, Element = e, Actionable = true });
                        break;
                    case IHtmlInputElement i:
                        var label = i.Id == null ? null : doc.QuerySelector($"label[for='{i.Id}']")?.TextContent.Trim();
                        var shown = i.Type == "password" ? new string('*', i.Value?.Length ?? 0) : i.Value;
                        Add(new ScreenNode { Text = $"{{ {i.Placeholder ?? label ?? i.Name}: {shown} }}", Match = i.Placeholder ?? label ?? i.Name, AutomationId = i.Id ?? i.Name, Element = e, Input = true });
                        break;
                    case IHtmlTextAreaElement t:
                        Add(new ScreenNode { Text = $"{{ {t.Placeholder ?? t.Name}: {t.Value} }}", Match = t.Placeholder ?? t.Name, AutomationId = t.Id ?? t.Name, Element = e, Input = true });
                        break;
                    case IHtmlButtonElement b:
                        Add(new ScreenNode { Text = $"[ {b.TextContent.Trim()} ]", Match = b.TextContent.Trim(), AutomationId = b.Id ?? b.Name, Element = e, Actionable = true });
                        break;
                    case IHtmlAnchorElement a:
                        Add(new ScreenNode { Text = $"<{a.TextContent.Trim()}>", Match = a.TextContent.Trim(), AutomationId = a.Id, Element = e, Actionable = true });
                        break;
                    default:
                        if (e.LocalName == "label" || e.QuerySelector("a,button,input,li,p") != null)
                            break;
                        var text = e.TextContent.Trim();
                        if (text.Length > 0)
                            Add(new ScreenNode { Text = text, Match = text, Element = e });
                        break;
                }
            }
        }

        static bool Shown(VisualElement v) => v.IsVisible && v.Opacity > 0;

        void Walk(Element element, int depth, ListItem item)
        {
            if (element == null || element is VisualElement v && !Shown(v))
                return;
            string id = (element as VisualElement)?.AutomationId;
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                        Add(new ScreenNode { Text = text, Match = text, AutomationId = id, Element = label, Depth = depth, Item = item });
                    return;
                case Button button:
                    Add(new ScreenNode { Text = $"[ {button.Text} ]" + (button.IsEnabled ? "" : " (disabled)"), Match = button.Text, AutomationId = id, Element = button, Depth = depth, Item = item, Actionable = true });
                    return;
                case ImageButton ib:
                    var name = id ?? (ib.Source as FileImageSource)?.File ?? (ib.Source as FontImageSource)?.Glyph;
                    Add(new ScreenNode { Text = $"[ {name ?? "image"} ]" + (ib.IsEnabled ? "" : " (disabled)"), Match = name, AutomationId = id, Element = ib, Depth = depth, Item = item, Actionable = true });
                    return;
                case Entry entry:
                    var value = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Add(new ScreenNode { Text = $"{{ {entry.Placeholder}: {value} }}", Match = entry.Placeholder, AutomationId = id, Element = entry, Depth = depth, Item = item, Input = true });
                    return;
                case Editor editor:
                    Add(new ScreenNode { Text = $"{{ {editor.Placeholder}: {editor.Text} }}", Match = editor.Placeholder, AutomationId = id, Element = editor, Depth = depth, Item = item, Input = true });
                    return;
                case SearchBar search:
                    Add(new ScreenNode { Text = $"{{ {search.Placeholder}: {search.Text} }}", Match = search.Placeholder, AutomationId = id, Element = search, Depth = depth, Item = item, Input = true });
                    return;
                case Switch sw:
                    Add(new ScreenNode { Text = $"<switch {id ?? PreviousText()}: {(sw.IsToggled ? "on" : "off")}>", Match = id ?? PreviousText(), AutomationId = id, Element = sw, Depth = depth, Item = item, Actionable = true });
                    return;
                case CheckBox cb:
                    Add(new ScreenNode { Text = $"<checkbox {id ?? PreviousText()}: {(cb.IsChecked ? "on" : "off")}>", Match = id ?? PreviousText(), AutomationId = id, Element = cb, Depth = depth, Item = item, Actionable = true });
                    return;
                case Picker picker:
                    Add(new ScreenNode { Text = $"{{ {picker.Title}: {picker.SelectedItem} }}", Match = picker.Title, AutomationId = id, Element = picker, Depth = depth, Item = item });
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning)
                        Add(new ScreenNode { Text = "(loading)", Match = "loading", Element = ai, Depth = depth, Item = item });
                    return;
                case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode:
                    // The code's content, so a person can scan it on another phone.
                    Add(new ScreenNode { Text = $"[{barcode.BarcodeFormat}: {barcode.BarcodeValue}]", Match = barcode.BarcodeValue, AutomationId = id, Element = barcode, Depth = depth, Item = item });
                    return;
                case WebView web:
                    var url = HeadlessForms.NativeWebView(web)?.Url ?? (web.Source as UrlWebViewSource)?.Url;
                    Add(new ScreenNode { Text = $"(web page {url})", Match = url, AutomationId = id, Element = web, Depth = depth, Item = item });
                    return;
                case ListView list:
                    WalkListView(list, depth);
                    return;
                case ItemsView items:
                    WalkItemsView(items, depth);
                    return;
                case Layout<View> bindable when BindableLayout.GetItemsSource(bindable) != null:
                    var index = 0;
                    foreach (var child in bindable.Children.ToList())
                        if (Shown(child))
                            WalkLine(bindable, child, child.BindingContext, index++, depth, "- ");
                    return;
            }
            var start = Nodes.Count;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, depth, item);
            // What stands side by side is read as one line.
            if (element is StackLayout { Orientation: StackOrientation.Horizontal } || element is FlexLayout { Direction: FlexDirection.Row })
                Merge(start, depth, item);
        }

        void Merge(int start, int depth, ListItem item)
        {
            var parts = Nodes.Skip(start).Where(n => n.Printed).ToList();
            if (parts.Count < 2)
                return;
            foreach (var p in parts)
                p.Printed = false;
            var line = string.Join(" ", parts.Select(p => p.Text));
            Add(new ScreenNode { Text = line, Match = line, Depth = depth, Item = item, Element = parts[0].Element is Label ? parts[0].Element : null });
        }

        string PreviousText() => Nodes.LastOrDefault(n => n.Element is Label)?.Match;

        void WalkItemsView(ItemsView view, int depth)
        {
            if (view is StructuredItemsView s)
                WalkHeader(s.Header, s.HeaderTemplate, view, depth);
            var source = view.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var cache = Realised.GetOrCreateValue(view);
            foreach (var key in cache.Keys.Where(k => !source.Contains(k) && !(view is GroupableItemsView { IsGrouped: true })).ToList())
                cache.Remove(key);
            if (source.Count == 0)
            {
                if (view.EmptyView is string empty)
                    Add(new ScreenNode { Text = empty, Match = empty, Depth = depth });
                else if (view.EmptyView is View ev)
                    Walk(ev, depth, null);
            }
            var index = 0;
            if (view is GroupableItemsView { IsGrouped: true } g)
                foreach (var group in source)
                {
                    if (g.GroupHeaderTemplate != null)
                        WalkLine(view, Realise(view, group, g.GroupHeaderTemplate), group, -1, depth, "# ");
                    foreach (var data in (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        WalkLine(view, Realise(view, data, view.ItemTemplate), data, index++, depth, "- ");
                }
            else
                foreach (var data in source)
                    WalkLine(view, Realise(view, data, view.ItemTemplate), data, index++, depth, "- ");
            if (view is StructuredItemsView f)
                WalkHeader(f.Footer, f.FooterTemplate, view, depth);
        }

        void WalkHeader(object header, DataTemplate template, ItemsView view, int depth)
        {
            if (header is View hv)
                Walk(hv, depth, null);
            else if (header != null && template != null)
                Walk(Realise(view, header, template), depth, null);
            else if (header != null)
                Add(new ScreenNode { Text = header.ToString(), Match = header.ToString(), Depth = depth });
        }

        /// <summary>The item's view from its template (a DataTemplateSelector chooses per item), bound to the item.</summary>
        static View Realise(ItemsView view, object data, DataTemplate template)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(data, view);
            if (template == null)
                return new Label { Text = data?.ToString(), BindingContext = data, Parent = view };
            var cache = Realised.GetOrCreateValue(view);
            if (data != null && cache.TryGetValue(data, out var known) && known.Template == template)
                return known.View;
            var content = template.CreateContent();
            var realised = content as View ?? (content as ViewCell)?.View;
            if (content is Cell cell)
            {
                cell.Parent = view;
                cell.BindingContext = data;
            }
            else if (realised != null)
            {
                realised.Parent = view;
                realised.BindingContext = data;
            }
            if (data != null && realised != null)
                cache[data] = (template, realised);
            return realised;
        }

        /// <summary>An item is one line: the texts of its template, joined.</summary>
        void WalkLine(View list, Element root, object data, int index, int depth, string bullet, Cell cell = null)
        {
            var item = index < 0 ? null : new ListItem { List = list, Data = data, Index = index, Root = root, Cell = cell };
            var start = Nodes.Count;
            if (root is TextCell tc)
                Add(new ScreenNode { Text = tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail), Match = tc.Text, Element = tc, Item = item });
            else
                Walk(root, depth + 1, item);
            var parts = Nodes.Skip(start).Where(n => n.Printed).ToList();
            foreach (var p in parts)
                p.Printed = false;
            var line = string.Join(" | ", parts.Select(p => p.Text));
            Add(new ScreenNode { Text = bullet + line, Match = line, Element = root, Depth = depth, Item = item, Actionable = item != null });
        }

        void WalkListView(ListView list, int depth)
        {
            WalkHeader(list.Header, list.HeaderTemplate, null, depth);
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var index = 0;
            if (list.IsGroupingEnabled)
                for (var g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    if (group.HeaderContent is Cell header)
                        WalkLine(list, header is ViewCell hvc ? hvc.View : header, header.BindingContext, -1, depth, "# ");
                    foreach (var cell in group)
                        WalkLine(list, cell is ViewCell vc ? vc.View : cell, cell.BindingContext, index++, depth, "- ", cell);
                }
            else
                for (var i = 0; i < templated.Count; i++)
                {
                    var cell = templated[i];
                    WalkLine(list, cell is ViewCell vc ? vc.View : cell, cell.BindingContext, index++, depth, "- ", cell);
                }
            WalkHeader(list.Footer, list.FooterTemplate, null, depth);
        }

        /// <summary>True while a loading indicator turns on the screen.</summary>
        public bool Loading => Nodes.Any(n => n.Element is ActivityIndicator);

        /// <summary>The screen as text: the header and every printed line, indented by list depth.</summary>
        public string Render() =>
            string.Join("\n", new[] { Header }.Concat(Nodes.Where(n => n.Printed).Select(n => new string(' ', 2 * n.Depth) + n.Text)));

        /// <summary>
        /// What a tap or typing means by target: the AutomationId, else the exact text (actionable elements first),
        /// else the first text containing it.
        /// </summary>
        public ScreenNode Find(string target, bool input) => Find(target, input, Nodes);

        /// <summary>"X in Y": X inside the list item whose line contains Y (for a button repeated on every row).</summary>
        public ScreenNode FindInItem(string target, bool input)
        {
            var at = target.LastIndexOf(" in ", StringComparison.OrdinalIgnoreCase);
            if (at <= 0)
                return null;
            var row = target.Substring(at + 4);
            var line = Nodes.FirstOrDefault(n => n.Printed && n.Item != null && n.Match?.IndexOf(row, StringComparison.OrdinalIgnoreCase) >= 0);
            return line == null ? null : Find(target.Substring(0, at), input, Nodes.Where(n => n.Item == line.Item && n != line).ToList());
        }

        ScreenNode Find(string target, bool input, List<ScreenNode> nodes)
        {
            var candidates = nodes.Where(n => !input || n.Input).ToList();
            bool Eq(string a) => a != null && string.Equals(a.Trim(), target.Trim(), StringComparison.OrdinalIgnoreCase);
            return candidates.FirstOrDefault(n => Eq(n.AutomationId))
                ?? candidates.Where(n => Eq(n.Match)).OrderByDescending(n => n.Actionable).FirstOrDefault()
                ?? (input ? InputAfterLabel(target) : null)
                ?? candidates.Where(n => n.Match?.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0).OrderByDescending(n => n.Actionable).FirstOrDefault();
        }

        ScreenNode InputAfterLabel(string label)
        {
            var at = Nodes.FindIndex(n => n.Element is Label && string.Equals(n.Match?.Trim(), label.Trim(), StringComparison.OrdinalIgnoreCase));
            return at < 0 ? null : Nodes.Skip(at + 1).FirstOrDefault(n => n.Input);
        }
    }
}
