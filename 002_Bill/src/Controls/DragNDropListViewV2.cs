/*
 * Extends ListView with two bindable settings, a drag switch that defaults to false and a command,
 * plus InvokeListChanged, which passes a list of memo entries to that command.
 */
using System.Collections.Generic;
using Bill.Helpers;
using Bill.UI.ListeMemo;
using Xamarin.Forms;

namespace Bill.Controls
{
    public class DragNDropListViewV2 : ListView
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
            // CanExecute is called with null rather than with the list, and nothing runs when no
            // command is bound.
            if (ListChangedCommand != null && ListChangedCommand.CanExecute(null))
            {
                ListChangedCommand.Execute(test);
            }
        }

        public static readonly BindableProperty ListChangedCommandProperty = BindableProperty.Create(
            nameof(ListChangedCommand),
            typeof(Command<List<MemoEntryViewModel>>),
            typeof(DragNDropListViewV2),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty IsDragEnabledProperty = BindableProperty.Create(
            nameof(IsDragEnabled),
            typeof(bool),
            typeof(DragNDropListViewV2),
            false,
            BindingMode.OneWay);
    }
}
