/*
 * Keeps a WebViewExtended as tall as its content. On each ContentHeightChanged event it uses the
 * reported height, or, when that is 0, asks the page through JavaScript for body height plus top
 * and bottom margins. A nonzero result is animated into HeightRequest. The handler is hooked on
 * attach and unhooked on detach, and the async resize runs without being awaited.
 */
using Bill.Controls;
using Bill.Tools.Framework;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.Behaviors
{
    public class WebViewAutoSizedBehavior : Behavior<WebViewExtended>
    {
        /// <summary>
        /// Target of the latest height change, so a repeated request for the same height is
        /// skipped.
        /// </summary>
        private int _animatingHeight;

        protected override void OnAttachedTo(WebViewExtended bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.ContentHeightChanged += OnContentHeightChanged;
        }

        protected override void OnDetachingFrom(WebViewExtended bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.ContentHeightChanged -= OnContentHeightChanged;
        }

        private void OnContentHeightChanged(object sender, int possibleSendHeight)
        {
            var webview = (WebViewExtended)sender;
            ResizeToFitContentHeight(webview, possibleSendHeight).FireAndForget();
        }

        private async Task ResizeToFitContentHeight(WebViewExtended webView, int possibleHeight)
        {
            int newHeight;
            // A reported 0 means no height came with the event, so it is measured inside the page.
            if (possibleHeight == 0)
            {
                var js = "document.body.offsetHeight";
                js += "+parseInt(window.getComputedStyle(document.body).getPropertyValue('margin-top'))";
                js += "+parseInt(window.getComputedStyle(document.body).getPropertyValue('margin-bottom'))";
                newHeight = int.Parse(await webView.EvaluateJavaScriptAsync(js));
            }
            else
            {
                newHeight = possibleHeight;
            }

            if (newHeight != 0)
                AnimateHeight(webView, newHeight);
        }

        private void AnimateHeight(WebViewExtended webView, int height)
        {
            if (_animatingHeight == height)
                return;

            const int refreshRateMs = 16;
            TimeSpan span = TimeSpan.FromMilliseconds(refreshRateMs);

            // Stops any running animation under the same name, so the new target replaces it
            // instead of competing with it.
            webView.AbortAnimation("AnimateHeight");

            _animatingHeight = height;

            // Apply some smoothing to keep growing height differences from taking longer to animate
            double length = (Math.Abs(webView.Height - height) / 4);

            // For tiny changes in length, don't bother animating
            if (length < span.TotalMilliseconds)
            {
                // Duration is a quarter of the height gap in milliseconds. Going from 400 to 450
                // gives 12.5 ms, under one 16 ms frame, so the height is set at once. Going from
                // 400 to 600 gives 50 ms.
                webView.HeightRequest = height;
                return;
            }

            Animation heightAnimation = new Animation(
                value => webView.HeightRequest = value,
                webView.Height,
                height);

            // Animates from the current Height to the target in 16 ms steps over the computed
            // length.
            heightAnimation.Commit(
                webView,
                "AnimateHeight",
                rate: refreshRateMs,
                length: Convert.ToUInt32(length));
        }
    }
}
