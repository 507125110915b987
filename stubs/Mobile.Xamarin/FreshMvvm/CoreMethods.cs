// Stand-in for the UI library's extended FreshMvvm core methods: ICustomPageModelCoreMethods (the
// FreshMvvm ones plus bottom sheets) and IBottomSheetCoreMethods / IBottomSheetNavigation.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::FreshMvvm;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.FreshMvvm.CoreMethods.BottomSheets;
using Mobile.Xamarin.Infrastructure;
using Xamarin.Forms;

namespace Mobile.Xamarin.FreshMvvm.CoreMethods.BottomSheets
{
    /// <summary>The bottom sheets open over a page, bottom first, top-most last.</summary>
    public interface IBottomSheetNavigation
    {
        IReadOnlyList<BottomSheetBasePageModel> Stack { get; }
    }

    public interface IBottomSheetCoreMethods
    {
        IBottomSheetNavigation BottomSheetNavigation { get; }

        /// <summary>Opens the sheet of page model T; the callback configures the page model before its Init and before it shows.</summary>
        Task PushBottomSheetPageModel<T>(Action<T> setPageModel, bool animate = true) where T : BottomSheetBasePageModel;

        /// <summary>Opens the sheet of page model T with the data for its Init.</summary>
        Task PushBottomSheetPageModel<T>(object data = null, bool animate = true) where T : BottomSheetBasePageModel;

        /// <summary>
        /// Closes this sheet (or, called from the page's own page model, the top sheet); data other
        /// than null goes to the ReverseInit of the page model that opened it.
        /// </summary>
        Task PopBottomSheetPageModel(object data = null, bool animate = true);
    }
}

namespace Mobile.Xamarin.FreshMvvm.CoreMethods
{
    public interface ICustomPageModelCoreMethods : IPageModelCoreMethods, IBottomSheetCoreMethods
    {
    }

    public class CustomPageModelCoreMethods : PageModelCoreMethods, ICustomPageModelCoreMethods
    {
        private sealed class NoSheets : IBottomSheetNavigation
        {
            public IReadOnlyList<BottomSheetBasePageModel> Stack => Array.Empty<BottomSheetBasePageModel>();
        }

        public CustomPageModelCoreMethods(Page currentPage, FreshBasePageModel pageModel) : base(currentPage, pageModel)
        {
        }

        /// <summary>The page model's own page when it hosts sheets, else the hosting page on top of the app.</summary>
        private BottomSheetContentPage Host
            => CurrentPage as BottomSheetContentPage ?? BottomSheetService.CurrentBottomSheetPage as BottomSheetContentPage;

        public IBottomSheetNavigation BottomSheetNavigation => (IBottomSheetNavigation)Host ?? new NoSheets();

        public Task PushBottomSheetPageModel<T>(Action<T> setPageModel, bool animate = true) where T : BottomSheetBasePageModel
        {
            var pageModel = FreshIOC.Container.Resolve<T>();
            setPageModel?.Invoke(pageModel);
            return PushBottomSheet(pageModel, null);
        }

        public Task PushBottomSheetPageModel<T>(object data = null, bool animate = true) where T : BottomSheetBasePageModel
            => PushBottomSheet(FreshIOC.Container.Resolve<T>(), data);

        public Task PopBottomSheetPageModel(object data = null, bool animate = true)
        {
            var host = Host ?? throw new InvalidOperationException("No page that hosts bottom sheets is shown");
            var stack = host.BottomSheetNavigation.Stack;
            var pageModel = CurrentPageModel as BottomSheetBasePageModel;
            if (pageModel == null || !host.RemoveBottomSheet(pageModel))
            {
                if (stack.Count == 0)
                    return Task.CompletedTask;
                pageModel = stack[stack.Count - 1];
                host.RemoveBottomSheet(pageModel);
            }

            if (data != null)
                pageModel.PreviousPageModel?.ReverseInit(data);
            return Task.CompletedTask;
        }

        /// <summary>Finds the sheet view by name (XPageModel -> XPage), runs Init, binds it and shows it over the host page.</summary>
        private Task PushBottomSheet(BottomSheetBasePageModel pageModel, object data)
        {
            var host = Host ?? throw new InvalidOperationException("Calling page must be a BottomSheetContentPage");
            var viewTypeName = FreshPageModelResolver.PageModelMapper.GetPageTypeName(pageModel.GetType());
            var viewType = Type.GetType(viewTypeName)
                ?? throw new InvalidOperationException("No bottom sheet view found for " + pageModel.GetType().FullName);
            var view = (View)Activator.CreateInstance(viewType);

            pageModel.PreviousPageModel = CurrentPageModel;
            pageModel.CurrentNavigationServiceName = CurrentPageModel.CurrentNavigationServiceName;
            pageModel.CurrentPage = host;
            ((FreshBasePageModel)pageModel).CoreMethods = new CustomPageModelCoreMethods(host, pageModel);
            pageModel.Init(data);
            view.BindingContext = pageModel;
            host.PushBottomSheet(view, pageModel);
            return Task.CompletedTask;
        }
    }
}
