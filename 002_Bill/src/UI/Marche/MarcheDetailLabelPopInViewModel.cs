/*
 * Holds one market label for display in a popin and closes that popin through the navigation
 * service when its command runs.
 */
using Xamarin.Forms;
using Xamarin.Essentials;

using Bill.Models;
using Bill.ViewModels;
using Bill.Services.Statistics;
using static Bill.Services.NorlavexService;
using Bill.Models.Marche;
using Bill.Extensions;

namespace Bill.UI.Marche
{
    public class MarcheDetailLabelPopInViewModel : ViewModelExtended
    {
        #region Navigation 

        /// <summary>
        /// A new Command wrapping Close is built on every read of this property.
        /// </summary>
        public Command CloseCommand => new Command(Close);

        #endregion

        #region Bindable properties

        /// <summary>
        /// Fully qualified because Xamarin.Forms, imported above, also defines a Label type.
        /// </summary>
        public Bill.Models.Marche.Label Label { get; set; }

        #endregion

        #region Constructor

        public MarcheDetailLabelPopInViewModel(Bill.Models.Marche.Label label) : base(StatisticsInfo.Modules.Market, TrackView.None)
        {
            Label = label;
        }

        #endregion

        #region Methods

        private void Close()
        {
            NavigationService.PopPopin();
        }

        #endregion
    }
}
