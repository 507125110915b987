/*
 * Extends ControlButton with the surveillance request the button acts on.
 */
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Models
{
	public class SurveillanceControlButton : ControlButton
	{
		public SurveillanceRequest Request { get; set; }
	}
}
