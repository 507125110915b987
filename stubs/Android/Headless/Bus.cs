// Part of the Android stand-in: the broadcast bus (Context.RegisterReceiver / SendBroadcast), the dialogs on
// screen (Android AlertDialogs and Xamarin.Forms alerts, action sheets and prompts) and the status bar's
// notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace HeadlessAndroid
{
    public sealed class BroadcastBus
    {
        readonly List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter, int Flags)> _receivers =
            new List<(Context, BroadcastReceiver, IntentFilter, int)>();

        internal void Register(Context context, BroadcastReceiver receiver, IntentFilter filter, int flags)
        {
            lock (_receivers) _receivers.Add((context, receiver, filter, flags));
        }

        internal void Unregister(BroadcastReceiver receiver)
        {
            lock (_receivers)
                if (_receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }

        public bool IsRegistered(BroadcastReceiver receiver)
        {
            lock (_receivers) return _receivers.Any(r => r.Receiver == receiver);
        }

        /// <summary>
        /// Delivers the intent to every receiver whose filter takes it, each on the main thread, after the sender's
        /// code has returned. From Android 14 a broadcast from outside the app reaches only receivers registered
        /// as exported (flag 2), system broadcasts reach all.
        /// </summary>
        public void Send(Intent intent, bool fromApp, bool fromOtherApp = false)
        {
            List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter, int Flags)> targets;
            lock (_receivers)
                targets = _receivers.Where(r => r.Filter.Matches(intent) && (!fromOtherApp || (r.Flags & 2) != 0)).ToList();
            foreach (var t in targets)
                UiLoop.Main.Post(() =>
                {
                    if (IsRegistered(t.Receiver))
                        t.Receiver.OnReceive(t.Context ?? AndroidSystem.Application, intent);
                });
        }
    }

    /// <summary>A dialog on the phone's screen: its text, its buttons (left to right) and, for a prompt, its input.</summary>
    public abstract class ScreenDialog
    {
        public abstract string Title { get; }
        public abstract string Message { get; }
        public abstract IReadOnlyList<string> Buttons { get; }

        /// <summary>The text field of a prompt (null for dialogs without one).</summary>
        public string Input { get; set; }

        public bool HasInput { get; protected set; }

        /// <summary>Presses the button with this label and closes the dialog.</summary>
        public abstract void Press(string button);

        /// <summary>Back / tap outside.</summary>
        public abstract void Cancel();

        internal virtual bool Wraps(object dialog) => false;
    }

    public sealed class DialogList
    {
        readonly List<ScreenDialog> _dialogs = new List<ScreenDialog>();

        public ScreenDialog Top
        {
            get { lock (_dialogs) return _dialogs.LastOrDefault(); }
        }

        public void Show(ScreenDialog dialog)
        {
            lock (_dialogs) _dialogs.Add(dialog);
        }

        public void Remove(ScreenDialog dialog)
        {
            lock (_dialogs) _dialogs.Remove(dialog);
        }

        internal void Remove(Dialog dialog)
        {
            lock (_dialogs) _dialogs.RemoveAll(d => d.Wraps(dialog));
        }
    }

    sealed class AndroidDialog : ScreenDialog
    {
        readonly Dialog _dialog;

        public AndroidDialog(Dialog dialog) => _dialog = dialog;

        AlertDialog Alert => _dialog as AlertDialog;

        public override string Title => Alert?.Title;
        public override string Message => Alert?.Message;

        /// <summary>Android puts the negative button left of the positive one.</summary>
        public override IReadOnlyList<string> Buttons =>
            Alert == null ? Array.Empty<string>() : Alert.Buttons.OrderBy(b => b.Key).Select(b => b.Value.Text).ToList();

        public override void Press(string button)
        {
            var b = Alert.Buttons.First(x => x.Value.Text == button);
            b.Value.Handler?.Invoke(_dialog, new DialogClickEventArgs(b.Key));
            _dialog.Dismiss();
        }

        public override void Cancel() => _dialog.Dismiss();

        internal override bool Wraps(object dialog) => dialog == _dialog;
    }

    public sealed class NotificationTray
    {
        readonly HashSet<string> _channels = new HashSet<string> { SystemChannel };
        readonly List<(int Id, Notification Notification)> _shown = new List<(int, Notification)>();
        const string SystemChannel = "fcm_fallback_notification_channel";

        internal void AddChannel(string id)
        {
            lock (_shown) _channels.Add(id);
        }

        /// <summary>What the status bar shows, newest last.</summary>
        public IReadOnlyList<string> Lines
        {
            get { lock (_shown) return _shown.Select(s => $"{s.Notification.Title}: {s.Notification.Text}").ToList(); }
        }

        internal void Post(int id, Notification n)
        {
            lock (_shown)
            {
                if (!_channels.Contains(n.ChannelId ?? ""))
                {
                    AndroidSystem.Log($"notification not posted: no notification channel \"{n.ChannelId}\"");
                    return;
                }
                _shown.RemoveAll(s => s.Id == id);
                _shown.Add((id, n));
            }
        }

        /// <summary>A push that arrives while the app is not in front: the system shows it; tapping it launches the app with the data as extras.</summary>
        internal void PostSystem(WindowsAzure.Messaging.NotificationHubs.INotificationMessage message)
        {
            var launch = new Intent(Intent.ActionMain) { Component = AndroidSystem.LauncherType }
                .AddCategory(Intent.CategoryLauncher);
            launch.PutExtra("collapse_key", AndroidSystem.PackageName);
            foreach (var kv in message.Data)
                launch.PutExtra(kv.Key, kv.Value);
            var n = new Notification { ChannelId = SystemChannel, Title = message.Title, Text = message.Body, AutoCancel = true,
                ContentIntent = PendingIntent.GetActivity(AndroidSystem.Application, 0, launch, PendingIntentFlags.OneShot) };
            foreach (var kv in message.Data)
                n.Extras.PutString(kv.Key, kv.Value);
            int id;
            lock (_shown) id = _shown.Count == 0 ? 1 : _shown.Max(s => s.Id) + 1;
            Post(id, n);
        }

        internal Notification Find(string correlationId)
        {
            lock (_shown)
                return _shown.Select(s => s.Notification).LastOrDefault(n => n.Extras.KeySet().Any(k => n.Extras.GetString(k) == correlationId))
                    ?? _shown.Select(s => s.Notification).LastOrDefault();
        }

        internal void Tap(Notification n)
        {
            if (n.AutoCancel)
                lock (_shown) _shown.RemoveAll(s => s.Notification == n);
            var pending = n.ContentIntent;
            if (pending == null || (pending.Used && pending.Flags.HasFlag(PendingIntentFlags.OneShot)))
                return;
            pending.Used = true;
            AndroidSystem.WakeUp();
            AndroidSystem.StartActivity(pending.Context, pending.Intent);
        }
    }
}
