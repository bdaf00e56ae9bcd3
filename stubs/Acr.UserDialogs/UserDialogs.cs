// Stand-in for the Acr.UserDialogs package (not served): only the members BelvaRo calls. Every
// dialog is queued in UserDialogs.Pending, where the console screen shows it and waits for the
// answer typed there; a test answers it through the same queue.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum InputType { Default }

    public enum MaskType { Black }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
        public string Placeholder { get; set; }
        public bool IsCancellable { get; set; } = true;
        public InputType InputType { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }

    public class DatePromptConfig
    {
        public string Title { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
        public DateTime? SelectedDate { get; set; }
        public DateTime? MinimumDate { get; set; }
        public DateTime? MaximumDate { get; set; }
        public bool IsCancellable { get; set; } = true;
        public Action<DatePromptResult> OnResult { get; set; }
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate)
        {
            Ok = ok;
            SelectedDate = selectedDate;
        }

        public bool Ok { get; }
        public DateTime SelectedDate { get; }
    }

    /// <summary>
    /// A dialog waiting for its answer. Answering with the cancel text cancels it; any other text
    /// is the answer.
    /// </summary>
    public class PendingDialog
    {
        private readonly Action<string> answer;

        public PendingDialog(string title, string message, string cancelText, Action<string> answer)
        {
            Title = title;
            Message = message;
            CancelText = cancelText;
            this.answer = answer;
        }

        public string Title { get; }
        public string Message { get; }
        public string CancelText { get; }

        public bool IsCancel(string text)
        {
            return CancelText != null && string.Equals(text, CancelText, StringComparison.OrdinalIgnoreCase);
        }

        public void Answer(string text)
        {
            lock (UserDialogs.Pending)
            {
                UserDialogs.Pending.Remove(this);
            }
            answer(text);
        }
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable DatePrompt(DatePromptConfig config);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>The dialogs waiting for an answer, oldest first.</summary>
        public static List<PendingDialog> Pending { get; } = new List<PendingDialog>();

        /// <summary>The text of the loading indicator on show, or null.</summary>
        public static string Loading { get; private set; }

        /// <summary>
        /// In this stub the method does nothing, while the real UserDialogs.Init takes the Android
        /// activity that its dialogs are shown on.
        /// </summary>
        public static void Init(object activity)
        {
        }

        public static void Queue(PendingDialog dialog)
        {
            lock (Pending)
            {
                Pending.Add(dialog);
            }
        }

        /// <summary>
        /// In this stub the method only records the title in Loading, while the real ShowLoading
        /// shows a progress dialog over the screen.
        /// </summary>
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            Loading = title ?? string.Empty;
        }

        public void HideLoading()
        {
            Loading = null;
        }

        public IDisposable DatePrompt(DatePromptConfig config)
        {
            var dialog = new PendingDialog(config.Title, "YYYY-MM-DD", config.IsCancellable ? config.CancelText : null, text =>
            {
                var ok = DateTime.TryParse(text, out var date);
                config.OnResult?.Invoke(new DatePromptResult(ok, ok ? date : config.SelectedDate ?? DateTime.Now));
            });
            Queue(dialog);
            return new Disposable(() => { lock (Pending) { Pending.Remove(dialog); } });
        }

        /// <summary>
        /// This stub ignores the cancel token, while the real PromptAsync closes the prompt once
        /// the token is cancelled.
        /// </summary>
        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            var result = new TaskCompletionSource<PromptResult>();
            var cancelText = config.IsCancellable ? config.CancelText : null;
            PendingDialog dialog = null;
            dialog = new PendingDialog(config.Title, config.Message ?? config.Placeholder, cancelText, text =>
                result.TrySetResult(dialog.IsCancel(text) ? new PromptResult(false, string.Empty) : new PromptResult(true, text)));
            Queue(dialog);
            return result.Task;
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null)
        {
            return PromptAsync(new PromptConfig
            {
                Message = message,
                Title = title,
                OkText = okText ?? "OK",
                CancelText = cancelText ?? "Cancel",
                Placeholder = placeholder,
                InputType = inputType
            }, cancelToken);
        }

        private class Disposable : IDisposable
        {
            private readonly Action dispose;

            public Disposable(Action dispose)
            {
                this.dispose = dispose;
            }

            public void Dispose()
            {
                dispose();
            }
        }
    }
}
