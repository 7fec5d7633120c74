/*
 * A window showing the given element under the given title, sized to that content and centered
 * over its owner.
 */
using System.Windows;

namespace Belnonex.Presentation.Controls
{
    public class ContentForm : Window
    {
        public ContentForm(string title, FrameworkElement content)
        {
            Title = title;
            Content = content;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
