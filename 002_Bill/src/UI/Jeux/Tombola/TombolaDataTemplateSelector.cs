/*
 * Builds the raffle list's cells in code from four templates, one for each raffle state, that
 * share one layout and differ only in the action button's text. OnSelectTemplate reads the
 * TombolaGame's status to pick the template. Each template's factory calls CreateItem, which binds
 * the button and both links to the list view model current at that moment, while the cell's own
 * context stays its TombolaGame. That context is passed on as the command parameter where a
 * command needs the game.
 */
using Bill.Data;
using Bill.Models.Jeux;
using Bill.UI.Jeux.Tombola.Parts;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Tombola
{
    /// <summary>
    /// The raffle list's items: the raffle's banner, then the action its state calls for (play,
    /// no ticket left, see the draw, see the result), which goes through the list's GotoGameCommand, and the links
    /// to the prizes (GotoMentionsCommand) and to the rules (OpenActionsMenuCommand).
    /// </summary>
    public class TombolaDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The factory runs each time the list creates a cell, so CreateItem and its read of
        /// TombolaListViewModel.Current run again for every new cell.
        /// </summary>
        private readonly DataTemplate _runningTemplate = new DataTemplate(() => CreateItem(TextResources.Tombola_Jouer_Titre));
        /// <summary>
        /// The format's placeholder is filled with 0 because this template only serves raffles in
        /// the state with no ticket left.
        /// </summary>
        private readonly DataTemplate _noTicketLeftTemplate = new DataTemplate(() => CreateItem(string.Format(TextResources.Tombola_Jouer_ActionJeuEnCours, 0)));
        private readonly DataTemplate _toRevealTemplate = new DataTemplate(() => CreateItem(TextResources.Tombola_Jouer_ActionTirage));
        private readonly DataTemplate _doneTemplate = new DataTemplate(() => CreateItem(TextResources.Tombola_JeuxListe_VoirResultat));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item is cast straight to TombolaGame, so any other item type throws an
            // InvalidCastException. Any status besides the three named falls to the result
            // template.
            switch (((TombolaGame)item).Status)
            {
                case TombolaGame.TombolaState.EnCoursAvecBulletin:
                    return _runningTemplate;
                case TombolaGame.TombolaState.EnCoursSansBulletin:
                    return _noTicketLeftTemplate;
                case TombolaGame.TombolaState.FiniResultatNonDecouvert:
                    return _toRevealTemplate;
                default:
                    return _doneTemplate;
            }
        }

        /// <summary>
        /// The commands are the list view model's (the one shown, as for the queue cells); the
        /// item's context is its TombolaGame.
        /// </summary>
        private static View CreateItem(string actionText)
        {
            // The bindings below take this instance as their fixed source. A built cell therefore
            // keeps the view model that was current when it was created, whatever its own
            // BindingContext is.
            var listViewModel = TombolaListViewModel.Current;

            var action = new Button
            {
                Margin = new Thickness(20, 14, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(30, 0),
                Style = (Style)Application.Current.Resources["ActionButton"],
                Text = actionText
            };
            action.SetBinding(Button.CommandProperty, new Binding(nameof(TombolaListViewModel.GotoGameCommand), source: listViewModel));
            // Binding to "." passes the cell's own BindingContext, the TombolaGame, to
            // GotoGameCommand.
            action.SetBinding(Button.CommandParameterProperty, new Binding("."));

            var links = new StackLayout
            {
                Padding = new Thickness(20, 10, 20, 14),
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    CreateLink(TextResources.Tombola_JeuxListe_VoirLots, nameof(TombolaListViewModel.GotoMentionsCommand), true, listViewModel),
                    CreateLink(TextResources.Jeux_Consultation_Reglement, nameof(TombolaListViewModel.OpenActionsMenuCommand), false, listViewModel)
                }
            };

            // Banner, button and links stack with no spacing. The bottom margin is what separates
            // one list item from the next.
            return new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 10),
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { new BannerControl(), action, links }
            };
        }

        private static Label CreateLink(string text, string commandName, bool withGame, TombolaListViewModel listViewModel)
        {
            var link = new Label
            {
                FontSize = (double)Application.Current.Resources["FontSizeBody2"],
                TextColor = (Color)Application.Current.Resources["TombolaColor"],
                TextDecorations = TextDecorations.Underline,
                Text = text
            };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandName, source: listViewModel));
            // Only the prizes link passes the game. The rules link runs its command with no
            // parameter.
            if (withGame)
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            link.GestureRecognizers.Add(tap);
            return link;
        }
    }
}
