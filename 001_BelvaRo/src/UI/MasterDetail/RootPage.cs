/*
 * Hosts the signed-in screen: the side menu as master and a navigation page as detail, starting on
 * the work order search. Choosing a menu entry replaces the whole detail with a new instance of
 * that entry's page type. Help is reached from a master toolbar item on Android and through a
 * "more" action sheet on other platforms.
 */
using System;
using Xamarin.Forms;
using BelvaRo.Resx;
using BelvaRo.MvvM.Views;

namespace BelvaRo.UI.MasterDetail
{
    public class RootPage : MasterDetailPage
    {
        #region Properties

        MenuPage menuPage;

        /// <summary>
        /// One shared item, added again to each new page on iOS.
        /// </summary>
        ToolbarItem RightMenu = new ToolbarItem
        {
            Icon = "more.png",
            Priority=1,
            Order=ToolbarItemOrder.Primary
        };
        ToolbarItem Help = new ToolbarItem
        {
            Icon = "info.png",
            Text=AppResources.Help,
            Priority=0,
            Order = ToolbarItemOrder.Secondary
        };

        #endregion Properties

        #region Constructor

        public RootPage()
        {

            menuPage = new MenuPage();

            // Clearing the selection in NavigateTo raises this event again with a null item, which
            // NavigateTo ignores.
            menuPage.Menu.ItemSelected += (sender, e) => NavigateTo(e.SelectedItem as MenuItem);
            Master = menuPage;

            Detail = new NavigationPage(new GARRALIASearchWorkOrder())
            {
                BarBackgroundColor = Color.FromHex("#4080B0"),
                BarTextColor = Color.FromHex("#FFFFFF"),
                Icon = "Menusettings.png"
            };

            // Android puts Help in the master toolbar; other platforms put the "more" item in the
            // detail toolbar.
            if (Device.OS == TargetPlatform.Android)
            {
                Master.ToolbarItems.Add(Help);
                Help.Command = new Command(NavigateToHelpPage);
            }
            else
            {
                Detail.ToolbarItems.Add(RightMenu);
                RightMenu.Command = new Command(MoreToolBarCommand);
            }

        }

        #endregion Constructor
        void NavigateTo(MenuItem menu)
        {
            if (menu == null)
            {
                return;
            }

            // A fresh page is created on every selection and the whole Detail replaced, so the
            // previous back stack is discarded.
            Page displayPage = (Page)Activator.CreateInstance(menu.TargetType);
            Detail = new NavigationPage(displayPage)
            {
                BarBackgroundColor = Color.FromHex("#4080B0"),
                BarTextColor = Color.FromHex("#FFFFFF"),
                Icon = "Menusettings.png"

            };

            //add toolbar item for iOS
            if (Device.OS == TargetPlatform.iOS)
            {
                displayPage.ToolbarItems.Add(RightMenu);
                RightMenu.Command = new Command(MoreToolBarCommand);
            }
           
            menuPage.Menu.SelectedItem = null;
            IsPresented = false;
        }

        async void NavigateToHelpPage()
        {
            menuPage.Menu.SelectedItem = null;
            IsPresented = false;
            // Help is pushed only when the two configured help page names differ; otherwise only
            // the menu closes.
            if (BelvaRo.Configuration.AppSetting.OldHelpPageName != BelvaRo.Configuration.AppSetting.HelpPageName)
            {
                App.ShowLoading();
                await Detail.Navigation.PushAsync(new HelpPage(BelvaRo.Configuration.AppSetting.HelpPageName));
            }
        }

        async void MoreToolBarCommand()
        {
            string optionHelp = AppResources.Help;
            // The answer is compared with the localized Help text, so Cancel or dismissal does
            // nothing.
            var action = await this.DisplayActionSheet("", AppResources.Cancel, null, optionHelp);
            if (action == optionHelp)
            {
                NavigateToHelpPage();
            }
        }
    }
}
