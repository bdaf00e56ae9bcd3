/*
 * Builds the side menu: MenuListData holds a fixed list of entries, each with a title, icon and
 * page type, MenuListView shows them as image cells bound by property name, and MenuPage hosts
 * that list. RootPage in this document handles selection by creating the page type of the chosen
 * entry.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using BelvaRo.MvvM.Views;
using BelvaRo.Resx;
using BelvaRo.Authentication;

namespace BelvaRo.UI.MasterDetail
{
    public class MenuCell : ImageCell
    {
        public MenuCell()
        {
            TextColor = Color.FromHex("212121");
        }
    }
 
    public class MenuItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        /// <summary>
        /// Must be a Page type with a public parameterless constructor, because RootPage creates it
        /// with Activator.CreateInstance and casts the result to Page.
        /// </summary>
        public Type TargetType { get; set; }
    }

    public class MenuListData : List<MenuItem>
    {
        public MenuListData()
        {
            
            // The first entry is titled with the login user name, read when the list is built, so
            // a later name change appears only in a newly built menu.
            Add(new MenuItem()
            {
                Title = CurrentUser.LoginUserName,
                IconSource = "user.png",
                TargetType = typeof(ProfileUser)
            });
           

            Add(new MenuItem()
            {
                Title = AppResources.ToDoList,
                IconSource = "leads.png",
                TargetType = typeof(ToDoListPage)
            });

            Add(new MenuItem()
            {
                Title = AppResources.Workorders,
                IconSource = "orders.png",
                TargetType = typeof(GARRALIASearchWorkOrder)
            });
            Add(new MenuItem()
            {
                Title = AppResources.ProjectSites,
                IconSource = "projecticon.png",
                TargetType = typeof(MvvM.Views.ProjectSite.SearchProjectSites)
            });
        
            Add(new MenuItem()
            {
                IconSource = "Menusettings.png",
                Title = AppResources.CountrySetting_Title,
                TargetType = typeof(MvvM.Views.Country.CountrySettingPage)
            });

            Add(new MenuItem()
            {
                IconSource = "about.png",
                Title = AppResources.About,
                TargetType = typeof(About)
            });

            Add(new MenuItem()
            {
                Title = AppResources.LogOut,
                IconSource = "logout.png",
                TargetType = typeof(MvvM.Views.Authentication.LogOutPage)
            });
        }
    }

    public class MenuListView : ListView
    {
        public MenuListView()
        {
            // Each list view builds its own MenuListData, so titles are read at view creation
            // time.
            List<MenuItem> menuitems = new MenuListData();

            ItemsSource = menuitems;
            VerticalOptions = LayoutOptions.Start;
            BackgroundColor = Color.Transparent;
            SeparatorVisibility = SeparatorVisibility.None;

            //define cell
            var cell = new DataTemplate(typeof(MenuCell));
            // Bindings use property names as strings, so renaming Title or IconSource in MenuItem
            // breaks them without a compile error.
            cell.SetBinding(ImageCell.TextProperty, "Title");
            cell.SetBinding(ImageCell.ImageSourceProperty, "IconSource");

            ItemTemplate = cell;
            //Menupage has no toolbar in IOS, so there is place for toolbar in master page. So need to add a emppy padding in top for master
            if (Device.OS == TargetPlatform.iOS)
            {
                Margin = new Thickness(0, 15, 0, 0);
            }

            RowHeight = 50;
        }
    }

    public class MenuPage : ContentPage
    {
        #region Properties

        /// <summary>
        /// Exposed so RootPage can handle ItemSelected and clear the selection after navigating.
        /// </summary>
        public ListView Menu { get; set; }

        #endregion Properties

        #region Constructor

        public MenuPage()
        {
            Icon = "settings.png";
            Title = "menu"; // The Title property must be set.
            BackgroundColor = Color.FromHex("FFFFFF");
            
            Menu = new MenuListView();

            var menuLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            menuLayout.Children.Add(Menu);

            Content = menuLayout;
        }
        #endregion Constructor
    }
}
