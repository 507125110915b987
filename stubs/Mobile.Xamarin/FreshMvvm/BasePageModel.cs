// Stand-in for the UI library's BasePageModel (base of the app's page models) and its FreshMvvm
// container extension ResolveOptional.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using global::FreshMvvm;
using Mobile.Xamarin.FreshMvvm.CoreMethods;
using Mobile.Xamarin.Interfaces;

namespace Mobile.Xamarin.FreshMvvm.PageModels
{
    public class BasePageModel : FreshBasePageModel
    {
        private readonly ICurrentAppService _currentAppService;
        private readonly IDeviceService _deviceService;

        public BasePageModel(ICurrentAppService appService, IDeviceService deviceService)
        {
            _currentAppService = appService;
            _deviceService = deviceService;
        }

        /// <summary>The FreshMvvm core methods plus bottom sheets, for the page this page model is bound to.</summary>
        public new ICustomPageModelCoreMethods CoreMethods
        {
            get
            {
                if (base.CoreMethods is ICustomPageModelCoreMethods custom)
                    return custom;
                if (CurrentPage == null)
                    return null;
                custom = new CustomPageModelCoreMethods(CurrentPage, this);
                base.CoreMethods = custom;
                return custom;
            }
        }

        /// <summary>Runs when the page is left, whether it is popped or covered by another page.</summary>
        public virtual Task OnNavigatedFrom() => Task.CompletedTask;

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            _ = OnNavigatedFrom();
        }

        /// <summary>Assigns and notifies only when the value changes; onChanged runs after the notification.</summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null, Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            RaisePropertyChanged(propertyName);
            onChanged?.Invoke();
            return true;
        }
    }
}

namespace Mobile.Xamarin.FreshMvvm.Extensions
{
    public static class FreshIocExtensions
    {
        /// <summary>The registered (or constructible) T, or null instead of an error when there is none.</summary>
        public static T ResolveOptional<T>(this IFreshIOC container) where T : class
            => container.CanResolve<T>() ? container.Resolve<T>() : null;
    }
}
