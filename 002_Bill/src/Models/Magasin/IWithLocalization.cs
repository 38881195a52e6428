namespace Bill.Models.Magasin
{
	/// <summary>
	/// Interface donnant accès aux infos contenues dans IMagasin pour le détail d'un point de vente
	/// </summary>
	public interface IWithLocalization
	{
		/// <summary>
		/// Store name and address fields used for the store detail screen.
		/// </summary>
		string Name { get; set; }
		string Address { get; set; }
		string City { get; set; }
		string ZipCode { get; set; }
		/// <summary>
		/// Decimal degrees.
		/// </summary>
		double Longitude { get; set; }
		double Latitude { get; set; }
		string AddressToDisplay { get; }
	}
}
