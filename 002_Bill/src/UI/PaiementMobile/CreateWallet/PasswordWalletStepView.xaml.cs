/*
 * Slides a password-entry page's prompt between input steps. The view model raises ChangeStep, and
 * the handler runs an animation that swaps the prompt text. A higher step value slides content
 * left. A lower one first shakes the bullet and text grid before sliding right; with internet
 * access it also shows an invalid-code message and vibrates. The handler is subscribed when the
 * binding context is set and removed when the page disappears.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Controls.Navigation;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePasswordWalletView : PageModal
    {
        /// <summary>
        /// Step last shown; it is compared with the new step to pick the slide direction, and
        /// updated only after the animation ends.
        /// </summary>
        private PasswordWalletViewModel.PasswordStep _oldStep;
		private PasswordWalletViewModel viewModel;

		public CreatePasswordWalletView() : base(true, true)
        {
            InitializeComponent();
		}
		#region Methods
		#region UI Methods
		async Task ExecuteAnimation(PasswordWalletViewModel.PasswordStep newStep)
		{
			await Task.Delay(100);

			string newText = string.Empty;
			var targetColor = Color.FromHex("#4B5369");

			double targetClose;
			double startOpen;

			// Forward case: the content exits to -Width and re-enters from +Width; the backward
			// case mirrors this.
			if (newStep > _oldStep)
			{
				targetClose = -Width;
				startOpen = Width;
			}
			else
			{
				targetClose = Width;
				startOpen = -Width;

				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					inputText.Text = "Code invalide";
					bullet.BulletActiveColor = Color.FromHex("#fc4a49");
					Vibration.Vibrate();
				}

				// Shake: left-right swings of 6%, 3% and 1.5% of page width, each leg taking 25
				// ms.
				await bulletAndTextGrid.TranslateTo(-Width * .06, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(0, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(Width * .06, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(0, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(-Width * .03, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(0, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(Width * .03, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(0, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(-Width * .015, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(0, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(Width * .015, 0, 25, Easing.SinIn);
				await bulletAndTextGrid.TranslateTo(0, 0, 25, Easing.SinIn);

				await Task.Delay(700);
			}

			switch (newStep)
			{
				case PasswordWalletViewModel.PasswordStep.OldInput:
					newText = viewModel.OldStepText;
					break;

				case PasswordWalletViewModel.PasswordStep.ValidationInput:
					newText = viewModel.StepTwoText;
					break;

				case PasswordWalletViewModel.PasswordStep.FirstInput:
					newText = viewModel.StepOneText;
					break;
			}

			await bulletAndTextGrid.TranslateTo(targetClose, 0, 250, Easing.SinIn);

			// The grid is hidden while it jumps to the opposite off-screen side, so that jump is
			// not seen; StepPass and the bullet colour are reset for the new step.
			bulletAndTextGrid.IsVisible = false;
			viewModel.StepPass = 0;
			bulletAndTextGrid.TranslationX = startOpen;
			bullet.BulletActiveColor = targetColor;
			inputText.Text = newText;
			bulletAndTextGrid.IsVisible = true;

			await bulletAndTextGrid.TranslateTo(0, 0, 250, Easing.SinIn);

			_oldStep = newStep;
		}
		#endregion
		#endregion

		#region Event
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The cast requires the binding context to be a PasswordWalletViewModel.
			viewModel = (PasswordWalletViewModel)BindingContext;
			viewModel.ChangeStep += ViewModel_ChangeStep;
		}

		private void ViewModel_ChangeStep(object sender, PasswordWalletViewModel.PasswordStep newStep)
		{
			// The returned task is not awaited, so the handler returns before the animation
			// finishes.
			ExecuteAnimation(newStep);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			viewModel.ChangeStep -= ViewModel_ChangeStep;
		}
		#endregion
	}
}
