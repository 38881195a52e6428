using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace Bill.Core
{
    /// <summary>
    /// Classe de gestion des features :
    ///   - Une feature peut être désactivée
    ///   - Les views ayant la valeur "FeatureFlagProperty" doit respecter l'état de la feature (IsVisible = false)
    /// </summary>
    public static class Features
    {
        /// <summary>
        /// Duplicates do no harm, because only Contains is used on this list.
        /// </summary>
        static List<Feature> _disabledFeatures = new List<Feature>();

        public enum Feature
        {
            Unknown,
            TrustBadge,
            PRC_TDB,
            PassJeunes,
            ReglementJeux,
            ModificationInfoPerso,
            PaiementMobileFull,
            FileAttente,
            Tuile_Marche_Conseil,
            Tuile_Marche_Recette
        }

        /// <summary>
        /// The default is Unknown, which is never disabled, so views without the flag stay visible.
        /// Setting the flag to Unknown does not raise FeatureFlagChanged because the value does not
        /// change.
        /// </summary>
        public static readonly BindableProperty FeatureFlagProperty =
            BindableProperty.CreateAttached("FeatureFlag", typeof(Feature), typeof(View), Feature.Unknown, BindingMode.OneTime, null, FeatureFlagChanged);

        /// <summary>
        /// Runs before the first use of Features, so the flags are fixed before any XAML view reads
        /// them; App.AppContext must be ready by then.
        /// </summary>
        static Features()
        {
            // On désactive toutes les features avec le flag, dans une future version on pourra les activer facilement
            DisableFeature(Feature.FileAttente);
            DisableFeature(Feature.PassJeunes);
            DisableFeature(Feature.PaiementMobileFull);
            DisableFeature(Feature.Tuile_Marche_Conseil);
            DisableFeature(Feature.Tuile_Marche_Recette);

            if (App.AppContext.IsMc18)
            {
                DisableFeature(Feature.ReglementJeux);
                DisableFeature(Feature.ModificationInfoPerso);
                DisableFeature(Feature.TrustBadge);
                DisableFeature(Feature.PRC_TDB);                
            }
        }

        // Permet de désactiver une feature au démarrage (comportement par défaut à l'activation de la feature)
        private static void DisableFeature(Feature featureFlag)
        {
            _disabledFeatures.Add(featureFlag);
        }

        // Accesseur à l'état de la feature
        public static bool IsFeatureActive(Feature featureFlag)
        {
            return !_disabledFeatures.Contains(featureFlag);
        }

        // Récupère la valeur de la propriété FeatureFlagProperty dans le XAML
        public static Feature GetFeatureFlag(BindableObject view)
        {
            return (Feature)view.GetValue(FeatureFlagProperty);
        }

        // Setter utilisé uniquement une autre propriété... C'est le cycle de vie de bindings de Xamarin ;)
        public static void SetFeatureFlag(BindableObject view, Feature value)
        {
            view.SetValue(FeatureFlagProperty, value);
        }

        // Réagit au changement de valeur du FeatureFlagProperty de la view
        private static void FeatureFlagChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast throws if the flag is attached to a BindableObject that is not a View.
            View view = (View)bindable;
            // reçoit du nouveau du FeatureFlagProperty de la view...
            Feature featureType = (Feature)newValue;

            // l'utilisateur à indiqué du XAML une feature inactive
            if (!IsFeatureActive(featureType))
            {
                // On désactive la visibilité de la view
                view.IsVisible = false;

                // on installe un event listener pour rendre la view toujours inactive
                view.PropertyChanged -= ViewPropertyChanged;
                // Removing the handler first keeps a single handler when the flag is set more than
                // once.
                view.PropertyChanged += ViewPropertyChanged;
            }
        }

        private static void ViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any later attempt to show the view is undone at once. Setting it back to false
            // raises PropertyChanged again, but that call stops here because IsVisible is then
            // false.
            View view = (View)sender;

            // l'événement de visibilité a été décenché
            if (e.PropertyName == nameof(view.IsVisible) && view.IsVisible)
            {
                // on teste qu'un autre code n'a pas déjà forcé la visibilité... on ré-masque l'existence...
                view.IsVisible = false;
            }
        }
    }
}
