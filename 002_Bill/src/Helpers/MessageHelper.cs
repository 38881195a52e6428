/*
 * Shows modal alerts on the current application main page by sending each one through
 * ThreadHelper.InvokeOnUIThread. Once the user dismisses an alert, an optional caller callback
 * runs. Confirmation alerts report which button was pressed and use localized yes/no texts when no
 * button texts are given.
 */
using System;
using Xamarin.Forms;
using Bill.Data;
using Bill.Tools.Framework;

namespace Bill.Helpers
{
    public static class MessageHelper
    {
        public static void DisplayConfirmation(string title, string content, Action<bool> actionOnResponse, string acceptText = null, string cancelText = null)
        {
            ThreadHelper.InvokeOnUIThread(async () =>
            {
                // With two buttons, DisplayAlert returns true for the accept button; a null or
                // empty text falls back to the resource string.
                bool isOk = await Application.Current.MainPage.DisplayAlert(
                    title,
                    content,
                    string.IsNullOrEmpty(acceptText) ? TextResources.Commun_PopUp_Oui : acceptText,
                    string.IsNullOrEmpty(cancelText) ? TextResources.Commun_PopUp_Non : cancelText);

                actionOnResponse?.Invoke(isOk);
            }, false);
        }

        public static void DisplayInformation(string title, string content, Action actionOnContinue = null)
        {
            ThreadHelper.InvokeOnUIThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(
                    title,
                    content,
                    TextResources.Commun_PopUp_OK);

                // The callback follows the awaited alert, so it runs only after the user taps OK.
                actionOnContinue?.Invoke();
            }, false);
        }

        /// <summary>
        /// Follows the same flow as DisplayInformation, with a single OK button and an optional
        /// continuation.
        /// </summary>
        public static void DisplayError(string title, string content, Action actionOnContinue = null)
        {
            ThreadHelper.InvokeOnUIThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(
                    title,
                    content,
                    TextResources.Commun_PopUp_OK);

                actionOnContinue?.Invoke();
            }, false);
        }
    }
}
