/*
 * Hides a spinner GIF once a cached image finishes loading. When the trigger fires, the sibling
 * placed just before the image in its parent layout is hidden, but only if it is an Image whose
 * file source starts with "spinner" and ends with ".gif". All of these checks run on the main
 * thread.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace SelfServiceMonitor.Actions
{
    public class FinishImageLoadingTriggerAction : TriggerAction<CachedImage>
    {
        protected override void Invoke(CachedImage sender)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (sender.Parent is Layout<View> parent)
                {
                    // If the image is the first child, or IndexOf returns -1, the index is 0 - 1
                    // or -1 - 1, so no sibling is touched.
                    var spinnerImageIndex = parent.Children.IndexOf(sender) - 1;
                    if (spinnerImageIndex > -1)
                    {
                        if (parent.Children[spinnerImageIndex] is Xamarin.Forms.Image spinnerImage)
                        {
                            if (spinnerImage.Source is FileImageSource fileSource)
                            {
                                if (fileSource.File.StartsWith("spinner") && fileSource.File.EndsWith(".gif"))
                                {
                                    spinnerImage.IsVisible = false;
                                }
                            }
                        }
                    }
                }
            });
        }
    }
}
