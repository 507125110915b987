// A small Xamarin.Forms app and launcher activity for the phone host's tests (the real app is 009's MainActivity).
using System;
using System.Collections.ObjectModel;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SelfServiceMonitor.Tests.Host
{
    public class FakeActivity : FormsAppCompatActivity
    {
        readonly ScanReceiver _scans = new ScanReceiver();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new FakeApp());
            // As the app does: a DataWedge profile whose intent output broadcasts scans with the app's action.
            var plugin = new Bundle();
            plugin.PutString("PLUGIN_NAME", "INTENT");
            var param = new Bundle();
            param.PutString("intent_output_enabled", "true");
            param.PutString("intent_action", "fake.SCAN");
            param.PutString("intent_delivery", "2");
            plugin.PutBundle("PARAM_LIST", param);
            var app = new Bundle();
            app.PutString("PACKAGE_NAME", PackageName);
            var profile = new Bundle();
            profile.PutString("PROFILE_NAME", "Fake");
            profile.PutString("CONFIG_MODE", "CREATE_IF_NOT_EXIST");
            profile.PutParcelableArray("APP_LIST", new IParcelable[] { app });
            profile.PutBundle("PLUGIN_CONFIG", plugin);
            SendBroadcast(new Intent("com.symbol.datawedge.api.ACTION").PutExtra("com.symbol.datawedge.api.SET_CONFIG", profile));
        }

        protected override void OnResume()
        {
            base.OnResume();
            RegisterReceiver(_scans, new IntentFilter("fake.SCAN"), (ActivityFlags)2);
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnregisterReceiver(_scans);
        }

        class ScanReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent) =>
                MessagingCenter.Send("android", "scanned", intent.GetStringExtra("com.symbol.datawedge.data_string"));
        }
    }

    public class Fruit
    {
        public string Name { get; set; }
    }

    public class FakeApp : Xamarin.Forms.Application
    {
        public ObservableCollection<Fruit> Fruits { get; } = new ObservableCollection<Fruit> { new Fruit { Name = "Apple" } };

        public FakeApp()
        {
            var name = new Entry { Placeholder = "Name" };
            var status = new Label();
            var list = new CollectionView
            {
                ItemsSource = Fruits,
                ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label();
                    label.SetBinding(Label.TextProperty, nameof(Fruit.Name));
                    return label;
                }),
            };
            var details = new Button { Text = "Details" };
            var page = new ContentPage
            {
                Title = "Fruits",
                Content = new StackLayout
                {
                    Children =
                    {
                        name, status, list,
                        new Button { Text = "Add", Command = new Command(() => Fruits.Add(new Fruit { Name = name.Text })) },
                        new Button
                        {
                            Text = "Clear",
                            Command = new Command(async () =>
                            {
                                var sure = await MainPage.DisplayAlert("Clear", "Remove all fruits?", "Yes", "No");
                                status.Text = sure ? "cleared" : "kept";
                            }),
                        },
                        details,
                    },
                },
            };
            details.Clicked += (s, e) => MainPage.Navigation.PushAsync(new ContentPage { Title = "Details", Content = new Label { Text = "Fresh fruit" } });
            MessagingCenter.Subscribe<string, string>(this, "scanned", (s, code) => status.Text = "scanned " + code);
            MainPage = new NavigationPage(page);
        }
    }
}
