using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FreshMvvm;
using SelfServiceMonitor.Tests.Stubs.FreshMvvm.PageModels;
using SelfServiceMonitor.Tests.Stubs.FreshMvvm.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace SelfServiceMonitor.Tests.Stubs.FreshMvvm
{
    public interface IClock { DateTime Now { get; } }
    public interface IMissing { }
    public class Clock : IClock { public DateTime Now => DateTime.MinValue; }
    public class Settings { public string Name = "default"; }
    public class Helper { }

    /// <summary>Two constructors; only the smaller one can be satisfied.</summary>
    public class Consumer
    {
        public IClock Clock { get; }
        public Helper Helper { get; }
        public Settings Settings { get; }
        public bool UsedMissing { get; }
        public Consumer(IClock clock, Helper helper, Settings settings, IMissing missing) { UsedMissing = true; }
        public Consumer(IClock clock, Helper helper, Settings settings) { Clock = clock; Helper = helper; Settings = settings; }
    }

    [CollectionDefinition("Xamarin.Forms application", DisableParallelization = true)]
    public class FormsApplicationCollection { }

    [Collection("Xamarin.Forms application")]
    public class FreshMvvmTests
    {
        internal class Resources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Platform doubles and a fresh application, as the Android head would set them up.</summary>
        internal static Application NewApplication()
        {
            FormsTestPlatform.Init();
            DependencyService.Register<ISystemResourcesProvider, Resources>();
            return new Application();
        }

        [Fact]
        public void Container_builds_constructor_arguments_and_rejects_unregistered_interfaces()
        {
            var container = FreshIOC.Container;
            container.Register<IClock, Clock>();
            var settings = new Settings { Name = "registered" };
            container.Register(settings);

            var consumer = container.Resolve<Consumer>();
            Assert.False(consumer.UsedMissing);
            Assert.Same(container.Resolve<IClock>(), consumer.Clock);
            Assert.Same(settings, consumer.Settings);
            Assert.NotSame(container.Resolve<Helper>(), consumer.Helper);
            Assert.Throws<ResolutionException>(() => container.Resolve<IMissing>());

            var named = new Settings();
            container.Register(named, "TestName");
            Assert.Same(named, container.Resolve<Settings>("TestName"));
            container.Unregister<Settings>("TestName");
            Assert.Throws<ResolutionException>(() => container.Resolve<Settings>("TestName"));
            Assert.Same(settings, container.Resolve<Settings>());
        }

        [Fact]
        public async Task Page_models_get_their_pages_by_name_and_navigate_with_init_and_reverse_init()
        {
            var app = NewApplication();
            FreshIOC.Container.Register<IClock, Clock>();
            var first = FreshPageModelResolver.ResolvePageModel<FirstPageModel>("start");
            var firstModel = (FirstPageModel)first.BindingContext;
            Assert.IsType<FirstPage>(first);
            Assert.Equal("start", firstModel.InitData);
            Assert.NotNull(firstModel.Clock);

            var stack = new FreshNavigationContainer(first, "TestMainStack");
            app.MainPage = new FreshNavigationContainer(new ContentPage(), "TestLoginStack");
            firstModel.CoreMethods.SwitchOutRootNavigation("TestMainStack");
            Assert.Same(stack, app.MainPage);

            first.SendAppearing();
            Assert.Equal(1, firstModel.Appearances);

            await firstModel.CoreMethods.PushPageModel<SecondPageModel>(pm => pm.Caption = "set before init", true, true);
            var second = (SecondPage)app.MainPage.Navigation.ModalStack[^1];
            var secondModel = (SecondPageModel)second.BindingContext;
            Assert.Equal("set before init", secondModel.CaptionAtInit);

            await secondModel.CoreMethods.PopPageModel("answer", true, true);
            Assert.Empty(app.MainPage.Navigation.ModalStack);
            Assert.Equal("answer", firstModel.Returned);

            await firstModel.CoreMethods.PushPageModel<SecondPageModel>("plain");
            Assert.IsType<SecondPage>(stack.CurrentPage);
            await ((SecondPageModel)stack.CurrentPage.BindingContext).CoreMethods.PopPageModel();
            Assert.Same(first, stack.CurrentPage);
        }

        [Fact]
        public void Await_command_cannot_run_again_until_its_completion_source_completes()
        {
            var runs = new List<object>();
            TaskCompletionSource<bool> pending = null;
            var command = new FreshAwaitCommand((parameter, completion) => { runs.Add(parameter); pending = completion; });

            command.Execute(1);
            Assert.False(command.CanExecute(null));
            command.Execute(2);
            pending.SetResult(true);
            Assert.True(command.CanExecute(null));
            command.Execute(3);
            pending.SetResult(true);
            Assert.Equal(new object[] { 1, 3 }, runs);
        }
    }
}

namespace SelfServiceMonitor.Tests.Stubs.FreshMvvm.PageModels
{
    public class FirstPageModel : FreshBasePageModel
    {
        public IClock Clock { get; }
        public object InitData, Returned;
        public int Appearances;
        public FirstPageModel(IClock clock) => Clock = clock;
        public override void Init(object initData) => InitData = initData;
        public override void ReverseInit(object returnedData) => Returned = returnedData;
        protected override void ViewIsAppearing(object sender, EventArgs e) => Appearances++;
    }

    public class SecondPageModel : FreshBasePageModel
    {
        public string Caption, CaptionAtInit;
        public override void Init(object initData) => CaptionAtInit = Caption;
    }
}

namespace SelfServiceMonitor.Tests.Stubs.FreshMvvm.Pages
{
    public class FirstPage : ContentPage { }
    public class SecondPage : ContentPage { }
}
