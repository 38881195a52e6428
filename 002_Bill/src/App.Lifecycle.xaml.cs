/*
 * Registers every view model and view pair with the shared view factory and handles the
 * application lifecycle. Each registration passes a card status (All, WithCard or NoCard) and zero
 * or more route strings, some of which carry {name} placeholders in their query string. On start
 * and on resume the app subscribes to ServiceDescriptor messages, and each message triggers a
 * background reload of the store, the account or the service base URLs. Sleep restores normal
 * screen brightness. Incoming app links go to the navigation service, and any failure is logged
 * instead of thrown.
 */
using System;
using Bill.Core;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Abstract;
using Bill.UI.Jeux.Grattage;
using Bill.UI.CGU;
using Bill.UI.FastPass;
using Bill.UI.FileAttente;
using Bill.UI.Home;
using Bill.UI.Home.HomeNews;
using Bill.UI.ListeMemo;
using Xamarin.Forms;
using Bill.UI.Magasin;
using Bill.UI.Magasin.Plan;
using Bill.UI.Magasin.Plan.List;
using Bill.UI.ModeNormal;
using Bill.UI.Notifications;
using Bill.UI.OnBoarding;
using Bill.UI.Prospectus.Catalogue;
using Bill.UI.Scan;
using Bill.UI.ScanAchat;
using GalaSoft.MvvmLight.Messaging;
using Bill.UI.Coupons;
using Bill.UI.TabControl;
using Bill.UI.Compte;
using Bill.UI.Compte.BonAchat;
using Bill.UI.CreationFid;
using Bill.UI.Compte.Budget;
using Bill.UI.Compte.PassJeunes;
using System.Threading.Tasks;
using Bill.UI.Culturel;
using Bill.UI.Divers;
using Bill.UI.InfoProduit;
using Bill.UI.Jeux;
using Bill.UI.Jeux.Tombola;
using Bill.UI.Jeux.Tombola.Game;
using Bill.UI.Jeux.Tombola.Result;
using Bill.UI.Jeux.Tombola.TombolaList;
using Bill.UI.Jeux.Weko;
using Bill.UI.Liens;
using Bill.UI.Marche;
using Bill.UI.Marche.LaSelection;
using Bill.UI.MaSelection;
using Bill.UI.More;
using Bill.UI.Settings;
using Bill.UI.Prospectus.Rayons;
using Bill.UI.Tickets;
using Bill.UI.ListeAttente;
using Bill.UI.PCE;
using Bill.UI.PCE.TrustBadge;
using Bill.UI.PaiementMobile;
using Bill.UI.PaiementMobile.CreateWallet;
using Bill.UI.PaiementMobile.History;
using Bill.UI.PaiementMobile.MethodesPaiement;
using Bill.UI.PaiementMobile.PendingPayment;
using Bill.UI.PaiementMobile.Settings;

