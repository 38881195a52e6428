/*
 * Contract for a memo list entry with its expressions, server and product identifiers, a marked
 * flag and an order position.
 */
namespace Bill.Models.Liste
{
	public interface IListeMemoEntry
	{
		string ExpressionOrigine { get; set; }
		string ExpressionRecherche { get; set; }
		string ExpressionComplement { get; }
		long ServerId { get; set; }
		string IdProduit { get; }
        bool IsMarked { get; set; }
        int Ordre { get; set; }

    }
}
