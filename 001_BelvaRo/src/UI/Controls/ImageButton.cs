/*
 * Image that acts as a button: a tap gesture added in the constructor runs the bindable OnCLick
 * command with the bindable CommandParameter.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;

namespace BelvaRo.UI.Controls {
	public class ImageButton : Image {
		public static readonly BindableProperty OnCLickProperty = BindableProperty.Create<ImageButton, ICommand>(w => w.OnCLick, null);
		public ICommand OnCLick {
			get { return (ICommand)GetValue(OnCLickProperty); }
			set { SetValue(OnCLickProperty, value); }
		}

		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create<ImageButton, Object>(w => w.CommandParameter, null);
		public object CommandParameter {
			get {
				return GetValue(CommandParameterProperty);
			}
			set {
				SetValue(CommandParameterProperty, value);
			}
		}

		public ImageButton() {
			TapGestureRecognizer tap = new TapGestureRecognizer();
			// CommandParameter is read at tap time, so CanExecute and Execute both get the current
			// value. With no command, or CanExecute false, the tap is ignored. CanExecuteChanged
			// is never watched.
			tap.Tapped += (s, e) => {
				if (OnCLick != null && OnCLick.CanExecute(CommandParameter)) {
					OnCLick.Execute(CommandParameter);
				}
			};
			this.GestureRecognizers.Add(tap);
		}
	}
}
