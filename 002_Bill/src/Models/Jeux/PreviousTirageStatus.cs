/*
 * Outcome of an earlier draw, with Lost at -1 and NoPlayed at 0.
 */
namespace Bill.Models.Jeux
{
    public enum PreviousTirageStatus
    {
        Lost = -1,
        NoPlayed = 0,
        Win = 1,
        WinPrize = 2,
    }
}
