/*
 * Adds a Toggle extension that shows or hides any WPF element. Hiding uses Hidden rather than
 * Collapsed, so the element keeps its layout space.
 */
using System.Windows;

namespace SubVersionOne
{
    public static class FrameworkElementExtension
    {
        public static void Toggle(this FrameworkElement element, bool visible)
        {
            if (visible)
            {
                element.Visibility = Visibility.Visible;
            }
            else
            {
                element.Visibility = Visibility.Hidden;
            }
        }
    }
}
