// Stand-in for the Android alert dialogs Forms opens (DisplayAlert, DisplayActionSheet, DisplayPromptAsync): the host shows them and answers with a tap.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Dialog
    {
        Action<string> _answer;
        string _cancel;

        Dialog()
        {
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        /// <summary>The buttons, as shown (cancel and destruction included).</summary>
        public IReadOnlyList<string> Buttons { get; private set; }

        /// <summary>For a prompt: its placeholder and the text typed so far; null otherwise.</summary>
        public string Placeholder { get; private set; }

        public string Input { get; set; }

        public bool HasInput { get; private set; }

        internal static Dialog Alert(AlertArguments args) => new Dialog
        {
            Title = args.Title,
            Message = args.Message,
            Buttons = new[] { args.Cancel, args.Accept }.Where(b => b != null).ToList(),
            _cancel = args.Cancel,
            _answer = button => args.SetResult(button != null && button == args.Accept),
        };

        internal static Dialog ActionSheet(ActionSheetArguments args) => new Dialog
        {
            Title = args.Title,
            Buttons = new[] { args.Destruction }.Concat(args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Cancel }).Where(b => b != null).ToList(),
            _cancel = args.Cancel,
            _answer = args.SetResult,
        };

        internal static Dialog Choice(string title, IReadOnlyList<string> items, Action<string> choose) => new Dialog
        {
            Title = title,
            Buttons = items,
            _answer = item =>
            {
                if (item != null)
                    choose(item);
            },
        };

        internal static Dialog Prompt(PromptArguments args)
        {
            var dialog = new Dialog
            {
                Title = args.Title,
                Message = args.Message,
                Buttons = new[] { args.Cancel, args.Accept }.Where(b => b != null).ToList(),
                Placeholder = args.Placeholder ?? "",
                Input = args.InitialValue ?? "",
                HasInput = true,
                _cancel = args.Cancel,
            };
            dialog._answer = button => args.SetResult(button != null && button == args.Accept ? dialog.Input : null);
            return dialog;
        }

        /// <summary>Answers with a button and closes the dialog.</summary>
        public void Press(string button)
        {
            Platform.Current?.CloseDialog(this);
            _answer(button);
        }

        /// <summary>Closes the dialog as the back button does (the cancel answer).</summary>
        public void Dismiss() => Press(_cancel);
    }
}
