/*
 * Search bar that forwards each text change to a bindable command. The constructor hooks
 * TextChanged, and the handler passes the TextChangedEventArgs as the command parameter.
 */
using Xamarin.Forms;
using System.Windows.Input;

namespace BelvaRo.UI.Controls {
	public class ExtendedSearchBar : SearchBar {
		public static BindableProperty TextChangedCommandProperty = BindableProperty.Create<ExtendedSearchBar, ICommand>(x => x.TextChangedCommand, default(ICommand));

		public ExtendedSearchBar() {
			TextChanged += ExtendedSearchBar_TextChanged;
		}

		public ICommand TextChangedCommand {
			get { return (ICommand)GetValue(TextChangedCommandProperty); }
			set { SetValue(TextChangedCommandProperty, value); }
		}

		void ExtendedSearchBar_TextChanged(object sender, TextChangedEventArgs e) {
			// Skipped when no command is bound or when CanExecute returns false for these event
			// args.
			if (TextChangedCommand != null && TextChangedCommand.CanExecute(e)) {
				TextChangedCommand.Execute(e);
			}
		}
	}
}
