/*
 * Shows a tutorial picture, title and description for one identity document type, chosen by a
 * PictureCase value. The value arrives as a navigation parameter under PictureCaseKey and is
 * parsed in OnParameterSet, which then raises change notifications so the bindings reread all
 * three display properties. From this page the user either goes back to choose another document or
 * moves on to an IdentityPickerViewModel, which is handed the same case under the same key.
 */
using System;
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Helpers;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using static Bill.Services.NavigationService;
using Bill.Services.Statistics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.PassJeunes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutoView : PageModal
    {
        public TutoView() : base(false, false)
        {
            InitializeComponent();
        }
    }

    public class TutoViewModel : ViewModelExtended
    {
        /// <summary>
        /// The same key is used to receive the case here and to pass it on to the picker view
        /// model.
        /// </summary>
        public const string PictureCaseKey = "PictureCaseKey";

        /// <summary>
        /// Until a PictureCaseKey parameter arrives, this holds the enum's default value.
        /// </summary>
        SelectionDocumentViewModel.PictureCase _actualCase;

        /// <summary>
        /// Image resource name for the current case; any value outside the four listed cases yields
        /// an empty string.
        /// </summary>
        public string ImageCase
        {
            get
            {

                switch(_actualCase)
                {
                    case SelectionDocumentViewModel.PictureCase.CarteSejour:
                        return "passjeunes_tuto_cartedesejour";
                    case SelectionDocumentViewModel.PictureCase.CNI:
                        return "passjeunes_tuto_carteidentite";
                    case SelectionDocumentViewModel.PictureCase.Passeport:
                        return "passjeunes_tuto_passeport";
                    case SelectionDocumentViewModel.PictureCase.Permis:
                        return "passjeunes_tuto_permis";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Localized title that follows the same case mapping and empty fallback as ImageCase.
        /// </summary>
        public string DescriptionTitle
        {
            get
            {
                switch (_actualCase)
                {
                    case SelectionDocumentViewModel.PictureCase.CarteSejour:
                        return TextResources.PassJeunes_Tuto_TitreSejour;
                    case SelectionDocumentViewModel.PictureCase.CNI:
                        return TextResources.PassJeunes_Tuto_TitreCNI;
                    case SelectionDocumentViewModel.PictureCase.Passeport:
                        return TextResources.PassJeunes_Tuto_TitrePasseport;
                    case SelectionDocumentViewModel.PictureCase.Permis:
                        return TextResources.PassJeunes_Tuto_TitrePermis;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Localized body text, mapped per case like the title.
        /// </summary>
        public string Description
        {
            get
            {
                switch (_actualCase)
                {
                    case SelectionDocumentViewModel.PictureCase.CarteSejour:
                        return TextResources.PassJeunes_Tuto_DescriptionSejour;
                    case SelectionDocumentViewModel.PictureCase.CNI:
                        return TextResources.PassJeunes_Tuto_DescriptionCNI;
                    case SelectionDocumentViewModel.PictureCase.Passeport:
                        return TextResources.PassJeunes_Tuto_DescriptionPasseport;
                    case SelectionDocumentViewModel.PictureCase.Permis:
                        return TextResources.PassJeunes_Tuto_DescriptionPermis;
                }
                return string.Empty;
            }
        }

        public Command GoToTakePictureCommand
        {
            get
            {
                // Each read of the property builds a new Command wrapping the same method.
                return new Command(GoToTakePicture);
            }
        }

        public Command ChangeDocumentCommand
        {
            get
            {
                return new Command(ChangeDocument);
            }
        }

        public TutoViewModel() : base(StatisticsInfo.Modules.PassJeunes, TrackView.None)
        {

        }

        internal override void OnParameterSet(string key, string value)
        {
            base.OnParameterSet(key, value);
            if (key == PictureCaseKey)
            {
                // Enum.Parse matches the string to a member name, for example "Permis", and throws
                // if the value is null or matches no member.
                _actualCase = (SelectionDocumentViewModel.PictureCase)Enum.Parse(typeof(SelectionDocumentViewModel.PictureCase), value);
                // Refresh
                RaisePropertyChanged(nameof(DescriptionTitle));
                RaisePropertyChanged(nameof(Description));
                RaisePropertyChanged(nameof(ImageCase));
            }
        }

        void ChangeDocument()
        {
            // Returns to the previous page in the navigation stack so that another document type
            // can be picked.
            NavigationService.PopBackInNavigationPage();
        }

        void GoToTakePicture()
        {
            var viewmodel = new IdentityPickerViewModel();
            // The case is sent as its member name, for example "Passeport", so the receiver can
            // parse it back the same way as above.
            viewmodel.AddParameter(PictureCaseKey, _actualCase.ToString());
            NavigationService.Push(viewmodel, NavigationOptions.Default);
        }
    }
}
