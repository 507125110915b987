/*
 * Carries header, subheader and action header texts.
 */
namespace SelfServiceMonitor.Models
{
    public interface IHasHeader
    {
        string Header { get; set; }
        string SubHeader { get; set; }
        string ActionHeader { get; set; }

    }
}
