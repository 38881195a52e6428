/*
 * Sub-department contract exposing its products and an async fetch that can be cancelled or told
 * to force server data.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bill.Models.Prospectus.Rayons
{
    public interface ISousRayon
    {
        long Id { get; }
        string Nom { get; }
        string NbProduits { get; }
        IProduit[] Produits { get; }

        Task FetchAsync(CancellationToken cancellationToken, bool forceServerData = false);
    }
}
