/*
 * A toolbar button model that lets the user choose how cart contents are shown. Tapping it runs
 * Command, which opens a context menu at ContextMenuX and ContextMenuY listing the view types.
 * Choosing an item parses the item Id back into a CartLiveViewType and assigns ViewType. The
 * ViewType setter then reports the change through OnViewTypeChange, refreshes the three Is...View
 * flags and swaps the button icon to match the new type.
 */
using System;
using System.Collections.Generic;
using Mobile.Xamarin.Controls.ContextMenu;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Infrastructure;
using SelfServiceMonitor.Resources;
using FreshMvvm;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace SelfServiceMonitor.Models
{
    public class CartLiveViewTypeSelector : ButtonModel
    {
        private CartLiveViewType _viewType;
        private double _contextMenuX;
        private double _contextMenuY;
        public CartLiveViewType ViewType 
        {
            get => _viewType;
            set
            {
                // The old value is captured before SetProperty overwrites the field, so the
                // callback receives (new, previous); SetProperty only runs onChanged when the
                // value actually differs.
                var previousValue = _viewType;
                SetProperty(ref _viewType, value, onChanged: () => OnViewTypeChange?.Invoke(value, previousValue));
                // These notifications and the icon update run on every assignment, even when the
                // value did not change.
                OnPropertyChanged(nameof(IsImageView));
                OnPropertyChanged(nameof(IsExpandedView));
                OnPropertyChanged(nameof(IsCompressedView));
                // The button icon is set only here, so it follows ViewType after each assignment;
                // a value outside the three handled cases gives a null icon.
                ImageSource = CreateViewTypeIcon(_viewType);
            }
        }
        
        public bool IsImageView => ViewType == CartLiveViewType.Image;
        public bool IsExpandedView => ViewType == CartLiveViewType.Expanded;
        public bool IsCompressedView => ViewType == CartLiveViewType.Compressed;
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
        
        /// <summary>
        /// Invoked with the new value first and the previous value second.
        /// </summary>
        public Action<CartLiveViewType, CartLiveViewType> OnViewTypeChange { get; set; }
        
        public CartLiveViewTypeSelector() : base(null)
        {
            Text = AppResources.SalesView_View;
            // SetResult completes the awaitable command only after the menu task has finished.
            Command = new FreshAwaitCommand(async(obj) =>
            {
                await ShowContextMenu();
                obj.SetResult(true);
            });
        }

        /// <summary>
        /// Maps each view type to its icon, all drawn in the theme icon color; unhandled values
        /// yield null.
        /// </summary>
        private FontImageSource CreateViewTypeIcon(CartLiveViewType viewType)
        {
            return viewType switch
            {
                CartLiveViewType.Compressed => IconsFactory.CreateImageSource(IconsFactory.ViewHeadline, AppColors.Instance.Icon),
                CartLiveViewType.Expanded => IconsFactory.CreateImageSource(IconsFactory.ViewAgenda, AppColors.Instance.Icon),
                CartLiveViewType.Image => IconsFactory.CreateImageSource(IconsFactory.ImageOutline, AppColors.Instance.Icon),
                _ => null
            };
        }

        private async System.Threading.Tasks.Task ShowContextMenu()
        {
            var model = new ContextMenuModel
            {
                X = ContextMenuX,
                Y = ContextMenuY,
                ItemHeight = 48,
                WidthRequest = 200,
                OnItemSelected = (id) =>
                {
                    // Item Ids are enum member names produced by ToString, so Enum.Parse turns
                    // them back into the same value; a name that is not a member would throw.
                    ViewType = (CartLiveViewType)Enum.Parse(typeof(CartLiveViewType), id);
                }
            };
            // The menu offers the Compressed and Expanded types, and IsSelected marks whichever
            // one is current.
            model.Items.ReplaceRange(new List<ContextMenuItem>
            {
                new ContextMenuItem()
                {
                    Id = CartLiveViewType.Compressed.ToString(),
                    Text = AppResources.SalesView_CompressedView,
                    ImageSource = CreateViewTypeIcon(CartLiveViewType.Compressed),
                    IsSelected = ViewType == CartLiveViewType.Compressed
                },
                new ContextMenuItem()
                {
                    Id = CartLiveViewType.Expanded.ToString(),
                    Text = AppResources.SalesView_ExpandedView,
                    ImageSource = CreateViewTypeIcon(CartLiveViewType.Expanded),
                    IsSelected = ViewType == CartLiveViewType.Expanded
                }
            });
            
            await ContextMenuService.ShowContextMenu(model);
        }
    }
}
