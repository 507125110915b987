// Stand-in for FreshMvvm's FreshBasePageModel: the page model bound to a page, with its lifecycle
// (Init, ReverseInit, appearing/disappearing of the page) and navigation helpers (CoreMethods).
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FreshMvvm
{
    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The page this page model is bound to.</summary>
        public Page CurrentPage { get; set; }

        /// <summary>The page model that pushed this one; it receives ReverseInit when this one pops with data.</summary>
        public FreshBasePageModel PreviousPageModel { get; set; }

        public IPageModelCoreMethods CoreMethods { get; set; }

        /// <summary>Name of the navigation container this page model's page lives in.</summary>
        public string CurrentNavigationServiceName { get; set; } = Constants.DefaultNavigationServiceName;

        /// <summary>Called with the data passed when the page model is pushed or resolved.</summary>
        public virtual void Init(object initData)
        {
        }

        /// <summary>Called with the data a page model pushed from this one returns when it pops.</summary>
        public virtual void ReverseInit(object returnedData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void WireEvents(Page page)
        {
            page.Appearing += ViewIsAppearing;
            page.Disappearing += ViewIsDisappearing;
        }
    }

    public static class Constants
    {
        public const string DefaultNavigationServiceName = "DefaultNavigationServiceName";
    }
}
