/*
 * Maps view-model types to view types and to link templates, then builds views and view models
 * from them by reflection. Register records a view-model/view pair and normalises each link
 * pattern by replacing every {name} placeholder with {x} and lower-casing it. GetView, Get and
 * GetFromType create the view model when none is given and hand it to InternalGet, which
 * instantiates the registered view and sets its binding context. GetViewModelFromLink rebuilds the
 * same normalised form from a path and parameter list, then creates the matching view model and
 * fills its parameters. Registration must come before any lookup, and IsNotLoaded reports whether
 * any has happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Bill.Services.ViewFactory))]

namespace Bill.Services
{
    public class ViewFactory
    {
        /// <summary>
        /// Pairs the view-model type a link opens with the card status that link requires.
        /// </summary>
        internal class NavigationLink
        {
            internal Type ViewModelType { get; set; }
            internal CardStatus CardStatusRequired { get; set; }
            public NavigationLink(Type viewModelType, CardStatus cardStatusRequired)
            {
                ViewModelType = viewModelType;
                CardStatusRequired = cardStatusRequired;
            }
        }

        public enum CardStatus
        {
            All,
            WithCard,
            NoCard
        }

        /// <summary>
        /// One view type per view-model type; Dictionary.Add in Register throws if a view model is
        /// registered twice.
        /// </summary>
        Dictionary<Type, Type> _viewModelViewAssociations = new Dictionary<Type, Type>();

        /// <summary>
        /// Keyed by the normalised lower-case link pattern. Two patterns that normalise to the same
        /// key also make Add throw.
        /// </summary>
        Dictionary<string, NavigationLink> _linkViewModelAssociations = new Dictionary<string, NavigationLink>();

        public void Register<TViewModel, TView>(CardStatus linkCardStatusRequired = CardStatus.All, params string[] linkScreenIdentifiers)
            where TViewModel : ViewModelExtended
            where TView : VisualElement
        {
            _viewModelViewAssociations.Add(typeof(TViewModel), typeof(TView));
            if (linkScreenIdentifiers != null)
            {
                foreach (var navigationLinkUri in linkScreenIdentifiers)
                {
                    //Change all parameter in path to {x}
                    //modeldetails/{shopId}/{articleId}/{hashTag} => modeldetails/{x}/{x}/{x}
                    var navigationLinkUriTransformed = Regex.Replace(navigationLinkUri, @"{[a-zA-Z]+}", @"{x}");
                    // Example: "ModelDetails/{shopId}/{articleId}" becomes "modeldetails/{x}/{x}".
                    // The regex matches only letter-only names, so a placeholder containing digits
                    // or underscores is kept as it is.
                    _linkViewModelAssociations.Add(navigationLinkUriTransformed.ToLower(), new NavigationLink(typeof(TViewModel), linkCardStatusRequired));
                }
            }
        }

        public string GetLinkTemplate(Type viewModelType)
        {
            // Takes whichever matching entry enumeration yields first, still in its {x} form. With
            // no match, FirstOrDefault yields the default pair, which is detected below and turned
            // into null.
            var associatedKeyValuePair = _linkViewModelAssociations.FirstOrDefault(navigationLinkAssociation => navigationLinkAssociation.Value.ViewModelType == viewModelType);

            if (associatedKeyValuePair.Equals(default(KeyValuePair<string, NavigationLink>)))
            {
                return null;
            }

            var url = associatedKeyValuePair.Key; //with x instead of parameters
            return url;
        }

        public Page GetView<TViewModel>() where TViewModel : ViewModelExtended
        {
            var viewModelType = typeof(TViewModel);

            // TViewModel needs a public parameterless constructor, or Activator throws.
            var viewModel = (ViewModelExtended)Activator.CreateInstance(viewModelType);
            return InternalGet<Page>(viewModelType, viewModel);
        }

        public Page GetView<TViewModel>(TViewModel viewModel) where TViewModel : ViewModelExtended
        {
            // Uses the runtime type, so a derived view-model instance finds its own registration
            // rather than the one for TViewModel.
            var viewModelType = viewModel.GetType();

            return InternalGet<Page>(viewModelType, viewModel);
        }

        public TView Get<TView, TViewModel>() where TView : VisualElement where TViewModel : ViewModelExtended
        {
            var viewModelType = typeof(TViewModel);

            var viewModel = (ViewModelExtended)Activator.CreateInstance(viewModelType);
            return InternalGet<TView>(viewModelType, viewModel);
        }

        public TView Get<TView>(ViewModelExtended viewModel) where TView : VisualElement
        {
            var viewModelType = viewModel.GetType();

            return InternalGet<TView>(viewModelType, viewModel);
        }
        public TView GetFromType<TView>(Type vmType) where TView : VisualElement
        {

            // vmType needs a parameterless constructor and a registered view. Unlike the generic
            // overloads, nothing here checks that it is a ViewModelExtended.
            var viewModel = Activator.CreateInstance(vmType);
            return InternalGet<TView>(vmType, viewModel);
        }

        TView InternalGet<TView>(Type vmType, object viewModel) where TView : VisualElement
        {
            try
            {
                // An unregistered view model throws KeyNotFoundException, and a registered view
                // that is not a TView throws InvalidCastException. Both are logged and rethrown
                // unchanged.
                var view = (TView)Activator.CreateInstance(_viewModelViewAssociations[vmType]);
                view.BindingContext = viewModel;
                return view;
            }
            catch (Exception ex)
            {
                Core.Logger.WriteLog(ex);
                throw;
            }
        }

        internal ViewModelExtended GetViewModelFromLink(string ixneliaUriWithoutParameters, List<ViewModelParameter> viewModelParameters)
        {
            var associatedUrl = ixneliaUriWithoutParameters;
            // Rebuilds the query part from parameter keys in list order: path "shop/details" with
            // keys shopId and tab gives "shop/details?shopId={x}&tab={x}", matched lower-case. Key
            // order must therefore match the registered pattern, and values play no part in the
            // match.
            for (var i = 0; i < viewModelParameters.Count; i++)
            {
                var viewModelParameter = viewModelParameters[i];
                associatedUrl += i == 0 ? "?" : "&";
                associatedUrl += $"{viewModelParameter.Key}={{x}}";
            }

            // An unknown link returns null rather than throwing.
            if (!_linkViewModelAssociations.TryGetValue(associatedUrl.ToLower(), out var navigationLink))
            {
                return null;
            }

            var viewModel = (ViewModelExtended)Activator.CreateInstance(navigationLink.ViewModelType);

            // Carries the link's card requirement onto the view model so the caller can check it.
            viewModel.LinkCardStatusRequired = navigationLink.CardStatusRequired;

            foreach (var viewModelParameter in viewModelParameters)
            {
                // Parameter values are applied after construction, so the view-model constructor
                // cannot see them.
                viewModel.AddParameter(viewModelParameter.Key, viewModelParameter.Value);
            }

            return viewModel;
        }

        /// <summary>
        /// True until the first Register call.
        /// </summary>
        internal bool IsNotLoaded()
        {
            return this._viewModelViewAssociations.Count == 0;
        }
    }
}
