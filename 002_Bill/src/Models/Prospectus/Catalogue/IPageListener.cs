namespace Bill.Models.Prospectus.Catalogue
{
	public interface IPageListener
	{
		/// <summary>
		/// Called for each downloaded page with its index (its number - 1), its image file and
		/// whether it is the HD version.
		/// </summary>
		void PageDownloaded(int numero, string image, bool hd);
	}
}
