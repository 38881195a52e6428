/*
 * Contract for a queue entry with an identifier, a name, remaining minutes with their display
 * text, and a cancel flag.
 */
namespace Bill.Models.FileAttente
{
    public interface IFileAttenteItem
    {
        string IdFile { get; set; }

        string Name { get; set; }

        int RemainingMinutes { get; set; }

        string RemainingMinutesDisplay { get; set; }

        bool IsStatusCancel { get; }
    }
}
