/*
 * Draw availability states, numbered 0 to 3.
 */
namespace Bill.Models.Jeux
{
    public enum TirageStatus
    {
        PasDeTirage = 0,
        PasDAchats = 1,
        JeuAccessible = 2,
        JeuInAccessible = 3
    }
}
