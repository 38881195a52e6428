/*
 * Holds a TombolaGame for a view to bind to; assignments go through the base class's Set helper,
 * and the constructor hands the Tombola statistics module and TrackView.None to the base.
 */
using Bill.Models.Jeux;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;

namespace Bill.UI.Jeux.Tombola.Game
{
    public class TombolaGameChallengesViewModel : ViewModelExtended
    {
        #region  Fields

        private TombolaGame _tombolaGame;

        #endregion

        #region Public Properties

        public TombolaGame TombolaGame
        {
            get => _tombolaGame;
            // Set gets the backing field by reference, so it writes _tombolaGame itself; the
            // lambda names the property.
            set => Set(() => TombolaGame, ref _tombolaGame, value);
        }

        #endregion

        #region  Constructors

        public TombolaGameChallengesViewModel() : base(StatisticsInfo.Modules.Tombola, TrackView.None)
        {
        }

        #endregion
    }
}
