/*
 * Hosts a stack of TabContentView pages for one tab inside a Grid and animates the moves between
 * them. ReplaceView resets the stack to a single root view. PushView slides a new view in from the
 * right over the current top. PopView slides the top view out and either reveals the view below or
 * has NavigationService rebuild the tab from its previous navigation link. PopToRoot unwinds to
 * the first view. Popins go onto a PageModal's front grid or the grid holding the top view, and
 * AnimateAddToListeMemo flies a badge from a point to a button that a subclass supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Services;
using Bill.Tools.Framework;
using Bill.UI.TabControl;
using Bill.Tools.UI;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    public class TabControlBase : Grid
    {
        #region Const Values

        //Comportemental
        private const int TransitionDurationMilliseconds = 350;

        #endregion

        #region Attributes

        /// <summary>
        /// Navigation stack whose last entry is the visible view and whose first entry is the root
        /// that PopToRoot keeps. ReplaceView adds `newView as TabContentView`, so an entry is null
        /// when it was given a plain ContentView, which is why entries are used with
        /// null-conditional calls.
        /// </summary>
        private List<TabContentView> _internalNavigation = new List<TabContentView>();
        /// <summary>
        /// Created on the first AnimateAddToListeMemo call and reused afterwards; it stays in the
        /// grid and is only hidden between runs.
        /// </summary>
        private Image _addToListeMemoOverlay;

        //Comportemental
        private bool _isNavigating;

        #endregion

        #region Properties

        /// <summary>
        /// PopView removes the last entry of NavigationLinks on each pop and uses what remains to
        /// rebuild the tab once the stack is empty.
        /// </summary>
        internal TabInfo CurrentTabInfo
        {
            get;
            set;
        }

        /// <summary>
        /// When this is a PageModal whose FrontContent is a Grid, popins are shown on that grid
        /// rather than in the tab.
        /// </summary>
        internal PageExtended CurrentModalPage
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the stacked views as children. It has a protected setter and is not assigned here,
        /// so a derived class must set it before ReplaceView or PopView run.
        /// </summary>
        protected Grid GridContentView
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes newView the only content and the only stack entry, on the UI thread. Every
        /// previous entry gets OnDisappearing and Dispose. A TabContentView then has its view
        /// model, cast to ViewModelExtended, told that navigation completed, and gets OnAppearing.
        /// </summary>
        internal void ReplaceView(ContentView newView)
        {
            ThreadHelper.InvokeOnUIThread(() =>
                                          {
                                              bool runGC = false;
                                              // The old views leave the visual tree before they
                                              // are disposed below.
                                              GridContentView.Children.Clear();
                                              GridContentView.Children.Add(newView);

                                              if (_internalNavigation.Any())
                                              {
                                                  foreach (TabContentView currentView in _internalNavigation)
                                                  {
                                                      currentView?.OnDisappearing();
                                                      currentView?.Dispose();
                                                  }

                                                  _internalNavigation.Clear();
                                                  // A collection is forced only when views were
                                                  // disposed, so the first ReplaceView on an empty
                                                  // stack skips it.
                                                  runGC = true;
                                              }

                                              _internalNavigation.Add(newView as TabContentView);
                                              if (newView is TabContentView)
                                              {
                                                  ((ViewModelExtended)newView.BindingContext)
                                                      .OnNavigationCompleted();
                                                  ((TabContentView)newView).OnAppearing();
                                              }

                                              if (runGC)
                                              {
                                                  // Collects generation 0 and then the oldest
                                                  // generation, both in Optimized mode with blocking
                                                  // set to false, so the runtime may decide not to
                                                  // collect.
                                                  GC.Collect(0, GCCollectionMode.Optimized, false);
                                                  GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized, false);
                                              }

                                          }
                                         );
        }

        /// <summary>
        /// Adds a view on top of the stack and animates it in. The call is ignored while another
        /// push is in progress, or when the stack is empty. The view is added to the list
        /// synchronously, while the animation is queued on the UI thread.
        /// </summary>
        public void PushView(TabContentView newTabContentView)
        {
            if (_isNavigating)
            {
                return;
            }

            // Set before any other work, so a second call made during this transition returns at
            // the check above.
            _isNavigating = true;

            TabContentView previousTabContentView = null;
            if (_internalNavigation != null && _internalNavigation.Count > 0)
            {
                previousTabContentView = _internalNavigation.Last();
            }

            // With an empty stack there is nothing to slide away from, so the push is ignored.
            if (previousTabContentView == null)
            {
                // No animation will run to clear the flag, so it is cleared here or every later
                // push would be dropped.
                _isNavigating = false;
                return;
            }

            _internalNavigation.Add(newTabContentView);

            ThreadHelper.InvokeOnUIThread(async () =>
                                          {
                                              if (previousTabContentView != null && GridContentView != null && newTabContentView != null)
                                              {
                                                  previousTabContentView.OnDisappearing(true);

                                                  // Starts the new view one control width to the
                                                  // right. With a width of 400 it begins at
                                                  // TranslationX 400 and slides to 0.
                                                  newTabContentView.TranslationX = Width;
                                                  // Inserting at Count appends, so the new view is
                                                  // drawn above the previous one.
                                                  GridContentView.Children.Insert(GridContentView.Children.Count, newTabContentView);
                                                  newTabContentView.OnAppearing();

                                                  List<Task> lstTasks = new List<Task>();
                                                  if (previousTabContentView != null)
                                                  {
                                                      // The previous view moves only 50 units left and
                                                      // stays in the grid under the new view; PopView
                                                      // later slides it back to 0.
                                                      lstTasks.Add(previousTabContentView.TranslateTo(-50, 0, TransitionDurationMilliseconds, Easing.CubicOut));
                                                  }
                                                  lstTasks.Add(
                                                               newTabContentView.TranslateTo(0, 0, TransitionDurationMilliseconds, Easing.CubicOut));
                                                  await Task.WhenAll(lstTasks);

                                                  // The lock is released only after a further
                                                  // TransitionDurationMilliseconds once both slides
                                                  // have finished.
                                                  ThreadHelper.InvokeOnUIThread(async () =>
                                                                                {
                                                                                    await Task.Delay(TransitionDurationMilliseconds);
                                                                                    _isNavigating = false;
                                                                                }, true);

                                                  // Here the view model is notified after the
                                                  // slide-in, whereas ReplaceView notifies it right
                                                  // away.
                                                  if (newTabContentView.BindingContext is ViewModelExtended)
                                                  {
                                                      ((ViewModelExtended)newTabContentView.BindingContext)
                                                          .OnNavigationCompleted();
                                                  }
                                              }
                                          });
        }

        /// <summary>
        /// Takes the top view off the stack and slides it one width to the right. If a view remains
        /// below, it slides back to 0, loses one navigation link and gets OnAppearing. If none
        /// remains and links exist, the last link is dropped and NavigationService rebuilds the
        /// tab. The popped view is removed from the grid and disposed only after its slide ends.
        /// </summary>
        public void PopView()
        {
            ThreadHelper.InvokeOnUIThread(async () =>
                                          {
                                              TabContentView currentView = _internalNavigation.LastOrDefault();
                                              if (currentView == null)
                                              {
                                                  return;
                                              }

                                              // Removed from the list before the animation starts,
                                              // so GetViews no longer returns it while it is still
                                              // sliding out.
                                              _internalNavigation.Remove(currentView);
                                              currentView?.OnDisappearing();

                                              List<Task> lst = new List<Task>();
                                              View newView = null;
                                              if (_internalNavigation.Count > 0)
                                              {
                                                  newView = _internalNavigation.Last();
                                                  // Undoes the -50 offset that PushView gave this
                                                  // view.
                                                  lst.Add(newView.TranslateTo(0, 0, TransitionDurationMilliseconds, Easing.CubicOut));
                                                  // Each pop inside the tab also drops the most recent
                                                  // navigation link, when there is one.
                                                  string lastUrl = CurrentTabInfo.NavigationLinks.LastOrDefault();
                                                  if (lastUrl != null)
                                                  {
                                                      CurrentTabInfo.NavigationLinks.Remove(lastUrl);
                                                  }
                                                  if (newView is TabContentView)
                                                  {
                                                      ((TabContentView)newView).OnAppearing();
                                                  }
                                              }
                                              else if (currentView != null && CurrentTabInfo != null && CurrentTabInfo.NavigationLinks.Any())
                                              {
                                                  //Multi tabs : go back to the older tab with its navigation link
                                                  CurrentTabInfo.NavigationLinks.RemoveAt(CurrentTabInfo.NavigationLinks.Count - 1);
                                                  // Hands CurrentTabInfo, now one link shorter, to
                                                  // ReplaceViewFromTabControl, while the popped view
                                                  // still slides out below.
                                                  DependencyService.Get<NavigationService>().ReplaceViewFromTabControl(CurrentTabInfo, true);
                                              }

                                              // Runs together with the reveal slide that may
                                              // already be in lst, so both views move at the same
                                              // time.
                                              lst.Add(currentView.TranslateTo(Width, 0, TransitionDurationMilliseconds, Easing.CubicOut));
                                              await Task.WhenAll(lst);

                                              // The view stays in the grid until its slide ends,
                                              // so it stays visible as it leaves.
                                              GridContentView.Children.Remove(currentView);
                                              currentView?.Dispose();

                                              GC.Collect(0, GCCollectionMode.Optimized, false);
                                              GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized, false);
                                          });
        }

        /// <summary>
        /// Unwinds to the first entry. Middle entries get OnDisappearing and leave the grid at once
        /// without animation, while the top entry is animated out later on the main thread. For a
        /// stack [A, B, C], B is removed at i = 1 and C's slide-out is queued at i = 2. With one or
        /// no entries the loop does not run.
        /// </summary>
        public void PopToRoot()
        {
            for (int i = 1; i < _internalNavigation.Count; i++)
            {
                if (i == _internalNavigation.Count - 1)
                {
                    TabContentView currentView = _internalNavigation[i];
                    currentView?.OnDisappearing();

                    // Queued rather than run inline, so the loop has already removed every middle
                    // view from the grid before this runs.
                    Device.BeginInvokeOnMainThread(async () =>
                                                   {
                                                       TabContentView firstView = _internalNavigation.First();

                                                       // The root slides back first and the top view slides
                                                       // out only afterwards, so the two animations take
                                                       // about 700 ms in total.
                                                       await firstView.TranslateTo(0, 0, TransitionDurationMilliseconds, Easing.CubicOut);
                                                       firstView?.OnAppearing();

                                                       await currentView.TranslateTo(Width, 0, TransitionDurationMilliseconds, Easing.CubicOut);
                                                       GridContentView.Children.Remove(currentView);

                                                       // Disposes every non-root entry, including the
                                                       // middle ones the loop already took out of the grid.
                                                       foreach (TabContentView viewContentToRemove in _internalNavigation.Skip(1))
                                                       {
                                                           viewContentToRemove?.Dispose();
                                                       }
                                                       TabContentView firstViewContent = _internalNavigation.First();
                                                       // Rebuilds the list with only the root, so the root
                                                       // is again both first and last entry.
                                                       _internalNavigation.Clear();
                                                       _internalNavigation.Add(firstViewContent);
                                                   });
                }
                else
                {
                    TabContentView currentView = _internalNavigation[i];
                    currentView?.OnDisappearing();
                    GridContentView.Children.Remove(currentView);
                }
            }
        }

        /// <summary>
        /// Removes one given view from the stack and the grid at once, without animation or
        /// OnDisappearing, disposes it and runs a generation 0 collection.
        /// </summary>
        public void RemoveView(TabContentView view)
        {
            _internalNavigation.Remove(view);
            GridContentView.Children.Remove(view);
            view.Dispose();
            view = null;
            GC.Collect(0, GCCollectionMode.Optimized, false);
        }

        /// <summary>
        /// Returns the live list, not a copy. Enumerating it while a navigation call changes the
        /// list makes List&lt;T&gt; throw InvalidOperationException.
        /// </summary>
        public IEnumerable<TabContentView> GetViews()
        {
            return _internalNavigation;
        }
        #endregion

        public TabControlBase()
        {
        }

        /// <summary>
        /// Hook for derived classes. The base returns null, which makes AnimateAddToListeMemo do
        /// nothing.
        /// </summary>
        protected virtual VisualElement GetListeMemoButton()
        {
            return null;
        }

        /// <summary>
        /// Flies the overlay badge from originatorAbsoluteLocation to the centre of the button,
        /// shrinking it from scale 1 to 0.3 and fading it to opacity 0.3. Then it hides and resets
        /// the badge and pulses the button.
        /// </summary>
        public void AnimateAddToListeMemo(Point originatorAbsoluteLocation)
        {
            VisualElement button = GetListeMemoButton();
            if (button == null)
            {
                return;
            }

            ThreadHelper.InvokeOnUIThread(() =>
                                            {
                                                if (_addToListeMemoOverlay == null)
                                                {
                                                    _addToListeMemoOverlay = new Image();
                                                    _addToListeMemoOverlay.Source = "pastille_plus_cta";
                                                    _addToListeMemoOverlay.HorizontalOptions = LayoutOptions.Center;
                                                    _addToListeMemoOverlay.VerticalOptions = LayoutOptions.Center;
                                                    // Placed in cell 0,0 and spanning all rows and
                                                    // columns, centred, so its untranslated centre is
                                                    // the centre of the grid and its translations are
                                                    // offsets from there.
                                                    _addToListeMemoOverlay.SetValue(RowProperty, 0);
                                                    if (base.RowDefinitions.Count > 1)
                                                    {
                                                        _addToListeMemoOverlay.SetValue(RowSpanProperty, RowDefinitions.Count);
                                                    }
                                                    _addToListeMemoOverlay.SetValue(ColumnProperty, 0);
                                                    if (ColumnDefinitions.Count > 1)
                                                    {
                                                        _addToListeMemoOverlay.SetValue(ColumnSpanProperty, ColumnDefinitions.Count);
                                                    }

                                                    Children.Add(_addToListeMemoOverlay);
                                                }

                                                uint animationDuration = 280;
                                                Easing animationEasing = Easing.SpringIn;

                                                // Set before the opacity animation reads it as its
                                                // start value, so each run starts at 0.8.
                                                _addToListeMemoOverlay.Opacity = 0.8;
                                                _addToListeMemoOverlay.IsVisible = true;

                                                Point overlayCenter = _addToListeMemoOverlay.GetAbsoluteCenterLocation();
                                                Point buttonCenter = button.GetAbsoluteCenterLocation();

                                                // Moves the badge over the originator. With the
                                                // originator at (100, 600) and the overlay centre
                                                // from GetAbsoluteCenterLocation at (200, 400), the
                                                // translation is (-100, 200). A button centre at
                                                // (350, 50) gives an end translation of (150, -350).
                                                _addToListeMemoOverlay.TranslationX = originatorAbsoluteLocation.X - overlayCenter.X;
                                                _addToListeMemoOverlay.TranslationY = originatorAbsoluteLocation.Y - overlayCenter.Y;
                                                Animation animationGroup = new Animation();

                                                Animation animTranslationX = new Animation(d => { _addToListeMemoOverlay.TranslationX = d; }, _addToListeMemoOverlay.TranslationX, buttonCenter.X - overlayCenter.X, animationEasing);
                                                Animation animTranslationY = new Animation(d => { _addToListeMemoOverlay.TranslationY = d; }, _addToListeMemoOverlay.TranslationY, buttonCenter.Y - overlayCenter.Y, animationEasing);
                                                Animation animScale = new Animation(d => { _addToListeMemoOverlay.Scale = d; }, 1, 0.3, animationEasing);
                                                Animation animOpacity = new Animation(d => { _addToListeMemoOverlay.Opacity = d; }, _addToListeMemoOverlay.Opacity, 0.3, animationEasing);

                                                // All four child animations cover the full 0 to 1
                                                // range, so they run in parallel over the whole
                                                // duration.
                                                animationGroup.Add(0, 1, animTranslationX);
                                                animationGroup.Add(0, 1, animTranslationY);
                                                animationGroup.Add(0, 1, animScale);
                                                animationGroup.Add(0, 1, animOpacity);

                                                // Runs the group under the name "moveToList" with a
                                                // 16 ms frame rate for 280 ms. The finished callback
                                                // puts the badge back to its resting state.
                                                animationGroup.Commit(_addToListeMemoOverlay, "moveToList", 16, animationDuration,
                                                                      null, (d, b) =>
                                                                            {
                                                                                _addToListeMemoOverlay.IsVisible = false;

                                                                                _addToListeMemoOverlay.TranslationX = 0;
                                                                                _addToListeMemoOverlay.TranslationY = 0;
                                                                                _addToListeMemoOverlay.Scale = 1;

                                                                                //Slight grow animation after the icon is back
                                                                                animationEasing = Easing.SinOut;
                                                                                // 280 / 3 is 93 in uint division, so the button
                                                                                // grows to 1.2 and shrinks back to 1 in about 93 ms
                                                                                // each. These locals are new on each call, so the
                                                                                // change does not carry over to later calls.
                                                                                animationDuration /= 3;

                                                                                Device.BeginInvokeOnMainThread(async () =>
                                                                                                               {
                                                                                                                   await button.ScaleTo(1.2, animationDuration, animationEasing);
                                                                                                                   await button.ScaleTo(1, animationDuration, animationEasing);
                                                                                                               });
                                                                            });
                                            });
        }

        /// <summary>
        /// Adds a popin to the container from GetPopinContainer and makes the container's
        /// ContentView parent accept touches. Nothing happens when there is no container. The view
        /// model is notified synchronously, so this can run before the queued add.
        /// </summary>
        internal void DisplayPopin(PopinView view)
        {
            Grid gridContent = GetPopinContainer();
            if (gridContent != null)
            {
                if (gridContent.Parent is ContentView contentView)
                {
                    contentView.InputTransparent = false;
                }

                Device.BeginInvokeOnMainThread(() =>
                                               {
                                                   gridContent.Children.Add(view);
                                               });

                ((ViewModelExtended)view.BindingContext)
                    .OnNavigationCompleted();
            }
        }
        /// <summary>
        /// Reverses DisplayPopin: it makes the parent ContentView input-transparent again and
        /// removes the popin directly, without queuing to the main thread.
        /// </summary>
        internal void ClosePopin(PopinView view)
        {
            Grid gridContent =  GetPopinContainer();
            if (gridContent != null)
            {
                if (gridContent.Parent is ContentView contentView)
                {
                    contentView.InputTransparent = true;
                }
                gridContent.Children.Remove(view);
            }
        }

        /// <summary>
        /// Chooses where popins go: the modal page's front grid when there is one, otherwise the
        /// Grid that is the parent of the top stack view. Null means there is no such grid.
        /// </summary>
        private Grid GetPopinContainer()
        {
            if (CurrentModalPage != null)
            {
                // Only a PageModal has a front layer; over any other PageExtended the popup goes to
                // the tab view's grid below.
                if ((CurrentModalPage as PageModal)?.FrontContent is Grid gridContent)
                {
                    return gridContent;
                }
            }

            TabContentView currentView = null;
            if (_internalNavigation != null && _internalNavigation.Count > 0)
            {
                // The top entry is the visible view. If its parent is not a Grid, or the stack is
                // empty, the result is null.
                currentView = _internalNavigation.Last();
            }

            return currentView?.Parent as Grid;
        }
    }
}
