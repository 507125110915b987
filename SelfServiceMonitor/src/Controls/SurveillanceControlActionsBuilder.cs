/*
 * Turns a lane's open surveillance requests into buttons, and turns each button press into an
 * answer sent back to the lane. CreateInitialControlActionsForPosUnit and
 * GetControlButtonForRequest make the buttons. A press calls OpenControl, which builds a
 * SurveillanceControlAction from Answers and shows it either in the row's side tab or in a bottom
 * sheet. Choosing an answer runs Answer, which sends the response through the surveillance client,
 * or Dismiss, which only marks the request read locally. Both end in Close, which clears the side
 * tab and pops every bottom sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.FreshMvvm.CoreMethods;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Interfaces;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Converters;
using SelfServiceMonitor.Helpers;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services.SurveillanceService;
using SurveillanceService.Contract.ReceiptApi;
using SurveillanceService.Contract.Surveillance;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelfServiceMonitor.Controls
{
    /// <summary>
    /// Builds a lane's buttons: one per open request, which opens the answers that request allows
    /// (in a bottom sheet, or in the side tab of a tablet held horizontally), and the lane's own
    /// view-sale and force-control actions. An answer goes to the lane as a SurveillanceResponse.
    /// </summary>
    public class SurveillanceControlActionsBuilder : ISurveillanceControlActionsBuilder
    {
        /// <summary>
        /// Sent with the lane when its sale is to be watched.
        /// </summary>
        public const string ViewSaleMessage = "ViewSale";

        /// <summary>
        /// Used for the connection check and for sending responses; Dismiss never touches it.
        /// </summary>
        private readonly ISurveillanceServiceClient _surveillanceService;
        /// <summary>
        /// Fallback only: the CoreMethods property prefers the page model of the page on top and
        /// uses this when none is found.
        /// </summary>
        private readonly ICustomPageModelCoreMethods _coreMethods;
        private readonly ILoadingIndicatorService _loadingIndicatorService;

        /// <summary>
        /// Each answer shows a loading indicator from the service passed here while its response is
        /// sent.
        /// </summary>
        public SurveillanceControlActionsBuilder(ISurveillanceServiceClient surveillanceService, ICustomPageModelCoreMethods coreMethods, ILoadingIndicatorService loadingIndicatorService)
        {
            _surveillanceService = surveillanceService;
            _coreMethods = coreMethods;
            _loadingIndicatorService = loadingIndicatorService;
        }

        /// <summary>
        /// The page shown on top hosts the answers (the lane's live view when it is open).
        /// </summary>
        private ICustomPageModelCoreMethods CoreMethods
            => (Application.Current?.MainPage?.GetHandlerOnTop<Page>()?.BindingContext as Mobile.Xamarin.FreshMvvm.PageModels.BasePageModel)?.CoreMethods ?? _coreMethods;

        /// <summary>
        /// Button order is fixed: one button per open request first, then View sale, then Force
        /// control last.
        /// </summary>
        public ObservableRangeCollection<SurveillanceControlButton> CreateInitialControlActionsForPosUnit(PosUnitRow posUnitRow)
        {
            var buttons = new ObservableRangeCollection<SurveillanceControlButton>();
            // Controls without a request get no button. The list is materialized so the range is
            // added in one call, which the toolkit collection reports as a single change.
            buttons.AddRange(posUnitRow.SurveillanceControls
                .Where(c => c.Request != null)
                .Select(c => GetControlButtonForRequest(posUnitRow, c.Request))
                .ToList());
            // The row itself is the message sender, so subscribers to ViewSaleMessage receive the
            // lane to watch.
            buttons.Add(new SurveillanceControlButton
            {
                Text = AppResources.ViewSale,
                Command = new Command(() => MessagingCenter.Send(posUnitRow, ViewSaleMessage)),
                BackgroundColor = AppColors.Instance.SecondaryButtonBackground,
                TextColor = AppColors.Instance.SecondaryButtonText
            });
            // Unlike the request buttons, this runs the row's own ForceControl command rather than
            // sending a response through the surveillance client.
            buttons.Add(new SurveillanceControlButton
            {
                Text = AppResources.ForceControl,
                Command = new Command(() =>
                {
                    posUnitRow.ForceControl.Execute(null);
                    // Any answers already open for this lane are closed, since the forced control
                    // replaces them.
                    Close(posUnitRow).SafeFireAndForget();
                }),
                BackgroundColor = AppColors.Instance.SecondaryButtonBackground,
                TextColor = AppColors.Instance.SecondaryButtonText
            });
            return buttons;
        }

        /// <summary>
        /// The initial build calls this once per open request.
        /// </summary>
        public SurveillanceControlButton GetControlButtonForRequest(PosUnitRow posUnitRow, SurveillanceRequest request)
        {
            // The negative colour marks an open request. The command captures this row and
            // request, so each press reopens exactly these answers.
            return new SurveillanceControlButton
            {
                Request = request,
                Text = TypeText(request),
                BackgroundColor = AppColors.Instance.Negative,
                TextColor = AppColors.Instance.PrimaryButtonText,
                Command = new Command(() => OpenControl(posUnitRow, request).SafeFireAndForget())
            };
        }

        /// <summary>
        /// The kind of request as the grid names it; a kind without a name of its own shows the
        /// lane's short message.
        /// </summary>
        private static string TypeText(SurveillanceRequest request)
        {
            // Example: if the converter returns the "Unknown" text, the short message is used,
            // then the full message, and only when both are null does "Unknown" itself remain.
            var text = RequestStatusConverter.Convert(request.SurveillanceType);
            return text == AppResources.Unknown ? request.ShortMessageText ?? request.MessageText ?? text : text;
        }

        /// <summary>
        /// Answers is an iterator, so it is evaluated again here and in CreateControlAction. Any()
        /// stops at the first answer it finds.
        /// </summary>
        private Task OpenControl(PosUnitRow posUnitRow, SurveillanceRequest request)
        {
            var control = CreateControlAction(posUnitRow, request);
            // On a tablet held horizontally, the row's side tab shows the control and no bottom
            // sheet is pushed.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet && DeviceHelper.IsHorizontalOrientation)
            {
                posUnitRow.ShowControl(control, request);
                return Task.CompletedTask;
            }

            // A kind with no answers gets an information sheet instead of the answer sheet.
            if (!Answers(posUnitRow, request).Any())
            {
                return CoreMethods.PushBottomSheetPageModel<BottomSheetInfoPageModel>(pageModel =>
                {
                    pageModel.Header = control.Header;
                    pageModel.MessageText = control.MessageText;
                    // Index 0 always exists here: for a kind with no answers, CreateControlAction
                    // added the single "remove notification" answer, which this sheet's confirm
                    // button runs.
                    pageModel.ConfirmActionText = control.ControlActions[0].Text;
                    pageModel.ConfirmActionCommand = control.ControlActions[0].Command;
                });
            }

            return CoreMethods.PushBottomSheetPageModel<BottomSheetControlActionPageModel>(pageModel => pageModel.SetControl(posUnitRow, request, control));
        }

        /// <summary>
        /// The header joins the lane name and the request text, for example "Lane 3: " followed by
        /// the TypeText result.
        /// </summary>
        private SurveillanceControlAction CreateControlAction(PosUnitRow posUnitRow, SurveillanceRequest request)
        {
            var control = new SurveillanceControlAction
            {
                Header = $"{posUnitRow.PosName}: {TypeText(request)}",
                MessageText = request.MessageText,
                MemberNumber = posUnitRow.MemberNumber,
                Items = ControlItems(request)
            };
            // Cancel only closes the answers; the request stays open on the lane.
            control.CancelActionCommand = new Command(() => Close(posUnitRow).SafeFireAndForget());
            var answers = Answers(posUnitRow, request).ToList();
            // Information only: nothing goes back to the lane; it is marked as read here.
            if (answers.Count == 0)
            {
                // Choosing this runs Dismiss, which handles the request locally and sends nothing
                // to the lane.
                answers.Add((AppResources.RemoveNotification, () => Dismiss(posUnitRow, request)));
            }

            // Each answer becomes a button whose command starts Send without awaiting it, so the
            // button returns at once.
            control.ControlActions.AddRange(answers.Select(answer => new ButtonModel(new Command(() => answer.Send().SafeFireAndForget())) { Text = answer.Text }));
            return control;
        }

        /// <summary>
        /// The items a request is about, or null when it is about none.
        /// </summary>
        private static IEnumerable<ReceiptItem> ControlItems(SurveillanceRequest request)
        {
            // Only these four kinds carry items. The two single-item kinds are wrapped in a
            // one-element array so every branch yields a sequence.
            var items = request.SurveillanceType switch
            {
                SurveillanceType.AgeVerification => request.DetailsAs<AgeVerificationRequest>().ControlItems,
                SurveillanceType.SubstanceItems => request.DetailsAs<SubstanceItemsRequest>().ControlItems,
                SurveillanceType.AlarmItem => new[] { request.DetailsAs<AlarmItemRequest>().AlarmItem },
                SurveillanceType.ItemNotForSale => new[] { request.DetailsAs<ItemNotForSaleRequest>().ControlItem },
                _ => null
            };
            // Null items are dropped, and ToList keeps the filter from running again on each
            // enumeration.
            items = items?.Where(i => i != null).ToList();
            // A list that is empty after filtering becomes null, for example an alarm request
            // whose AlarmItem is null, so "no items" has a single form.
            return items?.Any() == true ? items : null;
        }

        /// <summary>
        /// The answers each kind of request allows.
        /// </summary>
        private IEnumerable<(string Text, Func<Task> Send)> Answers(PosUnitRow posUnitRow, SurveillanceRequest request)
        {
            // Defers the send: the returned function sends this one response object to this lane
            // and request, but only when the answer is chosen.
            Func<Task> Respond<T>(T response) => () => Answer(posUnitRow, request, response);

            // A kind not listed below yields nothing, so OpenControl and CreateControlAction treat
            // its request as information only.
            switch (request.SurveillanceType)
            {
                case SurveillanceType.AgeVerification:
                    var age = request.DetailsAs<AgeVerificationRequest>();
                    yield return (AppResources.Approve, Respond(new AgeVerificationResponse { Confirmed = true, VerifiedAge = age.RequiredAge, AgeType = AgeType.AgeNoDoubtAccepted, AgeVerificationPerformedInfo = AppResources.Approve }));
                    // Here no fixed response is sent. A date sheet opens, and its callback sends
                    // the age it produces as VerifiedAge.
                    yield return (AppResources.BirthdayPlaceholder, () => CoreMethods.PushBottomSheetPageModel<BottomSheetInputDatePageModel>(pageModel => pageModel.SetAgeControl(age, verifiedAge => Answer(posUnitRow, request,
                        new AgeVerificationResponse { Confirmed = true, VerifiedAge = verifiedAge, AgeType = AgeType.AgeNoDoubtAccepted, AgeVerificationPerformedInfo = AppResources.BirthdayPlaceholder }))));
                    // The refusal leaves VerifiedAge and AgeType at their defaults and sends only
                    // the refusal text.
                    yield return (AppResources.AgeControlNotApproved, Respond(new AgeVerificationResponse { Confirmed = false, AgeVerificationPerformedInfo = AppResources.AgeControlNotApprovedMessage }));
                    break;
                case SurveillanceType.AssistanceRequired:
                    yield return (AppResources.CustomerAssisted, Respond(new AssistanceRequiredResponse { CustomerAssisted = true }));
                    break;
                case SurveillanceType.ReceivingAssistance:
                    yield return (AppResources.Cancel, Respond(new ReceivingAssistanceResponse { Cancelled = true }));
                    break;
                case SurveillanceType.VisualControl:
                    yield return (AppResources.Approve, Respond(new VisualControlResponse { Confirmed = true }));
                    break;
                case SurveillanceType.ItemsControl:
                    yield return (AppResources.Approve, Respond(new ItemsControlResponse { Confirmed = true }));
                    break;
                case SurveillanceType.LowTotalControl:
                    yield return (AppResources.Approve, Respond(new LowTotalControlResponse { Confirmed = true }));
                    break;
                case SurveillanceType.EmployeeControl:
                    yield return (AppResources.Approve, Respond(new EmployeeControlResponse { Confirmed = true }));
                    break;
                case SurveillanceType.ArticleRemovalControl:
                    yield return (AppResources.Approve, Respond(new ArticleRemovalControlResponse { Confirmed = true }));
                    break;
                case SurveillanceType.AlarmItem:
                    yield return (AppResources.AlarmRemoved, Respond(new AlarmItemResponse { AlarmRemoved = true }));
                    break;
                case SurveillanceType.ItemNotForSale:
                    yield return (AppResources.CustomerAssisted, Respond(new ItemNotForSaleResponse { CustomerAssisted = true }));
                    break;
                case SurveillanceType.SubstanceItems:
                    yield return (AppResources.CustomerAssisted, Respond(new SubstanceItemsResponse { CustomerAssisted = true }));
                    break;
                case SurveillanceType.UnknownItem:
                    yield return (AppResources.CustomerAssisted, Respond(new UnknownItemResponse { CustomerAssisted = true }));
                    break;
                case SurveillanceType.CoverOpen:
                    yield return (AppResources.CustomerAssisted, Respond(new CoverOpenResponse { CustomerAssisted = true }));
                    break;
                case SurveillanceType.OfflineBank:
                    yield return (AppResources.CustomerAssisted, Respond(new OfflineBankResponse { CustomerAssisted = true }));
                    break;
                case SurveillanceType.EmptyPaper:
                    yield return (AppResources.Refilled, Respond(new EmptyPaperResponse { PaperRefilled = true }));
                    break;
                case SurveillanceType.PaperNearEmpty:
                    yield return (AppResources.Refilled, Respond(new PaperNearEmptyResponse { PaperRefilled = true }));
                    break;
            }
        }

        /// <summary>
        /// Sends the answer; the lane clears when the answer comes back through the hub. Without a
        /// connection the reconnect prompt shows and the answer stays open.
        /// </summary>
        private async Task Answer<T>(PosUnitRow posUnitRow, SurveillanceRequest request, T response)
        {
            // The request stays open and no sheet is closed, so the user can answer again once
            // connected.
            if (!_surveillanceService.IsConnected())
            {
                await _surveillanceService.ShowSignalRNotConnectedError();
                return;
            }

            // The using block removes the indicator even if SendResponse throws. In that case the
            // exception propagates and Close is skipped.
            using (_loadingIndicatorService.CreateLoadingIndicator(show: true))
            {
                await _surveillanceService.SendResponse(response, request);
            }

            // The answers close only after a send that completed without throwing.
            await Close(posUnitRow);
        }

        private Task Dismiss(PosUnitRow posUnitRow, SurveillanceRequest request)
        {
            // The row gets a response built from the request's own header, lane and kind, as if
            // the lane had answered, so it clears the request without any network call.
            posUnitRow.HandleResponseForRequest(new SurveillanceResponse(request.Header, request.PosUnit) { SurveillanceType = request.SurveillanceType });
            return Close(posUnitRow);
        }

        /// <summary>
        /// Closes the answers: the side tab's control, and every bottom sheet over the page.
        /// </summary>
        private async Task Close(PosUnitRow posUnitRow)
        {
            // Clears the side tab even where none was shown, for example on a phone, so the same
            // call serves both layouts.
            posUnitRow.ShowControl(null, null);
            // Pops until the stack is empty, so stacked sheets close together, for example the
            // date sheet above the age answers. CoreMethods is read again on every pass.
            while (CoreMethods.BottomSheetNavigation.Stack.Count > 0)
            {
                await CoreMethods.PopBottomSheetPageModel();
            }
        }
    }
}
