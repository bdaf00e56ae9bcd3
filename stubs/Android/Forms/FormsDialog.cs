// Stand-in for the Xamarin.Forms Android platform's alert, action sheet and prompt dialogs: what
// Page.DisplayAlert, DisplayActionSheet and DisplayPromptAsync send is queued with the other
// dialogs (Acr.UserDialogs' UserDialogs.Pending), shown on the console screen and answered there.
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.StandIn
{
    /// <summary>A Forms dialog waiting for its answer: an alert, an action sheet or a prompt.</summary>
    public sealed class FormsDialog : PendingDialog
    {
        private readonly Func<string, bool> accepts;

        private FormsDialog(string kind, string title, string message, string cancel, string[] buttons, Func<string, bool> accepts, Action<string> answer)
            : base(title, message, cancel, answer)
        {
            Kind = kind;
            Buttons = buttons;
            this.accepts = accepts;
        }

        /// <summary>"Alert", "Actions" or "Prompt".</summary>
        public string Kind { get; }

        /// <summary>The dialog's buttons in the order shown.</summary>
        public string[] Buttons { get; }

        /// <summary>Whether the text answers this dialog (a button's text or number, or any text for a prompt).</summary>
        public bool Accepts(string text)
        {
            return accepts(text);
        }

        private static readonly object Subscriber = new object();

        internal static void Subscribe()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) => UserDialogs.Queue(Alert(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) => UserDialogs.Queue(ActionSheet(args)));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, args) => UserDialogs.Queue(Prompt(args)));
        }

        private static FormsDialog Alert(AlertArguments args)
        {
            if (args.Accept == null)
            {
                return new FormsDialog("Alert", args.Title, args.Message, args.Cancel, new[] { args.Cancel }, text => true, text => args.SetResult(false));
            }
            Func<string, bool?> result = text =>
            {
                if (Same(text, args.Accept) || text == "1") return true;
                if (Same(text, args.Cancel) || text == "2") return false;
                if (Same(text, "yes") || Same(text, "ok")) return true;
                if (Same(text, "no") || Same(text, "cancel")) return false;
                return null;
            };
            return new FormsDialog("Alert", args.Title, args.Message, args.Cancel, new[] { args.Accept, args.Cancel },
                text => result(text).HasValue, text => args.SetResult(result(text).Value));
        }

        private static FormsDialog ActionSheet(ActionSheetArguments args)
        {
            var buttons = new List<string>();
            if (args.Destruction != null) buttons.Add(args.Destruction);
            buttons.AddRange(args.Buttons ?? Enumerable.Empty<string>());
            if (args.Cancel != null) buttons.Add(args.Cancel);
            Func<string, string> result = text =>
                int.TryParse(text, out var number) && number >= 1 && number <= buttons.Count
                    ? buttons[number - 1]
                    : buttons.FirstOrDefault(b => Same(b, text));
            return new FormsDialog("Actions", args.Title, null, args.Cancel, buttons.ToArray(),
                text => result(text) != null, text => args.SetResult(result(text)));
        }

        private static FormsDialog Prompt(PromptArguments args)
        {
            // Typing the cancel button's text gives null, so that word can't be given as an
            // answer, and the initial value, placeholder, length limit and keyboard in args are
            // ignored; the platform's prompt returns null only for its cancel button and applies
            // those settings.
            return new FormsDialog("Prompt", args.Title, args.Message, args.Cancel, new[] { args.Accept, args.Cancel },
                text => true, text => args.SetResult(Same(text, args.Cancel) ? null : text));
        }

        private static bool Same(string a, string b)
        {
            return a != null && string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
