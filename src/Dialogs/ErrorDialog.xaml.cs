/*
 * Error window that builds its markup-defined content at construction and closes once OnClick
 * handles a click.
 */
using System.Windows;

namespace Obtanix.Sat.Dialogs
{
    public sealed partial class ErrorDialog : BaseWindow
    {
        public ErrorDialog()
        {
            InitializeComponent();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
