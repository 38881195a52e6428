/*
 * Lifecycle states of a ticket, numbered 0 to 4 from Booked to Canceled.
 */
namespace Bill.Models.FileAttente
{
    public enum TicketStatus
    {
        Booked = 0,
        Alerted = 1,
        Called = 2,
        Finished = 3,
        Canceled = 4,
    }
}
