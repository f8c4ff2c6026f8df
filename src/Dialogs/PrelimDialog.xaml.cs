/*
 * Dialog with the same pattern as ErrorDialog: content built from markup when constructed, then
 * closed by OnClick.
 */
using System.Windows;

namespace Obtanix.Sat.Dialogs
{
    public sealed partial class PrelimDialog : BaseWindow
    {
        public PrelimDialog()
        {
            InitializeComponent();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
