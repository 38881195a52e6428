// Stand-in for the Forms Android renderers: lays the shown pages out on a phone-sized screen and draws what is visible as text lines, keeping what a user can act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>One piece of the screen a user can name: a text, an image name, a field, a list item.</summary>
    internal sealed class Atom
    {
        public Atom(string text, Element element)
        {
            Text = text;
            Element = element;
        }

        public string Text { get; }

        public Element Element { get; }

        /// <summary>A web page's link or button: what a tap on it does.</summary>
        public Action Tapped { get; set; }

        /// <summary>A web page's field: takes what the user types.</summary>
        public Action<string> Typed { get; set; }
    }

    internal sealed class TextRenderer
    {
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> ItemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<VisualElement, object> FocusHooked = new ConditionalWeakTable<VisualElement, object>();
        static readonly Dictionary<(Type, string), BindableProperty> PropertyCache = new Dictionary<(Type, string), BindableProperty>();

        readonly List<Atom> _atoms = new List<Atom>();
        readonly Dictionary<Element, (ItemsView View, object Item)> _itemRoots = new Dictionary<Element, (ItemsView, object)>();
        readonly Dictionary<Cell, (ListView View, int Group, int Index)> _cells = new Dictionary<Cell, (ListView, int, int)>();

        public IReadOnlyList<Atom> Atoms => _atoms;

        /// <summary>Visible fields, pickers and switches, in screen order.</summary>
        public List<VisualElement> Controls { get; } = new List<VisualElement>();

        /// <summary>Visible carousels and views with a swipe gesture, in screen order.</summary>
        public List<View> Swipeables { get; } = new List<View>();

        /// <summary>Visible refresh views and lists a user can pull down, in screen order.</summary>
        public List<View> Refreshables { get; } = new List<View>();

        public List<string> Lines { get; } = new List<string>();

        public IReadOnlyList<Dialog> Dialogs { get; private set; } = new List<Dialog>();

        public bool TryGetItem(Element root, out ItemsView view, out object item)
        {
            bool found = _itemRoots.TryGetValue(root, out var entry);
            (view, item) = entry;
            return found;
        }

        public bool TryGetRow(Cell cell, out ListView view, out int group, out int index)
        {
            bool found = _cells.TryGetValue(cell, out var entry);
            (view, group, index) = entry;
            return found;
        }

        public static TextRenderer Render(Platform platform)
        {
            var renderer = new TextRenderer();
            if (platform == null)
                return renderer;
            IReadOnlyList<Page> roots = platform.Roots;
            // A modal page covers what is under it: only the top root is drawn (as on the phone).
            Page top = roots.LastOrDefault();
            if (top != null)
            {
                Prepare(top, new Rectangle(0, 0, AndroidDeviceInfo.Width, AndroidDeviceInfo.Height));
                renderer.Lines.AddRange(renderer.Visit(top));
            }
            renderer.Dialogs = platform.Dialogs.ToList();
            foreach (Dialog dialog in renderer.Dialogs)
                renderer.Lines.AddRange(DialogLines(dialog));
            return renderer;
        }

        static IEnumerable<string> DialogLines(Dialog dialog)
        {
            yield return "=== " + (dialog.Title ?? "") + " ===";
            if (!string.IsNullOrEmpty(dialog.Message))
                yield return dialog.Message;
            if (dialog.HasInput)
                yield return "{" + dialog.Placeholder + ": " + dialog.Input + "}";
            yield return string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]"));
        }

        /// <summary>Gives every element of the tree its native side (as renderers do) and lays it out in <paramref name="bounds"/>.</summary>
        internal static void Prepare(VisualElement root, Rectangle bounds)
        {
            Enable(root);
            if (root.Bounds != bounds)
                root.Layout(bounds);
            ForceLayout(root);
        }

        static void Enable(Element element)
        {
            if (element is WebView web)
                WebPage.Of(web);
            if (element is VisualElement visual)
            {
                if (!visual.IsPlatformEnabled)
                    visual.IsPlatformEnabled = true;
                if (!FocusHooked.TryGetValue(visual, out _))
                {
                    FocusHooked.Add(visual, null);
                    visual.FocusChangeRequested += (sender, args) =>
                    {
                        Screen.SetFocus((VisualElement)sender, args.Focus);
                        // Every focus request is reported as granted here, whereas the Forms
                        // Android renderers report whether the native view actually took focus, so
                        // a request there can fail.
                        args.Result = true;
                    };
                    // As a renderer's packager does: a child added later gets its native side at once.
                    visual.ChildAdded += (sender, args) => Enable(args.Element);
                    Renderers.Create(visual);
                }
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }

        static void ForceLayout(Element element)
        {
            if (element is Page page)
                page.ForceLayout();
            else if (element is Layout layout)
                layout.ForceLayout();
            foreach (Element child in ((IElementController)element).LogicalChildren)
                ForceLayout(child);
        }

        List<string> Visit(Element element)
        {
            var lines = new List<string>();
            if (element is VisualElement visual && !IsShown(visual))
                return lines;
            if (element is InputView || element is Picker || element is DatePicker || element is TimePicker || element is Switch || element is CheckBox)
                Controls.Add((VisualElement)element);
            if (element is View swiped && (swiped.GestureRecognizers.Any(g => g is SwipeGestureRecognizer) || Property(swiped, "Position") != null && Property(swiped, "ItemsSource") != null))
                Swipeables.Add(swiped);
            if (element is RefreshView refreshing && refreshing.IsEnabled || element is ListView pulled && pulled.IsPullToRefreshEnabled)
                Refreshables.Add((View)element);
            switch (element)
            {
                case NavigationPage navigation:
                    Page current = navigation.CurrentPage;
                    if (current != null && NavigationPage.GetHasNavigationBar(current))
                        lines.Add(TitleBar(current, navigation.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(current)));
                    if (current != null)
                        lines.AddRange(Visit(current));
                    return lines;
                case TabbedPage tabbed:
                    lines.Add("Tabs: " + string.Join(" ", tabbed.Children.Select(p => p == tabbed.CurrentPage ? Add("[*" + p.Title + "*]", p.Title, p) : Add("[" + p.Title + "]", p.Title, p))));
                    if (tabbed.CurrentPage != null)
                        lines.AddRange(Visit(tabbed.CurrentPage));
                    return lines;
                case FlyoutPage flyout:
                    if (flyout.IsPresented && flyout.Flyout != null)
                        lines.AddRange(Visit(flyout.Flyout));
                    else if (flyout.Detail != null)
                        lines.AddRange(Visit(flyout.Detail));
                    return lines;
                case CarouselPage carouselPage:
                    if (carouselPage.CurrentPage != null)
                        lines.AddRange(Visit(carouselPage.CurrentPage));
                    return lines;
                case Label label:
                    string text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text))
                        lines.AddRange(text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => Add(l, l, label)));
                    return Tappable(label, lines);
                case Button button:
                    string caption = Join(new[] { ImageText(button.ImageSource, button), ButtonText(button) });
                    lines.Add(Disabled(button, "[" + caption + "]"));
                    if (!string.IsNullOrEmpty(button.Text))
                        Add(ButtonText(button), button.Text, button);
                    return lines;
                case ImageButton imageButton:
                    lines.Add(Disabled(imageButton, "[" + ImageText(imageButton.Source, imageButton) + "]"));
                    return lines;
                case Entry _:
                case Editor _:
                case SearchBar _:
                    lines.Add(Disabled((View)element, FieldText((InputView)element)));
                    return lines;
                case Picker picker:
                    string chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    Add(chosen, picker.Title, picker);
                    lines.Add(Disabled(picker, "<" + (picker.Title ?? "") + ": " + chosen + ">"));
                    return lines;
                case DatePicker datePicker:
                    lines.Add(Disabled(datePicker, "<" + datePicker.Date.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format) + ">"));
                    return lines;
                case TimePicker timePicker:
                    lines.Add(Disabled(timePicker, "<" + DateTime.Today.Add(timePicker.Time).ToString(string.IsNullOrEmpty(timePicker.Format) ? "t" : timePicker.Format) + ">"));
                    return lines;
                case Switch toggle:
                    lines.Add(Disabled(toggle, toggle.IsToggled ? "(on)" : "(off)"));
                    return lines;
                case CheckBox check:
                    lines.Add(Disabled(check, check.IsChecked ? "[x]" : "[ ]"));
                    return lines;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        lines.Add("(loading)");
                    return lines;
                case ProgressBar progress:
                    lines.Add("(progress " + Math.Round(progress.Progress * 100) + "%)");
                    return lines;
                case WebView web:
                    return WebLines(web);
                case ListView list:
                    return ListViewLines(list);
                case CarouselView carousel:
                    return CarouselLines(carousel, carousel.ItemsSource, carousel.ItemTemplate, carousel.Position);
                case ItemsView items:
                    return ItemsViewLines(items);
                case RefreshView refresh when refresh.IsRefreshing:
                    lines.Add("(refreshing)");
                    break;
            }
            if (element is View view && !(element is Layout) && ((IElementController)element).LogicalChildren.Count == 0)
                return LeafLines(view, lines);
            lines.AddRange(ChildrenLines(element));
            return Tappable(element, lines);
        }

        // A web page: its address, then its text with [links] and [buttons] to tap and {fields} to type into.
        List<string> WebLines(WebView web)
        {
            WebPage page = WebPage.Of(web);
            var lines = new List<string>();
            if (page.Url != null)
                lines.Add(Add("(web " + page.Url + ")", page.Url, web));
            foreach (List<WebPage.Part> line in page.Lines)
                lines.Add(Join(line.Select(part =>
                {
                    if (!string.IsNullOrWhiteSpace(part.Text))
                        _atoms.Add(new Atom(part.Text, web) { Tapped = part.Tap, Typed = part.Field == null ? null : text => part.Field.Value = text });
                    return part.Field != null ? "{" + part.Text + ": " + part.Field.Value + "}" : part.Tap != null ? "[" + part.Text + "]" : part.Text;
                })));
            return lines;
        }

        // A view of no Forms kind (a package's or the app's own control): an image if it has an image source, a carousel if it has items and a position.
        List<string> LeafLines(View view, List<string> lines)
        {
            if (Property(view, "Source")?.ReturnType == typeof(ImageSource))
                lines.Add(ImageText(view.GetValue(Property(view, "Source")) as ImageSource, view));
            else if (Property(view, "ItemsSource") is BindableProperty itemsSource && Property(view, "Position") is BindableProperty position)
                lines.AddRange(CarouselLines(view, view.GetValue(itemsSource) as IEnumerable, Property(view, "ItemTemplate") is BindableProperty template ? view.GetValue(template) as DataTemplate : null, (int)view.GetValue(position)));
            return Tappable(view, lines);
        }

        List<string> ChildrenLines(Element element)
        {
            List<Element> children = VisibleChildren(element);
            var lines = new List<string>();
            if (element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal
                || element is FlexLayout flex && (flex.Direction == FlexDirection.Row || flex.Direction == FlexDirection.RowReverse))
            {
                string line = Join(children.Select(c => Join(Visit(c))));
                if (line.Length > 0)
                    lines.Add(line);
                return lines;
            }
            if (element is Grid)
            {
                foreach (var row in children.OfType<View>().GroupBy(Grid.GetRow).OrderBy(g => g.Key))
                {
                    var cells = row.GroupBy(Grid.GetColumn).OrderBy(g => g.Key).ToList();
                    if (cells.Count == 1)
                    {
                        foreach (View child in cells[0])
                            lines.AddRange(Visit(child));
                        continue;
                    }
                    string line = Join(cells.Select(cell => Join(cell.SelectMany(Visit))));
                    if (line.Length > 0)
                        lines.Add(line);
                }
                return lines;
            }
            foreach (Element child in children)
                lines.AddRange(Visit(child));
            return lines;
        }

        // Children not hidden by a later sibling drawn over them, nor moved out of their parent by a translation.
        static List<Element> VisibleChildren(Element element)
        {
            List<Element> children = ((IElementController)element).LogicalChildren.ToList();
            if (!(element is Layout parent) || element is ScrollView)
                return children;
            var visible = new List<Element>();
            for (int i = 0; i < children.Count; i++)
            {
                if (!(children[i] is VisualElement child))
                {
                    visible.Add(children[i]);
                    continue;
                }
                if (!IsShown(child) || TranslatedOut(child, parent))
                    continue;
                bool covered = false;
                for (int j = i + 1; j < children.Count && !covered; j++)
                    covered = children[j] is VisualElement over && IsShown(over) && !TranslatedOut(over, parent) && Contains(Clipped(over, parent), Clipped(child, parent)) && IsOpaque(over, 3);
                if (!covered)
                    visible.Add(child);
            }
            return visible;
        }

        static bool IsShown(VisualElement visual) => visual.IsVisible && visual.Opacity > 0.01 && visual.HeightRequest != 0 && visual.WidthRequest != 0;

        static Rectangle Drawn(VisualElement visual) => new Rectangle(visual.X + visual.TranslationX, visual.Y + visual.TranslationY, visual.Width, visual.Height);

        // What shows of a child inside its parent (Android clips children to their parent).
        static Rectangle Clipped(VisualElement child, VisualElement parent) => HasSize(parent) ? Drawn(child).Intersect(new Rectangle(0, 0, parent.Width, parent.Height)) : Drawn(child);

        static bool HasSize(VisualElement visual) => visual.Width > 0 && visual.Height > 0;

        static bool TranslatedOut(VisualElement child, VisualElement parent)
        {
            if ((child.TranslationX == 0 && child.TranslationY == 0) || !HasSize(child) || !HasSize(parent))
                return false;
            return !Drawn(child).IntersectsWith(new Rectangle(0, 0, parent.Width, parent.Height));
        }

        static bool Contains(Rectangle outer, Rectangle inner) => outer.Width > 0 && outer.Height > 0 && inner.Width > 0 && inner.Height > 0
            && outer.Left <= inner.Left + 1 && outer.Top <= inner.Top + 1 && outer.Right >= inner.Right - 1 && outer.Bottom >= inner.Bottom - 1;

        static bool IsOpaque(VisualElement visual, int depth)
        {
            if (!visual.BackgroundColor.IsDefault && visual.BackgroundColor.A > 0 || visual is BoxView box && !box.Color.IsDefault && box.Color.A > 0)
                return true;
            if (depth == 0 || !HasSize(visual))
                return false;
            var whole = new Rectangle(0, 0, visual.Width, visual.Height);
            return ((IElementController)visual).LogicalChildren.OfType<VisualElement>().Any(c => IsShown(c) && Contains(Drawn(c), whole) && IsOpaque(c, depth - 1));
        }

        // A tappable container draws as one bracketed line.
        List<string> Tappable(Element element, List<string> lines)
        {
            if (lines.Count == 0 || !(element is View view) || !view.GestureRecognizers.Any(g => g is TapGestureRecognizer || g is ClickGestureRecognizer))
                return lines;
            return new List<string> { Disabled(view, "[" + Join(lines) + "]") };
        }

        string TitleBar(Page page, bool back)
        {
            string bar = (back ? "< " : "") + "# " + Add(page.Title ?? "", page.Title, page);
            foreach (ToolbarItem item in page.ToolbarItems)
                bar += "  [" + Add(item.Text ?? ImageText(item.IconImageSource, item), item.Text, item) + "]";
            return bar;
        }

        List<string> ListViewLines(ListView list)
        {
            var lines = new List<string>();
            if (list.HeaderElement != null)
                lines.AddRange(Visit(list.HeaderElement));
            ITemplatedItemsList<Cell> rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < rows.Count; g++)
                {
                    ITemplatedItemsList<Cell> group = rows.GetGroup(g);
                    string header = Join(CellLines(group.HeaderContent, list.Width));
                    if (header.Length > 0)
                        lines.Add("## " + header);
                    for (int i = 0; i < group.Count; i++)
                        lines.Add(RowLine(list, group[i], g, i, list.SelectedItem != null && group[i].BindingContext == list.SelectedItem));
                }
            }
            else
            {
                for (int i = 0; i < rows.Count; i++)
                    lines.Add(RowLine(list, rows[i], -1, i, list.SelectedItem != null && rows[i].BindingContext == list.SelectedItem));
            }
            if (list.FooterElement != null)
                lines.AddRange(Visit(list.FooterElement));
            return lines;
        }

        string RowLine(ListView list, Cell cell, int group, int index, bool selected)
        {
            _cells[cell] = (list, group, index);
            return (selected ? "> " : "- ") + Join(CellLines(cell, list.Width), " · ");
        }

        List<string> CellLines(Cell cell, double width)
        {
            switch (cell)
            {
                case ViewCell viewCell when viewCell.View != null:
                    PrepareItem(viewCell.View, width);
                    return Visit(viewCell.View);
                case ImageCell imageCell:
                    return new List<string> { Join(new[] { ImageText(imageCell.ImageSource, cell), Add(imageCell.Text, imageCell.Text, cell), Add(imageCell.Detail, imageCell.Detail, cell) }) };
                case TextCell textCell:
                    return new List<string> { Join(new[] { Add(textCell.Text, textCell.Text, cell), Add(textCell.Detail, textCell.Detail, cell) }) };
                case SwitchCell switchCell:
                    return new List<string> { Join(new[] { Add(switchCell.Text, switchCell.Text, cell), switchCell.On ? "(on)" : "(off)" }) };
                case EntryCell entryCell:
                    return new List<string> { Join(new[] { Add(entryCell.Label, entryCell.Label, cell), "{" + entryCell.Placeholder + ": " + entryCell.Text + "}" }) };
                default:
                    return new List<string>();
            }
        }

        static void PrepareItem(View view, double width)
        {
            Enable(view);
            double w = width > 0 ? width : AndroidDeviceInfo.Width;
            SizeRequest size = view.Measure(w, double.PositiveInfinity, MeasureFlags.IncludeMargins);
            Prepare(view, new Rectangle(0, 0, w, Math.Max(1, size.Request.Height)));
        }

        List<string> ItemsViewLines(ItemsView items)
        {
            var lines = new List<string>();
            if (items is StructuredItemsView structured)
                lines.AddRange(Supplement(items, structured.Header, structured.HeaderTemplate));
            List<object> source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
                lines.AddRange(Supplement(items, items.EmptyView, items.EmptyViewTemplate));
            else if (items is GroupableItemsView groupable && groupable.IsGrouped)
            {
                foreach (object group in source)
                {
                    string header = Join(Supplement(items, group, groupable.GroupHeaderTemplate));
                    if (header.Length > 0)
                        lines.Add("## " + header);
                    foreach (object item in (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        lines.Add(ItemLine(items, item));
                }
            }
            else
            {
                foreach (object item in source)
                    lines.Add(ItemLine(items, item));
            }
            if (items is StructuredItemsView footed)
                lines.AddRange(Supplement(items, footed.Footer, footed.FooterTemplate));
            return lines;
        }

        string ItemLine(ItemsView items, object item)
        {
            bool selected = items is SelectableItemsView selectable && (selectable.SelectedItem == item || selectable.SelectedItems?.Contains(item) == true);
            return (selected ? "> " : "- ") + Join(Visit(ItemView(items, item, items.ItemTemplate)), " · ");
        }

        List<string> CarouselLines(View carousel, IEnumerable itemsSource, DataTemplate template, int position)
        {
            List<object> source = itemsSource?.Cast<object>().ToList() ?? new List<object>();
            var lines = new List<string>();
            if (source.Count == 0)
                return lines;
            position = Math.Max(0, Math.Min(position, source.Count - 1));
            lines.Add("Carousel " + (position + 1) + "/" + source.Count + ":");
            lines.AddRange(Visit(ItemView(carousel, source[position], template)));
            return lines;
        }

        // A header, footer or empty view: a view, a text, or an object drawn by a template.
        List<string> Supplement(ItemsView items, object content, DataTemplate template)
        {
            if (content == null)
                return new List<string>();
            if (content is View view)
            {
                if (view.Parent == null)
                    items.AddLogicalChild(view);
                PrepareItem(view, items.Width);
                return Visit(view);
            }
            if (template == null)
            {
                string text = content.ToString();
                return new List<string> { Add(text, text, items) };
            }
            return Visit(ItemView(items, content, template));
        }

        // The view a template gives an item, made once per item and kept while the item stays in the list (as a recycled cell would).
        View ItemView(View owner, object item, DataTemplate template)
        {
            var key = owner as ItemsView;
            Dictionary<object, View> cache = key == null ? new Dictionary<object, View>(ReferenceEqualityComparer.Instance) : ItemViews.GetValue(key, k => new Dictionary<object, View>(ReferenceEqualityComparer.Instance));
            if (!cache.TryGetValue(item, out View view))
            {
                object content = template == null ? null : (template is DataTemplateSelector selector ? selector.SelectTemplate(item, owner) : template).CreateContent();
                view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                if (key != null)
                    key.AddLogicalChild(view);
                else
                    view.Parent = owner;
                cache[item] = view;
            }
            PrepareItem(view, owner.Width);
            if (key != null)
                _itemRoots[view] = (key, item);
            return view;
        }

        string Add(string display, string name, Element element)
        {
            if (!string.IsNullOrWhiteSpace(name))
                _atoms.Add(new Atom(name.Trim(), element));
            return display;
        }

        string ImageText(ImageSource source, Element element)
        {
            string name = ImageName(source);
            return name == null ? null : Add("(img " + name + ")", name, element);
        }

        string ButtonText(Button button) => Transform(button.Text, button.TextTransform);

        string FieldText(InputView input)
        {
            string placeholder = input is Entry entry ? entry.Placeholder : input is Editor editor ? editor.Placeholder : ((SearchBar)input).Placeholder;
            string text = input.Text ?? "";
            if (input is Entry secret && secret.IsPassword)
                text = new string('•', text.Length);
            Add(placeholder, placeholder, input);
            return "{" + (placeholder ?? input.AutomationId ?? "") + ": " + text + "}";
        }

        static string Disabled(VisualElement visual, string text) => visual.IsEnabled ? text : text + " (disabled)";

        static string Join(IEnumerable<string> parts, string separator = "  ") => string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)));

        internal static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return null;
                case FileImageSource file:
                    return string.IsNullOrEmpty(file.File) ? null : file.File;
                case UriImageSource uri:
                    return uri.Uri == null ? null : System.IO.Path.GetFileName(uri.Uri.AbsolutePath);
                case FontImageSource font:
                    return font.Glyph;
                default:
                    return source.GetType().Name.Replace("ImageSource", "").ToLowerInvariant();
            }
        }

        internal static string LabelText(Label label)
        {
            string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => Transform(s.Text, s.TextTransform))) : label.Text;
            if (label.TextType == TextType.Html)
                text = StripHtml(text);
            return Transform(text, label.TextTransform);
        }

        static string StripHtml(string html) => WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html ?? "", "<br\\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", ""));

        static string Transform(string text, TextTransform transform) => text == null ? null : transform == TextTransform.Uppercase ? text.ToUpperInvariant() : transform == TextTransform.Lowercase ? text.ToLowerInvariant() : text;

        internal static BindableProperty Property(BindableObject bindable, string name)
        {
            var key = (bindable.GetType(), name);
            lock (PropertyCache)
            {
                if (!PropertyCache.TryGetValue(key, out BindableProperty property))
                {
                    property = bindable.GetType().GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
                    PropertyCache[key] = property;
                }
                return property;
            }
        }
    }
}
