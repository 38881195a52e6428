/*
 * Built the same way as DragNDropListViewV2: a ListView with a bindable drag switch that defaults
 * to false, a bindable command, and InvokeListChanged, which passes a list of memo entries to that
 * command.
 */
using System.Collections.Generic;
using Bill.Helpers;
using Xamarin.Forms;
using Bill.UI.ListeMemo;

namespace Bill.Controls
{
    public class ListViewWithDragAndDrop : ListView
    {
        public bool IsDragEnabled
        {
            get => (bool)GetValue(IsDragEnabledProperty);

            set => SetValue(IsDragEnabledProperty, value);
        }
        
        public Command ListChangedCommand
        {
            get => (Command)GetValue(ListChangedCommandProperty);
            set => SetValue(ListChangedCommandProperty, value);
        }

        public void InvokeListChanged(List<MemoEntryViewModel> test)
        {
            // Nothing runs when no command is bound; CanExecute is checked with null, not with the
            // list that is passed to Execute.
            if (ListChangedCommand != null && ListChangedCommand.CanExecute(null))
            {
                ListChangedCommand.Execute(test);
            }
        }

        public static readonly BindableProperty ListChangedCommandProperty = BindableProperty.Create(
            nameof(ListChangedCommand),
            typeof(Command<List<MemoEntryViewModel>>),
            typeof(ListViewWithDragAndDrop),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty IsDragEnabledProperty = BindableProperty.Create(
            nameof(IsDragEnabled),
            typeof(bool),
            typeof(ListViewWithDragAndDrop),
            false,
            BindingMode.OneWay);
    }
}
