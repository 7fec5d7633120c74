/*
 * Code-behind that only loads the list editor's XAML.
 */
using System.Windows.Controls;

namespace Belnonex.Tools.NewsReader.Views
{
    public partial class ListEditorView : UserControl
    {
        public ListEditorView()
        {
            InitializeComponent();
        }
    }
}
