// Stand-in for the package Acr.UserDialogs (not served here): the phone's dialogs on a console.
// Toasts, alerts and the loading indicator print to the console; a confirm or a prompt prints its
// question and takes the user's answer from the next input line (Console.In).
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Kind of keyboard a prompt asks for.
    /// </summary>
    public enum InputType
    {
        Default,
        DecimalNumber
    }

    /// <summary>
    /// What the user answered to a prompt.
    /// </summary>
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

    /// <summary>
    /// Texts of a yes/no question.
    /// </summary>
    public class ConfirmConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";
    }

    public interface IUserDialogs
    {
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        IDisposable Alert(string message, string title = null, string okText = null);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null);

        void ShowLoading(string title = null);

        void HideLoading();
    }

    /// <summary>
    /// Entry point of the dialogs.
    /// </summary>
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new ConsoleUserDialogs();
    }

    /// <summary>
    /// Dialogs shown as console lines. Answers are read off the UI thread, as a modal dialog leaves
    /// the UI running while it waits.
    /// </summary>
    public class ConsoleUserDialogs : IUserDialogs
    {
        private sealed class Nothing : IDisposable
        {
            public void Dispose()
            {
            }
        }

        private static void Show(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        private static string Heading(string title, string message)
        {
            return string.IsNullOrEmpty(title) ? message : title + ": " + message;
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            Show("[toast] " + title);
            return new Nothing();
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            Show("[alert] " + Heading(title, message));
            return new Nothing();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            okText = okText ?? "Ok";
            cancelText = cancelText ?? "Cancel";
            Show($"[confirm] {Heading(title, message)} ({okText}/{cancelText})");
            return Task.Run(() =>
            {
                var answer = (Console.In.ReadLine() ?? "").Trim();
                return answer.Equals("y", StringComparison.OrdinalIgnoreCase)
                    || answer.Equals("yes", StringComparison.OrdinalIgnoreCase)
                    || answer.Equals("si", StringComparison.OrdinalIgnoreCase)
                    || answer.Equals("sí", StringComparison.OrdinalIgnoreCase)
                    || answer.Equals(okText, StringComparison.OrdinalIgnoreCase);
            });
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            return ConfirmAsync(config.Message, config.Title, config.OkText, config.CancelText, cancelToken);
        }

        /// <summary>
        /// End of input or the cancel text cancels; any other line, even an empty one, is the text entered.
        /// </summary>
        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null)
        {
            cancelText = cancelText ?? "Cancel";
            Show($"[prompt] {Heading(title, message)} (type the text and Enter, or {cancelText})");
            return Task.Run(() =>
            {
                var answer = Console.In.ReadLine();
                var cancelled = answer == null || answer.Trim().Equals(cancelText, StringComparison.OrdinalIgnoreCase);
                return new PromptResult(!cancelled, cancelled ? "" : answer);
            });
        }

        public void ShowLoading(string title = null)
        {
            Show("[loading] " + title);
        }

        public void HideLoading()
        {
            Show("[loading done]");
        }
    }
}
