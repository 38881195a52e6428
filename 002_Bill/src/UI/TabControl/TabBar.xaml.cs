/*
 * Tab bar that keeps at most one button highlighted. The highlight moves either when a button is
 * tapped, which also navigates to that button's tab, or when a CurrentTabPageChangedMsg arrives
 * through the MvvmLight messenger. Both paths clear and reset the selectedButton field.
 */
using Bill.Data;
using Bill.Services;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Bill.UI.ModeNormal.TabControl;
using System;
using System.CodeDom.Compiler;
using Xamarin.Forms;

namespace Bill.UI.TabControl
{
	public partial class TabBar : ContentView
	{
		TabBarButton selectedButton;

		public VisualElement GetListeMemoButton()
		{
			return ButtonMemo;
		}

		public TabBar()
		{
			InitializeComponent();

			selectedButton = ButtonHome;

			// Keeps the highlight in step when the current tab changes other than by a tap.
			Messenger.Default.Register<CurrentTabPageChangedMsg>(this, (currentTabPageChangedMsg) =>
				{
					UpdateSelectedPage(currentTabPageChangedMsg.Tab);
				});
		}

		public void TabBarButtonClicked(object sender, EventArgs e)
		{
			TabBarButton button = (TabBarButton)sender;

			if (selectedButton != null)
				selectedButton.Selected = false;

			selectedButton = button;
			selectedButton.Selected = true;

			var navigationService = DependencyService.Get<NavigationService>();
			Tabs.NavigateToTab(button.TabType, navigationService);
		}

		void UpdateSelectedPage(TabInfo tabInfo)
		{
			if (selectedButton != null)
				selectedButton.Selected = false;

			// A tab matching none of the five cases leaves no button highlighted, because the old
			// one was already cleared above.
			if (tabInfo == Tabs.Accueil)
			{
				selectedButton = ButtonHome;
				selectedButton.Selected = true;
			}
			else if (tabInfo == Tabs.Memo)
			{
				selectedButton = ButtonMemo;
				selectedButton.Selected = true;
			}
			else if (tabInfo == Tabs.MesBons)
			{
				selectedButton = ButtonBons;
				selectedButton.Selected = true;
			}
			else if (tabInfo == Tabs.Magasin)
			{
				selectedButton = ButtonMagasin;
				selectedButton.Selected = true;
			}
			else if (tabInfo == Tabs.More)
			{
				selectedButton = ButtonMore;
				selectedButton.Selected = true;
			}
		}
    }
}
