/*
 * Extends the current app service with screen size, menu display, screen-state restore, restart
 * prompting and creating or removing an authenticated context.
 */
using System.Threading.Tasks;
using Mobile.Xamarin.Interfaces;

namespace SelfServiceMonitor.Infrastructure.AppService
{
    public interface IAppService : ICurrentAppService
    {
        double Height { get; }
        double Width { get; }
        Task ShowMenu(bool showMenu);
        Task RestoreScreenState();
        bool AskForRestartIfNeeded();
        bool InitializeAuthenticatedContext();
        void RemoveAuthenticatedContext();
    }
}
