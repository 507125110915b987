// Stand-in for the UI library's toasts: the toast model (Toast/IToast) and the global handler
// (ToastNotificationService.Handler) that the page on screen registers to display them.
using System.Threading.Tasks;

namespace Mobile.Xamarin.Controls.PosPage.Toast
{
    public interface IToast
    {
        string Text { get; }
    }

    public class Toast : IToast
    {
        public string Text { get; set; }
    }

    public interface IToastHandler
    {
        Task ShowToast(IToast toast);
    }

    /// <summary>The handler is set by the page that can show toasts (PosContentPage while it is shown).</summary>
    public static class ToastNotificationService
    {
        public static IToastHandler Handler { get; set; }
    }
}
