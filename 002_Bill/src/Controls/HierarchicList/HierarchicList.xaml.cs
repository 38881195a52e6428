/*
 * A three-level drill-down list: top-level items fill LayoutRoot, and tapping an item that can
 * have children slides it to the top, pushes its siblings out and reveals its children in
 * LayoutChildren or LayoutSubChildren. A tap sets SelectedItem, whose change handler calls
 * ExpandItem; tapping an expanded item calls CollapseItem, which plays the same transition in
 * reverse. Item controls come from per-level DataTemplates, are wrapped in two-row Grids and
 * recorded in _itemControlAssociations so that a selection can find its on-screen control.
 * InputTransparent doubles as a busy lock while a transition or lazy load runs, and IsPopulating
 * reports the same state outward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Bill.Controls.HierarchicList
{
    public partial class HierarchicList : ScrollView
    {
        /// <summary>
        /// Transition lengths in milliseconds passed to Animation.Commit: expanding takes 400 and
        /// collapsing takes 600.
        /// </summary>
        private const uint SelectionAnimationDuration = 400;
        private const uint SelectionAnimationReversedDuration = 600;
        /// <summary>
        /// Per-level left indent multiplier; at 0, every item and loading line gets a left margin
        /// of 0 whatever its level.
        /// </summary>
        private const double LevelShifting = 0;
        /// <summary>
        /// Row height of the most recently created item at each level (index 0 to 2), written by
        /// CreateItem; CreateNewItemsAnimation subtracts the heights of the levels above to size a
        /// child ScrollView.
        /// </summary>
        private double[] itemsLevelSize = new double[3];

        public DataTemplate DataTemplateLevel1 { get; set; }
        public DataTemplate DataTemplateLevel2 { get; set; }
        public DataTemplate DataTemplateLevel3 { get; set; }
        public DataTemplate DataTemplateLoadingPhase { get; set; }

        /// <summary>
        /// OneWayToSource, so the control pushes its busy state to the bound source and does not
        /// read it back; it is true from the start of ExpandItem until the expansion or lazy load
        /// finishes.
        /// </summary>
        public static readonly BindableProperty IsPopulatingProperty =
            BindableProperty.Create(
                "IsPopulating",
                typeof(bool),
                typeof(HierarchicList),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWayToSource);
        public bool IsPopulating
        {
            get { return (bool)GetValue(IsPopulatingProperty); }
            set { SetValue(IsPopulatingProperty, value); }
        }

        /// <summary>
        /// When this turns true, the root is filled with placeholder lines; turning it false
        /// removes nothing, and the next ItemsSource change clears them.
        /// </summary>
        public static readonly BindableProperty IsWaitingProperty =
            BindableProperty.Create(
                "IsWaiting",
                typeof(bool),
                typeof(HierarchicList),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: WaitingChanged);
        public bool IsWaiting
        {
            get { return (bool)GetValue(IsWaitingProperty); }
            set { SetValue(IsWaitingProperty, value); }
        }

        /// <summary>
        /// Each new collection rebuilds the root level through ItemsSource changed.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                "ItemsSource",
                typeof(IReadOnlyCollection<IHierarchicItem>),
                typeof(HierarchicList),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: ItemsSourceChanged);
        public IReadOnlyCollection<IHierarchicItem> ItemsSource
        {
            get { return (IReadOnlyCollection<IHierarchicItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// TwoWay binding; setting a new value expands that item unless _skipSelection is set, and
        /// null expands nothing because ExpandItem returns early for null.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                "SelectedItem",
                typeof(IHierarchicItem),
                typeof(HierarchicList),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: SelectedItemPropertyChanged);
        public IHierarchicItem SelectedItem
        {
            get { return (IHierarchicItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Maps each item to the templated View created for it; if the same item is created again,
        /// the entry is overwritten so that it points to the newest control.
        /// </summary>
        private Dictionary<IHierarchicItem, View> _itemControlAssociations = new Dictionary<IHierarchicItem, View>();
        /// <summary>
        /// Set by CollapseItem around its SelectedItem assignment so that moving the selection back
        /// to a parent does not re-expand that parent.
        /// </summary>
        private bool _skipSelection = false;

        public HierarchicList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Always rebuilds at level 0 into LayoutRoot; a null collection just leaves the root
        /// empty.
        /// </summary>
        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (HierarchicList)bindable;
            list.PopulateList(list.LayoutRoot, list.ItemsSource, 0);
        }

        /// <summary>
        /// Both user taps (via ItemTapped) and external binding updates go through here to
        /// ExpandItem.
        /// </summary>
        private static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (HierarchicList)bindable;
            if (list._skipSelection)
            {
                return;
            }
            list.ExpandItem((IHierarchicItem)newValue);
        }

        /// <summary>
        /// Clears the target layout before adding, so it replaces any loading lines or earlier
        /// items. Each child is the Grid returned by CreateItem.
        /// </summary>
        private void PopulateList(Layout<View> layoutParent, IReadOnlyCollection<IHierarchicItem> itemsSource, int level)
        {
            layoutParent.Children.Clear();
            foreach (var item in itemsSource ?? Enumerable.Empty<IHierarchicItem>())
            {
                var itemControl = CreateItem(item, level);
                layoutParent.Children.Add(itemControl);
            }
        }
        /// <summary>
        /// Shows placeholder lines at once, runs LoadChildrenAction on a thread-pool task, and then
        /// marshals back to the main thread to swap placeholders for real items. This path, and not
        /// the expand animation's end callback, clears InputTransparent and IsPopulating for lazily
        /// loaded items. The task is not awaited, so ExpandItem goes on to animate while loading is
        /// still in progress.
        /// </summary>
        private void PopulateListWithLoading(Layout<View> layoutParent, IHierarchicItemWithLazyLoading parentItemWithLazyLoading, int level)
        {
            var delayBetweenItemsLoading = TimeSpan.FromMilliseconds(50);
            AddLoadingLines(layoutParent, level);

            // Async load on Threads
            Task.Run(async () =>
            {
                try
                {
                    await parentItemWithLazyLoading.LoadChildrenAction();
                }
                catch (Exception)
                {
                    // On a load failure the placeholders are removed, the fixed height from the
                    // transition is released, and the busy flags are cleared so that the list
                    // accepts taps again.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        layoutParent.Children.Clear();
                        layoutParent.HeightRequest = -1;
                        InputTransparent = false;
                        IsPopulating = false;
                    });
                    return;
                }
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // loadedChildrenControls is the live Children collection, not a snapshot, so
                    // its Count shrinks and grows as lines are removed and inserted. Children are
                    // read here on the main thread, after LoadChildrenAction completed.
                    var loadedChildrenControls = layoutParent.Children;
                    var childrenItems = parentItemWithLazyLoading.Children.ToList();

                    // Replace loading lines by our items and add loading delay between each items
                    int i = 0;
                    // i advances only when a real item replaces a placeholder; otherwise the
                    // placeholder at i is removed and the loop re-tests, dropping surplus lines.
                    // Example: 5 placeholders and 3 children give three replacements with a 50 ms
                    // pause after each, then removals at index 3 until Count is 3.
                    while (i < loadedChildrenControls.Count)
                    {
                        layoutParent.Children.RemoveAt(i);
                        if (childrenItems.Count > i)
                        {
                            var itemControl = CreateItem(childrenItems[i], level);
                            layoutParent.Children.Insert(i, itemControl);
                            await Task.Delay(delayBetweenItemsLoading);
                            i++;
                        }
                    }

                    // Add other items if there is more children than loading lines
                    foreach (var item in parentItemWithLazyLoading.Children.Skip(loadedChildrenControls.Count))
                    {
                        // Skip uses the current Count, which equals the number of items already
                        // inserted. Example: 2 placeholders and 5 children give 2 replacements and
                        // then 3 appended items.
                        var itemControl = CreateItem(item, level);
                        layoutParent.Children.Add(itemControl);
                    }

                    // -1 releases the fixed HeightRequest set during the transition so that the
                    // layout sizes to its real items.
                    layoutParent.HeightRequest = -1;
                    InputTransparent = false;
                    IsPopulating = false;
                });
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Placeholders always go into the root level at indent 0.
        /// </summary>
        private static void WaitingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (HierarchicList)bindable;

            if (list.IsWaiting)
            {
                list.AddLoadingLines(list.LayoutRoot, 0);
            }
        }

        /// <summary>
        /// Adds templated loading lines, each wrapped in a StackLayout, until their summed
        /// HeightRequest reaches the room left below the layout's top.
        /// </summary>
        private void AddLoadingLines(Layout<View> layoutParent, int level)
        {
            layoutParent.Children.Clear();
            var layoutIsFilled = false;
            double heightAdded = 0;
            while (!layoutIsFilled)
            {
                var loadingLine = (View)DataTemplateLoadingPhase.CreateContent();
                var container = new StackLayout()
                {
                    Margin = new Thickness(level * LevelShifting, 0, 0, 0),
                };
                container.Children.Add(loadingLine);
                layoutParent.Children.Add(container);
                heightAdded += loadingLine.HeightRequest;

                // Example: Height 600, layout Y 0 and lines of 50 give 12 lines. Before the first
                // layout pass, Height is -1, so the test is already true after one line.
                layoutIsFilled = Height - layoutParent.Y - heightAdded <= 0;
            }
        }

        /// <summary>
        /// Returns a Grid whose first row is fixed to the item's HeightRequest and whose Auto
        /// second row later holds the children ScrollView and the masking BoxView. It throws
        /// NotImplementedException when the level has no template (any level outside 0 to 2) or
        /// when the template lacks a positive HeightRequest, because that height drives the row and
        /// all transition sizing.
        /// </summary>
        private Layout<View> CreateItem(IHierarchicItem item, int level)
        {
            // Use Margin to shift childs to the right
            DataTemplate itemTemplate = null;
            switch (level)
            {
                case 0: itemTemplate = DataTemplateLevel1; break;
                case 1: itemTemplate = DataTemplateLevel2; break;
                case 2: itemTemplate = DataTemplateLevel3; break;
            }

            if (itemTemplate == null)
            {
                throw new NotImplementedException($"DataTemplate for level {level} not found");
            }

            var itemControl = (View)itemTemplate.CreateContent();
            itemControl.BindingContext = item;
            itemControl.Margin = new Thickness(level * LevelShifting, 0, 0, 0);

            if (itemControl.HeightRequest <= 0)
            {
                throw new NotImplementedException($"DataTemplate of {level} must define a HeightRequest");
            }
            // Overwritten on each item, so the last item created at a level sets the size used for
            // that level.
            itemsLevelSize[level] = itemControl.HeightRequest;

            // The tap initially expands; ExpandItem and CollapseItem later swap this same
            // recognizer's Command between collapse and expand.
            itemControl.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => ItemTapped(itemControl, item))
            });

            // Duplicate keys are overwritten instead of making Add throw.
            if (_itemControlAssociations.ContainsKey(item))
            {
                _itemControlAssociations[item] = itemControl;
            }
            else
            {
                _itemControlAssociations.Add(item, itemControl);
            }

            var grid = new Grid()
            {
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = itemControl.HeightRequest},
                    new RowDefinition(){ Height = GridLength.Auto}
                },
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            grid.Children.Add(itemControl);
            return grid;
        }

        /// <summary>
        /// Leaf items ignore taps; the expansion itself runs from the SelectedItem property change.
        /// </summary>
        private void ItemTapped(object sender, IHierarchicItem tappedItem)
        {
            if (!tappedItem.CanHaveChildren)
            {
                return;
            }

            SelectedItem = tappedItem;
        }

        /// <summary>
        /// Installed by ExpandItem on an already expanded item, so a second tap collapses it.
        /// </summary>
        private void ParentItemTapped(object sender, IHierarchicItem tappedItem)
        {
            CollapseItem(tappedItem);
        }

        /// <summary>
        /// The item expands only if it already has children or can lazily load them through a
        /// non-null LoadChildrenAction.
        /// </summary>
        private void ExpandItem(IHierarchicItem itemToExpand)
        {
            // We need to select a child to expand
            var hasChildren = itemToExpand != null
                && (itemToExpand.Children.Any()
                || itemToExpand is IHierarchicItemWithLazyLoading hierarchicItemWithLazyLoading
                && hierarchicItemWithLazyLoading.LoadChildrenAction != null);

            if (!hasChildren)
            {
                return;
            }

            // To prevent multiple taps or tap while expanding
            if (InputTransparent)
            {
                return;
            }

            // Both flags are raised before the lookup and lowered again if the item has no known
            // control.
            IsPopulating = true;
            InputTransparent = true;

            // If no control is known for the item, the busy flags are cleared and the method
            // returns.
            if (!_itemControlAssociations.TryGetValue(itemToExpand, out View lineControl))
            {
                InputTransparent = false;
                IsPopulating = false;
                return;
            }

            // Add collapse command
            int level; // To know how much margin we need
            // lineControl.Parent is the Grid from CreateItem; this Grid is the element that slides
            // to the top and receives the children ScrollView.
            var parentLayout = (Layout<View>)lineControl.Parent; // Where we are
            lineControl.GestureRecognizers.OfType<TapGestureRecognizer>().First().Command = new Command(() => ParentItemTapped(lineControl, itemToExpand)); // Change Command
            StackLayout disappearingLayout, appearingLayout; // Children to hide and children to show
            // A null Parent marks a top-level item, so its children go one level down; any other
            // item is treated as second level, and its children go into the third layout.
            if (itemToExpand.Parent == null)
            {
                // The children will be added to the root layout
                level = 1;
                disappearingLayout = LayoutRoot;
                appearingLayout = LayoutChildren;

                // We change the LayoutRoot height request because we need it to calcul the position of more top item
                LayoutRoot.HeightRequest = Height;
            }
            else
            {
                // The children will be added to the children layout
                level = 2;
                disappearingLayout = LayoutChildren;
                appearingLayout = LayoutSubChildren;

                // We change the LayoutChildren height request because we need it to calcul the position of more top item
                LayoutChildren.HeightRequest = Height - ((View)LayoutChildren.Parent).Y;
            }

            // We check if the element has children or if they need to be populated
            var childrenAreLazyLoaded = itemToExpand is IHierarchicItemWithLazyLoading itemWithLazyLoading
                                        && !itemWithLazyLoading.Children.Any()
                                        && itemWithLazyLoading.LoadChildrenAction != null;
            // Lazy loading applies only when no children are present yet; an item whose children
            // were already loaded is populated synchronously on later expansions.
            var loadingDeferred = childrenAreLazyLoaded; // If the item we select has deferred loading, we override some actions after

            // Populate the list
            if (loadingDeferred)
            {
                PopulateListWithLoading(appearingLayout, (IHierarchicItemWithLazyLoading)itemToExpand, level);
            }
            else
            {
                PopulateList(appearingLayout, itemToExpand.Children, level);
            }
            appearingLayout.IsVisible = true;
            // The layout is taken out of GridParent and rehosted in a new ScrollView inside the
            // tapped item's Grid.
            GridParent.Children.Remove(appearingLayout);

            // ScrollView to manage that children can be too long
            var childrenScrollVew = new ScrollView()
            {
                Content = appearingLayout
            };
            // The Grid holds only the item control at this point, so Count is 1 and the ScrollView
            // lands in the Auto second row.
            Grid.SetRow(childrenScrollVew, parentLayout.Children.Count);
            parentLayout.Children.Add(childrenScrollVew);

            // We animate all items so the selected one will be on top and the other will disappear or lose opacity
            PlaySelectionTransition(appearingLayout, disappearingLayout, parentLayout, level, () =>
            {
                // For deferred loading, PopulateListWithLoading clears the flags when its items
                // are in place, so the end of the animation leaves them set.
                if (!loadingDeferred)
                {
                    InputTransparent = false;
                    IsPopulating = false;
                }
            }, false);
        }

        /// <summary>
        /// Runs the expand transition in reverse: the parent level's layout reappears and the child
        /// layout is masked and removed once the animation ends. IsPopulating is left untouched
        /// here.
        /// </summary>
        private void CollapseItem(IHierarchicItem tappedItem)
        {
            // To prevent multiple taps or tap while expanding
            if (InputTransparent)
            {
                return;
            }
            InputTransparent = true;

            int level;
            StackLayout appearingLayout, disappearingLayout;
            // Collapsing a top-level item clears SelectedItem, and ExpandItem returns at once for
            // null. A deeper item moves the selection to its parent with the guard set, so the
            // parent stays expanded without being rebuilt.
            if (tappedItem.Parent == null)
            {
                level = 0;
                appearingLayout = LayoutRoot;
                disappearingLayout = LayoutChildren;
                SelectedItem = null;
            }
            else
            {
                level = 1;
                appearingLayout = LayoutChildren;
                disappearingLayout = LayoutSubChildren;
                _skipSelection = true;
                SelectedItem = tappedItem.Parent;
                _skipSelection = false;
            }

            // -1 undoes the fixed height that ExpandItem set on this layout, and all of its
            // children are shown again.
            appearingLayout.HeightRequest = -1;
            appearingLayout.Children.ForEach((childControl) => childControl.IsVisible = true);

            // Find control of the item to collapse
            var lineItemControl = appearingLayout.Children
                .OfType<Layout<View>>()
                .SelectMany(parentContainer => parentContainer.Children)
                .Single(itemControl => itemControl.BindingContext == tappedItem);
            // Single throws unless exactly one item control among the level's grids is bound to
            // tappedItem; its parent Grid is the element slid back into place.
            var selectedParentLayout = (Layout<View>)lineItemControl.Parent;

            // Arguments are swapped compared with ExpandItem: the child layout is masked, and the
            // parent layout's items slide back.
            PlaySelectionTransition(disappearingLayout, appearingLayout, selectedParentLayout, level, () =>
            {
                // Remove items that don't need to be visible anymore
                var disappearingScrollView = (ScrollView)disappearingLayout.Parent;
                // Removing the ScrollView from the item's Grid detaches the child layout; the next
                // ExpandItem takes it from GridParent again.
                if (disappearingScrollView != null)
                {
                    ((Layout<View>)disappearingScrollView.Parent).Children.Remove(disappearingScrollView);
                }

                // Change Tap command
                lineItemControl.GestureRecognizers.OfType<TapGestureRecognizer>().First().Command = new Command(() => ItemTapped(lineItemControl, tappedItem));

                InputTransparent = false;
            },
            reversed: true);
        }

        /// <summary>
        /// Runs three child animations under one master: siblings above and the selected item move
        /// over the whole timeline, siblings below move over its first 80 %, and the masking
        /// BoxView resizes over the whole timeline. rate 30 is the frame interval in milliseconds.
        /// actionOnEnd runs in the finished callback whatever its success flag.
        /// </summary>
        private void PlaySelectionTransition(
            Layout<View> childStackLayout, Layout<View> parentStackLayout, View itemToSelect,
            int level, Action actionOnEnd = null, bool reversed = false)
        {
            var animation = new Animation();
            animation.Add(0, 1, CreateTopItemsAnimation(parentStackLayout, itemToSelect, reversed));
            animation.Add(0, 0.8, CreateBottomItemsAnimation(parentStackLayout, itemToSelect, reversed));
            animation.Add(0, 1, CreateNewItemsAnimation(childStackLayout, reversed, level));
            animation.Commit(
                this,
                "PlaySelectionTransition",
                rate: 30,
                length: !reversed ? SelectionAnimationDuration : SelectionAnimationReversedDuration,
                easing: !reversed ? Easing.SinIn : Easing.SinOut,
                finished: (value, success) => actionOnEnd?.Invoke());
        }

        /// <summary>
        /// Items above the selected one move by the same offset as it does, so the whole upper
        /// block scrolls up until the selected item sits at Y 0.
        /// </summary>
        private Animation CreateTopItemsAnimation(Layout<View> layoutParent, View itemToSelect, bool reversed)
        {
            // Select the items before
            int selectedIndex = layoutParent.Children.IndexOf(itemToSelect);
            var itemsBefore = layoutParent.Children.Where(item => layoutParent.Children.IndexOf(item) < selectedIndex).Cast<View>().ToList();

            // Example: a Grid at Y 120 goes from TranslationY 0 to -120 when expanding, and from
            // -120 back to 0 when collapsing.
            double itemToSelectY = -itemToSelect.Y;
            return new Animation(
                translationValue =>
                {
                    // Animate the items before position and opacity
                    itemsBefore.ForEach(itemBefore =>
                    {
                        itemBefore.TranslationY = translationValue;
                        // Opacity snaps to 0 once an item is entirely above the top. Example: an
                        // item at Y 0 with height 60 vanishes when the translation goes past -60.
                        var itemInSreen = itemBefore.Y + itemBefore.TranslationY > -itemBefore.Height;
                        itemBefore.Opacity = itemInSreen ? 1 : 0;
                    });

                    // Animate the item selected position
                    itemToSelect.TranslationY = translationValue;
                },
                !reversed ? 0 : itemToSelectY,
                !reversed ? itemToSelectY: 0);
        }

        /// <summary>
        /// Items below the selected one are pushed down by the control's full height, so they leave
        /// the visible area.
        /// </summary>
        private Animation CreateBottomItemsAnimation(Layout<View> layoutParent, View itemToSelect, bool reversed)
        {
            // Select the items after
            int selectedIndex = layoutParent.Children.IndexOf(itemToSelect);
            var itemsAfter = layoutParent.Children.Where(item => layoutParent.Children.IndexOf(item) > selectedIndex).Cast<View>().ToList();

            // If no items, return an empty animation
            if (!itemsAfter.Any())
            {
                return new Animation();
            }

            // Calcul the height the items need to translate to disappear
            // It's because the values of translation depend on the initial position
            double translationMax = Height;

            // Items whose top passes the control's Height are hidden; after a collapse, the
            // finished callback sets every one back to opacity 1.
            return new Animation(
                translationValue =>
                {
                    // Animate the items after position and opacity
                    itemsAfter.ForEach(itemAfter =>
                    {
                        itemAfter.TranslationY = translationValue;
                        var itemInSreen = itemAfter.Y + itemAfter.TranslationY <= Height;
                        itemAfter.Opacity = itemInSreen ? 1 : 0;
                    });
                },
                !reversed ? 0 : translationMax,
                !reversed ? translationMax : 0,
                null,
                () =>
                {
                    if (reversed)
                    {
                        // Reset the opacity of items collapse if we potentially lose the opacity
                        itemsAfter.ForEach(itemAfter => itemAfter.Opacity = 1);
                    }
                });
        }

        /// <summary>
        /// Sizes the child layout and its ScrollView, then animates a white BoxView in the item's
        /// Grid that hides the child rows while expanding and covers them while collapsing.
        /// </summary>
        private Animation CreateNewItemsAnimation(Layout<View> layoutAppearing, bool reversed, int level)
        {
            // Calcul the height the ScrollView need to make the bottom items disappear
            double translationMax = Height;

            // We have to contract layout children sub children to get the content height
            double newLayoutAppearingHeight = layoutAppearing.Children.Sum(view => ((Layout<View>)view).Children.First().HeightRequest);
            // The height comes from the first child of each wrapper: the item control of a
            // CreateItem Grid, or the loading line in a placeholder StackLayout.
            layoutAppearing.HeightRequest = newLayoutAppearingHeight;

            // Update ScrollView parent height to be sure it can fit in the screen
            var scrollViewParent = (ScrollView)layoutAppearing.Parent;
            double levelMarginsTotalHeight = 0;
            // Subtracts the row heights of the levels above. Example: level 1 with Height 600 and
            // a top-level row of 80 gives a ScrollView height of 520.
            for (int i = 0; i < level; i++) // The sum of each items above place for each page
            {
                levelMarginsTotalHeight += itemsLevelSize[i];
            }
            // The negative bottom margin on the hosting Grid cancels the ScrollView's height in
            // its parent's layout, so the siblings below do not jump.
            scrollViewParent.HeightRequest = translationMax - levelMarginsTotalHeight;
            ((View)scrollViewParent.Parent).Margin = new Thickness(0, 0, 0, -scrollViewParent.HeightRequest);

            // Add a box view at the bottom of the layout to limit the height while animating
            var itemContainer = (Layout<View>)layoutAppearing.Parent.Parent;
            // Expanding starts fully covered at Height and shrinks to 0; collapsing grows from 0
            // to Height.
            var hiddingBoxView = new BoxView()
            {
                BackgroundColor = Color.White,
                HeightRequest = reversed ? 0 : translationMax,
                VerticalOptions = LayoutOptions.End
            };
            // Row 1 with End alignment places the mask over the children ScrollView, below the
            // item's fixed-height row.
            Grid.SetRow(hiddingBoxView, 1);
            itemContainer.Children.Add(hiddingBoxView);

            // Animate expand and contract with the height and bottom margin
            return new Animation(
                heightValue =>
                {
                    // The item Grid's bottom margin tracks the mask height, so the mask does not
                    // push the other items down.
                    hiddingBoxView.HeightRequest = heightValue;
                    itemContainer.Margin = new Thickness(0, 0, 0, -hiddingBoxView.HeightRequest);
                },
                reversed ? 0 : translationMax,
                reversed ? translationMax : 0,
                null,
                () =>
                {
                    // Remove box view and reset margins
                    itemContainer.Children.Remove(hiddingBoxView);
                    // The ScrollView's Grid may already be gone when collapsing, which is why its
                    // margin is reset only if it still has a parent.
                    itemContainer.Margin = new Thickness(0);
                    var scrollViewContainer = (View)scrollViewParent.Parent;
                    if (scrollViewContainer != null)
                    {
                        scrollViewContainer.Margin = new Thickness(0);
                    }
                });
        }

        // Interfaces
        public interface IHierarchicItem
        {
            /// <summary>
            /// Null marks a top-level item; ExpandItem and CollapseItem use it to choose which of
            /// the nested layouts to use.
            /// </summary>
            IHierarchicItem Parent { get; set; }
            IReadOnlyCollection<IHierarchicItem> Children { get; set; }
            /// <summary>
            /// ItemTapped ignores taps on items for which this is false.
            /// </summary>
            bool CanHaveChildren { get; set; }
        }

        /// <summary>
        /// Items whose children are fetched on first expansion; LoadChildrenAction must fill
        /// Children before its task completes.
        /// </summary>
        public interface IHierarchicItemWithLazyLoading : IHierarchicItem
        {
            /// <summary>
            /// Awaited on a thread-pool task; an exception from it empties the child level instead
            /// of propagating.
            /// </summary>
            Func<Task> LoadChildrenAction { get; set; }
        }
    }
}
