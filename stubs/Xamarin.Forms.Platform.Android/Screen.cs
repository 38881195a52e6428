// Stand-in for the user's touches on the Android views: what the host reads from the screen and the actions it takes there (run them on the main thread).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    public static class Screen
    {
        const string NotTappable = "not tappable";
        static VisualElement _focused;

        /// <summary>The shown page, its modals' top and open dialogs, as text lines.</summary>
        public static string Text => string.Join("\n", Render().Lines);

        /// <summary>Gives new elements their native side and lays the shown page out, as a frame does (layout can start work of its own).</summary>
        public static void Layout() => Render();

        /// <summary>Taps what shows <paramref name="text"/> (a text, an image name, a field's placeholder; a button first): the renderer under it that takes the touch, else the nearest button, gesture, list row or control under it; "TEXT#N" the N-th of those showing TEXT. Null when done, else why not.</summary>
        public static string Tap(string text)
        {
            int hash = text.LastIndexOf('#'), skip = 0;
            if (hash > 0 && int.TryParse(text.Substring(hash + 1), out int nth) && nth > 0)
                (text, skip) = (text.Substring(0, hash), nth - 1);
            TextRenderer screen = Render();
            if (screen.Dialogs.Count > 0)
            {
                Dialog dialog = screen.Dialogs.Last();
                string button = Best(dialog.Buttons, text, b => b);
                if (button == null)
                    return "no button '" + text + "' in the dialog";
                dialog.Press(button);
                return null;
            }
            List<Atom> found = Best(screen.Atoms, text).OrderBy(a => Score(a.Text, text) == 2 ? 0 : 1).ThenBy(a => a.Element is Button ? 0 : 1).Skip(skip).ToList();
            foreach (Atom atom in found)
            {
                if (atom.Tapped != null)
                {
                    atom.Tapped();
                    return null;
                }
                if (Touches.Tap(atom.Element))
                    return null;
                string result = Fire(screen, atom.Element, atom.Element);
                if (result != NotTappable)
                    return result;
            }
            return found.Count == 0 ? "no '" + text + "' on screen" : "'" + text + "' is not tappable";
        }

        /// <summary>Types <paramref name="text"/> into the field named by its placeholder, automation id, label or content, then presses the keyboard's done key (unless not <paramref name="done"/>: the field keeps the keyboard).</summary>
        public static string Type(string field, string text, bool done = true)
        {
            TextRenderer screen = Render();
            Dialog prompt = screen.Dialogs.LastOrDefault();
            if (prompt != null)
            {
                if (!prompt.HasInput)
                    return "the dialog has no field";
                prompt.Input = text;
                return null;
            }
            string error = FindEnabled(screen, field, "field", c => c is InputView input && !input.IsReadOnly, out VisualElement found);
            Atom webField = Best(screen.Atoms.Where(a => a.Typed != null).ToList(), field).FirstOrDefault();
            if (found == null && webField != null)
            {
                webField.Typed(text);
                return null;
            }
            if (error != null)
                return error;
            var input = (InputView)found;
            SetFocus(input, true);
            input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
            if (!done)
                return null;
            if (input is Entry entry)
                entry.SendCompleted();
            else if (input is SearchBar search)
                search.OnSearchButtonPressed();
            SetFocus(input, false);
            if (input is Editor editor)
                editor.SendCompleted();
            return null;
        }

        /// <summary>Chooses <paramref name="item"/> in the picker named by its title, automation id, label or current choice.</summary>
        public static string Pick(string picker, string item)
        {
            TextRenderer screen = Render();
            string error = FindEnabled(screen, picker, "picker", c => c is Picker || c is DatePicker, out VisualElement control);
            if (error != null)
                return error;
            if (control is DatePicker datePicker)
            {
                if (!DateTime.TryParse(item, CultureInfo.GetCultureInfo("fr-FR"), DateTimeStyles.None, out DateTime date))
                    return "'" + item + "' is not a date";
                datePicker.Date = date;
                return null;
            }
            var choice = (Picker)control;
            string chosen = Best(choice.Items, item, i => i);
            if (chosen == null)
                return "no item '" + item + "' in picker '" + picker + "'";
            choice.SelectedIndex = choice.Items.IndexOf(chosen);
            return null;
        }

        /// <summary>Flips the switch or check box named by its automation id or its label.</summary>
        public static string Toggle(string name)
        {
            TextRenderer screen = Render();
            string error = FindEnabled(screen, name, "switch", c => c is Switch || c is CheckBox, out VisualElement control);
            return error ?? Fire(screen, control, control);
        }

        /// <summary>Selects the list item that shows <paramref name="item"/> (a list row's tap, a collection's selection, a carousel's position).</summary>
        public static string Select(string item)
        {
            TextRenderer screen = Render();
            foreach (Atom atom in Best(screen.Atoms, item))
            {
                for (Element current = atom.Element; current != null; current = current.Parent)
                {
                    if (current is Cell cell && screen.TryGetRow(cell, out ListView list, out int group, out int index))
                        return TapRow(list, cell, group, index);
                    if (screen.TryGetItem(current, out ItemsView items, out object value))
                        return SelectItem(items, value) ?? null;
                }
            }
            return "no list item '" + item + "' on screen";
        }

        /// <summary>Swipes "left|right [TEXT]" (next or previous): a finger across what shows TEXT (the carousel whose page shows it), else the first carousel (or view with a swipe gesture), else across the middle of the screen.</summary>
        public static string Swipe(string direction)
        {
            string[] words = (direction ?? "").Trim().Split(' ', 2);
            bool left = string.Equals(words[0], "left", StringComparison.OrdinalIgnoreCase);
            if (!left && !string.Equals(words[0], "right", StringComparison.OrdinalIgnoreCase))
                return "swipe left or right";
            TextRenderer screen = Render();
            IEnumerable<View> swipeables = screen.Swipeables;
            if (words.Length > 1)
            {
                Atom touched = Best(screen.Atoms, words[1]).FirstOrDefault();
                if (touched == null)
                    return "no '" + words[1] + "' on screen";
                if (Touches.Swipe(touched.Element, left))
                    return null;
                var ancestors = new HashSet<Element>();
                for (Element current = touched.Element; current != null; current = current.Parent)
                    ancestors.Add(current);
                swipeables = swipeables.Where(ancestors.Contains).Reverse().Take(1);
                if (!swipeables.Any())
                    return "'" + words[1] + "' does not swipe";
            }
            foreach (View view in swipeables)
            {
                foreach (SwipeGestureRecognizer swipe in view.GestureRecognizers.OfType<SwipeGestureRecognizer>())
                {
                    if (swipe.Direction.HasFlag(left ? SwipeDirection.Left : SwipeDirection.Right))
                    {
                        swipe.SendSwiped(view, left ? SwipeDirection.Left : SwipeDirection.Right);
                        return null;
                    }
                }
                BindableProperty position = TextRenderer.Property(view, "Position");
                BindableProperty itemsSource = TextRenderer.Property(view, "ItemsSource");
                if (position == null || itemsSource == null)
                    continue;
                int count = (view.GetValue(itemsSource) as IEnumerable)?.Cast<object>().Count() ?? 0;
                int next = (int)view.GetValue(position) + (left ? 1 : -1);
                if (view is CarouselView carousel && carousel.Loop && count > 0)
                    next = (next + count) % count;
                if (next < 0 || next >= count || view is CarouselView swipeable && !swipeable.IsSwipeEnabled)
                    return "the carousel does not move " + direction;
                view.SetValue(position, next);
                return null;
            }
            return Touches.Middle() is Element middle && Touches.Swipe(middle, left) ? null : "nothing to swipe on screen";
        }

        /// <summary>Holds what shows <paramref name="item"/> (a list row) and drags it onto what shows <paramref name="onto"/>.</summary>
        public static string Drag(string item, string onto)
        {
            TextRenderer screen = Render();
            Atom from = Best(screen.Atoms, item).FirstOrDefault(), to = Best(screen.Atoms, onto).FirstOrDefault();
            if (from == null || to == null)
                return "no '" + (from == null ? item : onto) + "' on screen";
            return Touches.Drag(from.Element, to.Element) ? null : "'" + item + "' does not move";
        }

        /// <summary>Two fingers "out|in [TEXT]": spread apart (zoom in) or pinched together over what shows TEXT, else over the middle of the screen.</summary>
        public static string Pinch(string how)
        {
            string[] words = (how ?? "").Trim().Split(' ', 2);
            bool spread = string.Equals(words[0], "out", StringComparison.OrdinalIgnoreCase);
            if (!spread && !string.Equals(words[0], "in", StringComparison.OrdinalIgnoreCase))
                return "pinch out or in";
            TextRenderer screen = Render();
            Element touched = words.Length > 1 ? Best(screen.Atoms, words[1]).FirstOrDefault()?.Element : Touches.Middle();
            if (touched == null)
                return words.Length > 1 ? "no '" + words[1] + "' on screen" : "nothing on screen";
            return Touches.Pinch(touched, spread) ? null : "nothing zooms there";
        }

        /// <summary>Pulls down the first refresh view (or list with pull to refresh) on screen.</summary>
        public static string Refresh()
        {
            switch (Render().Refreshables.FirstOrDefault())
            {
                case RefreshView refresh:
                    refresh.IsRefreshing = true;
                    return null;
                case ListView list:
                    ((IListViewController)list).SendRefreshing();
                    return null;
                default:
                    return "nothing to pull down on screen";
            }
        }

        internal static void SetFocus(VisualElement visual, bool focus)
        {
            if (focus && _focused != null && _focused != visual)
                SetFocus(_focused, false);
            if (visual.IsFocused != focus)
                visual.SetValue(VisualElement.IsFocusedPropertyKey, focus);
            _focused = focus ? visual : _focused == visual ? null : _focused;
        }

        static TextRenderer Render()
        {
            if (Device.IsInvokeRequired)
                throw new InvalidOperationException("The screen is read and touched on the main thread.");
            return TextRenderer.Render(Platform.Current);
        }

        // What a touch on element does: the nearest handler from the element up to its page.
        static string Fire(TextRenderer screen, Element element, Element touched)
        {
            for (Element current = element; current != null && !(current is Page && current != touched); current = current.Parent)
            {
                if (current is VisualElement visual && visual.InputTransparent)
                {
                    // The touch goes to a tappable view there: one drawn over it (a later child), else one drawn under it (an earlier child covering it).
                    if (current.Parent is Layout<View> layout && current is View self)
                        foreach (View under in layout.Children.Where(child => child != self).Reverse())
                            if (under.IsVisible && !under.InputTransparent && (under.GestureRecognizers.Any() || under is Button) && under.Bounds.Contains(self.Bounds.Center))
                                return Fire(screen, under, touched);
                    continue;
                }
                switch (current)
                {
                    case Button button:
                        if (!button.IsEnabled)
                            return "'" + button.Text + "' is disabled";
                        button.SendPressed();
                        button.SendReleased();
                        button.SendClicked();
                        return null;
                    case ImageButton imageButton:
                        if (!imageButton.IsEnabled)
                            return "the image button is disabled";
                        imageButton.SendPressed();
                        imageButton.SendReleased();
                        imageButton.SendClicked();
                        return null;
                    case Cell cell when screen.TryGetRow(cell, out ListView list, out int group, out int index):
                        return TapRow(list, cell, group, index);
                    case MenuItem menuItem:
                        ((IMenuItemController)menuItem).Activate();
                        return null;
                    case Page tab when tab.Parent is TabbedPage tabbed:
                        tabbed.CurrentPage = tab;
                        return null;
                    case InputView input:
                        SetFocus(input, true);
                        return null;
                    case Switch toggle:
                        toggle.IsToggled = !toggle.IsToggled;
                        return null;
                    case CheckBox check:
                        check.IsChecked = !check.IsChecked;
                        return null;
                    case Picker picker:
                        Platform.Current.ShowDialog(Dialog.Choice(picker.Title, picker.Items.ToList(), chosen => picker.SelectedIndex = picker.Items.IndexOf(chosen)));
                        return null;
                }
                if (current is View view)
                {
                    List<TapGestureRecognizer> taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    List<ClickGestureRecognizer> clicks = view.GestureRecognizers.OfType<ClickGestureRecognizer>().ToList();
                    if (taps.Count > 0 || clicks.Count > 0)
                    {
                        if (!view.IsEnabled)
                            return "it is disabled";
                        List<TapGestureRecognizer> single = taps.Where(t => t.NumberOfTapsRequired <= 1).ToList();
                        // With no single-tap recognizer, one tap fires those wanting more taps; on
                        // Android they need that many taps.
                        foreach (TapGestureRecognizer tap in single.Count > 0 ? single : taps)
                            tap.SendTapped(view);
                        foreach (ClickGestureRecognizer click in clicks)
                            click.SendClicked(view, ButtonsMask.Primary);
                        return null;
                    }
                    if (screen.TryGetItem(view, out ItemsView items, out object item) && items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                        return SelectItem(items, item);
                }
            }
            return NotTappable;
        }

        static string TapRow(ListView list, Cell cell, int group, int index)
        {
            if (!list.IsEnabled || !cell.IsEnabled)
                return "the list row is disabled";
            if (group >= 0)
                list.NotifyRowTapped(group, index, cell);
            else
                list.NotifyRowTapped(index, cell);
            return null;
        }

        static string SelectItem(ItemsView items, object item)
        {
            if (items is CarouselView carousel)
            {
                carousel.Position = carousel.ItemsSource.Cast<object>().ToList().IndexOf(item);
                return null;
            }
            if (!(items is SelectableItemsView selectable) || selectable.SelectionMode == SelectionMode.None)
                return "the list does not select items";
            if (selectable.SelectionMode == SelectionMode.Single)
            {
                selectable.SelectedItem = item;
                return null;
            }
            List<object> selected = selectable.SelectedItems.ToList();
            if (!selected.Remove(item))
                selected.Add(item);
            selectable.UpdateSelectedItems(selected);
            return null;
        }

        static string FindEnabled(TextRenderer screen, string name, string noun, Func<VisualElement, bool> kind, out VisualElement control)
        {
            control = FindControl(screen, name, kind);
            return control == null ? "no " + noun + " '" + name + "' on screen" : control.IsEnabled ? null : noun + " '" + name + "' is disabled";
        }

        static VisualElement FindControl(TextRenderer screen, string name, Func<VisualElement, bool> kind)
        {
            List<VisualElement> controls = screen.Controls.Where(kind).ToList();
            if (string.IsNullOrWhiteSpace(name))
                return controls.Count == 1 ? controls[0] : null;
            return controls.Select(c => (Control: c, Score: Names(c).Select(n => Score(n, name)).DefaultIfEmpty(0).Max()))
                           .Where(c => c.Score > 0).OrderByDescending(c => c.Score).Select(c => c.Control).FirstOrDefault();
        }

        // What a user calls a control: its placeholder, title or automation id, the labels beside it, what it shows.
        static IEnumerable<string> Names(VisualElement control)
        {
            yield return control.AutomationId;
            switch (control)
            {
                case Entry entry:
                    yield return entry.Placeholder;
                    break;
                case Editor editor:
                    yield return editor.Placeholder;
                    break;
                case SearchBar search:
                    yield return search.Placeholder;
                    break;
                case Picker picker:
                    yield return picker.Title;
                    if (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count)
                        yield return picker.Items[picker.SelectedIndex];
                    break;
            }
            foreach (string label in NeighbourLabels(control))
                yield return label;
            if (control is InputView input)
                yield return input.Text;
        }

        static IEnumerable<string> NeighbourLabels(Element control)
        {
            Element child = control;
            for (int level = 0; level < 3 && child.Parent is Layout parent; level++, child = parent)
            {
                List<string> labels = ((IElementController)parent).LogicalChildren.Where(c => c != child).OfType<Label>().Where(l => l.IsVisible).Select(TextRenderer.LabelText).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
                if (labels.Count > 0)
                    return labels;
            }
            // Else the texts of its row, in a layout beside it (a list row's check box).
            return control.Parent is Layout row ? ((IElementController)row).LogicalChildren.Where(c => c != control).SelectMany(Texts) : Enumerable.Empty<string>();
        }

        static IEnumerable<string> Texts(Element element) => element is VisualElement visual && !visual.IsVisible ? Enumerable.Empty<string>()
            : element is Label label ? new[] { TextRenderer.LabelText(label) }.Where(t => !string.IsNullOrWhiteSpace(t))
            : element is Layout ? ((IElementController)element).LogicalChildren.SelectMany(Texts) : Enumerable.Empty<string>();

        static int Score(string candidate, string wanted)
        {
            string a = Normalize(candidate), b = Normalize(wanted);
            if (a.Length == 0 || b.Length == 0)
                return 0;
            return a == b ? 2 : a.Contains(b) ? 1 : 0;
        }

        static string Normalize(string text) => string.Join(" ", (text ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToLowerInvariant();

        static List<Atom> Best(IReadOnlyList<Atom> atoms, string text) => atoms.Where(a => Score(a.Text, text) == 2).Concat(atoms.Where(a => Score(a.Text, text) == 1)).ToList();

        static T Best<T>(IEnumerable<T> items, string text, Func<T, string> name) where T : class
        {
            List<T> list = items.ToList();
            return list.FirstOrDefault(i => Score(name(i), text) == 2) ?? list.FirstOrDefault(i => Score(name(i), text) == 1);
        }
    }
}
