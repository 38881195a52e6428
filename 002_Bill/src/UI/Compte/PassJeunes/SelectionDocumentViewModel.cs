/*
 * Lets the user choose which identity document to photograph. Each of the four picture commands
 * passes its PictureCase to GoToTakePicture, which opens a TutoViewModel carrying that case's
 * name. The fifth command only shows an information message for users whose document is not among
 * the listed cases.
 */
using Bill.Data;
using Bill.Helpers;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Xamarin.Forms;
using Bill.Services;

namespace Bill.UI.Compte.PassJeunes
{
    public class SelectionDocumentViewModel : ViewModelExtended
    {

        /// <summary>
        /// These are expression-bodied properties, so each read creates a new Command instance
        /// rather than returning a stored one.
        /// </summary>
        public Command TakeCNIPictureCommand => new Command(TakeCNIPicture);
        public Command TakePermisPictureCommand => new Command(TakePermisPicture);
        public Command TakePasseportPictureCommand => new Command(TakePasseportPicture);
        public Command TakeCarteSejourPictureCommand => new Command(TakeCarteSejourPicture);
        public Command NotDocumentCommand => new Command(NotDocument);


        public SelectionDocumentViewModel() : base(StatisticsInfo.Modules.PassJeunes)
        {
        }

        void TakeCarteSejourPicture()
        {
            GoToTakePicture(PictureCase.CarteSejour);
        }

        void TakePasseportPicture()
        {
            GoToTakePicture(PictureCase.Passeport);
        }

        void TakePermisPicture()
        {
            GoToTakePicture(PictureCase.Permis);
        }

        void TakeCNIPicture()
        {
            GoToTakePicture(PictureCase.CNI);
        }

        /// <summary>
        /// The enum is passed by name under "PictureCaseKey", so PictureCase.Permis arrives as
        /// "Permis". Renaming an enum member changes the string the tutorial page receives. The
        /// parameter is added before Push so it is already set when the page is pushed.
        /// </summary>
        void GoToTakePicture(PictureCase pictureCase)
        {
            var viewModel = new TutoViewModel();
            viewModel.AddParameter("PictureCaseKey", pictureCase.ToString());
            NavigationService.Push(viewModel);
        }

        /// <summary>
        /// Only displays a message; no navigation happens and the user stays on this page.
        /// </summary>
        void NotDocument()
        {
            MessageHelper.DisplayInformation("Pas de pièce compatible", "Merci de vous présenter à l'accueil de votre magasin E.Tormelia avec votre carte de fidelité et un document prouvant votre identité.");
        }

        public enum PictureCase
        {
            CNI,
            Passeport,
            Permis,
            CarteSejour
        }
    }
}
