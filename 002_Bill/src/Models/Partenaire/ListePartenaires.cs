using System.Collections.Generic;

namespace Bill.Models.Partenaire
{
    /// <summary>
    /// One list of partners as LISTE_PARTENAIRES answers them; the service returns several.
    /// </summary>
    public class ListePartenaires
    {
        public List<Partenaire> Partenaires { get; set; }
    }
}
