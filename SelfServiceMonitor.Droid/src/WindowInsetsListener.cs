/*
 * Pads a view so its content clears the system bars and display cutout at the top. At the bottom
 * it clears the on-screen keyboard while that is visible, and the bars otherwise.
 */
using Android.Views;
using AndroidX.Core.View;
using System;

namespace SelfServiceMonitor.Droid
{
    public class WindowInsetsListener : Java.Lang.Object, IOnApplyWindowInsetsListener
    {
        public WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets)
        {
            var imeInsets = insets.GetInsets(WindowInsetsCompat.Type.Ime());
            var hasImeInsets = insets.IsVisible(WindowInsetsCompat.Type.Ime());

            var bottomBarInsets = insets.GetInsets(WindowInsetsCompat.Type.SystemBars() | WindowInsetsCompat.Type.DisplayCutout());

            var bottom = hasImeInsets ? imeInsets.Bottom : bottomBarInsets.Bottom;

            v.SetPadding(0, bottomBarInsets.Top, 0, bottom);

            // Returning Consumed stops the insets from reaching child views, so this padding is
            // the only adjustment.
            return WindowInsetsCompat.Consumed;
        }
    }
}
