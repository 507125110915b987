// Stand-in for FreshMvvm's IPageModelCoreMethods / PageModelCoreMethods: navigation from a page
// model (push and pop of page models, modal or not), alerts, and switching the app's root
// navigation container.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IPageModelCoreMethods
    {
        Task DisplayAlert(string title, string message, string cancel);
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
        Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel;
        Task PushPageModel<T>(Action<T> setPageModel, bool modal = false, bool animate = true) where T : FreshBasePageModel;
        Task PopPageModel(bool modal = false, bool animate = true);
        Task PopPageModel(object data, bool modal = false, bool animate = true);
        void SwitchOutRootNavigation(string navigationServiceName);
    }

    public class PageModelCoreMethods : IPageModelCoreMethods
    {
        protected Page CurrentPage { get; }
        protected FreshBasePageModel CurrentPageModel { get; }

        public PageModelCoreMethods(Page currentPage, FreshBasePageModel pageModel)
        {
            CurrentPage = currentPage;
            CurrentPageModel = pageModel;
        }

        public Task DisplayAlert(string title, string message, string cancel)
            => CurrentPage.DisplayAlert(title, message, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => CurrentPage.DisplayAlert(title, message, accept, cancel);

        public Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel
            => PushPageModel(FreshIOC.Container.Resolve<T>(), data, modal, animate);

        /// <summary>The callback configures the new page model before its Init runs and its page shows.</summary>
        public Task PushPageModel<T>(Action<T> setPageModel, bool modal = false, bool animate = true) where T : FreshBasePageModel
        {
            var pageModel = FreshIOC.Container.Resolve<T>();
            setPageModel?.Invoke(pageModel);
            return PushPageModel(pageModel, null, modal, animate);
        }

        public Task PopPageModel(bool modal = false, bool animate = true)
            => Navigation.PopPage(modal, animate);

        /// <summary>Pops this page and hands the data to the ReverseInit of the page model that pushed it.</summary>
        public async Task PopPageModel(object data, bool modal = false, bool animate = true)
        {
            // In this stub ReverseInit runs after the pop and also when data is null; FreshMvvm
            // calls it before popping and only when data is not null.
            await Navigation.PopPage(modal, animate);
            CurrentPageModel.PreviousPageModel?.ReverseInit(data);
        }

        public void SwitchOutRootNavigation(string navigationServiceName)
        {
            var navigation = FreshIOC.Container.Resolve<IFreshNavigationService>(navigationServiceName);
            Application.Current.MainPage = (Page)navigation;
        }

        private async Task PushPageModel(FreshBasePageModel pageModel, object data, bool modal, bool animate)
        {
            pageModel.PreviousPageModel = CurrentPageModel;
            pageModel.CurrentNavigationServiceName = CurrentPageModel.CurrentNavigationServiceName;
            var page = FreshPageModelResolver.ResolvePageModel(data, pageModel);
            await Navigation.PushPage(page, pageModel, modal, animate);
        }

        /// <summary>
        /// The navigation container this page model lives in; a page shown outside any registered
        /// container navigates through its own Navigation.
        /// </summary>
        private IFreshNavigationService Navigation
        {
            get
            {
                try
                {
                    return FreshIOC.Container.Resolve<IFreshNavigationService>(CurrentPageModel.CurrentNavigationServiceName);
                }
                catch (ResolutionException)
                {
                    // Falling back to the page's own Navigation is this stub's own; FreshMvvm
                    // resolves the named navigation service with no fallback, so a push or pop
                    // there fails when no container is registered under the name.
                    return new PageNavigation(CurrentPage);
                }
            }
        }

        private sealed class PageNavigation : IFreshNavigationService
        {
            private readonly Page _page;
            public PageNavigation(Page page) => _page = page;
            public string NavigationServiceName => null;
            public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
                => modal ? _page.Navigation.PushModalAsync(page, animate) : _page.Navigation.PushAsync(page, animate);
            public Task PopPage(bool modal = false, bool animate = true)
                => modal ? _page.Navigation.PopModalAsync(animate) : _page.Navigation.PopAsync(animate);
        }
    }
}
