/*
 * Code-behind that only loads the news view's XAML.
 */
using System.Windows.Controls;

namespace Belnonex.Tools.NewsReader.Views
{
    public partial class NewsView : UserControl
    {
        public NewsView()
        {
            InitializeComponent();
        }
    }
}
