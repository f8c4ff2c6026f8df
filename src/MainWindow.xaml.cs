using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Obtanix.Sat.Dialogs;
using Obtanix.Sat.Properties;

namespace Obtanix.Sat
{
    /// <summary>
    /// Main window: the File menu does what the command-line switches do, through App.SecuredApp,
    /// and the list shows the AEFs added so far.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            AefListView.ItemsSource = App.SecuredApp.AefList;
        }

        public void ShowPreliminaryWarning()
        {
            new PrelimDialog().ShowDialog();
        }

        /// <summary>
        /// Shows the getting-started guide.
        /// </summary>
        /// <param name="showAtStartup">The initial state of its show-at-startup checkbox.</param>
        public void ShowGettingStarted(bool showAtStartup)
        {
            GetStartedDialog dialog = new GetStartedDialog();
            dialog.startup.IsChecked = showAtStartup;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Imports the AEFs of the SA file in the project file (a zip), as -control does.
        /// </summary>
        public void LoadState()
        {
            string saPath = Path.GetTempFileName();
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(App.ProjectFile.FullName))
                {
                    zip.Entries.First(entry => entry.Name.EndsWith(".sa", StringComparison.OrdinalIgnoreCase))
                        .ExtractToFile(saPath, true);
                }
                ImportControlGroup(saPath);
            }
            finally
            {
                File.Delete(saPath);
                AefListView.Items.Refresh();
            }
        }

        private void ImportControlGroup(string path)
        {
            ControlGroup cg = App.SecuredApp.ImportCG(new FileInfo(path));
            foreach (Aef aef in cg.AefList)
            {
                App.SecuredApp.AddAef(aef);
            }
        }

        /// <summary>
        /// Runs a task, showing any exception it throws in the error dialog.
        /// </summary>
        private void RunTask(string header, Action task)
        {
            try
            {
                task();
            }
            catch (Exception ex)
            {
                ErrorDialog dialog = new ErrorDialog();
                dialog.ErrHeader.Content = header;
                dialog.ErrMsg.Text = ex.Message;
                dialog.ShowDialog();
            }
            AefListView.Items.Refresh();
        }

        private static string[] AskForFiles(string filter, bool multiselect)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = filter, Multiselect = multiselect };
            return dialog.ShowDialog() == true ? dialog.FileNames : new string[0];
        }

        private void AddAef_Click(object sender, RoutedEventArgs e)
        {
            RunTask("Unable to add the AEF file", () =>
            {
                foreach (string file in AskForFiles("AEF files (*.aef)|*.aef|All files (*.*)|*.*", true))
                    App.SecuredApp.AddAef(new FileInfo(file));
            });
        }

        private void ImportControlGroup_Click(object sender, RoutedEventArgs e)
        {
            RunTask("Unable to import the control group", () =>
            {
                foreach (string file in AskForFiles("SA files (*.sa)|*.sa|All files (*.*)|*.*", false))
                    ImportControlGroup(file);
            });
        }

        private void SelectApp_Click(object sender, RoutedEventArgs e)
        {
            RunTask("Unable to select the application", () =>
            {
                foreach (string file in AskForFiles("All files (*.*)|*.*", false))
                    App.SecuredApp.SelectedApp = file;
            });
        }

        private void ChooseOutFile_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = "SA files (*.sa)|*.sa", DefaultExt = ".sa" };
            if (dialog.ShowDialog() == true)
                App.SecuredApp.AppOutFile = new FileInfo(dialog.FileName);
        }

        private void CreateSA_Click(object sender, RoutedEventArgs e)
        {
            RunTask("Unable to create the SA file", () =>
            {
                App.SecuredApp.CreateSA();
                WorkingDialog dialog = new WorkingDialog();
                dialog.msg.Content = "Wrote " + App.SecuredApp.AppOutFile.FullName;
                dialog.ShowDialog();
            });
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void GettingStarted_Click(object sender, RoutedEventArgs e)
        {
            ShowGettingStarted(Settings.Default.ShowGStarted);
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            AboutDialog dialog = new AboutDialog();
            dialog.VersionStr.Content = "Version " + App.AssemblyVersion;
            dialog.preLbl.Visibility = Settings.Default.Preliminary ? Visibility.Visible : Visibility.Collapsed;
            dialog.ShowDialog();
        }
    }
}
