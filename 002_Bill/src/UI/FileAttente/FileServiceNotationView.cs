/*
 * Makes the toggle image buttons in StackLayoutNotation act as a single-selection group and slides
 * from GridStep1 to GridStep2 when the bound view model's WizardStep becomes 1. The constructor
 * wires the buttons once, after InitializeComponent has created them. Each binding context change
 * subscribes the view to the new view model's property changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Bill.Controls.Buttons;
using Bill.Controls.Navigation;
using Bill.Tools.Framework;
using Bill.UI.ListeAttente;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Bill.UI.FileAttente
{
	public partial class FileServiceNotationView : PopinView
	{
        /// <summary>
        /// Null whenever the binding context is not a FileServiceNotationViewModel.
        /// </summary>
        private FileServiceNotationViewModel _fileServiceNotationViewModel;

        public FileServiceNotationView()
        {
       		InitializeComponent();

            // Only buttons that are direct children at construction time are wired; buttons added
            // later get no handler.
            StackLayoutNotation.Children.OfType<ToggleImageButton>().ForEach(
                toggleImageButton => toggleImageButton.PropertyChanged += ToggleImageButtonPropertyChanged
            );
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _fileServiceNotationViewModel = BindingContext as FileServiceNotationViewModel;

            if (_fileServiceNotationViewModel != null)
            {
                _fileServiceNotationViewModel.PropertyChanged += ViewModelPropertyChanged;
            }
        }

        private void ToggleImageButtonPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ToggleImageButton.IsCheckedProperty.PropertyName)
            {
                var toggleImageButton = sender as ToggleImageButton;

                // Only a newly checked button clears the others. Clearing them re-enters this
                // handler, but with IsChecked false, so it stops there.
                if (toggleImageButton != null && toggleImageButton.IsChecked)
                {
                    StackLayoutNotation.Children
                        .OfType<ToggleImageButton>()
                        .Where(othetToggleImageButton => othetToggleImageButton != sender)
                        .ForEach((othetToggleImageButton) => othetToggleImageButton.IsChecked = false);
                }
            }
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to step 1 triggers the animation; other steps are ignored.
            if (e.PropertyName == nameof(FileServiceNotationViewModel.WizardStep) && _fileServiceNotationViewModel.WizardStep == 1)
            {
                TransitionToLastStep().FireAndForget();
            }
        }

        async Task TransitionToLastStep()
        {
            // Width is read once. For a width of 320, GridStep1 slides to -320, then GridStep2
            // starts at +320 and slides to 0, entering from the right.
            double horizontalTranslationShifting = GridStep1.Width;
            await GridStep1.TranslateTo(-horizontalTranslationShifting, 0, 100);

            GridStep1.IsVisible = false;
            GridStep2.IsVisible = true;
            GridStep2.TranslationX = horizontalTranslationShifting;

            await GridStep2.TranslateTo(0, 0, 100);
        }
	}
}
