/*
 * Routes all navigation in a Xamarin.Forms app and is registered with DependencyService by the
 * assembly attribute below. It tracks one root INavigation, the current tab control, the type of
 * the top modal and the open popin. Each request goes to one of four targets: the root stack, a
 * modal NavigationPage, the tab control's view stack or a popin. Pages are built from view models
 * by ViewFactory, and each navigation writes a page id to the cache through SaveLastNavigation so
 * one previous id can be restored on back. Deep links are parsed into a view model plus parameters
 * and may first ask the user to add a card or change shop. _navigation is only assigned in
 * NavigateToPageRoot, so PushRoot must run before any other navigation call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models;
using Bill.Models.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.Compte;
using Bill.UI.Coupons;
using Bill.UI.Divers;
using Bill.UI.TabControl;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Bill.Services.NavigationService))]

namespace Bill.Services
{
    public class NavigationService
    {
        /// <summary>
        /// Cache key holding the ToString id of the last page navigated to; written by
        /// SaveLastNavigation and read by GetLastNavigation.
        /// </summary>
        private const string LastNavigationKey = "LastNav";
        /// <summary>
        /// Prefix removed from deep links in CreateViewModelFromLink; links without it are parsed
        /// the same way.
        /// </summary>
        private const string IxneliaUrlScheme = "tormeliaheyo://";
        /// <summary>
        /// Navigation of the NavigationPage that NavigateToPageRoot installs as MainPage; it is
        /// replaced on each root navigation and is null until the first one.
        /// </summary>
        private INavigation _navigation;
        /// <summary>
        /// Taken from the first child of a PageWithTabControl's Grid content whenever such a page
        /// is pushed or appears, or when InitializeInternalNav or InitializeTabNavigation runs.
        /// </summary>
        private TabControlBase _currentTabControl;
        /// <summary>
        /// Type of the visible modal content page, or null when none is open; NavigateToModal skips
        /// a push whose page type equals this value.
        /// </summary>
        private Type _currentModalType;
        /// <summary>
        /// Only one popin is shown at a time; PushPopin returns early while this is set.
        /// </summary>
        private PopinView _currentPopin;
        /// <summary>
        /// Set true before a push and cleared 200 ms after the pushed page raises Appearing, or
        /// immediately for RemoveCurrentFromNavigationStack.
        /// </summary>
        private bool _isNavigating;
        /// <summary>
        /// Covers the gap between a PushPopin call and its UI-thread callback setting
        /// _currentPopin, so a second call in that window returns early; volatile because it is
        /// written on the UI thread and read by callers on any thread.
        /// </summary>
        private volatile bool _isOpeningPopin;
        /// <summary>
        /// Together these keep one step of history. Example: current A; pushing B gives previous A,
        /// current B; a pop calls SaveLastNavigation(A), giving previous B, current A.
        /// </summary>
        private string _currentNavigationPageId;
        private object _previousNavigationPageId;

        /// <summary>
        /// When true, ReplaceViewFromTabControl rebuilds a tab from its last saved link instead of
        /// its root link.
        /// </summary>
        internal bool ActivatePersistentTabNavigation { get; set; }

        public enum NavigationOptions
        {
            /// <summary>
            /// Pushes with animation and hooks Appearing so OnNavigationCompleted runs on the new
            /// view model.
            /// </summary>
            Default,
            /// <summary>
            /// Records the page and hooks Appearing but does not push it; the handler only runs if
            /// the page is shown some other way.
            /// </summary>
            DoNotNavigate,
            /// <summary>
            /// Pushes the page, then removes and disposes the one below it, so the stack depth is
            /// unchanged; no Appearing hook is added.
            /// </summary>
            RemoveCurrentFromNavigationStack
        }

        public TabControlBase GetCurrentTabControl()
        {
            return _currentTabControl;
        }

        /// <summary>
        /// True when the tab control holds more than one view, the current tab has saved links, a
        /// modal or popin is open, or the root stack holds anything other than exactly one page,
        /// including an empty stack.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                if (_navigation == null || _navigation.NavigationStack == null) return false;

                if (_currentTabControl != null)
                {
                    if ((_currentTabControl.GetViews() != null && _currentTabControl.GetViews().Count() > 1)
                         || (_currentTabControl.CurrentTabInfo != null &&  _currentTabControl.CurrentTabInfo.NavigationLinks != null && _currentTabControl.CurrentTabInfo.NavigationLinks.Count > 0))
                    {
                        return true;
                    }
                }

                return _currentModalType != null || _currentPopin != null || _navigation.NavigationStack.Count != 1;
            }
        }

        /// <summary>
        /// Counts views in the tab control, not pages on the root navigation stack.
        /// </summary>
        public int GetNavigationStackCount
        {
            get => _currentTabControl.GetViews().Count();
        }

        public bool IsCurrentModal => _currentModalType != null;

        public bool CurrentModalIsNavigationPage => _navigation.ModalStack.Count != 0 && _navigation.ModalStack.Last() is NavigationPage;

        /// <summary>
        /// True when the top modal is a NavigationPage holding more than one page, which is when
        /// PopBackInNavigationPage can pop inside it.
        /// </summary>
        public bool CurrentModalNavigationIsNotLast => _navigation.ModalStack.Count != 0 && _navigation.ModalStack.Last() is NavigationPage &&
                                                       ((NavigationPage)_navigation.ModalStack.Last()).Navigation.NavigationStack.Count > 1;

        public bool IsPopinDisplayed => _currentPopin != null;

        public PopinView CurrentPopIn => _currentPopin;

        /// <summary>
        /// Requires the top modal to be a NavigationPage; check CurrentModalIsNavigationPage first.
        /// </summary>
        public Page GetCurrentModalNavigationPage => ((NavigationPage) _navigation.ModalStack.Last()).CurrentPage;

        internal void InitializeTabNavigation(TabControlBase tabControl)
        {
            _currentTabControl = tabControl;
        }

        /// <summary>
        /// Pops one page inside the top modal NavigationPage, leaving the modal open; the leaving
        /// page's view model gets OnDisappearing(false) first, while it is still CurrentPage.
        /// </summary>
        public async Task PopBackInNavigationPage()
        {
            CallOnDisappearingForNavigationPageModal();
            await ((NavigationPage)_navigation.ModalStack.Last()).Navigation.PopAsync();
        }

        /// <summary>
        /// Reads the root stack only; modal pages are not considered.
        /// </summary>
        public Page Peek()
        {
            if (_navigation == null || _navigation.NavigationStack == null) return null;

            return _navigation.NavigationStack.LastOrDefault();
        }

        /// <summary>
        /// Returns the view model from the created page's BindingContext; with DoNotNavigate the
        /// page is built and recorded but never shown.
        /// </summary>
        public async Task<TViewModel> Push<TViewModel>(NavigationOptions options = NavigationOptions.Default) where TViewModel : ViewModelExtended, new()
        {
            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
            Page view = viewFactory.GetView<TViewModel>();

            await NavigateToPageAsync(view, null, options);

            return (TViewModel)view.BindingContext;
        }

        /// <summary>
        /// Replaces MainPage synchronously, so no await is needed.
        /// </summary>
        public TViewModel PushRoot<TViewModel>() where TViewModel : ViewModelExtended, new()
        {
            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
            Page view = viewFactory.GetView<TViewModel>();
          
            NavigateToPageRoot(view); 

            return (TViewModel)view.BindingContext;
        }

        public async Task Push(ViewModelExtended vm, NavigationOptions options = NavigationOptions.Default)
        {
            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();

            Page view = viewFactory.GetView(vm);

            await NavigateToPageAsync(view, null, options);
        }

        public async Task Push(Type viewmodelType, NavigationOptions options = NavigationOptions.Default)
        {
            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();

            Page view = viewFactory.GetFromType<Page>(viewmodelType);

            await NavigateToPageAsync(view, null, options);
        }

        public async Task Push(Page view, NavigationOptions options = NavigationOptions.Default, bool animated = true)
        {
            await NavigateToPageAsync(view, null, options, animated);
        }

        /// <summary>
        /// Wraps the page in a new NavigationPage with white bar text, installs it as MainPage and
        /// disposes the previous MainPage if it implements IDisposable.
        /// </summary>
        private void NavigateToPageRoot(Page page)
        {
            NavigationPage.SetHasNavigationBar(page, false);
            NavigationPage.SetHasBackButton(page, false);

            if (page is PageWithTabControl)
            {
                _currentTabControl = (TabControlBase) ((Grid) ((PageWithTabControl) page).Content).Children[0];
            }

            // Save the main page to dispose it after
            Page lastPage = Application.Current.MainPage;

            // Cleared by Page_Appearing once the new root page appears.
            _isNavigating = true;
            page.Appearing += Page_Appearing;

            var pageAsNavigationPage = new NavigationPage(page);

            pageAsNavigationPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);

            // All later pushes and modal calls go through this new navigation, so the old stack is
            // no longer used.
            _navigation = pageAsNavigationPage.Navigation;

            Application.Current.MainPage = pageAsNavigationPage;

            DisposePage(lastPage);
        }

        /// <summary>
        /// Records the page id, hides the navigation bar, captures any tab control, then pushes
        /// into the open modal NavigationPage for a PageModal or onto the root stack as the options
        /// say.
        /// </summary>
        private async Task NavigateToPageAsync(Page page, object parameter, NavigationOptions options, bool animated = true)
        {

            SaveLastNavigation(page);

            NavigationPage.SetHasNavigationBar(page, false);
            NavigationPage.SetHasBackButton(page, false);

            if (page is PageWithTabControl)
            {
                _currentTabControl = (TabControlBase) ((Grid) ((PageWithTabControl) page).Content).Children[0];
            }

            // A PageModal is pushed inside the modal NavigationPage already on top instead of
            // opening a new modal. With no modal open, it is pushed as any other page.
            if (page is PageModal && _navigation.ModalStack.LastOrDefault() is NavigationPage)
            {
                // _currentModalType takes the pushed page's type, so NavigateToModal will not
                // reopen the same type on top of it.
                var navigationModalPage = (NavigationPage)_navigation.ModalStack.Last();

                _isNavigating = true;
                page.Appearing += Page_Appearing;

                _currentModalType = page.GetType();

                // Must run before PushAsync, because it notifies the view model of CurrentPage,
                // which becomes the new page once the push completes.
                CallOnDisappearingForNavigationPageModal();

                // Captured before the push, since afterwards LastOrDefault would return the new
                // page; it is removed below but not disposed.
                Page lastPage = navigationModalPage.Navigation.NavigationStack.LastOrDefault();

                await navigationModalPage.Navigation.PushAsync(page);

                _currentTabControl.CurrentModalPage = (PageExtended)page;

                if (options == NavigationOptions.RemoveCurrentFromNavigationStack && lastPage != null)
                {
                    navigationModalPage.Navigation.RemovePage(lastPage);
                }
            }
            else
            {
                switch (options)
                {
                    case NavigationOptions.RemoveCurrentFromNavigationStack:

                        // No Appearing handler is attached on this path, so the flag is cleared
                        // here and OnNavigationCompleted is not called for this page.
                        _isNavigating = false;

                        // Example: stack [Root, A]; pushing B gives [Root, A, B], then A is
                        // removed and disposed, leaving [Root, B].
                        var lastPage = _navigation.NavigationStack.LastOrDefault();

                        await _navigation.PushAsync(page);

                        if (lastPage != null)
                        {
                            _navigation.RemovePage(lastPage);
                            DisposePage(lastPage);
                        }

                        break;
                    case NavigationOptions.Default:
                        _isNavigating = true;
                        page.Appearing += Page_Appearing;

                        await _navigation.PushAsync(page, animated);

                        break;
                    case NavigationOptions.DoNotNavigate:
                        _isNavigating = true;
                        page.Appearing += Page_Appearing;

                        break;
                }

            }
        }

        /// <summary>
        /// Requires the top modal to be a NavigationPage whose current page's BindingContext is a
        /// ViewModelExtended; the false argument goes to the view model's OnDisappearing.
        /// </summary>
        private void CallOnDisappearingForNavigationPageModal()
        {
            var modalViewModel = ((ViewModelExtended)((NavigationPage)_navigation.ModalStack.Last()).CurrentPage.BindingContext);

            modalViewModel.OnDisappearing(false);
        }

        /// <summary>
        /// Runs once per subscription because it unsubscribes itself; it refreshes the tab control
        /// if needed, then marks navigation finished and notifies the page's view model.
        /// </summary>
        private async void Page_Appearing(object sender, EventArgs e)
        {
            var page = (Page) sender;
            if (page is PageWithTabControl)
            {
                _currentTabControl = (TabControlBase) ((Grid) ((PageWithTabControl) page).Content).Children[0];
            }

            page.Appearing -= Page_Appearing;
            // Keeps _isNavigating true for 200 ms after the page appears, before
            // OnNavigationCompleted runs.
            await Task.Delay(200);
            _isNavigating = false;
            ((ViewModelExtended) page.BindingContext).OnNavigationCompleted();
        }

        /// <summary>
        /// Captures the tab control of an already displayed page without navigating.
        /// </summary>
        public void InitializeInternalNav(Page page)
        {
            if (page is PageWithTabControl)
            {
                _currentTabControl = (TabControlBase) ((Grid) ((PageWithTabControl) (page)).Content).Children[0];
            }
        }

        public async Task PopToRoot()
        {
            await _navigation.PopToRootAsync();
        }

        /// <summary>
        /// Removes the page at index 1 until at most max remain, keeping the root and the newest
        /// pages. Example: [R, A, B, C, D] with max 3 removes A, then B, leaving [R, C, D]. Each
        /// removed page is disposed.
        /// </summary>
        private void InternalCleanStack(INavigation navigation, int max)
        {
            if (navigation.NavigationStack.Count > max)
            {
                while (navigation.NavigationStack.Count > max)
                {
                    Page page = navigation.NavigationStack[1];
                    navigation.RemovePage(page);

                    DisposePage(page);

                    page = null;
                }
            }
        }

        /// <summary>
        /// Null is ignored and only pages that implement IDisposable are disposed.
        /// </summary>
        private void DisposePage(Page page)
        {
            if (page == null)
            {
                return;
            }

            if (page is IDisposable disposablePage)
            {
                disposablePage.Dispose();
            }
        }

        /// <summary>
        /// The whole pop runs later on the UI thread, and exceptions are logged rather than thrown,
        /// so the call returns before the pop completes and callers never see failures.
        /// </summary>
        public void PopModal(bool clearPopupStack = false, bool animated = true, Action actionAnimationFinish = null)
        {
            ThreadHelper.InvokeOnUIThread(async () =>
            {
                try
                {
                    if (clearPopupStack)
                    {                        
                        // Pops every modal but the bottom one without animation, checking each
                        // time whether the top is a NavigationPage to notify. Example: three
                        // modals run the loop for i = 2 and 1, then the last pop below uses the
                        // caller's animation flag.
                        for (int i = _navigation.ModalStack.Count - 1; i > 0; i--)
                        {
                            if (_navigation.ModalStack.Last() is NavigationPage)
                            {
                                CallOnDisappearingForNavigationPageModal();
                            }
                            await _navigation.PopModalAsync(false);
                        }

                        await _navigation.PopModalAsync(animated);

                        // No modal remains, so modal tracking is reset for both this service and
                        // the tab control.
                        _currentModalType = null;
                        _currentTabControl.CurrentModalPage = null;
                    }
                    else
                    {
                        // A single pop; the new top modal, if any, then becomes the tracked modal.
                        if (_navigation.ModalStack.Last() is NavigationPage)
                        {
                            CallOnDisappearingForNavigationPageModal();
                        }
                        await _navigation.PopModalAsync(animated);

                        if (_navigation.ModalStack.Any())
                        {
                            _currentModalType = _navigation.ModalStack.Last().GetType();
                            PageExtended page;
                            // An exact type check, so a NavigationPage subclass takes the else
                            // branch and is cast directly to PageExtended.
                            if (_currentModalType == typeof(NavigationPage))
                            {
                                page = (PageExtended)((NavigationPage)_navigation.ModalStack.Last()).CurrentPage;
                            }
                            else
                            {
                                page = (PageExtended)_navigation.ModalStack.Last();
                            }
                            _currentTabControl.CurrentModalPage = page;
                        }
                        else
                        {
                            _currentModalType = null;
                            _currentTabControl.CurrentModalPage = null;
                        }
                    }

                    // Refreshes the status bar from whatever is visible now: the top modal's page,
                    // cast to PageModal, or else the last tab view.
                    if (_navigation.ModalStack.Any())
                    {
                        var navigationPage = _navigation.ModalStack.Last() as NavigationPage;
                        if (navigationPage != null)
                            ((PageModal)navigationPage.CurrentPage).UpddateStatusBarColor();
                        else
                            ((PageModal)_navigation.ModalStack.Last()).UpddateStatusBarColor();
                    }
                    else if (GetTabControlStack().Any())
                    {
                        GetTabControlStack().Last().UpdateStatusBar();
                    }

                    // Restores the previous cached page id before the caller's callback runs.
                    SaveLastNavigation(_previousNavigationPageId);
                    actionAnimationFinish?.Invoke();
                }
                catch (Exception exception)
                {
                    Logger.WriteLog(exception);
                }
            });
        }

        /// <summary>
        /// Returns the view model at once, even though the push is queued on the main thread and is
        /// skipped when a modal of the same page type is already tracked.
        /// </summary>
        public async Task<TViewModel> PushModal<TViewModel>(bool animated = true, bool createNavigationPage = false)
            where TViewModel : ViewModelExtended, new()
        {
            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
            PageExtended view = viewFactory.Get<PageExtended, TViewModel>();

            await NavigateToModal(view, createNavigationPage, animated);

            return (TViewModel) view.BindingContext;
        }

        public async Task PushModal(ViewModelExtended vm, bool animated = true, bool createNavigationPage = false)
        {
            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
            PageExtended page = viewFactory.Get<PageExtended>(vm);

            await NavigateToModal(page, createNavigationPage, animated);
        }

        /// <summary>
        /// The page is not recorded in _currentModalType or on the tab control, so IsCurrentModal
        /// and CanGoBack do not reflect it.
        /// </summary>
        public void PushExternalModalPage(Page page, bool animated = true)
        {
            //C'est a l'"appelant" de s'assurer que c'est une action async
            ThreadHelper.InvokeOnUIThread(() => _navigation.PushModalAsync(page, animated));
        }

        public void PopExternalModalPage(bool animated = true)
        {
            //C'est a l'"appelant" de s'assurer que c'est une action async
            ThreadHelper.InvokeOnUIThread(() => _navigation.PopModalAsync(animated));
        }

        /// <summary>
        /// pageVisible is the content page used for type tracking and the view model, and
        /// pageToPush is what goes on the modal stack; these differ only when a NavigationPage
        /// wrapper is created.
        /// </summary>
        private async Task NavigateToModal(PageExtended page, bool createNavigationPage, bool animated = true)
        {
            PageExtended pageVisible = null;
            Page pageToPush = null;
            if (createNavigationPage)
            {
                var navigationPage = new NavigationPage(page);
                NavigationPage.SetHasNavigationBar(page, false);
                NavigationPage.SetHasBackButton(page, false);
                // A NavigationPage built from a single page has that page as CurrentPage, so this
                // is the page passed in.
                pageVisible = (PageExtended)navigationPage.CurrentPage;
                pageToPush = navigationPage;
            }
            else
            {
                pageVisible = page;
                pageToPush = page;
            }

            // A request for the type already tracked as the top modal is ignored. State is updated
            // here, before the queued push runs, so a repeat call made in the meantime is also
            // ignored.
            if (_currentModalType != pageVisible.GetType())
            {
                SaveLastNavigation(pageVisible);
                _currentModalType = pageVisible.GetType();
                _currentTabControl.CurrentModalPage = pageVisible;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _navigation.PushModalAsync(pageToPush, animated);
                    ((ViewModelExtended)pageVisible.BindingContext).OnNavigationCompleted();
                });
            }
        }

        /// <summary>
        /// The view is created on the calling thread and attached on the UI thread, either to the
        /// tab control or to the application top-most layer of MainTabControlView.Current.
        /// </summary>
        public void PushPopin(ViewModelExtended viewModel, bool applicationTopMost = false)
        {
            try
            {
                if (_isOpeningPopin || _currentPopin != null)
                    return;

                ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
                var view = viewFactory.Get<PopinView>(viewModel);

                _isOpeningPopin = true;
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    view.BindingContext = viewModel;

                    if (!applicationTopMost)
                    {
                        _currentTabControl.DisplayPopin(view);
                    }
                    else
                    {
                        // Without resetting the flag here, every later PushPopin call would return
                        // early.
                        if (MainTabControlView.Current == null) { _isOpeningPopin = false; return; } //pas de contexte active pour creer dans le tabcontrol
                        MainTabControlView.Current.AddApplicationTopMostView(view);
                    }

                    // TopMost records where the popin was attached, so PopPopin removes it from
                    // the same container.
                    view.TopMost = applicationTopMost;
                    view.OnAppearing();
                    // _currentPopin is set before the flag is cleared, so no call can slip through
                    // between the two checks in the guard above.
                    _currentPopin = view;
                    _isOpeningPopin = false;
                });
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
            }
        }

        /// <summary>
        /// Does nothing when no popin is open; it does not touch the cached navigation id.
        /// </summary>
        public void PopPopin()
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                if (_currentPopin != null)
                {
                    if (!_currentPopin.TopMost)
                    {
                        _currentTabControl.ClosePopin(_currentPopin);
                    }
                    else
                    {
                        MainTabControlView.Current.RemoveApplicationTopMostView(_currentPopin);
                    }

                    _currentPopin.OnDisappearing();
                    _currentPopin = null;
                }
            });
        }

        /// <summary>
        /// True only when back should pop a tab view: a tab control exists, no modal or popin is
        /// open, and the tab holds more than one view.
        /// </summary>
        public bool HasViewFromTabControl()
        {
            return _currentTabControl != null && _currentModalType == null && _currentPopin == null && _currentTabControl.GetViews().Count() > 1;
        }

        /// <summary>
        /// Pops the tab view, then reverts the cached id to the previous one.
        /// </summary>
        public void PopViewFromTabControl()
        {
            _currentTabControl.PopView();
            SaveLastNavigation(_previousNavigationPageId);
        }

        public void PopToRootInTabControl()
        {
            _currentTabControl.PopToRoot();
            SaveLastNavigation(_previousNavigationPageId);
        }

        /// <summary>
        /// The id is saved before the view is pushed.
        /// </summary>
        private void PushViewFromTabControl(TabContentView view)
        {
            SaveLastNavigation(view);
            _currentTabControl.PushView(view);
        }

        /// <summary>
        /// Runs on the main thread: the view is built, pushed, and then its link is added to the
        /// current tab's history.
        /// </summary>
        public void PushViewFromTabControl<TViewModel>() where TViewModel : ViewModelExtended, new()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
                TabContentView view = viewFactory.Get<TabContentView, TViewModel>();

                PushViewFromTabControl(view);

                SavePushState(typeof(TViewModel));
            });
        }

        public void PushViewFromTabControl(ViewModelExtended viewmModel)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
                TabContentView view = viewFactory.Get<TabContentView>(viewmModel);

                PushViewFromTabControl(view);


                SavePushState(viewmModel.GetType(), viewmModel.Parameters);
            });
        }

        /// <summary>
        /// Builds the link for a view model type and appends it to the current tab's history. Any
        /// query in the template is dropped and the given parameters are added. Example: template
        /// "a/b?x=1" with parameters (id, 5) and (mode, edit) gives "a/b?id=5&amp;mode=edit".
        /// Nothing is added when there is no current tab info or no template.
        /// </summary>
        private void SavePushState(Type viewModelType, List<ViewModelParameter> parameters = null)
        {
            if (_currentTabControl.CurrentTabInfo != null)
            {
                ViewFactory viewFactory = DependencyService.Get<ViewFactory>();
                string viewTemplateLink = viewFactory.GetLinkTemplate(viewModelType);

                if (string.IsNullOrEmpty(viewTemplateLink))
                {
                    return;
                }

                // AU CAS OU le viewTemplateLink contient des parametres on les efface !
                var index = viewTemplateLink.IndexOf("?", StringComparison.Ordinal);
                // A "?" at index 0 is left in place, because the check requires index > 0.
                if (index > 0)
                {
                    viewTemplateLink = viewTemplateLink.Substring(0, index);
                }

                if (parameters != null && parameters.Any())
                {
                    var stringParameters = string.Join("&", parameters.Select(parameter => parameter.Key + "=" + parameter.Value));

                    viewTemplateLink = viewTemplateLink + "?" + stringParameters;
                }

                // These links are the per-tab history read by CanGoBack and
                // ReplaceViewFromTabControl.
                _currentTabControl.CurrentTabInfo.NavigationLinks.Add(viewTemplateLink);
            }
        }

        /// <summary>
        /// Clears the popin reference, then returns early when the tab is already current, has no
        /// saved links and no forced return was asked. Otherwise it builds the view, replaces the
        /// tab content and clears modal tracking.
        /// </summary>
        public void ReplaceViewFromTabControl(TabInfo tabInfo, bool forceNavigationToPreviousView = false)
        {
            _currentPopin = null;
            if (_currentTabControl.CurrentTabInfo == tabInfo
                && !tabInfo.NavigationLinks.Any() //Navigation persistance
                && !forceNavigationToPreviousView) return;

            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();

            ViewModelExtended viewModelExtended;
            // Example: tab A has links [x, y]. Switching to A from another tab with persistence on
            // rebuilds y. Reselecting A while it is current, without forcing, takes the else
            // branch: A returns to its root and its links are cleared.
            if (ActivatePersistentTabNavigation && tabInfo.NavigationLinks.Any() 
                                                && (forceNavigationToPreviousView || tabInfo != _currentTabControl.CurrentTabInfo))
            {
                viewModelExtended = CreateViewModelFromLink(tabInfo.NavigationLinks.Last(), out string _);
            }
            else
            {
                viewModelExtended = CreateViewModelFromLink(tabInfo.RootLink, out string _);
                tabInfo.NavigationLinks.Clear();
            }

            TabContentView view = viewFactory.Get<TabContentView>(viewModelExtended);
            SaveLastNavigation(view);

            _currentTabControl.ReplaceView(view);
            _currentModalType = null;
            _currentTabControl.CurrentModalPage = null;
            _currentTabControl.CurrentTabInfo = tabInfo;
        }

        public IEnumerable<TabContentView> GetTabControlStack()
        {
            return _currentTabControl.GetViews();
        }

        public void RemoveViewFromTabControl(TabContentView view)
        {
            _currentTabControl.RemoveView(view);
        }

        /// <summary>
        /// The URL is encoded by UrlHelper, then shown either in a modal web view model that is not
        /// awaited or in the system browser through Device.OpenUri.
        /// </summary>
        public void OpenWebUrl(string url, string libelle, bool openInWebView)
        {
            var basedUrl = UrlHelper.UrlEncode(url);

            if (openInWebView)
            {
                PushModal(new PopUpWebViewModel(basedUrl, libelle, StatisticsInfo.Modules.None, true, null), true, false);
            }
            else
                Device.OpenUri(new Uri(basedUrl));
        }


        /// <summary>
        /// The id is the object's ToString. Null is ignored, and an id equal to the current one
        /// changes nothing, so repeated saves do not overwrite the previous id. The cache write
        /// runs on the thread pool and is not awaited.
        /// </summary>
        internal void SaveLastNavigation(object page)
        {
            if (page != null)
            {
                var pageId = page.ToString();
                if (!Equals(_currentNavigationPageId, pageId))
                {
                    _previousNavigationPageId = _currentNavigationPageId;
                    _currentNavigationPageId = pageId;
                    var task = Task.Run(() => CacheService.Current.AddValueString(LastNavigationKey, pageId));
                }
            }
        }

        internal string GetLastNavigation()
        {
            return CacheService.Current.GetStringValueIfExist(LastNavigationKey);
        }

        /// <summary>
        /// Returns the ToString of the second-to-last tab view; for example, with three views it
        /// reads index 1. With fewer than two views the index fails, and the catch returns an empty
        /// string.
        /// </summary>
        internal string GetLastTabNavigation()
        {
            try
            {
                return _currentTabControl.GetViews().ToList()[_currentTabControl.GetViews().Count() - 2].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A link that resolves to no view model is ignored. It is pushed directly only when it
        /// carries no shop id and accepts any card status; otherwise CheckLinkContext decides
        /// whether and when to push.
        /// </summary>
        internal void NavigateFromLink(string ixneliaUri)
        {
            var viewModelExtended = CreateViewModelFromLink(ixneliaUri, out string newShopId);
            if (viewModelExtended != null)
            {
                if (newShopId == null && viewModelExtended.LinkCardStatusRequired == ViewFactory.CardStatus.All)
                {
                    PushViewFromLink(viewModelExtended);
                }
                else
                {
                    CheckLinkContext(newShopId, viewModelExtended.LinkCardStatusRequired, () =>
                                     {
                                         PushViewFromLink(viewModelExtended);
                                     });
                }
            }
        }

        private static ViewModelExtended CreateViewModelFromLink(string ixneliaUri, out string newShopId)
        {
            List<ViewModelParameter> parameters = new List<ViewModelParameter>();
            newShopId = null;

            // Replace removes the scheme text wherever it occurs, not only at the start.
            ixneliaUri = ixneliaUri.Replace(IxneliaUrlScheme, string.Empty);
            int indexStartParameterOfLink = ixneliaUri.IndexOf("?", StringComparison.Ordinal);
            if (indexStartParameterOfLink >= 0)
            {
                string parameterSplitted = ixneliaUri.Substring(indexStartParameterOfLink + 1);
                var splitParameters = parameterSplitted.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string parameter in splitParameters)
                {
                    ixneliaUri = ixneliaUri.Substring(0, indexStartParameterOfLink);

                    var keyValue = parameter.Split(new[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (keyValue.Length == 2)
                    {
                        parameters.Add(new ViewModelParameter(keyValue[0].ToLowerInvariant(), keyValue[1]));
                    }
                    else
                    {
                        Logger.WriteLog("Incorrect link parameter " + parameter);
                    }
                }

                var shopParameter = parameters.FirstOrDefault(parameter => parameter.Key == "magasinid");
                if (shopParameter != null)
                {
                    parameters.Remove(shopParameter);
                    newShopId = shopParameter.Value;
                }
            }

            // The Length check keeps a lone "/" path as it is.
            if (ixneliaUri.Length > 1 && ixneliaUri.EndsWith("/", StringComparison.Ordinal))
                ixneliaUri = ixneliaUri.Substring(0, ixneliaUri.Length - 1);

            ixneliaUri = ixneliaUri.ToLowerInvariant();

            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();

            return viewFactory.GetViewModelFromLink(ixneliaUri, parameters);
        }

        /// <summary>
        /// The kind of view the factory returns picks the target: tab views go on the tab stack
        /// with their link saved, popins go through PushPopin, and pages open as modals without a
        /// NavigationPage wrapper. Any other view type is ignored.
        /// </summary>
        private void PushViewFromLink(ViewModelExtended viewModelExtended)
        {
            ViewFactory viewFactory = DependencyService.Get<ViewFactory>();

            VisualElement view = viewFactory.Get<VisualElement>(viewModelExtended);
            
            switch (view)
            {
                case TabContentView tabContentCiew:
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PushViewFromTabControl(tabContentCiew);
                        SavePushState(viewModelExtended.GetType(), viewModelExtended.Parameters);
                    });
                    break;
                
                case PopinView _:
                    PushPopin(viewModelExtended);
                    break;
                
                case PageModal pageModal:
                    NavigateToModal(pageModal, false);
                    break;
                
                case PageExtended pageExtended:
                    NavigateToModal(pageExtended, false);
                    break;
            }
        }

        /// <summary>
        /// A link that needs a card, opened with no account, shows a prompt that can open card
        /// registration; the link itself is not followed either way. A link for card-less users,
        /// opened with an account, is dropped silently.
        /// </summary>
        private void CheckLinkContext(string newShopId, ViewFactory.CardStatus linkCardStatusRequired, Action navigationAction)
        {
            if (linkCardStatusRequired == ViewFactory.CardStatus.WithCard && App.AppContext.CurrentAccount == null)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await (Application.Current.MainPage.DisplayAlert("Ajoutez votre carte Tormelia", "Pour accéder à ce contenu, vous devez ajouter votre carte Tormelia.", "Ok", "Annuler")))
                    {
                        PushModal<RegisterFidelityCardViewModel>();
                    }
                });
                
                return;
            }
            
            if (linkCardStatusRequired == ViewFactory.CardStatus.NoCard && App.AppContext.CurrentAccount != null)
            {
                return;
            }
            
            // Only a shop id that differs from the current shop triggers the change request; a
            // null or matching id navigates immediately.
            if (newShopId != null && App.AppContext.CurrentMagasin.Id != newShopId)
            {
                RequestNavigationWithShopModification(newShopId, TextResources.Notification_ChangerMagasin_Titre, string.Empty, navigationAction);
            }
            else
            {
                navigationAction();
            }
        }

        /// <summary>
        /// On a background task it reads the cached shop list, then builds the message from
        /// alertContent, either the named-shop text or the generic text, and the question,
        /// separated by a space. It then asks for confirmation on the main thread.
        /// </summary>
        public void RequestNavigationWithShopModification(string newShopId, string alertTitle, string alertContent, Action navigationAction)
        {
            Task.Factory.StartNew(() =>
            {
                string newMagasinName = null;

                List<Models.Magasin.MagasinSearchResult> magasinList = null;
                AsyncHelper.RunSync(async () =>
                   magasinList = await CacheService.Current.GetDataIfExistAsync<List<Models.Magasin.MagasinSearchResult>>(ServiceDescriptor.LISTE_MAGASINS.DataBlobName, false));

                if (magasinList != null)
                    newMagasinName = magasinList.FirstOrDefault(magasin => magasin.Id == newShopId)?.Name;

                var magasinMessage = alertContent;
                if (string.IsNullOrEmpty(newMagasinName))
                {
                    magasinMessage += TextResources.Notification_ChangerMagasin_ContenuAutre;
                }
                else
                {
                    magasinMessage += string.Format(TextResources.Notification_ChangerMagasin_Contenu, newMagasinName);
                }

                magasinMessage = magasinMessage + " " + TextResources.Notification_ChangerMagasin_Question;

                Device.BeginInvokeOnMainThread(() =>
                {
                    MessageHelper.DisplayConfirmation(alertTitle, magasinMessage, async (bool answer) =>
                     {
                         if (answer)
                         {
                             // In Xamarin.Essentials, NetworkAccess orders Unknown, None, Local
                             // and ConstrainedInternet below Internet, so only full Internet
                             // access goes on to change the shop.
                             if (Connectivity.NetworkAccess <= NetworkAccess.ConstrainedInternet)
                             {
                                 await Application.Current.MainPage.DisplayAlert(TextResources.Commun_PopUp_Desole, TextResources.Tuto_Presentation_PasInternet, TextResources.Commun_PopUp_OK);
                             }
                             else
                             {
                                 await Task.Factory.StartNew(async () =>
                                  await App.AppContext.UpdateMagasin(newShopId).
                                  ContinueWith((Task<bool> confirmationTask) =>
                                  {
                                      // Navigation runs only when UpdateMagasin reports success,
                                      // and it runs on the continuation's thread, not the main
                                      // thread.
                                      if (confirmationTask.Result)
                                          navigationAction();
                                  }));
                             }
                         }
                     });
                });
            });
        }
    }

}
