/*
 * Modal page code-behind: passes false, false to the PageModal base constructor, then loads its
 * XAML.
 */
using Bill.Controls.Navigation;

namespace Bill.UI.Compte.PassJeunes
{
	public partial class UpdateIdentityView : PageModal
	{		
		public UpdateIdentityView()
			: base( false, false )
		{
			this.InitializeComponent();
		}
	}
}
