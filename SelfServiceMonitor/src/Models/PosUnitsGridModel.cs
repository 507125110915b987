/*
 * Keeps the monitor's grid of point-of-sale units: a concurrent dictionary of PosUnitRow keyed by
 * POS number, plus the observable PosUnitsGroups list the view binds to. Initialize clears the
 * rows and then, on the main thread, rebuilds the groups from the configured store layout or the
 * chosen view, names the laid-out units from the register cache and replays cached controls. Each
 * live surveillance message passes the layout filter and is then handled on the main thread: the
 * row is updated, moved within its group, and expired rows are pruned. Group lists are changed
 * only under _lockPosUnitsGroups. A store layout pins rows and columns, while the priority and
 * area views reorder rows on every change.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using FreshMvvm;
using Microsoft.Extensions.Logging;
using Mobile.Xamarin.FreshMvvm.CoreMethods;
using Mobile.Xamarin.Interfaces;
using SelfServiceMonitor.Helpers;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.LiveSaleService;
using SelfServiceMonitor.Services.CacheService;
using SelfServiceMonitor.Services.SaleHistoryService;
using SelfServiceMonitor.Services.SurveillanceService;
using SelfServiceMonitorBackend.Client.CachedControlsApi;
using SelfServiceMonitorBackend.Contracts.ConfigurationApi;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.Surveillance;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Thread = System.Threading.Thread;

namespace SelfServiceMonitor.Models
{
    /// <summary>
    /// SetProperty from ObservableObject returns whether the value changed, which the StaticLayout
    /// setter uses to raise notifications for the computed properties that depend on it.
    /// </summary>
    public class PosUnitsGridModel : ObservableObject
    {
        private readonly IAppState _appState;
        private readonly ISurveillanceServiceClient _surveillanceService;
        private readonly ISaleHistoryService _salesHistoryService;
        private readonly ILoadingIndicatorService _loadingIndicatorService;
        private readonly ICustomPageModelCoreMethods _coreMethods;
        private readonly ICacheService _cacheService;
        private readonly IApplicationProperties _properties;
        private readonly ILogger<PosUnitsGridModel> _logger;
        private readonly ILiveSaleService _liveSaleService;
        /// <summary>
        /// Guards PosUnitsGroups and the List inside each group; the row dictionary is concurrent
        /// on its own, but these lists are not. C# locks are re-entrant, so the nested locks taken
        /// through GetOrAddGroupForPosUnit do not deadlock.
        /// </summary>
        private readonly object _lockPosUnitsGroups = new object();
        /// <summary>
        /// Outside a store layout, RemoveInactivePosUnit drops rows whose last message is more than
        /// this many minutes old.
        /// </summary>
        private readonly int _expirationInMinutes = 5;
        /// <summary>
        /// Real units use their POS number as key; empty cells of a store layout use negative keys
        /// counting down from -1, so they never collide with real units.
        /// </summary>
        private readonly ConcurrentDictionary<int, PosUnitRow> _allPosUnits;

        /// <summary>
        /// Maps POS number to its placement (row, column, group). A non-empty layout switches the
        /// whole model into store-layout mode.
        /// </summary>
        private ReadOnlyDictionary<int, PosUnitPlacement> _staticLayout;

        /// <summary>
        /// Called by TappedPosUnitRowCommand with null when the tapped parameter is not a
        /// PosUnitRow.
        /// </summary>
        public Action<PosUnitRow> OnPosUnitClicked { get; set;  }

        /// <summary>
        /// In the priority view, index 0 is the action-required group and index 1 is the active
        /// group, and several methods read those two indexes directly.
        /// </summary>
        public ObservableRangeCollection<PosUnitGroup> PosUnitsGroups { get; }

        private int _numberOfPosUnitColumns = 1;

        private MonitorGroupViewType _viewType;

        private bool _isTabletHorizontal;

        public MonitorGroupViewType ViewType
        {
            get => _viewType;
            set => SetProperty(ref _viewType, value);
        }

        public int NumberOfPosUnitColumns
        {
            get => _numberOfPosUnitColumns;
            private set => SetProperty(ref _numberOfPosUnitColumns, value);
        }

        public bool IsTabletHorizontal
        {
            get => _isTabletHorizontal;
            private set => SetProperty(ref _isTabletHorizontal, value);
        }

        /// <summary>
        /// A null layout gives a null Count, and the comparison is then false, so no layout means
        /// dynamic mode.
        /// </summary>
        public bool IsUsingStaticLayout => StaticLayout?.Count > 0;

        /// <summary>
        /// This value is computed, so every place that adds or clears groups raises its change
        /// notification by hand.
        /// </summary>
        public bool IsGroupHeaderShown => PosUnitsGroups.Count > 1;

        /// <summary>
        /// Each read builds a new command instance.
        /// </summary>
        public ICommand RefreshViewCommand => new FreshAwaitCommand(ExecuteRefreshView);

        public ICommand TappedPosUnitRowCommand => new Command((param) => OnPosUnitClicked?.Invoke(param as PosUnitRow));

        public ICommand TappedPosUnitGroup => new Command((param) => TogglePosUnitGroupOpen(param as PosUnitGroup));

        public ReadOnlyDictionary<int, PosUnitPlacement> StaticLayout
        {
            get => _staticLayout;
            private set
            {
                // Only a real change raises the two dependent notifications; assigning an equal
                // value raises nothing.
                if (SetProperty(ref _staticLayout, value)) {
                    OnPropertyChanged(nameof(IsUsingStaticLayout));
                    OnPropertyChanged(nameof(IsGroupHeaderShown));
                }
            }
        }

        public PosUnitsGridModel(IAppState appState, ISurveillanceServiceClient surveillanceService, ISaleHistoryService salesHistoryService, ILoadingIndicatorService loadingIndicatorService, ICustomPageModelCoreMethods coreMethods, ICacheService cacheService, IApplicationProperties properties, ILoggerFactory loggerFactory, ILiveSaleService liveSaleService)
        {
            _appState = appState;
            _surveillanceService = surveillanceService;
            _salesHistoryService = salesHistoryService;
            _loadingIndicatorService = loadingIndicatorService;
            _coreMethods = coreMethods;
            _cacheService = cacheService;
            _properties = properties;
            _logger = loggerFactory.CreateLogger<PosUnitsGridModel>();
            _liveSaleService = liveSaleService;
            PosUnitsGroups = new ObservableRangeCollection<PosUnitGroup>();
            _allPosUnits = new ConcurrentDictionary<int, PosUnitRow>();
        }

        /// <summary>
        /// The dictionary is cleared on the calling thread, and the rest runs on the main thread in
        /// a fixed order: groups and layout rows first, so that naming can find rows, then the
        /// cached controls that fill them.
        /// </summary>
        public Task Initialize()
        {
            _allPosUnits.Clear();
            return MainThread.InvokeOnMainThreadAsync(async () =>
            {
                InitializePosUnits();
                await NamePosUnitsFromCache();
                await FetchControlsFromCache();
            });
        }
        
        // For testing purpose
        public Task InitializeTest()
        {
            _allPosUnits.Clear();
            InitializePosUnits();
            return FetchControlsFromCache();
        }

        /// <summary>
        /// A store layout knows only lane numbers; the backend's register cache names them.
        /// </summary>
        private async Task NamePosUnitsFromCache()
        {
            // Returns early when there is no store layout or the cache returns null. Registers
            // whose POS number has no row are skipped, and a name already set on a row is kept.
            if (!IsUsingStaticLayout || await _cacheService.GetRegistersFromCache() is not { } registers)
            {
                return;
            }

            foreach (var register in registers)
            {
                if (GetPosUnitRow(register.PosNumber) is { } posUnit && string.IsNullOrEmpty(posUnit.PosName))
                {
                    posUnit.PosName = register.PosName;
                }
            }
        }

        /// <summary>
        /// A store layout fixes each row's position, so sorting is done only in the dynamic views,
        /// where it rebuilds every group list from the rows that the cached controls produced.
        /// </summary>
        public async Task RefreshView()
        {
            await Initialize();

            if (!IsUsingStaticLayout)
            {
                await MainThread.InvokeOnMainThreadAsync(SortPosUnits);
            }
        }

        /// <summary>
        /// The layout filter runs on the caller's thread; everything else is queued to the main
        /// thread. An unknown message type therefore throws there, not back to the caller. Requests
        /// play a sound only while the app is in the foreground.
        /// </summary>
        public void ProcessSurveillanceMessage(SurveillanceMessage message)
        {
            if (!ShouldProcessMessageForPosUnit(message.PosUnit.PosNumber)) {
                return;
            }

            Device.BeginInvokeOnMainThread(()=> {
                switch (message)
                {
                    case SurveillanceRequest request:
                        ProcessSurveillanceRequest(request, App.IsInForeground);
                        break;
                    case SurveillanceResponse response:
                        ProcessSurveillanceResponse(response);
                        break;
                    case SurveillancePosStatus posStatus:
                        ProcessSurveillancePosStatus(posStatus);
                        break;
                    default:
                        throw new ArgumentException("Unsupported value", nameof(message));
                }

                // Each message can change whether a group has a unit awaiting control, so every
                // group recomputes that flag afterwards.
                RefreshGroupActionFlags();
            });
        }

        private void RefreshGroupActionFlags()
        {
            lock (_lockPosUnitsGroups)
            {
                foreach (var posUnitsGroup in PosUnitsGroups)
                {
                    posUnitsGroup.RefreshAwaitingControl();
                }
            }
        }

        /// <summary>
        /// Does nothing on phones. Rows refresh their control actions only when the current
        /// orientation differs from the stored flag. For example, if the stored flag is horizontal
        /// and the tablet is now vertical, the rows refresh, the flag becomes false and the column
        /// count becomes 1. With a store layout the column count stays unchanged.
        /// </summary>
        public void UpdateOrientation(int numberOfColumns)
        {
            if (DeviceInfo.Idiom != DeviceIdiom.Tablet)
            {
                return;
            }
            
            //Only update if there is a change in orientation
            if (IsTabletHorizontal && DeviceHelper.IsVerticalOrientation ||
                !IsTabletHorizontal && DeviceHelper.IsHorizontalOrientation)
            {
                foreach (var posUnit in _allPosUnits.Values)
                {
                    posUnit.UpdateControlActionsForPosUnit();
                }
            }

            IsTabletHorizontal = DeviceHelper.IsHorizontalOrientation;

            SetNumberOfColumns(DeviceHelper.IsHorizontalOrientation ? numberOfColumns : 1);
        }

        /// <summary>
        /// The groups are cleared and rebuilt empty. In the dynamic views, SortPosUnits then
        /// refills the lists from the dictionary, and the area view recreates its groups there.
        /// With a store layout no sort is run.
        /// </summary>
        public void UpdateViewType(MonitorGroupViewType viewType)
        {
            ViewType = viewType;
            InitializeEmptyGroups();

            if (!IsUsingStaticLayout)
            {
                SortPosUnits();
            }
        }

        /// <summary>
        /// With a store layout the column count comes from the layout's largest column, so outside
        /// requests to change it are ignored.
        /// </summary>
        public void SetNumberOfColumns(int numberOfColumns)
        {
            if (IsUsingStaticLayout)
            {
                return;
            }

            NumberOfPosUnitColumns = numberOfColumns;
        }
        
        /// <summary>
        /// Returns null when no row has this POS number.
        /// </summary>
        public PosUnitRow GetPosUnitRow(int posNumber)
        {
            return _allPosUnits.GetValueOrDefault(posNumber);
        }
        
        /// <summary>
        /// Scans every row and returns the first one holding a request with this correlation id, or
        /// null if none does.
        /// </summary>
        public PosUnitRow GetPosUnitRow(string correlationId)
        {
            return _allPosUnits.Values.FirstOrDefault(i => i.HasRequestWithMatchingCorrelationId(correlationId));
        }
        
        private void InitializePosUnits()
        {
            // The layout is rebuilt when the configuration holds other placements than the ones shown.
            if (StaticLayout?.Count != _appState.Configuration?.Get().PosUnitsLayout?.Count
                || StaticLayout?.Any(p => _appState.Configuration.Get().PosUnitsLayout.GetValueOrDefault(p.Key) != p.Value) == true) {
                StaticLayout = new ReadOnlyDictionary<int, PosUnitPlacement>(_appState.Configuration.Get().PosUnitsLayout);
            }

            // Groups are rebuilt on every call because Initialize has already cleared the rows
            // that filled them.
            InitializeEmptyGroups();
            
            if (IsUsingStaticLayout)
            {
                InitializePosUnitsForStaticLayout();
            }
        }

        /// <summary>
        /// Builds a grid of the group's largest row by the layout's column count, and puts each
        /// configured unit in its cell by converting the 1-based row and column to 0-based indexes.
        /// It then adds the cells row by row, left to right, so the group list reads in grid order.
        /// Empty cells become placeholder units with decreasing negative numbers, and that counter
        /// carries on across groups.
        /// </summary>
        private void InitializePosUnitsForStaticLayout()
        {
            if (!IsUsingStaticLayout)
            {
                return;
            }
            
            NumberOfPosUnitColumns = StaticLayout.Values.Max(x => x.Column);
            var storeNumber = _appState.CurrentStore.Get().StoreNo;
            var groupedUnits = StaticLayout?.GroupBy(unit => unit.Value.Group, StringComparer.InvariantCultureIgnoreCase);
            var tempNegativePosNumber = -1;
            if (groupedUnits == null) { return; }
            foreach(var group in groupedUnits)
            {
                var maxRow = group.Max(x => x.Value.Row);
                var emptyUnits = new PosUnit[maxRow, _numberOfPosUnitColumns];
                
                foreach (var unit in group)
                {
                    // Example with two columns: unit 5 at row 1, column 2 and unit 7 at row 2,
                    // column 1 are added as -1, 5, 7, -2, and the next group's placeholders start
                    // at -3.
                    emptyUnits[unit.Value.Row - 1, unit.Value.Column - 1] = new PosUnit()
                    {
                        StoreNumber = storeNumber,
                        PosNumber = unit.Key,
                        GroupName = group.Key
                    };
                }

                for (var i = 0; i < maxRow; i++)
                {
                    for (var j = 0; j < _numberOfPosUnitColumns; j++)
                    {
                        var emptyUnit = emptyUnits[i, j] ?? new PosUnit()
                        {
                            StoreNumber = storeNumber,
                            PosNumber = tempNegativePosNumber--,
                            GroupName = group.Key
                        };

                        // In layout mode, AddNewPosUnitToGroup appends the row, which keeps this
                        // grid order.
                        AddPosUnit(emptyUnit);
                    }
                }
            }
        }

        /// <summary>
        /// A store layout gets one empty group per layout group name, and the priority view gets
        /// its two fixed groups. The area view without a layout starts with none; its groups appear
        /// when rows are added or sorted.
        /// </summary>
        private void InitializeEmptyGroups()
        {
            lock (_lockPosUnitsGroups)
            {
                PosUnitsGroups.Clear();

                if (IsUsingStaticLayout)
                {
                    InitializeEmptyGroupForStaticLayout();
                }
                else if (ViewType == MonitorGroupViewType.Priority)
                {
                    InitializeEmptyGroupForPriorityLayout();
                }

                OnPropertyChanged(nameof(IsGroupHeaderShown));
            }
        }

        public void InitializeEmptyGroupForStaticLayout()
        {
            // Group names are compared case-insensitively, so names that differ only in case make
            // a single group, and the groups are ordered alphabetically.
            var sortedDistinctGroupingNames = StaticLayout.Values
                .Select(l => l.Group)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(x => x, StringComparer.InvariantCultureIgnoreCase);
            
            PosUnitsGroups.AddRange(
                sortedDistinctGroupingNames.Select(groupName
                    => new PosUnitGroup(new List<PosUnitRow>(), groupName)),
                NotifyCollectionChangedAction.Add);
        }

        public void InitializeEmptyGroupForPriorityLayout()
        {
            // The order matters: index 0 must be the action-required group and index 1 the active
            // group. SortByPriority also tells them apart by whether the key contains
            // "ActionRequired".
            PosUnitsGroups.AddRange(new List<PosUnitGroup>
                {
                    new PosUnitGroup(new List<PosUnitRow>(), "ActionRequired"),
                    new PosUnitGroup(new List<PosUnitRow>(), "Active")
                },
                NotifyCollectionChangedAction.Add);
        }

        private async Task FetchControlsFromCache()
        {
            // The loading indicator is created with show set to false and disposed when the replay
            // ends.
            using (_loadingIndicatorService.CreateLoadingIndicator(show: false))
            {
                if (await _cacheService.GetCachedControls() is not { } cachedPosUnits)
                {
                    return;
                }

                var newControlArrived = false;
                foreach (var cachedPosUnit in cachedPosUnits)
                {
                    if (!ShouldProcessMessageForPosUnit(cachedPosUnit.PosUnitNumber)) {
                        continue;
                    }

                    // Active cached requests are replayed silently. Any one of them sets the flag,
                    // so at most one sound plays for the whole cache instead of one per request.
                    if (cachedPosUnit.Requests?.Count > 0) {
                        foreach (var cachedRequest in cachedPosUnit.Requests)
                        {
                            ProcessSurveillanceRequest(cachedRequest, playSound: false);
                            newControlArrived = true;
                        }
                    }

                    if (cachedPosUnit.RequestsInactive?.Count > 0)
                    {
                        // The last argument tells the restore whether active requests exist, which
                        // decides if an inactive request is shown on the row.
                        RestoreInactiveRequests(cachedPosUnit.PosUnitNumber, 
                            cachedPosUnit.RequestsInactive.ToList(),
                            cachedPosUnit.Requests?.Count > 0);
                    }
                }

                //Play sound to get attention of the user
                if (newControlArrived)
                {
                    try
                    {
                        PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.NewControl);
                    }
                    catch
                    {
                        // Ignore sound and error if not able to open sound file. Sound file may already be in use by another process.
                    }
                }
                
                RefreshGroupActionFlags();
            }
        }

        /// <summary>
        /// A missing row is created from the first request's PosUnit. Only requests of a single
        /// cart are kept: the row's cart, or else the last request that has one. For example, a row
        /// with no cart and requests for carts A, B and none keeps only B. When no request has a
        /// cart, all of them are kept.
        /// </summary>
        private void RestoreInactiveRequests(int posUnitNumber, List<SurveillanceRequest> inactiveRequests, bool hasActiveRequests)
        {
            if (!inactiveRequests.Any())
            {
                return;
            }

            if (!_allPosUnits.TryGetValue(posUnitNumber, out var posUnit))
            {
                posUnit = AddPosUnit(inactiveRequests.FirstOrDefault().PosUnit);
            }

            var cartId = posUnit.CartID;

            if (string.IsNullOrEmpty(cartId))
            {
                cartId = inactiveRequests.LastOrDefault(r => !string.IsNullOrEmpty(r.CartID))?.CartID;
            }

            if (!string.IsNullOrEmpty(cartId))
            {
                // This removes from the list built by the caller's ToList, not from the cached
                // collection.
                inactiveRequests.RemoveAll(r => !string.Equals(cartId, r.CartID, StringComparison.Ordinal));
            }

            posUnit.AddListOfInactiveRequest(inactiveRequests);

            // With no active request, the newest inactive request is handed to the row so it still
            // shows the last sale state.
            if (!hasActiveRequests)
            {
                var lastRequest = posUnit.SurveillanceRequestsInactive.LastOrDefault();
                if (lastRequest != null) {
                    posUnit.HandleInactiveRequest(lastRequest);
                }
            }

        }

        /// <summary>
        /// If the POS number already exists, TryAdd fails, the new row is neither stored nor
        /// grouped, and this fresh instance is still returned.
        /// </summary>
        private PosUnitRow AddPosUnit(SurveillancePosStatus posStatus)
        {
            var posUnitRow = new PosUnitRow(posStatus, _surveillanceService, _coreMethods, _loadingIndicatorService, _appState, _salesHistoryService);
            if (_allPosUnits.TryAdd(posUnitRow.PosNumber, posUnitRow))
            {
                AddNewPosUnitToGroup(posUnitRow);
            }

            return posUnitRow;
        }

        /// <summary>
        /// The sound plays only when the row is newly stored and playSound is true.
        /// </summary>
        private PosUnitRow AddPosUnit(SurveillanceRequest request, bool playSound = true)
        {
            var posUnitRow = new PosUnitRow(request, _surveillanceService, _coreMethods, _loadingIndicatorService, _appState, _salesHistoryService);
            if (_allPosUnits.TryAdd(posUnitRow.PosNumber, posUnitRow))
            {
                AddNewPosUnitToGroup(posUnitRow);
                if (playSound)
                {
                    PlaySounds.VibrateAndPlaySound(PlaySounds.SoundType.NewControl);
                }
            }

            return posUnitRow;
        }
        
        private PosUnitRow AddPosUnit(PosUnit posUnit)
        {
            var posUnitRow = new PosUnitRow(posUnit, _surveillanceService, _coreMethods, _loadingIndicatorService, _appState, _salesHistoryService);
            if (_allPosUnits.TryAdd(posUnitRow.PosNumber, posUnitRow))
            {
                AddNewPosUnitToGroup(posUnitRow);
            }

            return posUnitRow;
        }

        /// <summary>
        /// With a store layout the row is appended, keeping grid order. The priority view puts it
        /// at the top of its group, and the area view inserts it by waiting state. Afterwards the
        /// group raises its change notification.
        /// </summary>
        private void AddNewPosUnitToGroup(PosUnitRow newPosUnitRow)
        {
            lock (_lockPosUnitsGroups)
            {
                var group = GetOrAddGroupForPosUnit(newPosUnitRow);

                if (IsUsingStaticLayout)
                {
                    group.List.Add(newPosUnitRow);
                }
                else
                {
                    if (ViewType == MonitorGroupViewType.Priority)
                    {
                        group.List.Insert(0, newPosUnitRow);
                    }
                    else
                    {
                        AddPosUnitInAreaView(group, newPosUnitRow, newPosUnitRow.WaitingForAction);
                    }
                }

                group.InvokeCollectionChanged();
            }
        }

        private PosUnitGroup GetOrAddGroupForPosUnit(PosUnitRow posUnitRow)
        {
            // A store layout groups its lanes by area whatever the chosen view.
            switch (IsUsingStaticLayout ? MonitorGroupViewType.Area : ViewType)
            {
                case MonitorGroupViewType.Priority:
                {
                    return posUnitRow.WaitingForAction ? PosUnitsGroups[0] : PosUnitsGroups[1];
                }
                case MonitorGroupViewType.Area:
                {
                    lock (_lockPosUnitsGroups)
                    {
                        var posUnitGroup = new PosUnitGroup(new List<PosUnitRow>(), posUnitRow.GroupName);

                        if (!PosUnitsGroups.FindIndex(posUnitGroup, new PosUnitGroupComparer(), out int index))
                        {
                            PosUnitsGroups.Insert(index, posUnitGroup);
                            OnPropertyChanged(nameof(IsGroupHeaderShown));
                        }

                        return PosUnitsGroups[index];
                    }
                }
                default:
                    return PosUnitsGroups[0];
            }
        }

        /// <summary>
        /// Without a store layout every POS number is accepted. With one, only POS numbers in the
        /// configuration's layout are accepted, and a null configuration rejects them.
        /// </summary>
        private bool ShouldProcessMessageForPosUnit(int posUnitNumber)
        {
            if (IsUsingStaticLayout)
            {
                // If using static layout, only add pos unit if it is included in the layout
                return _appState.Configuration?.Get().PosUnitsLayout.ContainsKey(posUnitNumber) ?? false;
            }

            return true;
        }

        private void ProcessSurveillanceRequest(SurveillanceRequest request, bool playSound = true)
        {
            if (_allPosUnits.TryGetValue(request.PosUnit.PosNumber, out var posUnit))
            {
                // The waiting state before and after the request decides whether the row changes
                // group in the priority view.
                var isWatingForActionBeforeRequest = posUnit.WaitingForAction;

                posUnit.HandleNewRequest(request, playSound);

                var isWatingForActionAfterRequest = posUnit.WaitingForAction;

                if (!IsUsingStaticLayout)
                {
                    // When using static layout, we dont need to move positions
                    if (ViewType == MonitorGroupViewType.Priority)
                    {
                        ChangePosUnitOrderInPriorityView(posUnit, isWatingForActionAfterRequest,
                            isWatingForActionBeforeRequest);
                    }

                    if (ViewType == MonitorGroupViewType.Area)
                    {
                        ChangePosUnitOrderInAreaView(posUnit, posUnit.WaitingForAction);
                    }
                }

                // Pruning runs after every request for a known row, so other quiet rows expire as
                // live traffic arrives.
                RemoveInactivePosUnit();
            }
            else
            {
                // Not using static layout or pos unit number was not found in static layout, need to init with last data
                AddPosUnit(request, playSound);
            }
        }

        /// <summary>
        /// Searches a snapshot of the rows for the request the response answers; a response with no
        /// match is ignored.
        /// </summary>
        private void ProcessSurveillanceResponse(SurveillanceResponse response)
        {
            var posUnit = _allPosUnits.Values
                .ToList()
                .FirstOrDefault(p => p.HasRequestWithMatchingCorrelationId(response.Header.CorrelationId));

            if (posUnit == null)
            {
                return;
            }

            var isWatingForActionBeforeRequest = posUnit.WaitingForAction;

            posUnit.HandleResponseForRequest(response);

            var isWatingForActionAfterRequest = posUnit.WaitingForAction;


            if (!IsUsingStaticLayout)
            {
                // When using static layout, we dont need to move positions
                if (response.SurveillanceType == SurveillanceType.ActiveCart)
                    return;

                if (ViewType == MonitorGroupViewType.Priority)
                {
                    ChangePosUnitOrderInPriorityView(posUnit, isWatingForActionAfterRequest,
                        isWatingForActionBeforeRequest);
                }

                if (ViewType == MonitorGroupViewType.Area)
                {
                    ChangePosUnitOrderInAreaView(posUnit, isWatingForActionAfterRequest);
                }
            }

            RemoveInactivePosUnit();
        }

        /// <summary>
        /// A status only updates or creates the row; it neither reorders nor prunes.
        /// </summary>
        private void ProcessSurveillancePosStatus(SurveillancePosStatus posStatus)
        {
            if (_allPosUnits.TryGetValue(posStatus.PosUnit.PosNumber, out var posUnit))
            {
                posUnit.HandleNewPosStatus(posStatus);
            }
            else
            {
                AddPosUnit(posStatus);
            }
        }

        /// <summary>
        /// A unit now waiting for action moves from the active group to the top of the
        /// action-required group.
        /// </summary>
        private void ChangePosUnitOrderInPriorityView(PosUnitRow posUnit, bool isWatingForActionAfterRequest, bool isWatingForActionBeforeRequest)
        {
            // When the waiting state did not change, the row just moves to the top of its current
            // group. Both groups raise notifications whether or not they changed.
            lock (_lockPosUnitsGroups)
            {
                var requiredActionGroup = PosUnitsGroups[0];
                var activeGroup = PosUnitsGroups[1];

                if (isWatingForActionBeforeRequest == isWatingForActionAfterRequest) // Nothing changes, only moves posUnit up
                {
                    if (isWatingForActionAfterRequest)
                    {
                        requiredActionGroup.List.Remove(posUnit);
                        requiredActionGroup.List.Insert(0, posUnit);
                    }
                    else
                    {
                        activeGroup.List.Remove(posUnit);
                        activeGroup.List.Insert(0, posUnit);
                    }
                }
                else if (isWatingForActionAfterRequest) // Change from active to action required
                {
                    activeGroup.List.Remove(posUnit);
                    requiredActionGroup.List.Insert(0, posUnit);
                }
                else if (!isWatingForActionAfterRequest) // Change from action required to active
                {
                    requiredActionGroup.List.Remove(posUnit);
                    activeGroup.List.Insert(0, posUnit);
                }

                requiredActionGroup.InvokeCollectionChanged();
                activeGroup.InvokeCollectionChanged();
            }
        }

        /// <summary>
        /// The row is taken out and put back in using the same waiting-state rule as for new rows.
        /// A group holding only this row is left as it is.
        /// </summary>
        private void ChangePosUnitOrderInAreaView(PosUnitRow posUnit, bool isWaitingForAction)
        {
            lock (_lockPosUnitsGroups)
            {
                var group = GetOrAddGroupForPosUnit(posUnit);

                if (group.List.Count == 1) // Dont need to reorder if only pos in group
                {
                    return;
                }

                group.List.Remove(posUnit);
                AddPosUnitInAreaView(group, posUnit, isWaitingForAction);

                group.InvokeCollectionChanged();
            }
        }

        /// <summary>
        /// Waiting rows go to the very top, so the newest one comes first. Other rows go in front
        /// of the first non-waiting row. For example, with [W1, W2, N1] a non-waiting row X gives
        /// [W1, W2, X, N1]. If every row is waiting, FindIndex returns -1 and X is appended.
        /// </summary>
        private void AddPosUnitInAreaView(PosUnitGroup posUnitGroup, PosUnitRow posUnit, bool isWaitingForAction)
        {
            // Add at start if waiting for action
            if (isWaitingForAction)
            {
                posUnitGroup.List.Insert(0, posUnit);
                return;
            }
            
            var index = posUnitGroup.List.FindIndex(p => !p.WaitingForAction);
            index = index == -1 ? posUnitGroup.List.Count : index;
            
            posUnitGroup.List.Insert(index, posUnit);
        }

        /// <summary>
        /// Replaces the group lists, then raises a change for PosUnitsGroups so that bindings read
        /// them again. An unsupported view type is only logged.
        /// </summary>
        private void SortPosUnits()
        {
            switch (ViewType)
            {
                case MonitorGroupViewType.Priority:
                    SortByPriority();
                    break;
                case MonitorGroupViewType.Area:
                    SortByGroup();
                    break;
                default:
                    _logger.LogWarning(
                        "{ViewType} is not a supported type of {MonitorGroupViewType}", new object[] {ViewType, nameof(MonitorGroupViewType)});
                    break;
            }

            OnPropertyChanged(nameof(PosUnitsGroups));
        }

        /// <summary>
        /// Waiting rows fill the group whose key contains "ActionRequired", ignoring case, and
        /// every other row fills the remaining group.
        /// </summary>
        private void SortByPriority()
        {
            lock (_lockPosUnitsGroups)
            {
                foreach (var group in PosUnitsGroups)
                {
                    var groupList = _allPosUnits.Values.Where(p =>
                        p.WaitingForAction == group.Key.Contains("ActionRequired",
                            StringComparison.InvariantCultureIgnoreCase)).ToList();
                    group.List = Sort(groupList, isPriority: true);
                }
            }
        }

        /// <summary>
        /// Adds a group for each group name that no row group matches yet, appended at the end and
        /// compared case-insensitively. Each group's list is then rebuilt from the rows with its
        /// name.
        /// </summary>
        private void SortByGroup()
        {
            lock (_lockPosUnitsGroups)
            {
                // Make sure all groups exists
                foreach (var unit in _allPosUnits.Where(p => PosUnitsGroups.All(a
                    => !string.Equals(a.Key, p.Value.GroupName, StringComparison.OrdinalIgnoreCase))))
                {
                    var newGroup = new PosUnitGroup(new List<PosUnitRow>(), unit.Value.GroupName);
                    if (PosUnitsGroups.All(a
                        => !string.Equals(a.Key, newGroup.Key, StringComparison.OrdinalIgnoreCase)))
                    {
                        PosUnitsGroups.Add(newGroup);
                    }
                }

                foreach (var group in PosUnitsGroups)
                {
                    var groupList = _allPosUnits.Values.Where(p => string.Equals(p.GroupName, group.Key, StringComparison.OrdinalIgnoreCase)).ToList();
                    group.List = Sort(groupList);
                }
            }
        }

        private List<PosUnitRow> Sort(List<PosUnitRow> list, bool isPriority = false)
        {
            // Sorts in place and returns the same list. Information-only rows go last. Outside the
            // priority view, waiting rows come before others, because true compares greater than
            // false with the arguments swapped. Ties are ordered by oldest DateReceivedLastAction
            // first. For example, A waiting at t=2, B not waiting at t=0 and C information-only
            // sort as A, B, C in the area view.
            list.Sort((p1, p2) =>
            {
                // This special handling is used so information about pos station ready is last in the list
                if (p1.Status == PosUnitStatus.InformationOnly && p2.Status != PosUnitStatus.InformationOnly)
                {
                    return 1;
                }

                if (p1.Status != PosUnitStatus.InformationOnly && p2.Status == PosUnitStatus.InformationOnly)
                {
                    return -1;
                }
                
                if (!isPriority)
                {
                    var compare = p2.WaitingForAction.CompareTo(p1.WaitingForAction);
                    if (compare != 0)
                        return compare;
                }

                return p1.DateReceivedLastAction.CompareTo(p2.DateReceivedLastAction);
            });

            return list;
        }

        // Should not do anything if using static layout, sales will expire before this is run anyways
        private void RemoveInactivePosUnit()
        {
            if (IsUsingStaticLayout)
            {
                return;
            }

            // Prevents clean-up of pos unit used for "Observe active sale"
            var observedPosUnitNumber = _liveSaleService.ObservedPosUnit?.PosNumber;

            if (!_allPosUnits.Any())
            {
                return;
            }

            // The cutoff is the current UTC time minus five minutes, so a row last heard from six
            // minutes ago is removed unless it is the unit being observed live.
            var posNumbersToRemove = _allPosUnits
                .Where(p => p.Value.DateReceivedLastMessage < DateTimeOffset.UtcNow.AddMinutes(-_expirationInMinutes) && p.Value.PosNumber != observedPosUnitNumber)
                .Select(kvp => kvp.Key)
                .ToList();
            
            foreach (var posNumberToRemove in posNumbersToRemove)
            {
                // The row leaves its group list too, so a later message adds it only once.
                _allPosUnits.Remove(posNumberToRemove, out var removedPosUnit);
                lock (_lockPosUnitsGroups)
                {
                    foreach (var group in PosUnitsGroups)
                    {
                        // Every group is checked, because the row's group may have changed since
                        // it was added.
                        if (group.List.Remove(removedPosUnit))
                        {
                            group.InvokeCollectionChanged();
                        }
                    }
                }
            }
        }

        private void TogglePosUnitGroupOpen(PosUnitGroup posUnitGroup)
        {
            // A null or non-group tap parameter is ignored; otherwise the group's Open flag flips.
            if (posUnitGroup != null)
            {
                posUnitGroup.Open = !posUnitGroup.Open;
            }
        }

        private void ExecuteRefreshView(object parameter, TaskCompletionSource<bool> completionSource)
        {
            // The refresh is not awaited, so the command completes at once while the refresh goes
            // on in the background.
            RefreshView().SafeFireAndForget();
            completionSource.SetResult(true);
        }
    }
}
