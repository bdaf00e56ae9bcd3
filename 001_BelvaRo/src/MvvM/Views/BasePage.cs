using System.Windows.Input;
using BelvaRo.Base;
using BelvaRo.Configuration;
using BelvaRo.UI.Controls;
using Xamarin.Forms;

namespace BelvaRo.MvvM.Views
{
    /// <summary>
    /// Every page: it hands its Navigation to its view model and binds it, forwards its lifecycle
    /// and the back button to it, names itself for Help as it appears, and shows the connection
    /// footer under its content.
    /// </summary>
    public class BasePage : ContentPage
    {
        BaseViewModel viewModel;

        /// <summary>
        /// Set on a ListView, a tapped row runs this command with the row's item.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty = BindableProperty.CreateAttached(
            "TapCommand", typeof(ICommand), typeof(BasePage), null, propertyChanged: (list, oldValue, newValue) =>
            {
                ((ListView)list).ItemTapped -= RunTapCommand;
                ((ListView)list).ItemTapped += RunTapCommand;
            });

        public static ICommand GetTapCommand(BindableObject list)
        {
            return (ICommand)list.GetValue(TapCommandProperty);
        }

        public static void SetTapCommand(BindableObject list, ICommand command)
        {
            list.SetValue(TapCommandProperty, command);
        }

        static void RunTapCommand(object list, ItemTappedEventArgs e)
        {
            GetTapCommand((BindableObject)list)?.Execute(e.Item);
        }

        protected void Bind(BaseViewModel model)
        {
            viewModel = model;
            // The content is wrapped before the binding context arrives: moving bound content
            // would apply its bindings to no context first, and a picker losing its items then
            // writes a null selection back to the view model.
            var content = Content;
            content.VerticalOptions = LayoutOptions.FillAndExpand;
            Content = new StackLayout { Spacing = 0, Children = { content, new FooterControl() } };
            if (model != null)
            {
                model.Navigation = Navigation;
                BindingContext = model;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.HelpPageName = GetType().Name;
            viewModel?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel?.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            return (viewModel != null && viewModel.OnBackButtonPressed()) || base.OnBackButtonPressed();
        }
    }
}
