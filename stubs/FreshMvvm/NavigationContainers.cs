// Stand-in for FreshMvvm's navigation containers: IFreshNavigationService, the plain
// FreshNavigationContainer (a NavigationPage) and FreshMasterDetailNavigationContainer (a flyout
// with a menu of pages). Each registers itself in the container under its name.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IFreshNavigationService
    {
        string NavigationServiceName { get; }
        Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true);
        Task PopPage(bool modal = false, bool animate = true);
    }

    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        public string NavigationServiceName { get; }

        public FreshNavigationContainer(Page page) : this(page, Constants.DefaultNavigationServiceName)
        {
        }

        public FreshNavigationContainer(Page page, string navigationPageName) : base(page)
        {
            if (page.BindingContext is FreshBasePageModel pageModel)
                pageModel.CurrentNavigationServiceName = navigationPageName;
            NavigationServiceName = navigationPageName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationPageName);
        }

        /// <summary>
        /// A modal page is pushed here as it is; FreshMvvm's FreshNavigationContainer first wraps a
        /// modal page in a new navigation container of its own.
        /// </summary>
        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
            => modal ? Navigation.PushModalAsync(page, animate) : PushAsync(page, animate);

        public Task PopPage(bool modal = false, bool animate = true)
            => modal ? Navigation.PopModalAsync(animate) : PopAsync(animate);
    }

    public class FreshMasterDetailNavigationContainer : FlyoutPage, IFreshNavigationService
    {
        private readonly List<Page> _pages = new List<Page>();
        private readonly List<string> _pageNames = new List<string>();

        public string NavigationServiceName { get; }
        public IEnumerable<Page> Pages => _pages;

        public FreshMasterDetailNavigationContainer() : this(Constants.DefaultNavigationServiceName)
        {
        }

        public FreshMasterDetailNavigationContainer(string navigationServiceName)
        {
            NavigationServiceName = navigationServiceName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationServiceName);
        }

        /// <summary>Builds the default menu (one button per added page) unless a flyout was set already.</summary>
        public void Init(string menuTitle, string menuIcon = null)
        {
            if (Flyout == null)
                CreateMenuPage(menuTitle, menuIcon);
        }

        /// <summary>Adds the page of page model T, in its own navigation stack, as a menu entry; the first one shows.</summary>
        public virtual void AddPage<T>(string title, object data = null) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            ((FreshBasePageModel)page.BindingContext).CurrentNavigationServiceName = NavigationServiceName;
            page.Title ??= title;
            var container = new NavigationPage(page) { Title = title };
            _pages.Add(container);
            _pageNames.Add(title);
            if (_pages.Count == 1)
                Detail = container;
        }

        protected virtual void CreateMenuPage(string menuPageTitle, string menuIcon = null)
        {
            var menu = new StackLayout();
            for (var i = 0; i < _pageNames.Count; i++)
            {
                var page = _pages[i];
                menu.Children.Add(new Button
                {
                    Text = _pageNames[i],
                    Command = new Command(() =>
                    {
                        Detail = page;
                        IsPresented = false;
                    })
                });
            }

            var menuPage = new ContentPage { Title = menuPageTitle ?? "Menu", Content = menu };
            if (!string.IsNullOrEmpty(menuIcon))
                menuPage.IconImageSource = menuIcon;
            Flyout = menuPage;
        }

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
            => modal ? Navigation.PushModalAsync(page, animate)
                : Detail is NavigationPage detail ? detail.PushAsync(page, animate) : Detail.Navigation.PushAsync(page, animate);

        public Task PopPage(bool modal = false, bool animate = true)
            => modal ? Navigation.PopModalAsync(animate)
                : Detail is NavigationPage detail ? detail.PopAsync(animate) : Detail.Navigation.PopAsync(animate);
    }
}
