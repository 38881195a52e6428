/*
 * Builds the memo list screen in code and binds its controls to ListeMemoViewModel.
 */
using System.Collections.Generic;


using Xamarin.Forms;

namespace Bill.UI.ListeMemo
{
    public partial class ListeMemoView : Bill.Controls.Navigation.TabContentView
    {
        private Bill.Controls.Navigation.TabContentView ListeMemoViewInstance;
        private Bill.Controls.Containers.CollectionViewExtended MemoListeView;

        /// <summary>
        /// The empty-state panel shares row 1 with the list and is drawn above it.
        /// </summary>
        private void InitializeComponent()
        {
            ListeMemoViewInstance = this;

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var emptyLayout = new StackLayout();
            emptyLayout.SetBinding(IsVisibleProperty, nameof(ListeMemoViewModel.IsListEmpty));

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(ListeMemoViewModel.IsRefreshing));
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(ListeMemoViewModel.RefreshCommand));

            MemoListeView = new Bill.Controls.Containers.CollectionViewExtended();
            MemoListeView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ListeMemoViewModel.List));
            refreshView.Content = MemoListeView;

            var headerLayout = new StackLayout();
            var sousTitreLabel = new Label();
            sousTitreLabel.SetBinding(Label.TextProperty, nameof(ListeMemoViewModel.SousTitre));
            headerLayout.Children.Add(sousTitreLabel);

            var headerAddButton = new Button();
            headerAddButton.SetBinding(IsVisibleProperty, nameof(ListeMemoViewModel.IsMc18));
            headerAddButton.SetBinding(Button.CommandProperty, nameof(ListeMemoViewModel.AddItemRequestCommand));
            headerLayout.Children.Add(headerAddButton);

            var emptyAddButton = new Button();
            emptyAddButton.SetBinding(IsVisibleProperty, nameof(ListeMemoViewModel.IsMc18));
            emptyAddButton.SetBinding(Button.CommandProperty, nameof(ListeMemoViewModel.AddItemRequestCommand));
            emptyLayout.Children.Add(emptyAddButton);

            var bottomBar = new StackLayout { Orientation = StackOrientation.Horizontal };
            var emptyTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding(nameof(ListeMemoViewModel.IsListEmpty)),
                Value = true
            };
            emptyTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            bottomBar.Triggers.Add(emptyTrigger);

            var allItemsCheckBox = new CheckBox();
            allItemsCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ListeMemoViewModel.AllItemsCheckboxSelected));
            allItemsCheckBox.CheckedChanged += (sender, e) =>
            {
                var command = (BindingContext as ListeMemoViewModel)?.BottomCheckboxSelectedChangedCommand;
                if (command != null && command.CanExecute(e.Value))
                    command.Execute(e.Value);
            };
            bottomBar.Children.Add(allItemsCheckBox);

            var deleteButton = new Button();
            deleteButton.SetBinding(OpacityProperty, nameof(ListeMemoViewModel.IsAnyItemSelectedOpacity));
            deleteButton.SetBinding(Button.CommandProperty, nameof(ListeMemoViewModel.DeleteSelectedCommand));
            bottomBar.Children.Add(deleteButton);

            var reOrderButton = new Button();
            reOrderButton.SetBinding(OpacityProperty, nameof(ListeMemoViewModel.IsAnyItemSelectedOpacity));
            reOrderButton.SetBinding(Button.CommandProperty, nameof(ListeMemoViewModel.ReOrderCommand));
            bottomBar.Children.Add(reOrderButton);

            grid.Children.Add(headerLayout, 0, 0);
            grid.Children.Add(refreshView, 0, 1);
            grid.Children.Add(emptyLayout, 0, 1);
            grid.Children.Add(bottomBar, 0, 2);

            Content = grid;
        }
    }
}
