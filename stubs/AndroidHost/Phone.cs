// The phone host: an Android phone running the app. It boots the Android stand-in on the calling thread (which
// becomes the phone's main thread), launches the app's main activity as the launcher does, and carries out a
// person's commands, answering each with the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using IElement = AngleSharp.Dom.IElement;
using AngleSharp.Html.Dom;
using HeadlessAndroid;
using Xamarin.Forms;

namespace AndroidHost
{
    public sealed class Phone : IDisposable
    {
        public const string MainActivityName = "SelfServiceMonitor.Droid.MainActivity, SelfServiceMonitor.Droid";

        readonly Type _activityType;
        readonly string _dataDirectory;
        readonly SynchronizationContext _previousContext = SynchronizationContext.Current;
        readonly ScreenReader _screen = new ScreenReader();
        UiLoop _loop;

        /// <param name="dataDirectory">The app's data folder (default: a folder under the temp folder).</param>
        public Phone(string dataDirectory = null, bool tablet = false)
        {
            _activityType = FindMainActivity();
            _dataDirectory = dataDirectory ?? Path.Combine(Path.GetTempPath(), "android-phone", _activityType.Assembly.GetName().Name);
            AndroidSystem.Tablet = tablet;
        }

        /// <summary>How long the app must be quiet (no main-thread work, no HTTP request) to count as idle.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>The longest the phone waits for the app after a command.</summary>
        public TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(15);

        /// <summary>True after quit, or once the app has died.</summary>
        public bool Finished { get; private set; }

        public static Type FindMainActivity() =>
            Type.GetType(MainActivityName) ?? throw new InvalidOperationException("The app (assembly SelfServiceMonitor.Droid) is not next to the host.");

        /// <summary>Boots the phone and launches the app; returns the first screen.</summary>
        public string Start()
        {
            _loop = AndroidSystem.Boot(_dataDirectory, PackageNameOf(_activityType.Assembly));
            HeadlessForms.SetScreen(AndroidSystem.Tablet, landscape: false);
            _loop.RunNow(() => AndroidSystem.Launch(_activityType));
            Settle();
            return Screen();
        }

