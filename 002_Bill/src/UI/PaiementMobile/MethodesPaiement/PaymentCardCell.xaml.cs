/*
 * Backs a list cell that shows one payment method and can be swiped left to reveal edit and delete
 * actions. The cell keeps the card's ModifyModeActivate flag and the swipe container's open state
 * in step both ways: the end of a swipe writes the flag, and a change to the flag animates the row
 * open or closed. It reaches the enclosing ListView's PaymentCardListViewModel to close other
 * cards' rows, or to leave modify mode once no card is open. The edit and delete grids are enabled
 * only while the row is open.
 */
using System.Linq;
using Bill.Core;
using Bill.Tools.UI;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.MethodesPaiement
{
    using System.ComponentModel;
    using Bill.Controls.Containers;
    using Bill.Models.PaiementMobile;

    /// <inheritdoc />
    /// <summary>
    /// Decrit les cellules de la liste de la page gestion des cartes
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentCardCell : ViewCell
    {
        /// <summary>
        /// Card currently bound to this cell, kept so its PropertyChanged handler can be detached
        /// when a recycled cell receives a new binding context.
        /// </summary>
        private PaymentMethod paymentCard;

        /// <summary>
        /// Contructeur de la classe
        /// </summary>
        public PaymentCardCell()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// La commande pour changer la carte favorite
        /// </summary>
        public static BindableProperty ChangeFavoritePaymentCardCommandProperty =
            BindableProperty.Create("ChangeFavoritePaymentCardCommand", typeof(Command<PaymentMethod>), typeof(PaymentCardCell));

        /// <summary>
        /// La commande pour selectionner une carte
        /// </summary>
        public static BindableProperty SelectPaymentCardCommandProperty =
            BindableProperty.Create("SelectPaymentCardCommand", typeof(Command<PaymentMethod>), typeof(PaymentCardCell));

        /// <summary>
        /// La commande pour editer une carte
        /// </summary>
        public static BindableProperty EditPaymentCardCommandProperty =
            BindableProperty.Create("EditPaymentCardCommand", typeof(Command<PaymentMethod>), typeof(PaymentCardCell));

        /// <summary>
        /// La commande pour supprimer une carte
        /// </summary>
        public static BindableProperty DeletePaymentCardCommandProperty =
            BindableProperty.Create("DeletePaymentCardCommand", typeof(Command<PaymentMethod>), typeof(PaymentCardCell));

        /// <summary>
        /// Indique si le glissement de la cellule est active
        /// </summary>
        public static BindableProperty IsSwipeEnabledProperty =
            BindableProperty.Create("IsSwipeEnabled", typeof(bool), typeof(PaymentCardCell), false);

        /// <summary>
        /// Indique si la cellule est en mode selection
        /// </summary>
        public static BindableProperty IsInSelectionModeProperty =
            BindableProperty.Create("IsInSelectionMode", typeof(bool), typeof(PaymentCardCell), false, propertyChanging: SelectionModeChange);

        /// <summary>
        /// Runs on propertyChanging, before the new value is stored. Entering selection mode hides
        /// both star images, and leaving it sets both back to visible.
        /// </summary>
        private static void SelectionModeChange(BindableObject bindable, object oldValue, object newValue)
        {
            PaymentCardCell viewCell = (PaymentCardCell)bindable;
            if (!(bool)newValue)
            {
                viewCell.EtoileVide.IsVisible = true;
                viewCell.EtoilePlein.IsVisible = true;
                return;
            }           

            viewCell.EtoileVide.IsVisible = false;
            viewCell.EtoilePlein.IsVisible = false;
        }

        public bool IsInSelectionMode
        {
            get { return (bool)GetValue(IsInSelectionModeProperty); }
            set { SetValue(IsInSelectionModeProperty, value); }
        }

        public bool IsSwipeEnabled
        {
            get { return (bool)GetValue(IsSwipeEnabledProperty); }
            set { SetValue(IsSwipeEnabledProperty, value); }
        }

        public Command<PaymentMethod> ChangeFavoritePaymentCardCommand
        {
            set => SetValue(ChangeFavoritePaymentCardCommandProperty, value);
            get => (Command<PaymentMethod>)GetValue(ChangeFavoritePaymentCardCommandProperty);
        }

        public Command<PaymentMethod> SelectPaymentCardCommand
        {
            set => SetValue(SelectPaymentCardCommandProperty, value);
            get => (Command<PaymentMethod>)GetValue(SelectPaymentCardCommandProperty);
        }
        public Command<PaymentMethod> EditPaymentCardCommand
        {
            set => SetValue(EditPaymentCardCommandProperty, value);
            get => (Command<PaymentMethod>)GetValue(EditPaymentCardCommandProperty);
        }

        public Command<PaymentMethod> DeletePaymentCardCommand
        {
            set => SetValue(DeletePaymentCardCommandProperty, value);
            get => (Command<PaymentMethod>)GetValue(DeletePaymentCardCommandProperty);
        }

        /// <inheritdoc />
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Detach from the previous card first, otherwise a recycled cell would keep reacting
            // to changes on a card it no longer shows.
            if (this.paymentCard != null)
            {
                this.paymentCard.PropertyChanged -= this.PaymentCard_PropertyChanged;
            }

            // When the binding context is not a PaymentMethod, paymentCard becomes null and none
            // of the setup below runs.
            this.paymentCard = this.BindingContext as PaymentMethod;
            
            if (this.paymentCard != null)
            {
                this.SetEditAction(this.paymentCard.ModifyModeActivate);

                // Restores the row's position from the model, because a recycled cell may still
                // carry the previous item's translation: an open row sits shifted left by
                // PartialThreshold, so a threshold of 120 gives a TranslationX of -120.
                if (this.paymentCard.ModifyModeActivate)
                {
                    this.SwipeableContainer.TranslationX = -this.SwipeableContainer.PartialThreshold;
                }
                else
                {
                    this.SwipeableContainer.TranslationX = 0;
                }

                this.EditGrid.BackgroundColor = Color.FromHex("#F18825");
                this.DeleteGrid.BackgroundColor = Color.FromHex("#fc4a49");
                // Removing before adding keeps a single subscription per event, even when the
                // binding context changes many times on the same cell.
                this.SwipeableContainer.OnSwipeEnded -= this.SwipeableContainer_OnSwipeEnded;
                this.SwipeableContainer.OnSwipeEnded += this.SwipeableContainer_OnSwipeEnded;
                this.SwipeableContainer.OnHorizontalSwipe -= this.SwipeableContainer_OnHorizontalSwipe;
                this.SwipeableContainer.OnHorizontalSwipe += this.SwipeableContainer_OnHorizontalSwipe;

                this.paymentCard.PropertyChanged -= this.PaymentCard_PropertyChanged;
                this.paymentCard.PropertyChanged += this.PaymentCard_PropertyChanged;
            }
        }

        private void SwipeableContainer_OnHorizontalSwipe(object sender, SwipeEventArgs e)
        {
            // The cast requires the enclosing ListView's binding context to be a
            // PaymentCardListViewModel.
            var mainContainer = this.GetContainingView<ListView>();
            PaymentCardListViewModel viewModel = (PaymentCardListViewModel)mainContainer.BindingContext;

            // On a leftward drag (negative Delta) outside modify mode, clears ModifyModeActivate
            // on every card, so any row left open by another cell is closed through
            // PaymentCard_PropertyChanged before this one opens.
            if (e.Delta < 0 && !viewModel.IsModifyMode)
            {
                if (viewModel.ListPaymentCard.Any(card => card.ModifyModeActivate))
                {
                    viewModel.ListPaymentCard.ForEach(card => card.ModifyModeActivate = false);
                }
            }
        }

        private void SwipeableContainer_OnSwipeEnded(object sender, SwipeEndEventArgs e)
        {
            var mainContainer = this.GetContainingView<ListView>();
            PaymentCardListViewModel viewModel = (PaymentCardListViewModel)mainContainer.BindingContext;

            ((PaymentMethod)this.BindingContext).ModifyModeActivate = e.IsOpen;
            // When this swipe closed the last open row, the view model is asked to leave modify
            // mode.
            if (!viewModel.ListPaymentCard.Any(card => card.ModifyModeActivate))
            {
                viewModel.CloseModifyModeIfNeeded();
            }

            // Enables the actions only when the swipe ended open, so hidden edit and delete grids
            // cannot be tapped.
            this.SetEditAction(e.IsOpen);
        }

        /// <summary>
        /// Model-to-view direction: whichever code changes ModifyModeActivate, whether another
        /// cell's swipe or the view model, this row completes its swipe fully open or closed and
        /// updates its actions to match.
        /// </summary>
        private void PaymentCard_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PaymentMethod card = (PaymentMethod)sender;
            if (e.PropertyName == "ModifyModeActivate")
            {
                if (card.ModifyModeActivate)
                {
                    // Completes the swipe with a duration argument of 250, so a flag change shows
                    // as an animated slide rather than a jump.
                    this.SwipeableContainer.CompleteSwipe(SwipeableContainer.SwipeAnimation.Open, 250);
                }
                else
                {
                    this.SwipeableContainer.CompleteSwipe(SwipeableContainer.SwipeAnimation.Close, 250);
                }

                this.SetEditAction(card.ModifyModeActivate);
            }
        }

        /// <summary>
        /// Edit and delete share one enabled state, always driven by whether the row is currently
        /// open.
        /// </summary>
        private void SetEditAction(bool isEnable)
        {
            this.EditGrid.IsEnabled = isEnable;
            this.DeleteGrid.IsEnabled = isEnable;
        }
    }
}
