/*
 * Holds the PageModel value that app state records as the open page.
 */
using SelfServiceMonitor.Models.Enums;

namespace SelfServiceMonitor.Models
{
    public class CurrentOpenPageModel
    {
        public PageModel OpenPageModel { get; set; }
    }
}
