// Stands for Sentry.Xamarin's SentryXamarin.Init and options with AddXamarinFormsIntegration: sets up the
// served Sentry SDK for an app, the Forms integration tagging each event with the page on top.
using System;
using System.Linq;
using Sentry.Extensibility;
using Xamarin.Forms;

namespace Sentry
{
    public class SentryXamarinOptions : SentryOptions
    {
        public void AddXamarinFormsIntegration() => AddEventProcessor(new FormsPageEventProcessor());
    }

    public static class SentryXamarin
    {
        public static void Init(Action<SentryXamarinOptions> configureOptions)
        {
            // One app, one user: the scope is shared by every thread, as on a phone.
            var options = new SentryXamarinOptions { IsGlobalModeEnabled = true };
            configureOptions(options);
            SentrySdk.Init(options);
        }
    }

    internal class FormsPageEventProcessor : ISentryEventProcessor
    {
        public SentryEvent Process(SentryEvent @event)
        {
            var page = Application.Current?.MainPage;
            page = page?.Navigation.ModalStack.LastOrDefault() ?? page;
            while (true)
            {
                var inner = page switch
                {
                    NavigationPage navigation => navigation.CurrentPage,
                    FlyoutPage flyout => flyout.Detail,
                    TabbedPage tabbed => tabbed.CurrentPage,
                    _ => null
                };
                if (inner == null || inner == page)
                    break;
                page = inner;
            }

            if (page != null)
                @event.SetTag("xamarin.forms.page", page.GetType().Name);
            return @event;
        }
    }
}