namespace Bill
{
	public partial class App : Application
	{
		/// <summary>
		/// Fills the view factory's registry in one pass. The IsNotLoaded guard makes a second call
		/// do nothing once the factory reports itself loaded, so calling this again does not repeat
		/// the registrations.
		/// </summary>
		private void RegisterViews()
		{
			// The factory comes from DependencyService as the concrete ViewFactory type, so every
			// registration below goes into that one shared instance.
			var viewFactory = DependencyService.Get<ViewFactory>();
			// Every registration sits inside this check, so none of them run when the factory
			// already counts as loaded.
			if (viewFactory.IsNotLoaded())
			{
				//Mode Normal
				viewFactory.Register<MainTabControlViewModel, MainTabControlView>(ViewFactory.CardStatus.All);
				
				//Onboarding BDOR
				viewFactory.Register<OnBoardingPresentationViewModel, OnBoardingPresentationView>(ViewFactory.CardStatus.All);
				// No route string is passed here, so this file gives the view no link template.
				// This holds for every registration that ends after the card status.
				viewFactory.Register<OnBoardingSelectMagasinViewModel, OnBoardingSelectMagasinView>(ViewFactory.CardStatus.All);
				
				//Tab Accueil
				viewFactory.Register<HomeViewModel, HomeView>(ViewFactory.CardStatus.All, Tabs.Accueil.RootLink);
				// Popups are registered the same way as full pages, with the All status and no
				// route.
				viewFactory.Register<NewsPopupViewModel, NewsPopup>(ViewFactory.CardStatus.All);
				viewFactory.Register<PopUpWebViewModel, PopUpWebView>(ViewFactory.CardStatus.All);
				
				//Tab Magasin
					//Liste magasins
					viewFactory.Register<MagasinListViewModel, MagasinListView>(ViewFactory.CardStatus.All, "magasinliste");
					// The store list and its map variant use plain top-level routes that are not
					// built from a tab root link.
					viewFactory.Register<MagasinListMapViewModel, MagasinListMapView>(ViewFactory.CardStatus.All, "magasinlistecarte");
					
					//Detail magasin (monmagasin)
					viewFactory.Register<MagasinViewModel, MagasinView>(ViewFactory.CardStatus.All, Tabs.Magasin.RootLink);
					// Built from Tabs.Magasin.RootLink like the store detail above, so changing
					// that root moves every route in this group. The {id} placeholder sits in the
					// query string.
					viewFactory.Register<ConceptViewModel, ConceptView>(ViewFactory.CardStatus.All, Tabs.Magasin.RootLink + "/concepts?id={id}");
					// The links page hangs off the store root link as a sub-path, with no
					// parameters.
					viewFactory.Register<LiensViewModel, LiensView>(ViewFactory.CardStatus.All, Tabs.Magasin.RootLink + "/liens");
						
						//Plan
						viewFactory.Register<PlanHomeListViewModel, PlanHomeListView>(ViewFactory.CardStatus.All, Tabs.Magasin.RootLink + "/plan");
						// The item list between the plan home and plan navigation has no route,
						// unlike its two neighbours.
						viewFactory.Register<PlanItemsListViewModel, PlanItemsListView>(ViewFactory.CardStatus.All);
						// Its route extends the "/plan" route one level further to
						// ".../plan/navigation".
						viewFactory.Register<PlanViewModel, PlanView>(ViewFactory.CardStatus.All, Tabs.Magasin.RootLink + "/plan/navigation");
						
					//Itineraire
					viewFactory.Register<ItineraryViewModel, ItineraryView>(ViewFactory.CardStatus.All, Tabs.Magasin.RootLink + "/itineraire");
				
				//Tab Mon Compte
					//Fidelité
					viewFactory.Register<MonCompteViewModel, MonCompteView>(ViewFactory.CardStatus.All, Tabs.MonCompte.RootLink);
					// The fullscreen card view has no route even though it sits under the account
					// tab.
					viewFactory.Register<FullscreenFidelityCardViewModel, FullscreenFidelityCardView>(ViewFactory.CardStatus.All);
					// "fastpass" is a top-level route and is not prefixed with the account root
					// link.
					viewFactory.Register<FastPassViewModel, FastPassView>(ViewFactory.CardStatus.All, "fastpass");
					// Registered with All and no route, so it does not depend on the card state.
					viewFactory.Register<RegisterFidelityCardViewModel, RegisterFidelityCardView> (ViewFactory.CardStatus.All);
					
						//Création Fidelité
						viewFactory.Register<CreateFidelityCardViewModel, CreateFidelityCardView>(ViewFactory.CardStatus.All);
						// This is the only registration in this file with the NoCard status. The
						// modification steps below use WithCard for their entry route.
						viewFactory.Register<FillFidelityCardViewModel, FillFidelityCardView>(ViewFactory.CardStatus.NoCard, Tabs.MonCompte.RootLink + "/enregistrercarte");
						// Registered with All, unlike the NoCard entry route just above.
						viewFactory.Register<RefreshFidelityCardViewModel, RefreshFidelityCardView>(ViewFactory.CardStatus.All);
						
						//Modification Fidelité
						viewFactory.Register<UserInformationStepViewModel, UserInformationStepView>(ViewFactory.CardStatus.WithCard, Tabs.MonCompte.RootLink + "/creation");
						// The geopostal input, contact, PCE, password and confirmation steps that
						// follow the creation route all use All and no route.
						viewFactory.Register<GeopostalInputViewModel, GeopostalInputView>(ViewFactory.CardStatus.All);
						viewFactory.Register<ContactStepViewModel, ContactStepView>(ViewFactory.CardStatus.All);
						viewFactory.Register<PCEStepViewModel, PCEStepView>(ViewFactory.CardStatus.All);
						viewFactory.Register<PasswordStepViewModel, PasswordStepView>(ViewFactory.CardStatus.All);
						viewFactory.Register<ConfirmationCreationViewModel, ConfirmationCreationView>(ViewFactory.CardStatus.All);

						//Affichage utilisateur
						viewFactory.Register<ModifyPersonalDataViewModel, ModifyPersonalDataView>(ViewFactory.CardStatus.WithCard, Tabs.MonCompte.RootLink + "/modifier");
						// Both user pages sit under the account root and require WithCard.
						viewFactory.Register<AdvantagesHistoryViewModel, AdvantagesHistoryView>(ViewFactory.CardStatus.WithCard, Tabs.MonCompte.RootLink + "/decagnotage");

						//Tickets / Factures
						viewFactory.Register<TicketListViewModel, TicketListView>(ViewFactory.CardStatus.WithCard, Tabs.MonCompte.RootLink+"/tickets");
						// This route has three placeholders in its query string (id, idStore,
						// date), each tied to a query key of the same name.
						viewFactory.Register<TicketDetailViewModel, TicketDetailView> (ViewFactory.CardStatus.WithCard, Tabs.MonCompte.RootLink + "/tickets?id={id}&idStore={idStore}&date={date}");
						// The bill selection and address steps have no route and use All, while
						// the ticket pages above require WithCard.
						viewFactory.Register<BillItemsSelectionViewModel, BillItemsSelectionView> (ViewFactory.CardStatus.All);
						viewFactory.Register<BillAddressSelectionViewModel, BillAddressSelectionView> (ViewFactory.CardStatus.All);
						viewFactory.Register<BillAddressFormViewModel, BillAddressFormView>(ViewFactory.CardStatus.All);

						//Réglages
						viewFactory.Register<SettingsViewModel, SettingsView>(ViewFactory.CardStatus.All, Tabs.MonCompte.RootLink + "/reglages");
						// The tutorial and the AlloTormelia data page nest under the "/reglages"
						// settings route.
						viewFactory.Register<TutorialViewModel, TutorialView>(ViewFactory.CardStatus.All, Tabs.MonCompte.RootLink + "/reglages/tutoriel");
						viewFactory.Register<AlloTormeliaDataViewModel, AlloTormeliaDataView>(ViewFactory.CardStatus.All, Tabs.MonCompte.RootLink + "/reglages/allotormelia");
						
						//Fiche produit
						viewFactory.Register<InfoProduitViewModel, InfoProduitView>(ViewFactory.CardStatus.All, "infoproduit?ean={ean}", "infoproduit?promotionProduitId={id}");
						viewFactory.Register<InfoProduitVideoPlayerViewModel, InfoProduitVideoPlayerView>(ViewFactory.CardStatus.All);

						//Prospectus
						viewFactory.Register<ProspectusListViewModel, ProspectusListView>(ViewFactory.CardStatus.All, "prospectus");
						// Shares the "prospectus" path with the list above and differs only by its
						// id and vitesse query parameters.
						viewFactory.Register<ProspectusReaderViewModel, ProspectusReaderView>(ViewFactory.CardStatus.All, "prospectus?id={id}&vitesse={vitesse}");

						//Notifications
						viewFactory.Register<AskNotificationViewModel, AskNotificationView> (ViewFactory.CardStatus.All);

						//Pop-up
						viewFactory.Register<PopUpImageViewModel, PopUpImageView> (ViewFactory.CardStatus.All);

						//Scan achat
						viewFactory.Register<ScanAchatViewModel, ScanAchatWebView> (ViewFactory.CardStatus.WithCard, "scanAchat");
					
						//Rayons
						viewFactory.Register<RayonsListViewModel, RayonsListView>(ViewFactory.CardStatus.All, "prospectus/rayons");
						// Same path as the department list, with an id query parameter added.
						viewFactory.Register<SousRayonsListViewModel, SousRayonsListView>(ViewFactory.CardStatus.All, "prospectus/rayons?id={id}");
						// The query keys are lower-case (rayonid, sousrayonid) while the
						// placeholders are camel-case ({rayonId}, {sousRayonId}).
						viewFactory.Register<ProduitsListViewModel, ProduitsListView>(ViewFactory.CardStatus.All, "prospectus/rayons/sousrayons?rayonid={rayonId}&sousrayonid={sousRayonId}");
					
						//Ma selection
						viewFactory.Register<MaSelectionListViewModel, MaSelectionListView>(ViewFactory.CardStatus.WithCard, "selection");
					
						//Scan
						viewFactory.Register<PopupScanViewModel, PopupScanView>(ViewFactory.CardStatus.All);
						// The scan screen takes the scan tab's root link as its route.
						viewFactory.Register<SuperScanViewModel, SuperScanView>(ViewFactory.CardStatus.All, Tabs.Scan.RootLink);
			
				// Tab Coupons
				viewFactory.Register<CouponsViewModel, CouponsMainView>(ViewFactory.CardStatus.All, Tabs.MesBons.RootLink);
				// The coupon detail route adds a "?id=" query to the coupons tab root, and its
				// placeholder is named {bonid}, not {id}.
				viewFactory.Register<CouponDetailsViewModel, CouponDetailsView>(ViewFactory.CardStatus.All, Tabs.MesBons.RootLink + "?id={bonid}");
				
				//Bon d'achat
				viewFactory.Register<CouponsVoucherViewModel, CouponsVoucherView> (ViewFactory.CardStatus.WithCard, Tabs.MonCompte.RootLink +
				                                                                                                   "/bonsdachats",  Tabs.MonCompte.RootLink + "/bonsdachats?id={id}");
				// The history page nests under the "/bonsdachats" path. The voucher view above
				// takes both the plain path and the "?id=" form of that path.
				viewFactory.Register<AllCouponsVoucherViewModel, AllCouponsVoucherView>(ViewFactory.CardStatus.WithCard, Tabs.MonCompte.RootLink + "/bonsdachats/historique");
					
				// Marché
				viewFactory.Register<MarcheMainViewModel, MarcheMainView>(ViewFactory.CardStatus.All, "marche");
				// Same "marche" path as the market home, with an id query parameter added.
				viewFactory.Register<MarcheDetailViewModel, MarcheDetailView>(ViewFactory.CardStatus.All, "marche?id={id}");
				// The label pop-in and the selection, advice and recipe views below have no
				// routes.
				viewFactory.Register<MarcheDetailLabelPopInViewModel, MarcheDetailLabelPopInView>(ViewFactory.CardStatus.All);
				viewFactory.Register<MarcheSelectionViewModel, MarcheSelectionView>(ViewFactory.CardStatus.All);
				viewFactory.Register<MarcheConseilsViewModel, MarcheConseilsView>(ViewFactory.CardStatus.All);
				viewFactory.Register<MarcheRecettesViewModel, MarcheRecettesView>(ViewFactory.CardStatus.All);
				
				//Tab Plus
					//Listes de routes
					viewFactory.Register<MoreViewModel, MoreView>(ViewFactory.CardStatus.All, Tabs.More.RootLink);
				
					//Mémos
					viewFactory.Register<ListeMemoViewModel, ListeMemoView>(ViewFactory.CardStatus.All, Tabs.Memo.RootLink);
					// The add and reorder pages extend the memo tab root with sub-paths.
					viewFactory.Register<ListeMemoAddViewModel, ListeMemoAddView>(ViewFactory.CardStatus.All, Tabs.Memo.RootLink + "/add");
					// The reorder page extends the memo root the same way as the add page.
					viewFactory.Register<ListeMemoReorderViewModel, ListeMemoReorderView>(ViewFactory.CardStatus.All, Tabs.Memo.RootLink + "/reorder");
					
					//Jeux
					viewFactory.Register<JeuxViewModel, JeuxView>(ViewFactory.CardStatus.All, "jeux");
					// The rules page has no route, while the games home uses "jeux".
					viewFactory.Register<JeuxReglementViewModel, JeuxReglementView>(ViewFactory.CardStatus.All);
					
						//Grattage
						viewFactory.Register<GrattageListViewModel, GrattageListView>(ViewFactory.CardStatus.WithCard, "jeux/grattage");
						// Only the scratch-card list requires WithCard. The game view itself is
						// registered with All.
						viewFactory.Register<GrattageViewModel, GrattageView>(ViewFactory.CardStatus.All);
					
						//Budget
						viewFactory.Register<BudgetDashboardViewModel, BudgetDashboardView>(ViewFactory.CardStatus.WithCard);
					
						//Pass Jeunes
						viewFactory.Register<IdentityPickerViewModel, IdentityPickerView>(ViewFactory.CardStatus.WithCard);
						// Each Pass Jeunes registration, from the identity picker through the
						// tutorial, uses WithCard and no route.
						viewFactory.Register<PassJeunesIncitationViewModel, PassJeunesIncitationView>(ViewFactory.CardStatus.WithCard);
						viewFactory.Register<WaitingKYCResponseViewModel, WaitingKYCResponseView>(ViewFactory.CardStatus.WithCard);
						viewFactory.Register<SuccessIdentityViewModel, SuccessIdentityView>(ViewFactory.CardStatus.WithCard);
						viewFactory.Register<FailedIdentityViewModel, FailedIdentityView>(ViewFactory.CardStatus.WithCard);
						viewFactory.Register<UpdateIdentityViewModel, UpdateIdentityView>(ViewFactory.CardStatus.WithCard);
						viewFactory.Register<SelectionDocumentViewModel, SelectionDocumentView>(ViewFactory.CardStatus.WithCard);
						// Last of the Pass Jeunes group, again WithCard with no route.
						viewFactory.Register<TutoViewModel, TutoView>(ViewFactory.CardStatus.WithCard);
					
						//Weko
						viewFactory.Register<WekoHomeViewModel, WekoHomeView>(ViewFactory.CardStatus.WithCard, "jeux/weko");
						// The Weko routes all share the "jeux/weko" prefix and all require
						// WithCard.
						viewFactory.Register<WekoPlayViewModel, WekoPlayView>(ViewFactory.CardStatus.WithCard, "jeux/weko/jouer");
						viewFactory.Register<WekoResultViewModel, WekoResultView>(ViewFactory.CardStatus.WithCard, "jeux/weko/resultats");
						// Same "resultats" path as the results list, with an id query parameter
						// added.
						viewFactory.Register<WekoResultDetailViewModel, WekoResultDetailView>(ViewFactory.CardStatus.WithCard, "jeux/weko/resultats?id={id}");
					
						//Tombola
						viewFactory.Register<TombolaListViewModel, TombolaListView>(ViewFactory.CardStatus.WithCard, "jeux/tombola");
						// Tombola routes under "jeux/tombola" take an id query parameter. Only the
						// prizes modal below uses All and has no route.
						viewFactory.Register<TombolaGameTabsViewModel, TombolaGameTabsView>(ViewFactory.CardStatus.WithCard, "jeux/tombola/jeux?id={id}");
						// This is the one All registration in the tombola group, with no route.
						viewFactory.Register<PrizesDetailsModalViewModel, PrizesDetailsModalView>(ViewFactory.CardStatus.All);
						// The play and result modals each get their own sub-path plus the id
						// query.
						viewFactory.Register<TombolaPlayBulletinsModalViewModel, TombolaPlayBulletinsModalView>(ViewFactory.CardStatus.WithCard, "jeux/tombola/jouer?id={id}");
						// The result modal uses the "resultat" sub-path with the id query.
						viewFactory.Register<TombolaShowResultViewModel, TombolaShowResultView>(ViewFactory.CardStatus.WithCard, "jeux/tombola/resultat?id={id}");
					
					//Culturel
					viewFactory.Register<BilletterieViewModel, BilletterieView>(ViewFactory.CardStatus.All, Tabs.EspaceCulturel.RootLink);
				
					// Terms and conditions
					viewFactory.Register<TermsAndCondtionsViewModel, TermsAndCondtionsView>(ViewFactory.CardStatus.All, "CGU");
				
					// Liste d'attente / files d'attente
					viewFactory.Register<FilesAttenteViewModel, FilesAttenteView> (ViewFactory.CardStatus.All, "filesAttente");
					// The queue ticket detail reuses the "filesAttente" path with an id query, and
					// the rating page uses a sub-path.
					viewFactory.Register<TicketFileAttenteDetailsViewModel, TicketFileAttenteDetailsView>(ViewFactory.CardStatus.All, "filesAttente?id={id}");
					// The rating page is a sub-path of "filesAttente" and uses All.
					viewFactory.Register<FileServiceNotationViewModel, FileServiceNotationView> (ViewFactory.CardStatus.All, "filesAttente/notation");

					//PCE
					viewFactory.Register<MesPreferencesViewModel, MesPreferencesView>(ViewFactory.CardStatus.All);
					// The PCE views are registered with All and no routes.
					viewFactory.Register<TrustBadgeViewModel, TrustBadgeView>(ViewFactory.CardStatus.All);
					viewFactory.Register<OptinValidationViewModel, OptinValidationView>(ViewFactory.CardStatus.All);
					viewFactory.Register<TutoHtmlLabelModalViewModel, TutoHtmlLabelModalView>(ViewFactory.CardStatus.All);

					// Paiement Mobile
					viewFactory.Register<PaymentCardListViewModel, PaymentCardListView>(ViewFactory.CardStatus.All);
					viewFactory.Register<FillFidPasswordViewModel, FillFidPasswordView>(ViewFactory.CardStatus.All);
					viewFactory.Register<WalletUserInfosViewModel, WalletUserInfosView>(ViewFactory.CardStatus.All);
					// The view model and view names differ here (PasswordWalletViewModel with
					// CreatePasswordWalletView), and the pair is registered as written.
					viewFactory.Register<PasswordWalletViewModel, CreatePasswordWalletView>(ViewFactory.CardStatus.All);
					viewFactory.Register<SOSPaiementMobileViewModel, SOSPaiementMobileView>(ViewFactory.CardStatus.All);
					viewFactory.Register<PhoneNumberStepViewModel, PhoneNumberStepView>(ViewFactory.CardStatus.All);
					viewFactory.Register<ValidatePhoneNumberStepViewModel, ValidatePhoneNumberStepView>(ViewFactory.CardStatus.All);
					// This is the only mobile payment registration with a route ("PaiementMobile")
					// and the only one that requires WithCard.
					viewFactory.Register<HomePendingPaymentViewModel, HomePendingPaymentView>(ViewFactory.CardStatus.WithCard, "PaiementMobile");
					viewFactory.Register<ResultPendingPaymentViewModel, ResultPendingPaymentView>(ViewFactory.CardStatus.All);
					viewFactory.Register<AddPaymentCardViewModel, AddPaymentCardView>(ViewFactory.CardStatus.All);
					viewFactory.Register<SecurityPasswordWalletViewModel, SecurityPasswordWalletView>(ViewFactory.CardStatus.All);
					viewFactory.Register<HomeWalletSettingsViewModel, HomeWalletSettingsView>(ViewFactory.CardStatus.All);
					viewFactory.Register<HomePaiementMobileViewModel, HomePaiementMobileView>(ViewFactory.CardStatus.All);
					viewFactory.Register<HistoryPaiementListViewModel, HistoryPaiementListView>(ViewFactory.CardStatus.All);
					// The CGU consultation view has no route, unlike the terms page registered
					// under "CGU".
					viewFactory.Register<CGUConsultationViewModel, CGUConsultationView>(ViewFactory.CardStatus.All);
				
					//Email encartement
					viewFactory.Register<EmailEncartementViewModel, EmailEncartementView>(ViewFactory.CardStatus.All);
					// The email mandatory and incitation pop-in views close the list, both with
					// All and no routes.
					viewFactory.Register<EmailMandatoryViewModel, EmailMandatoryView>(ViewFactory.CardStatus.All);
					viewFactory.Register<EmailIncitationPopinViewModel, EmailIncitationPopinView>(ViewFactory.CardStatus.All);
			}
		}

