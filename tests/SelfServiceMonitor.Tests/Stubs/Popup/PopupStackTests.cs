using System.Collections.Generic;
using System.Collections.Specialized;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.ObjectModel;
using Xunit;

namespace SelfServiceMonitor.Tests.Stubs.Popup
{
    public class PopupStackTests
    {
        class KeepOpenPopup : PopupPage
        {
            public bool KeepOpen = true;
            protected override bool OnBackButtonPressed() => KeepOpen || base.OnBackButtonPressed();
        }

        [Fact]
        public async System.Threading.Tasks.Task Back_press_goes_to_the_top_popup_which_is_popped_unless_it_keeps_the_press()
        {
            var navigation = new PopupNavigationImpl();
            var popped = new List<PopupPage>();
            navigation.Popped += (s, e) => popped.Add(e.Page);
            var bottom = new PopupPage();
            var top = new KeepOpenPopup();
            await navigation.PushAsync(bottom);
            await navigation.PushAsync(top);

            Assert.True(PopupNavigation.SendBackPressed(navigation));
            Assert.Equal(new PopupPage[] { bottom, top }, navigation.PopupStack);

            top.KeepOpen = false;
            Assert.True(PopupNavigation.SendBackPressed(navigation));
            Assert.Equal(new[] { bottom }, navigation.PopupStack);
            Assert.Equal(new PopupPage[] { top }, popped);

            await navigation.PopAsync();
            Assert.Empty(navigation.PopupStack);
            Assert.False(PopupNavigation.SendBackPressed(navigation));
            Assert.True(navigation.PopAsync().IsFaulted);
        }

        [Fact]
        public void Range_operations_raise_one_notification_each()
        {
            var collection = new ObservableRangeCollection<int> { 1 };
            var events = new List<NotifyCollectionChangedEventArgs>();
            collection.CollectionChanged += (s, e) => events.Add(e);

            collection.AddRange(new[] { 2, 3 }, NotifyCollectionChangedAction.Add);
            collection.ReplaceRange(new[] { 7, 8, 9 });

            Assert.Equal(new[] { 7, 8, 9 }, collection);
            Assert.Collection(events,
                e => { Assert.Equal(NotifyCollectionChangedAction.Add, e.Action); Assert.Equal(1, e.NewStartingIndex); Assert.Equal(2, e.NewItems.Count); },
                e => Assert.Equal(NotifyCollectionChangedAction.Reset, e.Action));
        }
    }
}
