/*
 * A button model for arranging the main page. Tapping it opens a grouped context menu. The first
 * group chooses between priority and area grouping, and on tablets a second group chooses one, two
 * or three columns. Each group has its own handler, which parses the chosen item's Id back into
 * the matching enum and assigns the property. The property setters then invoke the change
 * callbacks with the new and previous values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Xamarin.Controls.ContextMenu;
using Mobile.Xamarin.Controls.GroupedContextMenu;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Resources;
using FreshMvvm;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelfServiceMonitor.Models
{
    public class MainPageViewTypeSelector : ButtonModel
    {
        private MonitorGroupViewType _monitorGroupViewType;
        private HorizontalViewType _horizontalViewType;
        private double _contextMenuX;
        private double _contextMenuY;

        public MonitorGroupViewType MonitorGroupViewType
        {
            get => _monitorGroupViewType;
            set
            {
                // The previous value is captured before SetProperty overwrites it; the callback
                // runs only on an actual change, receiving (new, previous).
                var previousValue = _monitorGroupViewType;
                SetProperty(ref _monitorGroupViewType, value, onChanged: () => OnMonitorGroupViewTypeChange?.Invoke(value, previousValue));
                // Both flags are re-announced on every assignment, even when the value did not
                // change.
                OnPropertyChanged(nameof(IsPriorityView));
                OnPropertyChanged(nameof(IsAreaView));
            }
        }

        public HorizontalViewType HorizontalViewType
        {
            get => _horizontalViewType;
            set
            {
                var previousValue = _horizontalViewType;
                // Only the callback reacts here; no derived flags depend on the column layout.
                SetProperty(ref _horizontalViewType, value, onChanged: () => OnHorizontalViewTypeChange?.Invoke(value, previousValue));
            }
        }

        public bool IsPriorityView => MonitorGroupViewType == MonitorGroupViewType.Priority;
        public bool IsAreaView => MonitorGroupViewType == MonitorGroupViewType.Area;
        public double ContextMenuX
        {
            get => _contextMenuX;
            set => SetProperty(ref _contextMenuX, value);
        }
        public double ContextMenuY
        {
            get => _contextMenuY;
            set => SetProperty(ref _contextMenuY, value);
        }
        
        public Action<MonitorGroupViewType, MonitorGroupViewType> OnMonitorGroupViewTypeChange { get; set; }
        public Action<HorizontalViewType, HorizontalViewType> OnHorizontalViewTypeChange { get; set; }
        
        public MainPageViewTypeSelector() : base(null)
        {
            Text = AppResources.Arrange;
            Command = new FreshAwaitCommand(async(obj) =>
            {
                await ShowContextMenu();
                obj.SetResult(true);
            });
            
            // The icon is set once and stays the same whichever arrangement is selected.
            ImageSource = IconsFactory.CreateImageSource("\uDB80\uDE78", AppColors.Instance.Icon);
        }

        private async Task ShowContextMenu()
        {
            // MaxHeight caps the menu at 400; the most items it can hold is five rows of 48, which
            // is 240 before any group headers.
            var model = new GroupedContextMenuModel
            {
                X = 10000,
                Y = ContextMenuY,
                ItemHeight = 48,
                WidthRequest = 200,
                MaxHeight = 400
            };

            var groups = new ObservableRangeCollection<GroupedContextMenuGroup>();
            // The group name and the handler tie this group's selections to
            // OnMonitorGroupViewTypeSelected.
            groups.Add(new GroupedContextMenuGroup(new List<GroupedContextMenuItem>
            {
                new GroupedContextMenuItem()
                {
                    Id = MonitorGroupViewType.Priority.ToString(),
                    Text = AppResources.Priority,
                    IsSelected = MonitorGroupViewType == MonitorGroupViewType.Priority
                },
                
                new GroupedContextMenuItem()
                {
                    Id = MonitorGroupViewType.Area.ToString(),
                    Text = AppResources.Area,
                    IsSelected = MonitorGroupViewType == MonitorGroupViewType.Area
                } 
            }, "MonitorGroup", OnMonitorGroupViewTypeSelected));

            // Column choices appear only on tablets; on other devices the menu has just the
            // grouping group.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                groups.Add(new GroupedContextMenuGroup(new List<GroupedContextMenuItem>
                {
                    new GroupedContextMenuItem()
                    {
                        // Column items are enabled only in portrait, so in landscape they appear
                        // but cannot be picked; the label is the count followed by the lower-cased
                        // resource word, e.g. "2 columns".
                        Id = HorizontalViewType.OneColumn.ToString(),
                        Text = $"1 {AppResources.Column.ToLower()}",
                        IsSelected = HorizontalViewType == HorizontalViewType.OneColumn,
                        IsEnabled = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait
                    },

                    new GroupedContextMenuItem()
                    {
                        Id = HorizontalViewType.TwoColumns.ToString(),
                        Text = $"2 {AppResources.Columns.ToLower()}",
                        IsSelected = HorizontalViewType == HorizontalViewType.TwoColumns,
                        IsEnabled = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait
                    },

                    new GroupedContextMenuItem()
                    {
                        Id = HorizontalViewType.ThreeColumns.ToString(),
                        Text = $"3 {AppResources.Columns.ToLower()}",
                        IsSelected = HorizontalViewType == HorizontalViewType.ThreeColumns,
                        IsEnabled = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait
                    }
                }, "HorizontalView", OnHorizontalViewTypeSelected));
            }
            
            // ReplaceRange swaps in freshly built groups, so each opening reflects the current
            // selections and device orientation.
            model.Items.ReplaceRange(groups);
            await GroupedContextMenuService.ShowContextMenu(model);
        }

        /// <summary>
        /// Throws if the id is not a MonitorGroupViewType member name.
        /// </summary>
        public void OnMonitorGroupViewTypeSelected(string id)
        {
            MonitorGroupViewType = (MonitorGroupViewType) Enum.Parse(typeof(MonitorGroupViewType), id);
        }
        
        public void OnHorizontalViewTypeSelected(string id)
        {
            HorizontalViewType = (HorizontalViewType) Enum.Parse(typeof(HorizontalViewType), id);
        }
    }
}
