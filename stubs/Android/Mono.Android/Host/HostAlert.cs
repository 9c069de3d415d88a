// Part of the stand-in Android host (no Android counterpart): one alert, action sheet or prompt
// that a page raised, as Android's dialog would show it, waiting for an answer from a caller.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public sealed class HostAlert
    {
        private readonly AlertArguments m_Alert;
        private readonly ActionSheetArguments m_Sheet;
        private readonly PromptArguments m_Prompt;

        internal HostAlert(Page page, AlertArguments args)
        {
            m_Alert = args;
            Kind = "alert";
            Page = page;
            Title = args.Title;
            Message = args.Message;
            Accept = args.Accept;
            Cancel = args.Cancel;
            Buttons = new List<string>();
        }

        internal HostAlert(Page page, ActionSheetArguments args)
        {
            m_Sheet = args;
            Kind = "actionsheet";
            Page = page;
            Title = args.Title;
            Cancel = args.Cancel;
            Destruction = args.Destruction;
            Buttons = (args.Buttons ?? Enumerable.Empty<string>()).ToList();
        }

        internal HostAlert(Page page, PromptArguments args)
        {
            m_Prompt = args;
            Kind = "prompt";
            Page = page;
            Title = args.Title;
            Message = args.Message;
            Accept = args.Accept;
            Cancel = args.Cancel;
            Buttons = new List<string>();
        }

        /// <summary>"alert", "actionsheet" or "prompt".</summary>
        public string Kind { get; private set; }

        public Page Page { get; private set; }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string Accept { get; private set; }

        public string Cancel { get; private set; }

        public string Destruction { get; private set; }

        /// <summary>The action sheet's other buttons.</summary>
        public IReadOnlyList<string> Buttons { get; private set; }

        public bool IsAnswered { get; private set; }

        /// <summary>What the page's task got: a bool for an alert, a string (or null) otherwise.</summary>
        public object Result { get; private set; }

        /// <summary>
        /// true presses the accept button (or the only button), false the cancel button.
        /// </summary>
        public void Answer(bool accept)
        {
            if (m_Alert != null)
            {
                Finish(accept, accept ? (Accept ?? Cancel) : Cancel);
            }
            else if (m_Sheet != null)
            {
                Finish(accept ? Buttons.FirstOrDefault() : Cancel, null);
            }
            else
            {
                Finish(accept ? "" : null, null);
            }
        }

        /// <summary>
        /// An action sheet button's text, a prompt's typed text, or an alert button's text.
        /// </summary>
        public void Answer(string text)
        {
            if (m_Alert != null)
            {
                Answer(text != null && text == Accept);
            }
            else
            {
                Finish(text, null);
            }
        }

        private void Finish(object result, string pressed)
        {
            if (IsAnswered)
            {
                throw new System.InvalidOperationException("Already answered: " + this);
            }
            IsAnswered = true;
            Result = result;
            Host.Print("[answer] " + (pressed ?? (result == null ? "(cancel)" : "\"" + result + "\"")));
            if (m_Alert != null)
            {
                m_Alert.SetResult((bool)result);
            }
            else if (m_Sheet != null)
            {
                m_Sheet.SetResult((string)result);
            }
            else
            {
                m_Prompt.SetResult((string)result);
            }
        }

        public override string ToString()
        {
            List<string> Shown = new List<string>(Buttons);
            if (Destruction != null)
            {
                Shown.Add(Destruction);
            }
            if (Accept != null)
            {
                Shown.Add(Accept);
            }
            if (Cancel != null)
            {
                Shown.Add(Cancel);
            }
            return "[" + Kind + "] " + Title + (Message == null ? "" : ": " + Message) + " [" + string.Join(" | ", Shown) + "]";
        }
    }
}
