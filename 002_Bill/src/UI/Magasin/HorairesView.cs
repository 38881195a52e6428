/*
 * Lists the opening hours as rows built in code from a BindableLayout over Horaires. Each row is a
 * two-column grid bound to one Horaire. A trigger on both labels makes the row bold when that
 * Horaire is today.
 */
using System.Collections.Generic;
using Bill.Models.Magasin;
using Xamarin.Forms;

namespace Bill.UI.Magasin
{
    /// <summary>
    /// The weekly opening hours, one row per day (day, then its hours); today's row is in bold.
    /// </summary>
    public class HorairesView : ContentView
    {
        public static readonly BindableProperty HorairesProperty = BindableProperty.Create(nameof(Horaires), typeof(List<Horaire>), typeof(HorairesView), null);

        public List<Horaire> Horaires { get => (List<Horaire>)GetValue(HorairesProperty); set => SetValue(HorairesProperty, value); }

        public HorairesView()
        {
            var list = new StackLayout { Spacing = 8 };
            BindableLayout.SetItemTemplate(list, new DataTemplate(CreateRow));
            // The source is the view itself, so rows follow the Horaires property whatever the
            // view's BindingContext is. A null list shows no rows.
            list.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(Horaires), source: this));
            Content = list;
        }

        private static View CreateRow()
        {
            var day = new Label { FontSize = (double)Application.Current.Resources["FontSizeBody2"] };
            day.SetBinding(Label.TextProperty, nameof(Horaire.Day));
            var hours = new Label { HorizontalTextAlignment = TextAlignment.End, FontSize = (double)Application.Current.Resources["FontSizeBody2"] };
            hours.SetBinding(Label.TextProperty, nameof(Horaire.HoraireDisplay));
            foreach (var label in new[] { day, hours })
                label.Triggers.Add(new DataTrigger(typeof(Label)) { Binding = new Binding(nameof(Horaire.IsToday)), Value = true, Setters = { new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold } } });

            // Two equal star columns: the day sits on the left and the hours are right-aligned in
            // the right half.
            var row = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };
            row.Children.Add(day);
            row.Children.Add(hours, 1, 0);
            return row;
        }
    }
}
