// Stand-in for FreshMvvm's FreshPageModelResolver and page-model mapper: builds the page that
// belongs to a page model by name (SelfServiceMonitor.PageModels.XPageModel ->
// SelfServiceMonitor.Pages.XPage, same assembly) and binds the two.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IFreshPageModelMapper
    {
        /// <summary>Assembly-qualified name of the page (or view) that belongs to the page model type.</summary>
        string GetPageTypeName(Type pageModelType);
    }

    public class FreshPageModelMapper : IFreshPageModelMapper
    {
        public string GetPageTypeName(Type pageModelType)
        {
            var assembly = pageModelType.Assembly;
            var candidates = Candidates(pageModelType.FullName).ToList();
            var found = candidates.FirstOrDefault(name => assembly.GetType(name) != null) ?? candidates[0];
            return found + ", " + assembly.FullName;
        }

        /// <summary>
        /// X.PageModels.YPageModel -> X.Pages.YPage first; then the Models -> Views / ViewModel -> View
        /// forms, and the same namespace.
        /// </summary>
        private static IEnumerable<string> Candidates(string fullName)
        {
            yield return fullName.Replace("PageModel", "Page");
            yield return fullName.Replace("ViewModel", "View");

            var dot = fullName.LastIndexOf('.');
            var ns = dot < 0 ? "" : fullName.Substring(0, dot);
            var name = fullName.Substring(dot + 1);
            foreach (var suffix in new[] { "PageModel", "ViewModel", "Model" })
            {
                if (name.EndsWith(suffix))
                {
                    name = name.Substring(0, name.Length - suffix.Length);
                    break;
                }
            }

            var nsDot = ns.LastIndexOf('.');
            var parent = nsDot < 0 ? "" : ns.Substring(0, nsDot + 1);
            var last = ns.Substring(nsDot + 1);
            var namespaces = last switch
            {
                "PageModels" => new[] { parent + "Pages", parent + "Views", ns },
                "Models" => new[] { parent + "Views", parent + "Pages", ns },
                "ViewModels" => new[] { parent + "Views", parent + "Pages", ns },
                _ => new[] { ns }
            };
            foreach (var candidateNs in namespaces)
                foreach (var suffix in new[] { "Page", "View" })
                    yield return (candidateNs.Length > 0 ? candidateNs + "." : "") + name + suffix;
        }
    }

    public static class FreshPageModelResolver
    {
        public static IFreshPageModelMapper PageModelMapper { get; set; } = new FreshPageModelMapper();

        public static Page ResolvePageModel<T>() where T : FreshBasePageModel
            => ResolvePageModel<T>(null);

        /// <summary>Resolves the page model from the container, then builds and binds its page.</summary>
        public static Page ResolvePageModel<T>(object initData) where T : FreshBasePageModel
            => ResolvePageModel(initData, FreshIOC.Container.Resolve<T>());

        public static Page ResolvePageModel(object initData, FreshBasePageModel pageModel)
        {
            var pageTypeName = PageModelMapper.GetPageTypeName(pageModel.GetType());
            var pageType = Type.GetType(pageTypeName)
                ?? throw new InvalidOperationException("No page found for " + pageModel.GetType().FullName + " (looked for " + pageTypeName + ")");
            var page = Activator.CreateInstance(pageType) as Page
                ?? throw new InvalidOperationException(pageType.FullName + " is not a Page");
            return BindingPageModel(initData, page, pageModel);
        }

        /// <summary>Wires the page's appearing/disappearing to the page model, runs Init, then binds.</summary>
        public static Page BindingPageModel(object initData, Page page, FreshBasePageModel pageModel)
        {
            pageModel.WireEvents(page);
            pageModel.CurrentPage = page;
            pageModel.CoreMethods = new PageModelCoreMethods(page, pageModel);
            pageModel.Init(initData);
            page.BindingContext = pageModel;
            return page;
        }
    }
}
