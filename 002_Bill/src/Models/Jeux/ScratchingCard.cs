/*
 * Maps one scratch card from JSON and derives its display state. Win or loss comes from the gain
 * text and the played flag from JSON. Background image names are built from the card type's
 * description.
 */
using System;
using Bill.Data;
using Bill.Extensions;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Bill.Models.Jeux
{
	public class ScratchingCard
	{
		[JsonProperty("NO_VIGNETTE")]
		public string NumberId { get; set; }

		[JsonProperty("EST_GRATTEE")]
		public bool Played { get; set; }

		[JsonProperty("MONTANT_GAIN")]
		public string Gain { get; set; }

		[JsonProperty("LIBELLE_PRODUIT")]
		public string ProductName { get; set; }

		[JsonProperty("DATE_LIMITE")]
		public DateTime ExpirationDate { get; set; }

		[JsonProperty("URL_VISUEL")]
		public string ProductImageUrl { get; set; }

		[JsonProperty("URL_LOGO_FOURNISSEUR")]
		public string ProviderImageUrl { get; set; }

		[JsonProperty("LIBELLE")]
		public string Title { get; set; }

        [JsonProperty("GAIN_MAX")]
        public string Gain_max { get; set; }

		/// <summary>
		/// Any Gain that does not exactly equal "0 €", including null, counts as a win. IsLoose and
		/// TextWinLoose both follow from this result.
		/// </summary>
		public bool IsWinner => Gain != "0 €";

		[JsonProperty("TYPE_FOND")]
		public CardTypes CardType { get; set; }

		/// <summary>
		/// Appends the type's GetDescription result to a fixed prefix. None and Silver carry the
		/// same Description attribute, so they use the same images.
		/// </summary>
		public string BackgroundImage => "Grattage_Etiquette_a_gratter_" + CardType.GetDescription();

		public string BackgroundImageAlreadyPlayed => "Grattage_Etiquette_deja_gratte_" + CardType.GetDescription();

		public bool IsLoose => !IsWinner;

		public string TextWinLoose => IsWinner ? TextResources.Jeux_GrattageGeneral_Gagne : TextResources.Jeux_GrattageGeneral_Perdu;

		public bool IsNotPlayed => !Played;

		/// <summary>
		/// The explicit numbers 0 to 4 fix how each TYPE_FOND value maps to a member.
		/// </summary>
		public enum CardTypes
		{
			[Description("argent")]
			None = 0,
			[Description("cuivre")]
			Copper = 1,
			[Description("bronze")]
			Bronze = 2,
			[Description("argent")]
			Silver = 3,
			[Description("or")]
			Gold = 4
		}
	}
}
