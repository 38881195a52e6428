/*
 * A Xamarin.Forms list cell whose layout is declared in its compiled XAML.
 */
using Bill.Data;
using Bill.UI.ListeAttente.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.FileAttente.Cells
{     
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileAttenteClosedCell : ViewCell
    { 

        public FileAttenteClosedCell ()
		{
			// Builds the views declared in the XAML; named elements are null until this runs.
			InitializeComponent ();
		}

	}
}