		/// <summary>
		/// Unregistering before registering leaves this App instance with a single
		/// ServiceDescriptor handler, even when OnStart runs after a subscription already exists.
		/// </summary>
		protected override void OnStart()
		{
			// Handle when your app starts
			Messenger.Default.Unregister<ServiceDescriptor>(this);
			// The handler queues ServiceDescriptorChange with Task.Run and discards the returned
			// task. The messenger's send does not wait for the reload, and any exception stays
			// inside that unobserved task.
			Messenger.Default.Register<ServiceDescriptor>(this, (descriptor) => Task.Run(async () => await ServiceDescriptorChange(descriptor)));
		}

		/// <summary>
		/// Runs when the app goes to the background and asks the platform brightness service to
		/// return the screen to normal brightness.
		/// </summary>
		protected override void OnSleep()
		{
			// Resolved from DependencyService on each sleep, not cached.
			DependencyService.Get<IBrightnessManagement>().ForceBrightnessNormal();
		}

		/// <summary>
		/// Repeats the OnStart subscription. Because Unregister runs first, resuming several times
		/// never stacks duplicate handlers.
		/// </summary>
		protected override void OnResume()
		{
			// Handle when your app resumes
		    Messenger.Default.Unregister<ServiceDescriptor>(this);
			// Same pattern as OnStart: a background reload per message, not awaited by the sender.
			Messenger.Default.Register<ServiceDescriptor>(this, (descriptor) => Task.Run(async () => await ServiceDescriptorChange(descriptor)));
		}

