/*
 * Radio-button view with no drawing of its own: it holds Checked, Text, TextColor and FontSize as
 * bindable properties, plus an Id and a CheckedChanged handler field. Assigning Checked through
 * its property setter stores the value and then invokes CheckedChanged with it.
 */
using System;
using BelvaRo.Extensions;
using BelvaRo.Helpers;
using Xamarin.Forms;

namespace BelvaRo.UI.Controls {
	public class CustomRadioButton : View {

		/// <summary>
		/// Checked proerty for radio button
		/// </summary>
		public static readonly BindableProperty CheckedProperty = BindableProperty.Create<CustomRadioButton, Boolean>(p => p.Checked, false);
		public Boolean Checked {
			get { return this.GetValue<Boolean>(CheckedProperty); }
			// Only this setter raises CheckedChanged; a binding or a direct SetValue on
			// CheckedProperty changes the value silently. The handler also runs when the same
			// value is assigned again.
			set {
				SetValue(CheckedProperty, value);
				if ( this.CheckedChanged != null )
					this.CheckedChanged.Invoke(this, value);
			}
		}

		/// <summary>
		/// Text Property for radio button
		/// </summary>
		public static readonly BindableProperty TextProperty = BindableProperty.Create<CustomRadioButton, String>(p => p.Text, String.Empty);
		public String Text {
			get { return this.GetValue<String>(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		/// <summary>
		/// This is a public field, not an event, so plain assignment replaces any handler already
		/// attached.
		/// </summary>
		public EventHandler<EventArgs<Boolean>> CheckedChanged;

		public static readonly BindableProperty TextColorProperty =
			BindableProperty.Create<CustomRadioButton, Color>(p => p.TextColor, Color.Black);
		public Color TextColor {
			get { return this.GetValue<Color>(TextColorProperty); }
			set { this.SetValue(TextColorProperty, value); }
		}

		public static readonly BindableProperty FontSizeProperty =
			BindableProperty.Create<CustomRadioButton, float>(p => p.FontSize, 12);
		public float FontSize {
			get { return this.GetValue<float>(FontSizeProperty); }
			set { this.SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Plain CLR property, so it cannot be bound.
		/// </summary>
		public int Id {
			get;
			set;
		}
	}
}
