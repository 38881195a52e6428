/*
 * Rebuilds the home screen's grid of blocks whenever one of three messages arrives while the view
 * is shown. The view registers those messages in OnAppearing and unregisters them in
 * OnDisappearing. CreateOrUpdateBlocks orders block kinds by their dictionary value, reuses the
 * child whose type the factory reports and creates the rest. It then places each block in its own
 * row and removes children no longer wanted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : TabContentView
    {
        /// <summary>
        /// Null when the BindingContext is missing or not a HomeViewModel; the rebuild returns
        /// early in that case.
        /// </summary>
        private HomeViewModel CurrentVM => BindingContext as HomeViewModel;

        public static double MonCompteFidBlockSize = 205;
        public static double MonCompteNoFidBlockSize = 220;
        public static double NormalBlockSize = 100;
        public const double BigBlockSize = 180;
        public const double SmallBlockSize = 120;
        public static double ProspectusBlockSize = 390;
        public const double MarketBlockSize = 300;
        public const double ScanAchatBlockSize = 240;
        public const double NewActuBlockSize = 436;
        public const float BannersImageRatio = 0.43333334f;
        public const float BannersGamesImageRatio = 0.21333334f;

        public HomeView()
        {
            InitializeComponent();
        }

        public override void OnAppearing()
        {
            // All three messages lead to the same full rebuild, run on the UI thread because the
            // grid's children are changed.
            Messenger.Default.Register<DisplayDataOnHome>(this, obj =>
            {
                ThreadHelper.InvokeOnUIThread(() => CreateOrUpdateBlocks());
            });

            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, obj =>
            {
                ThreadHelper.InvokeOnUIThread(() => CreateOrUpdateBlocks());
            });

            Messenger.Default.Register<FidelityCardDeletedMsg>(this, obj =>
            {
                ThreadHelper.InvokeOnUIThread(() => CreateOrUpdateBlocks());
            });

            base.OnAppearing();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            // Pairs with the registrations in OnAppearing, so showing the view again does not
            // stack duplicate handlers.
            Messenger.Default.Unregister(this);

            base.OnDisappearing(mustPersist);
        }

        /// <summary>
        /// Cette méthode s'occupe de générer les blocks en fonction des éléments contenus dans le dictionnaire récupéré dans le Service HomeData
        /// </summary>
        private void CreateOrUpdateBlocks()
        {
            // The finally block commits the batch even when the rebuild throws, and any exception
            // is only logged.
            try
            {
                // we need some data to create view
                if ((HomeLayout == null) || (CurrentVM == null) || (CurrentVM.HomeInformation == null) || (!CurrentVM.BlocksDictionary.Any()))
                    return;

                // The order by element is the one that has priority for the views' order
                var orderedTypes = CurrentVM.BlocksDictionary.OrderBy(kv => kv.Value)
                                                       .Select(kV => kV.Key)
                                                       .ToList();

                // Row index for the next placed block; it assumes the grid already has at least as
                // many RowDefinitions as blocks placed.
                var currentRow = 0;

                HomeLayout.BatchBegin();

                // Starts as every child except the two labels; a child found reused below is
                // struck off, and whatever remains is removed afterwards.
                var viewToCheckInBlocksDictionary = HomeLayout.Children.Where(child => (child != LabelTermsAndCoditions) &&
                                                                                       (child != LabelVersion)).ToList();

                var viewToAdd = new List<View>();

                // we set our widgets type in the grid
                foreach (var orderedType in orderedTypes)
                {
                    var viewType = HomeBlockFactory.GetAppropriateBlockType(orderedType, CurrentVM);
                    // An existing child is matched only by its exact runtime type, so one child
                    // stands for one block type.
                    var wantedView = HomeLayout.Children.FirstOrDefault(childControl =>
                    {
                        return childControl.GetType() == viewType;
                    });

                    if (wantedView == null)
                    {
                        wantedView = HomeBlockFactory.CreateBlock(orderedType, CurrentVM);
                        if (wantedView != null)
                            viewToAdd.Add(wantedView);
                    }
                    else
                    {
                        viewToCheckInBlocksDictionary.Remove(wantedView);
                    }

                    if (wantedView != null)
                    {
                        // The row is 10 taller than the block to fit the extra bottom margin; for
                        // example, a HeightRequest of 180 gives a row of 190.
                        HomeLayout.RowDefinitions[currentRow].Height = wantedView.HeightRequest + 10;
                        Grid.SetRow(wantedView, currentRow++);
                    }
                }

                foreach (var viewToRemove in viewToCheckInBlocksDictionary)
                {
                    HomeLayout.Children.Remove(viewToRemove);
                }

                foreach (var toAdd in viewToAdd)
                {
                    // The margin is widened only for newly created blocks, so reused blocks do not
                    // gain another 10 on each rebuild.
                    toAdd.Margin = new Thickness(toAdd.Margin.Left, toAdd.Margin.Top, toAdd.Margin.Right, toAdd.Margin.Bottom + 10);                    
                    HomeLayout.Children.Add(toAdd);
                }

                // all non initialized rows should have a 0 height
                while (currentRow < HomeLayout.RowDefinitions.Count)
                {
                    // Rows left over after the last placed block fall back to automatic height.
                    HomeLayout.RowDefinitions[currentRow].Height = GridLength.Auto;
                    currentRow++;
                }

                LabelTermsAndCoditions.IsVisible = true;
                LabelVersion.IsVisible = true;
 
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Crash Generation UI Home :" + ex.Message);
            }
            finally
            {
                HomeLayout?.BatchCommit();
            }
        }
    }
}
