/*
 * Holds what a surveillance control view shows: header, message, member number, optional receipt
 * items, a cancel command with its caption, and the control buttons.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Mobile.Xamarin.Models;
using SelfServiceMonitor.Resources;
using SurveillanceService.Contract.ReceiptApi;

namespace SelfServiceMonitor.Models
{
	public class SurveillanceControlAction
	{
		public ICommand CancelActionCommand { get; set; }

		public IEnumerable<ReceiptItem> Items { get; set; }
		/// <summary>
		/// Visibility follows null, not emptiness, so an empty item list still counts as shown.
		/// </summary>
		public bool ShowItems => Items != null;

		public string Header { get; set; }
		public string MessageText { get; set; }
		public string MemberNumber { get; set; }
		/// <summary>
		/// Defaults to the localized cancel caption from resources.
		/// </summary>
		public string CancelActionText { get; set; } = AppResources.Cancel;


		/// <summary>
		/// Starts as an empty list, so callers can add buttons without a null check.
		/// </summary>
		public List<ButtonModel> ControlActions { get; set; } = new List<ButtonModel>();
	}
}
