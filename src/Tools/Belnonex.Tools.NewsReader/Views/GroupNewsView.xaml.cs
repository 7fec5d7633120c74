/*
 * Code-behind that only loads the group news view's XAML.
 */
using System.Windows.Controls;

namespace Belnonex.Tools.NewsReader.Views
{
    public partial class GroupNewsView : UserControl
    {
        public GroupNewsView()
        {
            InitializeComponent();
        }
    }
}
