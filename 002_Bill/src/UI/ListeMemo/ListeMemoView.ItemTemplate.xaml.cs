/*
 * Builds in code the visual tree for one row of the memo list: a fixed-height grid with a
 * selection check box, a two-by-two content area and a delete control. Text, visibility and colour
 * bind to the row's item, while every command binds through the screen element found by name, so
 * check, unfocus, tap and delete reach the screen's binding context with the item as parameter.
 * Sizes, fonts, colours and converters come from GetResource, which searches parentValues before
 * the application. parentValues must be filled before LoadDataTemplate runs, because both lookups
 * walk it.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;

namespace Bill.UI.ListeMemo
{
    public partial class ListeMemoView : TabContentView
    {
        /// <summary>
        /// Holds the context a row template needs; each LoadDataTemplate call builds a brand-new
        /// element tree, so rows share no element, behavior or style instance.
        /// </summary>
        private sealed class MemoItemTemplateLoader
        {
            /// <summary>The memo screen, whose name scope holds ListeMemoViewInstance.</summary>
            internal ListeMemoView root;

            /// <summary>The template and the elements above the rows, searched for names and resources.</summary>
            internal object[] parentValues;

            /// <summary>
            /// Builds the tree bottom-up: every leaf is created and bound first, then placed into
            /// its grid, and the outer grid is returned as the row root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Looked up once and reused by all four command bindings below, so the check box,
                // entry, origin tap and delete button all target the same screen.
                var listeMemoViewInstance = FindReference("ListeMemoViewInstance");

                var checkedChangedBehavior = new Bill.Behaviors.EventToCommandBehavior()
                {
                    EventName = "CheckedChanged"
                };
                // The path starts at BindingContext because the row's own context is the item; the
                // command lives on the screen's view model, reached through the named element.
                checkedChangedBehavior.SetBinding(Bill.Behaviors.EventToCommandBehavior.CommandProperty, new Binding("BindingContext.IsSelectedChangedCommand", source: listeMemoViewInstance));
                // Binding.SelfPath passes the row's binding context, the item itself, as the
                // command parameter, so the screen knows which row raised the event.
                checkedChangedBehavior.SetBinding(Bill.Behaviors.EventToCommandBehavior.CommandParameterProperty, new Binding(Binding.SelfPath));

                var selectionCheckBox = new CheckBox()
                {
                    Behaviors =
                    {
                        checkedChangedBehavior
                    }
                };
                // No mode is given, so the check box uses the default mode of IsCheckedProperty;
                // IsSelected also drives which name label and whether the entry are shown.
                selectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

                var unfocusedBehavior = new Bill.Behaviors.EventToCommandBehavior()
                {
                    EventName = "Unfocused"
                };
                unfocusedBehavior.SetBinding(Bill.Behaviors.EventToCommandBehavior.CommandProperty, new Binding("BindingContext.ItemUnfocusedCommand", source: listeMemoViewInstance));
                unfocusedBehavior.SetBinding(Bill.Behaviors.EventToCommandBehavior.CommandParameterProperty, new Binding(Binding.SelfPath));

                // Editing overlay: the entry sits above the labels with transparent text, so when
                // unfocused only the labels beneath are readable. On focus the style trigger turns
                // its text black while the label triggers fade the labels out.
                var memoEntry = new Bill.Controls.NoBorderEntry()
                {
                    StyleId = "MemoEntry",
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = (double)GetResource("FontSizeSubtitle1"),
                    BackgroundColor = Color.Transparent,
                    TextColor = Color.Transparent,
                    Style = new Style(typeof(Entry))
                    {
                        Triggers =
                        {
                            new Trigger(typeof(Entry))
                            {
                                // The trigger watches the entry's own focus, so the black text
                                // applies only during editing and reverts as soon as focus leaves.
                                Property = VisualElement.IsFocusedProperty,
                                Value = "True",
                                Setters =
                                {
                                    new Setter()
                                    {
                                        Property = Entry.TextColorProperty,
                                        Value = Color.Black
                                    }
                                }
                            }
                        }
                    },
                    Behaviors =
                    {
                        unfocusedBehavior,
                        new Bill.Behaviors.EntryLengthValidatorBehavior()
                        {
                            MaxLength = 50
                        }
                    }
                };
                // With the reversing converter the entry shows only while IsSelected is false, so
                // a checked row cannot be edited.
                memoEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected", converter: GetResource("BoolToReversedBoolConverter") as IValueConverter));
                // TwoWay writes typed text back to RawText on the item; the labels read EntryName
                // and EntryComplement, not RawText.
                memoEntry.SetBinding(Entry.TextProperty, new Binding("RawText", BindingMode.TwoWay));
                // Spanning both content columns lets the entry cover the name and the complement
                // frame in row 0.
                Grid.SetColumnSpan(memoEntry, 2);

                var entryNameLabel = new Label()
                {
                    Padding = new Thickness(0, 0, 0, 3),
                    FontSize = (double)GetResource("FontSizeSubtitle1"),
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Triggers =
                    {
                        new DataTrigger(typeof(Label))
                        {
                            // The source is the entry, not the item, so this label reacts to the
                            // overlay's focus rather than to item data.
                            Binding = new Binding("IsFocused", source: memoEntry),
                            Value = "True",
                            Setters =
                            {
                                new Setter()
                                {
                                    Property = VisualElement.OpacityProperty,
                                    Value = 0.0
                                }
                            }
                        }
                    }
                };
                // Visible only while IsSelected is false; strikethroughNameLabel uses the plain
                // binding, so exactly one of the two name labels shows at a time.
                entryNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected", converter: GetResource("BoolToReversedBoolConverter") as IValueConverter));
                entryNameLabel.SetBinding(Label.TextProperty, new Binding("EntryName"));

                // Same look as entryNameLabel plus strikethrough, with no focus trigger, since the
                // entry is hidden while this label is visible.
                var strikethroughNameLabel = new Label()
                {
                    Padding = new Thickness(0, 0, 0, 3),
                    FontSize = (double)GetResource("FontSizeSubtitle1"),
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextDecorations = new TextDecorationConverter().ConvertFromInvariantString("Strikethrough") as TextDecorations? ?? new TextDecorations()
                };
                // Shown only while IsSelected is true, the reverse of entryNameLabel.
                strikethroughNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                strikethroughNameLabel.SetBinding(Label.TextProperty, new Binding("EntryName"));

                // Fades with the entry's focus like the name label, so both read-only texts give
                // way to the editing overlay.
                var complementLabel = new Label()
                {
                    Padding = new Thickness(5, 3),
                    FontSize = (double)GetResource("FontSizeSubtitle1"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = (string)GetResource("SemiBoldFont"),
                    Triggers =
                    {
                        new DataTrigger(typeof(Label))
                        {
                            Binding = new Binding("IsFocused", source: memoEntry),
                            Value = "True",
                            Setters =
                            {
                                new Setter()
                                {
                                    Property = VisualElement.OpacityProperty,
                                    Value = 0.0
                                }
                            }
                        }
                    }
                };
                // Reads EntryComplement from the item; frame visibility is a separate item flag,
                // so empty text still gets a frame if the flag is true.
                complementLabel.SetBinding(Label.TextProperty, new Binding("EntryComplement"));

                var complementFrame = new Frame()
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 6,
                    HasShadow = false,
                    BackgroundColor = (Color)GetResource("TormeliaBackgroundColor"),
                    Content = complementLabel
                };
                // Visibility comes from the item's IsEntryComplementNormalVisible alone; nothing
                // here ties it to IsSelected.
                complementFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEntryComplementNormalVisible"));
                // Column 1 is Auto-width, so the frame takes just the room its label needs and the
                // name column takes the rest.
                Grid.SetColumn(complementFrame, 1);
                // Spanning both rows centres the frame beside the name and the origin line instead
                // of in the top row only.
                Grid.SetRowSpan(complementFrame, 2);

                var strikethroughComplementLabel = new Label()
                {
                    Padding = new Thickness(5, 3),
                    FontSize = (double)GetResource("FontSizeSubtitle1"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = (string)GetResource("SemiBoldFont"),
                    TextDecorations = new TextDecorationConverter().ConvertFromInvariantString("Strikethrough") as TextDecorations? ?? new TextDecorations()
                };
                // The strikethrough copy binds the same EntryComplement text; only its frame's
                // flag decides when it appears.
                strikethroughComplementLabel.SetBinding(Label.TextProperty, new Binding("EntryComplement"));

                var strikethroughComplementFrame = new Frame()
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 6,
                    HasShadow = false,
                    BackgroundColor = (Color)GetResource("TormeliaBackgroundColor"),
                    Content = strikethroughComplementLabel
                };
                // The item sets this flag independently of IsEntryComplementNormalVisible; if both
                // are true the two frames overlap in the same cell.
                strikethroughComplementFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEntryComplementStrikethroughVisible"));
                Grid.SetColumn(strikethroughComplementFrame, 1);
                Grid.SetRowSpan(strikethroughComplementFrame, 2);

                var navigateGesture = new TapGestureRecognizer();
                // The tap is attached to originLayout below, so the tappable area covers the
                // origin text and the icon together.
                navigateGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateCommand", source: listeMemoViewInstance));
                navigateGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(Binding.SelfPath));

                // Text colour follows IsExpired: the primary colour for False, the error colour
                // for True.
                var originLabel = new Label()
                {
                    FontSize = (double)GetResource("FontSizeCaption"),
                    Triggers =
                    {
                        new DataTrigger(typeof(Label))
                        {
                            Binding = new Binding("IsExpired"),
                            Value = "False",
                            Setters =
                            {
                                new Setter()
                                {
                                    Property = Label.TextColorProperty,
                                    Value = GetResource("TormeliaPrimaryColor")
                                }
                            }
                        },
                        new DataTrigger(typeof(Label))
                        {
                            Binding = new Binding("IsExpired"),
                            Value = "True",
                            Setters =
                            {
                                new Setter()
                                {
                                    Property = Label.TextColorProperty,
                                    Value = GetResource("ErrorColor")
                                }
                            }
                        }
                    }
                };
                // Visibility is computed from OriginText through the converter, so the whole
                // caption can hide based on its text.
                originLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OriginText", converter: GetResource("LabelTextToVisibilityConverter") as IValueConverter));
                originLabel.SetBinding(Label.TextProperty, new Binding("OriginText"));

                var navigableImage = new Image()
                {
                    Margin = new Thickness(0, 0, 15, 0),
                    WidthRequest = 13,
                    HeightRequest = 15,
                    VerticalOptions = LayoutOptions.Center,
                    Source = new ImageSourceConverter().ConvertFromInvariantString("compte_informationPerso_information") as ImageSource
                };
                // The icon shows only for navigable items, but the tap gesture stays on the layout
                // whatever this flag is.
                navigableImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNavigable"));

                var originLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    GestureRecognizers =
                    {
                        navigateGesture
                    },
                    Children =
                    {
                        originLabel,
                        navigableImage
                    }
                };
                // Row 1 is the Auto-height bottom row of contentGrid; no column is set, so the
                // origin line stays in column 0 under the name.
                Grid.SetRow(originLayout, 1);

                // Two columns (star, Auto) and two rows (star, Auto). Later children draw above
                // earlier ones, which is why memoEntry follows the labels and frames in Children.
                // IsClippedToBounds keeps overlapping content inside the cell.
                var contentGrid = new Grid()
                {
                    Margin = new Thickness(5, 0, 15, 0),
                    VerticalOptions = LayoutOptions.Center,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    IsClippedToBounds = true,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(),
                        new ColumnDefinition()
                        {
                            Width = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength()
                        }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(),
                        new RowDefinition()
                        {
                            Height = new GridLengthTypeConverter().ConvertFromInvariantString("Auto") as GridLength? ?? new GridLength()
                        }
                    },
                    Children =
                    {
                        entryNameLabel,
                        strikethroughNameLabel,
                        complementFrame,
                        strikethroughComplementFrame,
                        memoEntry,
                        originLayout
                    }
                };
                // Placed in the star column of the outer grid, between the check box and delete
                // columns.
                Grid.SetColumn(contentGrid, 1);

                // InputTransparent keeps the icon from taking touches, so presses reach the
                // transparent button stacked in the same column.
                var deleteImage = new Image()
                {
                    Source = "icone_memo_suppr",
                    HeightRequest = 19,
                    WidthRequest = 16,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    InputTransparent = true
                };
                Grid.SetColumn(deleteImage, 2);

                // The negative horizontal margin widens the hit area past the column: 22 + 10 + 10
                // = 42 units wide, while the icon stays 16 wide.
                var deleteButton = new Button()
                {
                    Margin = new Thickness(-10, 0),
                    BackgroundColor = Color.Transparent
                };
                // Deletion runs on the screen's DeleteItemCommand with the item as parameter, like
                // the other row commands.
                deleteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteItemCommand", source: listeMemoViewInstance));
                deleteButton.SetBinding(Button.CommandParameterProperty, new Binding(Binding.SelfPath));
                Grid.SetColumn(deleteButton, 2);

                // The outer row is 60 high with columns 30 (check box), star (content) and 22
                // (delete); the check box takes column 0 by default.
                var grid = new Grid()
                {
                    Padding = new Thickness(5, 0, 15, 0),
                    HeightRequest = 60,
                    ColumnSpacing = 0,
                    BackgroundColor = Color.White,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition()
                        {
                            // "30" parses to an absolute width of 30; the ?? fallback gives a
                            // default GridLength only if conversion yields null.
                            Width = new GridLengthTypeConverter().ConvertFromInvariantString("30") as GridLength? ?? new GridLength()
                        },
                        new ColumnDefinition(),
                        new ColumnDefinition()
                        {
                            Width = new GridLengthTypeConverter().ConvertFromInvariantString("22") as GridLength? ?? new GridLength()
                        }
                    },
                    Children =
                    {
                        selectionCheckBox,
                        contentGrid,
                        deleteImage,
                        deleteButton
                    }
                };

                // Each row gets its own name scope, so registering "MemoEntry" per row never
                // collides with other rows' entries.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(grid, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("MemoEntry", memoEntry);

                return grid;
            }

            /// <summary>
            /// Searches parentValues in order and returns the first match from any name scope;
            /// non-bindable values and values without a scope are skipped, and null comes back when
            /// nothing matches.
            /// </summary>
            object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        // The null-conditional skips elements with no name scope instead of
                        // failing on them.
                        var found = Xamarin.Forms.Internals.NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the first VisualElement in parentValues whose Resources hold the key, then
            /// falls back to the application dictionary, else null. On null, the (double) and
            /// (Color) casts above throw, (string) yields null, and the as-casts on converters
            /// yield null.
            /// </summary>
            object GetResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                    {
                        return resource;
                    }
                }

                // The application is checked last, so a key defined on an element in parentValues
                // overrides the application-wide value.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationResource))
                {
                    return applicationResource;
                }

                return null;
            }
        }
    }
}