		/// <summary>
		/// Chooses a reload by comparing the incoming descriptor's DataBlobName with three known
		/// descriptors in order. The first match wins, and an unknown name does nothing. Because it
		/// starts from Task.Run, the reloads run off the UI thread.
		/// </summary>
		async Task ServiceDescriptorChange(ServiceDescriptor descriptor)
		{
			// Equals is called on the known descriptor's name, not the incoming one. For example,
			// a message whose name matches MON_MAGASIN reloads only the current store and skips
			// the other checks.
			if (ServiceDescriptor.MON_MAGASIN.DataBlobName.Equals(descriptor.DataBlobName))
			{
				// Magasin
				await AppContext.ReloadCurrentMagasin();
			}
			else if (ServiceDescriptor.MON_COMPTE_INFORMATIONS.DataBlobName.Equals(descriptor.DataBlobName))
			{
				// Account information changes reload the current account through AppContext.
				await AppContext.ReloadCurrentAccount();
			}
			else if (ServiceDescriptor.LISTE_SERVICES.DataBlobName.Equals(descriptor.DataBlobName))
			{
				// A changed service list reloads the base URLs, with true passed to
				// ReloadServiceBaseUrls.
				await AppContext.ReloadServiceBaseUrls(true);
			}
		}

		/// <summary>
		/// The platform delivers app links here, and the work is handed to ProcessAppLink.
		/// </summary>
		protected override void OnAppLinkRequestReceived(Uri uri)
		{
			// All link handling, including the base call, happens inside ProcessAppLink's try
			// block.
			ProcessAppLink(uri);
		}
		/// <summary>
		/// Public, so other code can pass in a link and get the same handling as a platform app
		/// link. Any exception, including one from a null uri at ToString, is caught and logged,
		/// and nothing is rethrown.
		/// </summary>
		public void ProcessAppLink(Uri uri){
			try
			{
				// The base handler runs before navigation, so if it throws, navigation is skipped
				// and the error is logged.
				base.OnAppLinkRequestReceived(uri);
				// The navigation service receives the full link as a string, not the Uri object.
				DependencyService.Get<NavigationService>().NavigateFromLink(uri.ToString());
			}
			catch (Exception e)
			{
				// Writes two log entries: first the uri that failed, then the full exception text.
				Logger.WriteLog($"ERROR Cannot interpret uri {uri}");
				Logger.WriteLog(e.ToString());
			}
		}
	}
}
