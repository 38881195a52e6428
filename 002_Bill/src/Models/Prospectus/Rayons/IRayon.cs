/*
 * Department contract with identity, image URLs and its array of SousUnivers entries.
 */
namespace Bill.Models.Prospectus.Rayons
{
	public interface IRayon
	{
		long Id { get; }
		string Nom { get; }
		string UrlImage { get; }
		string UrlHeaderImage { get; }
		ISousRayon[] SousUnivers { get; }
	}
}
