/*
 * Switch subclass that only adds two bindable label strings, TextOn and TextOff. They default to
 * "ON" and "OFF"; nothing here draws them.
 */
using System;
using Xamarin.Forms;

namespace BelvaRo.UI.Controls {
	/// <summary>
	/// Custom Switch with two labels 
	/// </summary>
	public class CustomSwitch : Switch {
		public static readonly BindableProperty TextOnProperty = BindableProperty.Create<CustomSwitch, string>(p => p.TextOn, "ON");

		/// <summary>
		/// Stored and read through TextOnProperty, so bindings and this property see the same
		/// value.
		/// </summary>
		public String TextOn {
			get { return (String)GetValue(TextOnProperty); }
			set { SetValue(TextOnProperty, value); }
		}
		public static readonly BindableProperty TextOffProperty = BindableProperty.Create<CustomSwitch, string>(p => p.TextOff, "OFF");

		public String TextOff {
			get { return (String)GetValue(TextOffProperty); }
			set { SetValue(TextOffProperty, value); }
		}
	}
}
