/*
 * Dialog that closes on its OK button; once loaded it clears the system-menu style bit on its
 * native window and, if that succeeds, centres itself over the main window.
 */
using System.Windows;
using System.Windows.Interop;

namespace Obtanix.Sat.Dialogs {
    /// <summary>
    /// Interaction logic for WorkingDialog.xaml
    /// </summary>
    public sealed partial class WorkingDialog:BaseWindow {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;
        //---------------------------------------------------------------------
        public WorkingDialog() {
            InitializeComponent();
        }
        //---------------------------------------------------------------------
        private void OkBtn_Click(object sender,RoutedEventArgs e) {
            Close();
        }
        //---------------------------------------------------------------------
        internal void Window_Loaded(object sender,RoutedEventArgs e) {
            var helper = new WindowInteropHelper(this);
            int style = Win32.GetWindowLong(helper.Handle,GWL_STYLE);
            // Zero is taken as a failed read; writing it back would clear every style bit.
            if (style == 0) {
                return;
            }
            if (Win32.SetWindowLong(helper.Handle,GWL_STYLE,style & ~WS_SYSMENU) != 0) {
                var mainWindow = Application.Current.MainWindow;
                // E.g. main window Left 100, Width 800, dialog ActualWidth 300 gives Left 100 +
                // 250 = 350.
                Left = mainWindow.Left + (mainWindow.Width - ActualWidth) / 2;
                Top = mainWindow.Top + (mainWindow.Height - ActualHeight) / 2;
            }
        }
    }
}
