/*
 * Footer strip showing connection status in one label: green connected text when online, orange
 * not-connected text otherwise. The starting state comes from CrossConnectivity at construction;
 * after that only MessagingCenter messages change the label. isConnectedToInternet keeps the last
 * reported state for the delayed reset in DelayControl.
 */
using BelvaRo.Resx;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelvaRo.UI.Controls {
	public class FooterControl : StackLayout {
		Label lbl;
		bool isConnectedToInternet;
		public FooterControl() {
			TapGestureRecognizer tap = new TapGestureRecognizer();
			tap.Tapped += TapGestureRecognizer_Tapped;
			GestureRecognizers.Add(tap);
			this.BackgroundColor = Color.White;

			// Read once; later connectivity changes reach this control only through the
			// ConnectionStatus message.
			isConnectedToInternet = CrossConnectivity.Current.IsConnected;

			lbl = new Label() { TextColor = isConnectedToInternet ? Color.Green : Color.FromHex("#E69434"), Text = isConnectedToInternet ? AppResources.Connected : AppResources.NotConnected, Margin = new Thickness(5, 2, 0, 2), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
			this.Children.Add(lbl);

			// Both subscriptions expect a string sender and are held for this footer, so they end
			// with it. "ConnectionStatus" switches text and colour. "ConnectionStatusText" shows
			// any message in the offline colour and leaves isConnectedToInternet unchanged.
			MessagingCenter.Subscribe<string, Boolean>(this, "ConnectionStatus", (string sender, Boolean isConnected) => {
				isConnectedToInternet = isConnected;
				if ( isConnected ) {
					lbl.Text = AppResources.Connected;
					lbl.TextColor = Color.Green;
				}
				else {
					lbl.Text = AppResources.NotConnected;
					lbl.TextColor = Color.FromHex("#E69434");
				}

			});

			MessagingCenter.Subscribe<string, string>(this, "ConnectionStatusText", (string sender, string message) => {
				lbl.Text = message;
				lbl.TextColor = Color.FromHex("#E69434");
			});


		}

		/// <summary>
		/// Waits five seconds, then sets the text for the last known state. The colour is left
		/// alone, so after a ConnectionStatusText message it stays orange even when connected.
		/// </summary>
		async void DelayControl(){
			await Task.Delay (5000);
			if (isConnectedToInternet) {
				lbl.Text = AppResources.Connected;
			} else {
				lbl.Text = AppResources.NotConnected;
			}
		}

		private async void TapGestureRecognizer_Tapped(object sender, EventArgs e) {

		}
	}
}
