// Stand-in for Xamarin.Forms.Platform.Android.Platform: shows the application's page and its modals, sends Appearing/Disappearing, holds the open dialogs, takes the back button.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class Platform : INavigation, IDisposable
    {
        readonly List<Page> _modals = new List<Page>();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        Page _root;
        List<Page> _shown = new List<Page>();

        internal Platform(Application application)
        {
            Application = application;
            Current = this;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _dialogs.Add(Dialog.Alert(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _dialogs.Add(Dialog.ActionSheet(args)));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => _dialogs.Add(Dialog.Prompt(args)));
        }

        /// <summary>The platform of the activity that loaded the application last.</summary>
        public static Platform Current { get; private set; }

        public Application Application { get; }

        /// <summary>The page on top: the last modal, else the application's main page.</summary>
        public Page TopPage => _modals.LastOrDefault() ?? _root;

        /// <summary>The pages shown, bottom first: the main page, then each modal.</summary>
        public IReadOnlyList<Page> Roots => (_root == null ? new List<Page>() : new List<Page> { _root }).Concat(_modals).ToList();

        /// <summary>Alerts, action sheets and prompts that wait for an answer, oldest first.</summary>
        public IReadOnlyList<Dialog> Dialogs => _dialogs;

        internal void SetPage(Page page)
        {
            if (page == _root)
                return;
            _modals.Clear();
            _root = page;
            Application.NavigationProxy.Inner = this;
            UpdateShown();
        }

        internal void ShowDialog(Dialog dialog) => _dialogs.Add(dialog);

        internal void CloseDialog(Dialog dialog) => _dialogs.Remove(dialog);

        internal bool SendBackButtonPressed()
        {
            if (_dialogs.Count > 0)
            {
                _dialogs.Last().Dismiss();
                return true;
            }
            return TopPage?.SendBackButtonPressed() ?? false;
        }

        // The shown pages are the top page and, down from it, each container's current page; those leaving get Disappearing, those coming Appearing.
        void UpdateShown()
        {
            var shown = new List<Page>();
            for (Page page = TopPage; page != null && !shown.Contains(page); page = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : (page as IPageContainer<Page>)?.CurrentPage)
                shown.Add(page);
            foreach (Page gone in Enumerable.Reverse(_shown.Except(shown).ToList()))
            {
                gone.PropertyChanged -= OnShownPageChanged;
                gone.SendDisappearing();
            }
            List<Page> coming = shown.Except(_shown).ToList();
            _shown = shown;
            foreach (Page page in coming)
            {
                page.PropertyChanged += OnShownPageChanged;
                page.SendAppearing();
            }
        }

        void OnShownPageChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == nameof(FlyoutPage.Detail) || e.PropertyName == nameof(FlyoutPage.IsPresented))
                UpdateShown();
        }

        public IReadOnlyList<Page> ModalStack => _modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        /// <summary>
        /// The modal shows at once, the task is already complete and animated is ignored, unlike
        /// Forms, which can animate the push before the task completes.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            _modals.Add(modal);
            UpdateShown();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        /// <summary>
        /// The pop takes effect at once and animated is ignored, unlike Forms, which can animate
        /// the pop before the task completes.
        /// </summary>
        public Task<Page> PopModalAsync(bool animated)
        {
            Page modal = _modals.LastOrDefault();
            if (modal == null)
                throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            _modals.RemoveAt(_modals.Count - 1);
            UpdateShown();
            return Task.FromResult(modal);
        }

        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public void RemovePage(Page page) => throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            foreach (Page page in _shown)
                page.PropertyChanged -= OnShownPageChanged;
            if (Current == this)
                Current = null;
        }
    }
}
