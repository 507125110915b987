using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FreshMvvm;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.Controls.GroupedContextMenu;
using Mobile.Xamarin.Controls.PosPage.Toast;
using Mobile.Xamarin.FreshMvvm.CoreMethods.BottomSheets;
using Mobile.Xamarin.FreshMvvm.PageModels;
using Mobile.Xamarin.Interfaces;
using Rg.Plugins.Popup.Services;
using SelfServiceMonitor.Tests.Stubs.FreshMvvm;
using SelfServiceMonitor.Tests.Stubs.MobileXamarin.PageModels;
using SelfServiceMonitor.Tests.Stubs.MobileXamarin.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace SelfServiceMonitor.Tests.Stubs.MobileXamarin
{
    class TestAppService : ICurrentAppService
    {
        public Application CurrentApp => Application.Current;
        public Page PageOnTop => null;
    }

    class TestDeviceService : IDeviceService
    {
        public void BeginInvokeOnMainThread(Action action) => action();
    }

    [Collection("Xamarin.Forms application")]
    public class MobileXamarinTests
    {
        /// <summary>The host page shown as the app's root stack, its page model built by the container.</summary>
        static HostPage ShowHostPage(string stackName)
        {
            var app = FreshMvvmTests.NewApplication();
            FreshIOC.Container.Register<ICurrentAppService>(new TestAppService());
            FreshIOC.Container.Register<IDeviceService>(new TestDeviceService());
            var page = (HostPage)FreshPageModelResolver.ResolvePageModel<HostPageModel>();
            app.MainPage = new FreshNavigationContainer(page, stackName);
            // What the platform does when it shows a page.
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .SetValue(page, true);
            return page;
        }

        [Fact]
        public async Task Sheet_opened_the_way_the_notification_service_does_hands_the_alert_answer_back()
        {
            var page = ShowHostPage("SheetTestStack");
            var hostModel = (HostPageModel)page.BindingContext;

            Action<ChoiceSheetPageModel> setPageModel = pm => pm.Header = "Pick";
            Assert.True(BottomSheetService.CurrentBottomSheetPage is BottomSheetContentPage current && current.BindingContext is BasePageModel);
            await ((BasePageModel)BottomSheetService.CurrentBottomSheetPage.BindingContext).CoreMethods.PushBottomSheetPageModel(setPageModel, true);

            var view = Assert.IsType<ChoiceSheetPage>(page.OpenBottomSheets.Single());
            var sheetModel = Assert.IsType<ChoiceSheetPageModel>(view.BindingContext);
            Assert.Equal("Pick", sheetModel.HeaderAtInit);
            Assert.True(((IBottomSheetCoreMethods)hostModel.CoreMethods).BottomSheetNavigation.Stack.Any());

            var subscriber = new object();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, alert) => alert.SetResult(alert.Accept == "Yes"));
            try
            {
                await sheetModel.Answer();
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            }

            Assert.Empty(page.OpenBottomSheets);
            Assert.Equal("confirmed", hostModel.Returned);
        }

        [Fact]
        public async Task Back_closes_the_top_sheet_unless_it_forbids_it_and_the_shown_page_takes_toasts()
        {
            var page = ShowHostPage("BackTestStack");
            var hostModel = (HostPageModel)page.BindingContext;
            await hostModel.CoreMethods.PushBottomSheetPageModel<ChoiceSheetPageModel>();
            await hostModel.CoreMethods.PushBottomSheetPageModel<ChoiceSheetPageModel>(pm => pm.CanClickOutside = false);

            Assert.True(page.SendBackButtonPressed());
            Assert.Equal(2, page.OpenBottomSheets.Count);
            await hostModel.CoreMethods.PopBottomSheetPageModel();
            Assert.True(page.SendBackButtonPressed());
            Assert.Empty(page.OpenBottomSheets);
            Assert.Null(hostModel.Returned);

            page.SendAppearing();
            await ToastNotificationService.Handler.ShowToast(new Toast { Text = "Saved" });
            Assert.Equal("Saved", page.Toast.Text);
            await page.HideToast();
            Assert.Null(page.Toast);
            page.SendDisappearing();
            Assert.Null(ToastNotificationService.Handler);
        }

        [Fact]
        public async Task Tapping_a_grouped_menu_item_closes_the_menu_and_reports_to_its_group()
        {
            var chosen = new List<string>();
            var model = new GroupedContextMenuModel { ItemHeight = 48, WidthRequest = 200, MaxHeight = 400 };
            model.Items.ReplaceRange(new[]
            {
                new GroupedContextMenuGroup(new List<GroupedContextMenuItem> { new GroupedContextMenuItem { Id = "Priority", Text = "Priority" } }, "MonitorGroup", id => chosen.Add("group:" + id)),
                new GroupedContextMenuGroup(new List<GroupedContextMenuItem> { new GroupedContextMenuItem { Id = "TwoColumns", Text = "2 columns", IsEnabled = false }, new GroupedContextMenuItem { Id = "OneColumn", Text = "1 column" } }, "HorizontalView", id => chosen.Add("view:" + id))
            });

            await GroupedContextMenuService.ShowContextMenu(model);
            var popup = PopupNavigation.Instance.PopupStack.Last();
            Assert.False(Find(popup, "TwoColumns").IsEnabled);
            Find(popup, "OneColumn").SendClicked();

            Assert.Equal(new[] { "view:OneColumn" }, chosen);
            Assert.DoesNotContain(popup, PopupNavigation.Instance.PopupStack);
        }

        static Button Find(Element element, string automationId)
            => element is Button button && button.AutomationId == automationId
                ? button
                : ((IElementController)element).LogicalChildren.Select(child => Find(child, automationId)).FirstOrDefault(found => found != null);
    }
}

namespace SelfServiceMonitor.Tests.Stubs.MobileXamarin.PageModels
{
    public class HostPageModel : BasePageModel
    {
        public object Returned;
        public HostPageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService) { }
        public override void ReverseInit(object returnedData) => Returned = returnedData;
    }

    public class ChoiceSheetPageModel : Mobile.Xamarin.Infrastructure.BottomSheetBasePageModel
    {
        public string Header, HeaderAtInit;
        public ChoiceSheetPageModel(ICurrentAppService appService, IDeviceService deviceService) : base(appService, deviceService) { }
        public override void Init(object initData) => HeaderAtInit = Header;

        public async Task Answer()
        {
            var yes = await CoreMethods.DisplayAlert("Confirm", "Sure?", "Yes", "No");
            await CoreMethods.PopBottomSheetPageModel(yes ? "confirmed" : "declined");
        }
    }
}

namespace SelfServiceMonitor.Tests.Stubs.MobileXamarin.Pages
{
    public class HostPage : Mobile.Xamarin.Controls.PosPage.PosContentPage { }
    public class ChoiceSheetPage : BottomSheetContentView { }
}