        /// <summary>The package name from the app's manifest (its Properties/AndroidManifest.xml), else its assembly name.</summary>
        static string PackageNameOf(Assembly app)
        {
            foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(app.Location) ?? "" })
            {
                var manifest = Path.Combine(dir, "AndroidManifest.xml");
                if (File.Exists(manifest))
                {
                    var package = System.Xml.Linq.XDocument.Load(manifest).Root?.Attribute("package")?.Value;
                    if (!string.IsNullOrEmpty(package))
                        return package;
                }
            }
            return app.GetName().Name.ToLowerInvariant();
        }

        /// <summary>Waits for the app as a person does: until it is idle and no loading indicator turns (at most MaxWait).</summary>
        void Settle()
        {
            var end = DateTime.UtcNow + MaxWait;
            _loop.PumpUntilIdle(Quiet, MaxWait);
            while (DateTime.UtcNow < end && !AndroidSystem.AppKilled && AndroidSystem.Dialogs.Top == null)
            {
                _screen.Read();
                if (!_screen.Loading)
                    break;
                _loop.PumpFor(TimeSpan.FromMilliseconds(100));
                _loop.PumpUntilIdle(Quiet, end - DateTime.UtcNow);
            }
        }

        /// <summary>Carries out one command line and returns the screen afterwards (with a line "! ..." when the command could not be done).</summary>
        public string Execute(string line)
        {
            if (!_loop.IsCurrent)
                _loop.MoveToCurrentThread();
            line = line?.Trim() ?? "";
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string error = null;
            if (AndroidSystem.AppKilled && command != "quit")
                return Screen();
            if (command == "quit")
            {
                _loop.RunNow(AndroidSystem.Shutdown);
                Finished = true;
                return "(phone off)";
            }
            if (command == "wait")
            {
                if (!double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds))
                    return "! wait needs seconds\n" + Screen();
                _loop.PumpFor(TimeSpan.FromSeconds(seconds));
                return Screen();
            }
            // Input events run on the main thread: an exception in the app's handler goes where Android sends it.
            _loop.RunNow(() => error = Run(command, rest));
            Settle();
            var screen = Screen();
            return error == null ? screen : "! " + error + "\n" + screen;
        }

        string Run(string command, string rest)
        {
            string error = null;
            // Unlike a real phone, where the person has to reopen the app, any command except
            // push, open-push or an empty one first brings a backgrounded app back to the
            // foreground, unless a browser is showing.
            if (!AndroidSystem.InForeground && AndroidSystem.Browser == null && command is not ("push" or "open-push" or ""))
                AndroidSystem.BringToForeground();
            try
            {
                switch (command)
                {
                    case "":
                    case "screen":
                        break;
                    case "tap": error = Tap(rest); break;
                    case "type": error = TypeText(rest); break;
                    // An open camera scan page reads the barcode; otherwise the hardware scanner does.
                    case "scan": error = ZXing.Net.Mobile.Forms.ZXingScannerView.ScanningViews.LastOrDefault() is { } camera
                        ? (camera.RaiseScanResult(rest) ? null : "the camera does not read this format")
                        : AndroidSystem.DataWedge.Scan(rest); break;
                    case "push": error = AndroidSystem.DeliverPush(rest); break;
                    case "open-push": error = AndroidSystem.OpenNotification(rest); break;
                    case "back": AndroidSystem.PressBack(); break;
                    case "pull": error = Pull(); break;
                    case "screen-off": AndroidSystem.ScreenOff(); break;
                    case "rotate": HeadlessForms.SetScreen(AndroidSystem.Tablet, !HeadlessForms.Landscape); break;
                    // A real device cannot switch between tablet and phone size while the app
                    // runs. Here the tablet and phone commands only change the screen size passed
                    // to HeadlessForms, and the current orientation is kept.
                    case "tablet": HeadlessForms.SetScreen(true, HeadlessForms.Landscape); break;
                    case "phone": HeadlessForms.SetScreen(false, HeadlessForms.Landscape); break;
                    default:
                        error = $"unknown command '{command}' (screen, tap, type, scan, push, open-push, back, pull, screen-off, rotate, tablet, phone, wait, quit)";
                        break;
                }
            }
            catch (System.Text.Json.JsonException e)
            {
                error = "push needs a JSON object: " + e.Message;
            }
            return error;
        }

        /// <summary>What the phone shows now, with toasts, system lines and the status bar's notifications.</summary>
        public string Screen()
        {
            var lines = new List<string>();
            if (AndroidSystem.AppKilled)
            {
                Finished = true;
                lines.Add(AndroidSystem.CrashException != null
                    ? "(the app crashed: " + AndroidSystem.CrashException.GetType().Name + ": " + AndroidSystem.CrashException.Message + ")"
                    : "(the app is not running)");
            }
            else if (!AndroidSystem.InForeground && AndroidSystem.Browser == null)
                lines.Add("(the app is in the background; the next command brings it back)");
            else
            {
                _screen.Read();
                lines.Add(_screen.Render());
            }
            lines.AddRange(AndroidSystem.TakeMessages());
            lines.AddRange(AndroidSystem.Notifications.Lines.Select(n => "[notification] " + n));
            return string.Join("\n", lines);
        }

        /// <summary>The pull-down gesture on the page's refresh view: it turns refreshing on, which runs its command.</summary>
        string Pull()
        {
            _screen.Read();
            var refresh = Descendants(_screen.Page).OfType<RefreshView>().FirstOrDefault(r => r.IsVisible && r.IsEnabled);
            if (refresh == null)
                return "nothing to pull down";
            refresh.IsRefreshing = false;
            refresh.IsRefreshing = true;
            return null;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            if (element == null)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var e in Descendants(child))
                    yield return e;
        }

        string Tap(string target)
        {
            _screen.Read();
            if (_screen.Cover != null)
            {
                // A tap lands on the popup's background.
                if (!_screen.Cover.CloseWhenBackgroundIsClicked)
                    return "an invisible popup covers the screen";
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                return null;
            }
            var node = _screen.Find(target, input: false) ?? _screen.FindInItem(target, input: false);
            if (node == null)
                return $"nothing to tap: {target}";
            if (node.Dialog != null)
            {
                if (node.Actionable) node.Dialog.Press(node.Match);
                return node.Actionable ? null : $"not a button: {target}";
            }
            switch (node.Element)
            {
                case IElement html:
                    AndroidSystem.Browser.Engine.Click(html);
                    return null;
                case Button b:
                    if (!b.IsEnabled) return $"{target} is disabled";
                    b.SendClicked();
                    return null;
                case ImageButton ib:
                    if (!ib.IsEnabled) return $"{target} is disabled";
                    ib.SendClicked();
                    return null;
                case FlyoutPage flyout:
                    flyout.IsPresented = true;
                    return null;
                case ToolbarItem ti:
                    ((IMenuItemController)ti).Activate();
                    return null;
                case Switch sw:
                    if (sw.IsEnabled) sw.IsToggled = !sw.IsToggled;
                    return null;
                case CheckBox cb:
                    if (cb.IsEnabled) cb.IsChecked = !cb.IsChecked;
                    return null;
            }
            // A tapped word of a label: the span showing it, when the span takes taps.
            if (node.Element is Label { FormattedText: { } formatted } label
                && formatted.Spans.FirstOrDefault(s => s.GestureRecognizers.Count > 0 && string.Equals(s.Text?.Trim(), target, StringComparison.OrdinalIgnoreCase)) is { } span)
            {
                foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                    tap.SendTapped(label);
                return null;
            }
            // Anything else: the nearest tap gesture from the element up to its list item or page, else the list item itself.
            for (var e = node.Element as Element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
                {
                    if (!v.IsEnabled) return $"{target} is disabled";
                    foreach (var tap in taps)
                        tap.SendTapped(v);
                    return null;
                }
                if (node.Item != null && e == node.Item.Root)
                    break;
            }
            if (node.Item != null)
                return Select(node.Item);
            return $"nothing happens when tapping {target}";
        }

        static string Select(ListItem item)
        {
            switch (item.List)
            {
                case SelectableItemsView s:
                    if (s.SelectionMode == SelectionMode.None) return "the list does not take a selection";
                    if (s.SelectionMode == SelectionMode.Single) s.SelectedItem = item.Data;
                    else if (s.SelectedItems.Contains(item.Data)) s.SelectedItems.Remove(item.Data);
                    else s.SelectedItems.Add(item.Data);
                    return null;
                case ListView l:
                    l.NotifyRowTapped(item.Index, item.Cell);
                    return null;
                default:
                    return "the list does not take a selection";
            }
        }

        /// <summary>type &lt;field&gt; &lt;text&gt;: the field by placeholder, label or AutomationId (quote it when it has spaces); a text ending in \n also presses the keyboard's return key.</summary>
        string TypeText(string rest)
        {
            _screen.Read();
            string target, text;
            ScreenNode node = null;
            if (rest.StartsWith("\""))
            {
                var close = rest.IndexOf('"', 1);
                if (close < 0) return "missing closing quote";
                target = rest.Substring(1, close - 1);
                text = rest.Substring(close + 1).TrimStart();
                node = _screen.Find(target, input: true) ?? _screen.FindInItem(target, input: true);
            }
            else
            {
                var words = rest.Split(' ');
                target = words[0];
                text = "";
                for (var n = words.Length - 1; n >= 1 && node == null; n--)
                {
                    target = string.Join(" ", words.Take(n));
                    text = string.Join(" ", words.Skip(n));
                    node = _screen.Find(target, input: true) ?? _screen.FindInItem(target, input: true);
                }
            }
            if (_screen.Cover != null)
                return "an invisible popup covers the screen";
            if (node == null)
                return $"no field to type into: {target}";
            var enter = text.EndsWith("\\n");
            if (enter)
                text = text.Substring(0, text.Length - 2);
            switch (node.Element ?? (object)node.Dialog)
            {
                case ScreenDialog d: d.Input = text; break;
                case IElement html: AndroidSystem.Browser.Engine.Type(html, text); break;
                case Entry entry:
                    if (!entry.IsEnabled || entry.IsReadOnly) return $"{target} does not take input";
                    entry.Text = entry.MaxLength >= 0 && text.Length > entry.MaxLength ? text.Substring(0, entry.MaxLength) : text;
                    if (enter) entry.SendCompleted();
                    break;
                case Editor editor: editor.Text = text; if (enter) editor.SendCompleted(); break;
                case SearchBar search: search.Text = text; if (enter) search.OnSearchButtonPressed(); break;
            }
            return null;
        }

        public void Dispose()
        {
            if (_loop != null && !Finished && !AndroidSystem.AppKilled)
                _loop.RunNow(AndroidSystem.Shutdown);
            Finished = true;
            HeadlessForms.Uninstall();
            SynchronizationContext.SetSynchronizationContext(_previousContext);
        }
    }
}
