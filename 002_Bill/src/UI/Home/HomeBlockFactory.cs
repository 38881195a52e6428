/*
 * Picks the view for a home-screen slot from a block id and the current HomeViewModel. A fixed,
 * ordered table pairs each id with a predicate and a view type. A lookup takes the first entry
 * whose id matches and whose predicate accepts the view model. CreateBlock builds a fresh view
 * from that entry, while GetAppropriateBlockType returns only its type, so a caller can compare
 * types before creating anything. Both return null when no entry qualifies.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Bill.Core;
using Bill.Models.Services;
using Xamarin.Forms;

namespace Bill.UI.Home
{
	internal static class HomeBlockFactory
	{
		/// <summary>
		/// Builds a new view on every call. Returns null when the id is unknown or every entry with
		/// that id rejects the view model.
		/// </summary>
		internal static View CreateBlock(string id, HomeViewModel viewModel)
		{
			var block = GetBlock(id, viewModel);

			return block?.Create();
		}

		/// <summary>
		/// Uses the same selection as CreateBlock, so for the same inputs and app state it reports
		/// exactly the type CreateBlock would build.
		/// </summary>
		internal static Type GetAppropriateBlockType(string id, HomeViewModel viewModel)
		{
			var block = GetBlock(id, viewModel);

			return block?.BlockType;
		}

		/// <summary>
		/// The first match wins, so table order decides between entries that share an id. For
		/// "LeMarche", Home_LeMarche is chosen whenever the market has products, and the advice and
		/// recipe tiles are reached only when it has none. A predicate is evaluated only for
		/// entries whose id matches.
		/// </summary>
		private static IBlockItemDefinition GetBlock(string id, HomeViewModel viewModel)
			=> _blockItemsDefinitions
				.FirstOrDefault(blockDefinition => blockDefinition.Id == id && blockDefinition.Predicate(viewModel));

		/// <summary>
		/// Null and empty lists both count as having no content.
		/// </summary>
		private static bool HasContent(IList listContent) => listContent != null && listContent.Count > 0;

		/// <summary>
		/// Read on every predicate call, so it reflects the app context at lookup time.
		/// </summary>
		private static bool mC18Mode => App.AppContext.IsMc18;

		/// <summary>
		/// Order matters, as GetBlock explains. The two "User" entries test for a null and a
		/// non-null current account, so exactly one of them matches. The PCEIncitation block shows
		/// only when a PCE status exists and is ordered at or before Blocked in its enum.
		/// </summary>
		private static IReadOnlyCollection<IBlockItemDefinition> _blockItemsDefinitions = new List<IBlockItemDefinition>()
		{
			new BlockItemDefinition<Home_UserFid>()
			{
				Id = "User",
				Predicate = (viewModel) => App.AppContext.CurrentAccount != null
			},
			new BlockItemDefinition<Home_UserNoFid>()
			{
				Id = "User",
				Predicate = (viewModel) => App.AppContext.CurrentAccount == null
			},
			new BlockItemDefinition<Home_PCEIncitation>()
			{
				Id = "PCEIncitation",
				Predicate = (viewModel) => viewModel.HomeInformation.PCEStatus != null &&
				                           viewModel.HomeInformation.PCEStatus.Status <=
				                           Models.Home.PCEStatusInformations.PCEStatus.Blocked
			},
			new BlockItemDefinition<Home_Prospectus>()
			{
				Id = "Prospectus",
				Predicate = (viewModel) => HasContent(viewModel.ProspectusList)
			},
			new BlockItemDefinition<Home_Rayons>()
			{
				Id = "Rayons",
				Predicate = (viewModel) => HasContent(viewModel.ProspectusList)
			},
			new BlockItemDefinition<Home_FileAttente>
			{
				Id = "FileAttente",
				Predicate = (viewModel) => ServiceDescriptor.GET_FILES_AND_TICKET_ATTENTE.IsActivated() && Features.IsFeatureActive(Features.Feature.FileAttente)
			},
			new BlockItemDefinition<Home_Jeux>
			{
				Id = "Grattage",
				Predicate = (viewModel) => App.AppContext.CurrentAccount != null && App.AppContext.HasJeux
			},
			new BlockItemDefinition<Home_MaSelection>
			{
				Id = "MaSelection",
				Predicate = (viewModel) => viewModel.HomeInformation.HasMaSelection
			},
			new BlockItemDefinition<Home_LeMarche>
			{
				Id = "LeMarche",
				Predicate = (viewModel) => viewModel.HomeInformation.NbProductInMarket > 0
			},
			new BlockItemDefinition<Home_NosConseils>
			{
				Id = "LeMarche",
				Predicate = (viewModel) => !mC18Mode && viewModel.HomeInformation.HasConseils && Features.IsFeatureActive(Features.Feature.Tuile_Marche_Conseil)
			},
			new BlockItemDefinition<Home_MesRecettes>
			{
				Id = "LeMarche",
				Predicate = (viewModel) => !mC18Mode && viewModel.HomeInformation.HasRecettes && Features.IsFeatureActive(Features.Feature.Tuile_Marche_Recette)
			},
			new BlockItemDefinition<Home_ScanAchat>
			{
				Id = "ScanAchat",
				Predicate = (viewModel) => ServiceDescriptor.SCAN_ACHAT.IsActivated() && App.AppContext.CurrentAccount != null
			},
			new BlockItemDefinition<Home_FastPass>
			{
				Id = "FastPass",
				Predicate = (viewModel) => ServiceDescriptor.FASTPASS.IsActivated()
			},
			new BlockItemDefinition<Home_Banners>
			{
				Id = "Banners",
				Predicate = (viewModel) => !mC18Mode && HasContent(viewModel.Banners)
			},
			new BlockItemDefinition<Home_BannersGame>
			{
				Id = "BannersGame",
				Predicate = (viewModel) => !mC18Mode && HasContent(viewModel.BannersGame)
			},
			new BlockItemDefinition<Home_News>
			{
				Id = "News",
				Predicate = (viewModel) => HasContent(viewModel.HomeInformation.News)
			}
		};

		/// <summary>
		/// Binds a view type T to an id and a predicate. The new() constraint is what lets Create
		/// build the view without a factory delegate.
		/// </summary>
		private class BlockItemDefinition<T> : IBlockItemDefinition where T : View, new()
		{
			public string Id { get; set; }
			public Func<HomeViewModel, bool> Predicate { get; set; }
			public Type BlockType => typeof(T);

			public View Create()
			{
				return new T();
			}
		}
		
		private interface IBlockItemDefinition
		{
			string Id { get; set; }
			Func<HomeViewModel, bool> Predicate { get; set; }
			View Create();
			Type BlockType { get; }
		}
	}
}
