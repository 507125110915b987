/*
 * Builds a bottom sheet of buttons that each send one kind of surveillance request, or alerts the
 * user when the surveillance client is not connected. Every button command follows the same path:
 * build a POS unit and sale information from the current store number through
 * Helpers.CreateDummyPosData, send a request through the surveillance client with the shared cart
 * id, then complete the command with SetResult(true). The connection is checked only once, when
 * the sheet is built. After that, nothing is sent until a button is tapped. The finished list
 * becomes the items of a pushed BottomSheetActionsPageModel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FreshMvvm;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.FreshMvvm.CoreMethods;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Infrastructure.NotificationService;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Services.SurvellianceService;
using SurveillanceService.Contract.Surveillance;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.ReceiptApi;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelfServiceMonitor.Models
{
	using Helpers = SelfServiceMonitor.Services.SurveillanceService.Helpers;

	public class SurveillanceHelpers
	{
		/// <summary>
		/// Each dependency has one role: the client sends requests, the app state supplies the
		/// store number, the notification service shows the offline alert, and the core methods
		/// push the sheet. The task completes once the sheet push or the alert has been awaited.
		/// </summary>
		public static async Task ShowSurveillanceRequestSheet(
			IAppState                     appState,
			ISurvellianceServiceClient    survellianceService,
			INotificationService          notificationService,
			ICustomPageModelCoreMethods   coreMethods)
		{
			// Every command below captures this one cart id, so all requests sent from a single
			// sheet refer to the same cart.
			var cartId = "123";

			// Commands do not recheck the connection, so a disconnect after the sheet opens
			// reaches SendRequest directly.
			if (survellianceService.IsConnected())
			{
				// Each entry pairs a caption with a FreshAwaitCommand; the whole collection is
				// handed to the page model below as its BottomSheetItems.
				var availableActions = new ObservableRangeCollection<BottomSheetButtonModel>
				{
					new(null)
					{
						Text    = "Send age control request",
						Command = new FreshAwaitCommand(async obj =>
						{
							// Fresh POS data is built on every tap, so a store change between taps
							// is picked up. When no current store is set, the null-conditional
							// passes null as the store number.
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							// Only this command overrides the currency on the generated sale
							// information; the other commands send it as generated.
							saleInformation.Currency = CurrencyCode.DKK;
							// The age request carries a required age of 18 and two control items,
							// each priced 299.
							await survellianceService.SendRequest(new AgeVerificationRequest
							{
								RequiredAge = 18,
								ControlItems = new List<ReceiptItem>
								{
									new()
									{
										Article = new Article
										{
											EAN      = "123456",
											ItemText = "Paracet 250mg"
										},
										Quantity = new ItemQuantity {Quantity = 12, UnitOfMeasure = default},
										UnitPrice = 299,
										Total    = 299
									},
									new()
									{
										Article = new Article
										{
											EAN =      "654321",
											ItemText = "Paracet brusetabletter",
											SizeText = "500mg"
										},
										Quantity = new ItemQuantity {Quantity = 1, UnitOfMeasure = default},
										UnitPrice = 299,
										Total    = 299
									}
								}
							}, posUnit, cartId, saleInformation);
							// Reached only when the send completes without throwing; an exception
							// skips this call.
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send assistance required request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							// This request and the similar ones below set no fields of their own,
							// so the POS unit, cart id and sale information are their only
							// payload.
							await survellianceService.SendRequest(new AssistanceRequiredRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send visual control request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new VisualControlRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send unknown item request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new UnknownItemRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send empty paper request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new EmptyPaperRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send paper near empty request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new PaperNearEmptyRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send cover open request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new CoverOpenRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send offline bank request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new OfflineBankRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send low total control request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new LowTotalControlRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send employee control request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new EmployeeControlRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send article removal control request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new ArticleRemovalControlRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send items control request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new ItemsControlRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send alarm item request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							// An alarm request carries a single AlarmItem rather than a list.
							await survellianceService.SendRequest(new AlarmItemRequest
							{
								AlarmItem = new ReceiptItem
								{
									Article = new Article
									{
										EAN = "123456",
										ItemText = "Zoom Pegasus Turbo",
										ColorText = "Lab green"
									},
									Quantity = new ItemQuantity { Quantity = 1, UnitOfMeasure = default },
									UnitPrice = 10,
									Total = 10
								}
							}, posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send item not for sale request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							// This request uses the singular ControlItem, unlike the ControlItems
							// list of the age and substance requests.
							await survellianceService.SendRequest(new ItemNotForSaleRequest
							{
								ControlItem = new ReceiptItem
								{
									Article = new Article
									{
										EAN = "123456",
										ItemText = "Zoom Pegasus Turbo",
										ColorText = "Lab green"
									},
									Quantity = new ItemQuantity { Quantity = 1, UnitOfMeasure = default },
									UnitPrice = 299,
									Total = 299
								}
							}, posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send substance item request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							// The same two receipt items as the age request, sent without a
							// required age.
							await survellianceService.SendRequest(new SubstanceItemsRequest
							{
								ControlItems = new List<ReceiptItem>
								{
									new()
									{
										Article = new Article
										{
											EAN      = "123456",
											ItemText = "Paracet 250mg"
										},
										Quantity = new ItemQuantity {Quantity = 12, UnitOfMeasure = default},
										UnitPrice = 299,
										Total    = 299
									},
									new()
									{
										Article = new Article
										{
											EAN =      "654321",
											ItemText = "Paracet brusetabletter",
											SizeText = "500mg"
										},
										Quantity = new ItemQuantity {Quantity = 1, UnitOfMeasure = default},
										UnitPrice = 299,
										Total    = 299
									}
								}
							}, posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send sale started request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							await survellianceService.SendRequest(new SaleStartedRequest(), posUnit, cartId, saleInformation);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send sale finished request",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							// Count, total, currency and member number travel in the request
							// itself.
							await survellianceService.SendRequest(new SaleFinishedInfoRequest
							{
								NumberOfItems = 10,
								NumberOfItemsDeleted = 0,
								SaleTotal = 1234,
								Currency = CurrencyCode.DKK,
								MemberNumber = null,
								ShowControlOption = false
							}, posUnit, cartId, null);
							obj.SetResult(true);
						})
					},
					new(null)
					{
						Text    = "Send pos status message",
						Command = new FreshAwaitCommand(async obj =>
						{
							Helpers.CreateDummyPosData(appState.CurrentStore.Get()?.StoreNo, out var posUnit, out var saleInformation);
							// POS status goes through SendPosStatus instead of SendRequest, with
							// the POS unit, sale information and cart id wrapped in a single
							// SurveillancePosStatus object.
							await survellianceService.SendPosStatus(new SurveillancePosStatus {PosUnit = posUnit, SurveillanceSaleInformation = saleInformation, CartID = "123"});
							obj.SetResult(true);
						})
					}
				};

				// The callback configures the pushed page model, giving the sheet its header and
				// the button list built above.
				await coreMethods.PushBottomSheetPageModel<BottomSheetActionsPageModel>(pageModel =>
				{
					pageModel.Header           = "Test with surveillance requests";
					pageModel.BottomSheetItems = availableActions;
				});

			}
			else
			{
				// Nothing is pushed in this branch; the alert asks the user to try again once the
				// service is reachable.
				await notificationService.DisplayAlert("Surveillance service not available", "Wait a few seconds and try again", "", "Ok");
			}
		}
	}
}
