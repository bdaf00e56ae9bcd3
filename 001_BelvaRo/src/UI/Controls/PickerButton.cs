/*
 * Button subclass that adds no members and behaves exactly as Button.
 */
using Xamarin.Forms;

namespace BelvaRo.UI.Controls {
	public class PickerButton : Button {
	}
}
