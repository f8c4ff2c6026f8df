using System.Windows;

namespace Obtanix.Sat
{
    /// <summary>
    /// Base of every dialog: owned by the main window, so that CenterOwner has an owner.
    /// </summary>
    public class BaseWindow : Window
    {
        public BaseWindow()
        {
            Owner = Application.Current.MainWindow;
        }
    }
}
