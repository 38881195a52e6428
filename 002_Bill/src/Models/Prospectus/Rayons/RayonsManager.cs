using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Bill.Models.Services;
using Bill.Services;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Bill.Models.Prospectus.Rayons
{
    /// <summary>
    /// The leaflet's offers by department (LISTE_UNIVERS): departments, their sub-departments and
    /// the products of each, from the cache or the server.
    /// </summary>
    public static class RayonsManager
    {
        /// <summary>
        /// The departments: with forceServerData the server is asked (the cached copy when it has
        /// not changed), otherwise the cached copy, fetched once if there is none. Null when
        /// neither can be had.
        /// </summary>
        public static async Task<IRayon[]> FetchAsync(CancellationToken cancellationToken, bool forceServerData)
        {
            var cache = DependencyService.Get<CRCCacheService>();
            return forceServerData
                ? await cache.FetchAsync<InnerRayon[]>(ServiceDescriptor.LISTE_UNIVERS, cancellationToken)
                : await cache.GetOrFetchAsync<InnerRayon[]>(ServiceDescriptor.LISTE_UNIVERS, cancellationToken);
        }

        public class InnerRayon : IRayon
        {
            public long Id { get; set; }
            public string Nom { get; set; }
            public string UrlImage { get; set; }
            public string UrlHeaderImage { get; set; }
            public InnerSousRayon[] SousUnivers { get; set; }

            ISousRayon[] IRayon.SousUnivers => SousUnivers;
        }

        public class InnerSousRayon : ISousRayon
        {
            public long Id { get; set; }
            public string Nom { get; set; }
            public string NbProduits { get; set; }
            public InnerProduit[] Produits { get; set; }

            IProduit[] ISousRayon.Produits => Produits;

            /// <summary>The products came with the departments (LISTE_UNIVERS): nothing more to load.</summary>
            public Task FetchAsync(CancellationToken cancellationToken, bool forceServerData = false) => Task.CompletedTask;
        }

        public class InnerProduit : IProduit, INotifyPropertyChanged
        {
            string _urlImage;
            string _urlSticker;
            bool _addedToMemo;

            public event PropertyChangedEventHandler PropertyChanged;

            public long Id { get; set; }
            public string Designation { get; set; }
            public string Image { get; set; }
            public string Sticker { get; set; }
            public string Validite { get; set; }
            public decimal Price { get; set; }

            /// <summary>The end of the leaflet's offer.</summary>
            public DateTime CatalogExpirationDate { get; set; }

            [JsonIgnore]
            public string UrlImage { get => _urlImage ?? Image; set => _urlImage = value; }

            [JsonIgnore]
            public string UrlSticker { get => _urlSticker ?? Sticker; set => _urlSticker = value; }

            [JsonIgnore]
            public bool AddedToMemo
            {
                get => _addedToMemo;
                set
                {
                    _addedToMemo = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AddedToMemo)));
                }
            }
        }
    }
}
