/*
 * A button model carrying background and text colors; these properties raise no change
 * notifications.
 */
using Mobile.Xamarin.Models;
using Xamarin.Forms;

namespace SelfServiceMonitor.Models
{
    public class ControlButton : ButtonModel
    {
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        
        public ControlButton(): base(null)
        {
        }
    }
}
