/*
 * Drives a store-selection screen shown after sign-in. While the view is visible, it fetches the
 * user profile and subscribes to app-state changes that fill in the user's name, initials and
 * accessible stores. The full store list is kept in _stores, and the bound Stores collection holds
 * the filtered view that SearchCommand rebuilds. Choosing a store saves it as JSON, makes it the
 * current store, broadcasts a store-changed message and swaps the root navigation to the main app
 * stack. When the user has exactly one store, this selection happens automatically, once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using FreshMvvm;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using SelfServiceMonitor.Services.AuthenticationService;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppService;
using SelfServiceMonitor.Infrastructure.DeviceService;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Models.Authentication;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services.AuthorizationService;
using SelfServiceMonitor.Services.SurvellianceService;
using SelfServiceMonitor.Utils;
using SelfServiceMonitor.Views;
using Humanizer;
using SelfServiceMonitorBackend.Contracts.AuthorizationApi;
using SelfServiceMonitorBackend.Contracts.StoreApi;
using IPageModelCoreMethods = FreshMvvm.IPageModelCoreMethods;
using System;

namespace SelfServiceMonitor.PageModels
{
  public class LoginStoresPageModel : PosPageModel
  {
    private IAuthenticationService _authenticationService;

    private readonly IAppState _appState;

    private bool _hasAnyStores;

    /// <summary>
    /// Guards the single-store auto-selection so later UserAccess updates do not select again;
    /// nothing here resets it.
    /// </summary>
    private bool _storeSelected;

    private string _searchText;

    private UserDetails _userDetails;

    private UserAccess _userAccess;

    public UserDetails UserDetails
    {
      get => _userDetails;
      // Username is computed from these details, so its bindings are notified here; Initials is
      // raised too, though its value is assigned separately in the state subscription.
      set
      {
        SetProperty(ref _userDetails, value);
        RaisePropertyChanged("Initials");
        RaisePropertyChanged("Username");
      }
    }

    public string Username
    {
      get
      {
        if (UserDetails == null)
        {
          return string.Empty;
        }

        // Trim drops the joining space when a part is empty, e.g. "Ann" + " " + "" gives "Ann".
        return (UserDetails.FirstName + " " + UserDetails.LastName).Trim();
      }
    }

    public string SearchText { get => _searchText; set => SetProperty(ref _searchText, value); }

    public ObservableRangeCollection<StoreInfo> Stores { get;  } = new ObservableRangeCollection<StoreInfo>();

    public bool HasAnyStores { get => _hasAnyStores; set => SetProperty(ref _hasAnyStores, value);}

    public ICommand SearchCommand { get; }

    public ICommand SelectStoreCommand { get; }

    public ICommand LogoutCommand { get; }

    public ICommand AskLogoutCommand { get;  }

    /// <summary>
    /// Unfiltered store list from the latest UserAccess state; it becomes null when
    /// AccessibleStores is null.
    /// </summary>
    public List<StoreInfo> _stores = new List<StoreInfo>();
    
    /// <summary>
    /// PageModel for Login page
    /// </summary>
    public LoginStoresPageModel(IAppService mainPageService,
      IScannerDeviceService deviceService, 
      INotificationService notificationService, IApplicationProperties applicationProperties,
      IAuthenticationService authenticationService,
      IAppState appState, ISurvellianceServiceClient survellianceServiceClient, IPushNotificationHubClient pushNotificationHubClient)
      : base(mainPageService,
        deviceService,
        notificationService,
         appState)
    {
      _authenticationService = authenticationService;
      _appState = appState;

      SearchCommand = new FreshAwaitCommand((param, obj) =>
      {
        // A numeric search matches the store number exactly, otherwise a case-insensitive name
        // substring; e.g. "12" shows only store 12, not store 120, and null or empty text matches
        // every name.
        var isNum = int.TryParse(SearchText, out var storeNo);

        var storename = SearchText ?? string.Empty;
        // A null _stores yields an empty result instead of throwing.
        Stores.ReplaceRange((_stores ?? Enumerable.Empty<StoreInfo>()).Where(s => isNum ? s.StoreNo == storeNo : s.Name.Contains(storename, StringComparison.InvariantCultureIgnoreCase)));
        obj.SetResult(true);
      });

      SelectStoreCommand = new FreshAwaitCommand(async (param, obj) =>
      {
        // A non-StoreInfo parameter becomes null; it is still saved and set as the current store,
        // but no change message is sent before navigating.
        var storeInfo = param as StoreInfo;
        await applicationProperties.SetPropertyAsJson(ApplicationPropertyKeys.SelectedStore, storeInfo);
        _appState.CurrentStore.Set(storeInfo, null);
        if (storeInfo != null)
        {
          MessagingCenter.Send(Utils.Constants.App, CustomEvents.StoreChanged, storeInfo.StoreNo);
        }

        // Replacing the root stack means the user cannot navigate back to this page.
        CoreMethods.SwitchOutRootNavigation(NavigationStacks.MainAppStack);
        obj.SetResult(true);
      });

      LogoutCommand = new FreshAwaitCommand(async (param, obj) =>
      {
        await LogoutHandler.LogOut(_authenticationService, appState, survellianceServiceClient,
          pushNotificationHubClient, CoreMethods, notificationService);
      });

      // Asks for confirmation first, unlike LogoutCommand, which logs out directly.
      AskLogoutCommand = new FreshAwaitCommand(async (param, obj) =>
      {
        var result = await _notificationService.DisplayAlert(AppResources.Logout,
          AppResources.LogoutConfirm, AppResources.Yes, AppResources.Cancel);

        if (result)
        {
          await LogoutHandler.LogOut(_authenticationService, appState, survellianceServiceClient,
            pushNotificationHubClient, CoreMethods, notificationService);
        }
        // The command completes whether or not the user confirmed.
        obj.SetResult(true);
      });
    }

    private string _initials;

    public string Initials
    {
      get => _initials;
      set => SetProperty(ref _initials, value);
    }

    private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

    protected void SubscribeToStateChange()
    {
      _subscriptions.Add(_appState.UserDetails.StateChanged.Subscribe(args =>
      {
        var userDetails = args.State;
        UserDetails = userDetails;
        // Takes the first letter of each name part, uppercased, e.g. "ann" and "lee" give "AL"; a
        // null part contributes nothing.
        Initials = $"{userDetails?.FirstName?[..1].ToUpper()}{userDetails?.LastName?[..1].ToUpper()}";
      }));

      _subscriptions.Add(_appState.UserAccess.StateChanged.Subscribe(args =>
      {
        _userAccess = args.State;
        // When AccessibleStores is null, the visible list and HasAnyStores keep their previous
        // values.
        _stores = _userAccess.AccessibleStores?.ToList();
        if (_stores != null)
        {
          HasAnyStores = _stores.Any();
          Stores.ReplaceRange(_stores);

          if (_stores.Count == 1 && !_storeSelected)
          {
            _storeSelected = true;
            SelectStoreCommand.Execute(_stores.First());
          }
        }
      }));
    }
    
    protected override void ViewIsAppearing(object sender, EventArgs e)
    {
      base.ViewIsAppearing(sender, e);
      // Not awaited, so appearing is not blocked; a false profile result sends the user back to
      // the login stack.
      GetUserProfile().SafeFireAndForget();
      // A new subscription is added on each appearing; ViewIsDisappearing disposes and clears
      // them, so they do not accumulate across visits.
      SubscribeToStateChange();
    }

    private async Task GetUserProfile()
    {
      // The token source only supplies a token and is never cancelled here.
      using var initAuthContextCancellationTokenSource = new CancellationTokenSource();
      var authorizationService = FreshIOC.Container.Resolve<IAuthorizationService>();
      var result = await authorizationService.GetUserProfile(initAuthContextCancellationTokenSource.Token);
      if (!result)
      {
        CoreMethods.SwitchOutRootNavigation(NavigationStacks.LoginNavigationStack);
      }
    }

    protected override void ViewIsDisappearing(object sender, EventArgs e)
    {
      base.ViewIsDisappearing(sender, e);
      _subscriptions.ForEach(x => x.Dispose());
      _subscriptions.Clear();
    }
  }
}
