/*
 * Asks the user to pick one of several actions through an action sheet on the main page and
 * returns the pick, reporting cancellation as unanswered.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.Data;

namespace Bill.Tools.UI
{
    static class ContextActionsHelper
    {
        internal static async Task<ContextActionResponse> RequestChoiceWithoutTitle(params string[] actions)
        {
            return await RequestChoice(TextResources.Commun_Choix_TitreGenerique, actions);
        }

        internal static async Task<ContextActionResponse> RequestChoice(string title, params string[] actions)
        {
            string cancelButton = TextResources.Commun_PopUp_Annuler;            

            string res = await Application.Current.MainPage.DisplayActionSheet(title, cancelButton, null, actions);            

            // On gere l'annulation (choix par defaut)
            if (null == res || res == cancelButton)
            {
                // A dismissed sheet gives null. Both that and the cancel button yield Answered
                // false with a null Choice, as would an action whose text equals the cancel label.
                return new ContextActionResponse(false);
            }

            // On note la reponse choisie
            return new ContextActionResponse(true, res);
        }

        internal class ContextActionResponse
        {
            internal bool Answered { get; }

            public string Choice { get; private set; }

            public ContextActionResponse(bool answered, string choice = null)
            {
                Answered = answered;
                Choice = choice;
            }
        }
    }
}
