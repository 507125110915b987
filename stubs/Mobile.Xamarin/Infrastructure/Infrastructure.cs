// Stand-in for the UI library's Mobile.Xamarin.Infrastructure namespace: the alert-with-action result
// pair, the bottom-sheet page-model base, and GetHandlerOnTop (the page on top of a page's stack).
using System.Linq;
using Mobile.Xamarin.FreshMvvm.PageModels;
using Mobile.Xamarin.Interfaces;
using Xamarin.Forms;

namespace Mobile.Xamarin.Infrastructure
{
    public class AlertWithActionResult<T>
    {
        public T ActionResult { get; set; }

        /// <summary>The alert's answer: true for accept, false for cancel, null when it was hidden.</summary>
        public bool? AlertResult { get; set; }
    }

    /// <summary>
    /// Page model of a bottom sheet. Its view (XPageModel -> XPage, a BottomSheetContentView) binds
    /// the message and error lines and whether a tap outside closes it.
    /// </summary>
    public class BottomSheetBasePageModel : BasePageModel
    {
        private string _errorText;
        private string _messageText;
        private bool _canClickOutside = true;

        public BottomSheetBasePageModel(ICurrentAppService appService, IDeviceService deviceService)
            : base(appService, deviceService)
        {
        }

        public string ErrorText { get => _errorText; set => SetProperty(ref _errorText, value); }
        public string MessageText { get => _messageText; set => SetProperty(ref _messageText, value); }
        public bool CanClickOutside { get => _canClickOutside; set => SetProperty(ref _canClickOutside, value); }
    }

    public static class PageExtensions
    {
        /// <summary>
        /// The page on top: the top modal page (or the page itself), followed down through navigation
        /// pages, flyouts and tabs to the page actually shown.
        /// </summary>
        public static T GetHandlerOnTop<T>(this Page page) where T : class
        {
            var top = page.Navigation?.ModalStack?.LastOrDefault() ?? page;
            while (true)
            {
                var next = top switch
                {
                    NavigationPage navigation => navigation.CurrentPage,
                    FlyoutPage flyout => flyout.Detail,
                    TabbedPage tabs => tabs.CurrentPage,
                    _ => null
                };
                if (next == null)
                    return top as T;
                top = next;
            }
        }
    }
}
