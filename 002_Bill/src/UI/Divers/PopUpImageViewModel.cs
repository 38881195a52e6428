/*
 * Holds the image URL shown by a popup, and closes the popup by popping it from the navigation
 * service when the close command runs.
 */
using System.Linq.Expressions;
using Bill.Services.Statistics;
using Xamarin.Forms;

namespace Bill.UI.Divers
{
  public class PopUpImageViewModel : ViewModelExtended
  {
    /// <summary>
    /// Close popup command
    /// </summary>
    public Command ClosePopupCmd => new Command(ClosePopup);

    public override void RaisePropertyChanged<T>(Expression<System.Func<T>> propertyExpression)
    {
      base.RaisePropertyChanged(propertyExpression);
    }

    public string Url { get; internal set; }

    /// <summary>
    /// The base constructor gets the None values for module and tracked view, so this popup has no
    /// statistics category of its own.
    /// </summary>
    public PopUpImageViewModel(string urlImage) : base(StatisticsInfo.Modules.None, Bill.Services.NorlavexService.TrackView.None)
    {
      Url = urlImage;
    }

    private void ClosePopup(object obj)
    {
      NavigationService.PopPopin();
    }
  }
}
