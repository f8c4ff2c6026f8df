using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Configuration;
using System.Reflection;
using System.IO;
using Obtanix.Sat.Properties;

namespace Obtanix.Sat
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const int AttachParentProcess = -1;
        private string projectFilePath = "../../../Examples/X5144A.sa.zip";
        /// <summary>
        /// Holds the import state for arguments, set by the most recent switch. It is 0 before any
        /// switch appears.
        /// </summary>
        private int importWhat;  // 1=Aef,2=ControlGroup,3=SelectedApp,4=AppOutFile
        private bool importAef = false;
        private bool importControlGroup = false;
        private bool importOutFile = false;
        private bool importSelectedApp = false;
        private bool importError = false;
        private static SecuredApp securedApp;
        private static FileInfo projectFile;

        private int ImportWhat
        {
            get { return importWhat; }
            set { importWhat = value; }
        }

        private bool ImportAef
        {
            get { return importAef; }
            set { importAef = value; }
        }

        private bool ImportControlGroup
        {
            get { return importControlGroup; }
            set { importControlGroup = value; }
        }

        private bool ImportOutFile
        {
            get { return importOutFile; }
            set { importOutFile = value; }
        }

        private bool ImportSelectedApp
        {
            get { return importSelectedApp; }
            set { importSelectedApp = value; }
        }

        private bool ImportError
        {
            get { return importError; }
            set { importError = value; }
        }

        /// <summary>
        /// Gets or sets the SecAsm Tool SecuredApp being created and edited.
        /// </summary>
        public static SecuredApp SecuredApp
        {
            get { return securedApp; }
            private set { securedApp = value; }
        }

        public static FileInfo ProjectFile
        {
            get { return projectFile; }
            private set { projectFile = value; }
        }


        /// <summary>
        /// This handles the special command-line arguments that can be provided to the executable.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="startupEventArgs">Any command-line arguments.</param>
        private void Application_Startup(object sender, StartupEventArgs startupEventArgs)
        {
            SecuredApp = new SecuredApp();

            // Any argument at all selects console mode. The window is never created, the package
            // is built or an error is printed, and the application shuts down.
            if (startupEventArgs.Args.Length != 0)
            {
                // Attaching to the parent console lets Console.WriteLine reach the terminal that
                // launched this WPF process. FreeConsole below releases it before shutdown.
                NativeMethods.AttachConsole(AttachParentProcess);

                // Read in anything passed on launch.
                try
                {
                    HandleCommandLineArguments(startupEventArgs.Args);
                    // A build needs a selected application, an output file and at least one AEF
                    // source. Otherwise nothing is created and the usage text is printed.
                    if (HasValidArguments())
                        SecuredApp.CreateSA();
                    else
                        throw new ArgumentException("You can only use on switch at a time.");
                }
                catch (InvalidAefException iaef)
                {
                    Console.WriteLine("!Error in AEF decode: " + iaef.Message + "\n\t");
                    ImportError = true;
                }
                catch (ArgumentException aex)
                {
                    Console.WriteLine(aex.Message);
                    ImportError = true;
                }
                catch (FileNotFoundException fnf)
                {
                    Console.WriteLine("!Error in opening argument file: " + fnf.Message + ".\n\t");
                    ImportError = true;
                }
                catch (ImproperStateException)
                {
                    Console.WriteLine("Internal Error: Improper State.  AEF Generation (SA File Creation) aborted");
                    ImportError = true;
                }

                // The usage text is printed only after a failure. A successful build exits
                // silently.
                if (ImportError)
                {
                    Console.WriteLine(GetFeatures());
                }

                NativeMethods.FreeConsole();
                // Return right after shutdown so the GUI startup steps below never run in console
                // mode.
                Application.Current.Shutdown();
                return;
            }

            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();

            // The warning and the getting-started guide are shown only after the main window is
            // visible, since they are invoked on or through it.
            if (Settings.Default.Preliminary)
                mainWindow.ShowPreliminaryWarning();

            OpenConfiguration();

            if (Settings.Default.ShowGStarted)
                mainWindow.ShowGettingStarted(true);

            // Opening the configuration earlier sets ProjectFile, so the File.Exists check here
            // would otherwise dereference a null reference.
            if (File.Exists(ProjectFile.FullName))
            {
                try
                {
                    // If the project file cannot be read because of permissions, startup carries
                    // on with an empty project rather than failing.
                    mainWindow.LoadState();
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }


        /// <summary>
        /// Gets the current version of the SecAsm Tool
        /// </summary>
        public static string AssemblyVersion
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// Sets the project file relative to the user configuration file.
        /// </summary>
        private void OpenConfiguration()
        {
            // Open App.Config of executable
            System.Configuration.Configuration config =
              ConfigurationManager.OpenExeConfiguration(
              ConfigurationUserLevel.PerUserRoamingAndLocal);
            string configPath = config.FilePath;

            ProjectFile = new FileInfo(configPath.Substring(0, configPath.Length - ".config".Length) + projectFilePath);
        }

        /// <summary>
        /// Walks the command line, switching the import state on each switch and importing every other argument.
        /// </summary>
        /// <param name="args">The command-line arguments.</param>
        private void HandleCommandLineArguments(string[] args)
        {
            // A switch changes the import state for every following non-switch argument, so "-aef
            // a.aef b.aef" imports both files. Repeating a switch for -state or -logic replaces
            // the earlier value.
            for (int i = 0; i < args.Length; i++)
            {
                // Switch matching is exact and case-sensitive. Anything unrecognised, including
                // "-h" and "-filePath", falls through and is imported under the current state.
                if (ParseArgument(args[i]))
                    continue;

                try
                {
                    ImportArgument(args[i]);
                }
                catch (InvalidOperationException iex)
                {
                    // An InvalidOperationException from an import is rethrown as
                    // ImproperStateException, which the startup handler reports as an aborted
                    // build.
                    throw new ImproperStateException("Unable to parse command-line.  Input file name must be provided.", iex);
                }
            }
        }

        /// <summary>
        /// Imports an argument according to the current import state.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <exception cref="System.ArgumentException">No switch was given before the argument.</exception>
        private void ImportArgument(string arg)
        {
            // ImportWhat is still 0 until a switch is seen. In that case no case matches and the
            // argument ends in the ArgumentException below.
            switch (ImportWhat)
            {
                // only aef file
                case 1:
                    SecuredApp.AddAef(new FileInfo(arg));
                    ImportAef = true;
                    return;

                // all aef files of a control group
                case 2:
                    // A control group contributes its AEFs one at a time, the same way individual
                    // -aef files do, so both kinds of source can be combined.
                    ControlGroup cg = SecuredApp.ImportCG(new FileInfo(arg));
                    foreach (Aef aef in cg.AefList)
                    {
                        SecuredApp.AddAef(aef);
                    }
                    ImportControlGroup = true;
                    return;

                // selected application
                case 3:
                    FileInfo appFile = new FileInfo(arg);
                    // Only the selected application is checked for existence here. The output file
                    // may not exist yet.
                    if (!appFile.Exists)
                        throw new FileNotFoundException(appFile.FullName);
                    SecuredApp.SelectedApp = arg;
                    ImportSelectedApp = true;
                    return;

                // output file
                case 4:
                    SecuredApp.AppOutFile = new FileInfo(arg);
                    ImportOutFile = true;
                    return;
            }

            throw new ArgumentException("\nThe specified argument \"" + arg);
        }

        /// <summary>
        /// Parses a switch and sets the import state for the arguments that follow it.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>True if the argument is a switch.</returns>
        private bool ParseArgument(string arg)
        {
            if (arg.Equals("-aef"))
            {
                ImportWhat = 1;
                return true;
            }

            if (arg.Equals("-control"))
            {
                ImportWhat = 2;
                return true;
            }

            if (arg.Equals("-state"))
            {
                ImportWhat = 3;
                return true;
            }

            if (arg.Equals("-logic"))
            {
                ImportWhat = 4;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks that an application and an output file were given, together with an AEF file or a control group.
        /// </summary>
        private bool HasValidArguments()
        {
            // AEF files and control groups are interchangeable here, so either one satisfies the
            // AEF requirement.
            return ImportSelectedApp && ImportOutFile && (ImportAef || ImportControlGroup);
        }


        /// <summary>
        /// Constructs an error string detailing the command line arguments available to the user.
        /// </summary>
        /// <returns>A '\n' delimited string listing available features.</returns>
        private static string GetFeatures()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("\nThe options for the SecAsm Tool executable are as follows:");
            sb.AppendLine("\t<none>\tOpens the GUI, which should be sufficient for menu-driven tasks.");
            sb.AppendLine("\t-aef fileName.aef\tApplies an AEF file to the existing delta file (generally from a previous Build).");
            sb.AppendLine("\t-control fileName.sa\tApplies a secured application to the existing SecuredApp.  An AEF generation step will be attempt to complete the certificated configuration.");
            sb.AppendLine("\t-filePath path\tThe blind update file to insert linear blocks in to.");
            sb.AppendLine("\t-state fileName.xml\tApplies an AEF file to the existing configuration");
            sb.AppendLine("\t-logic fileName.xml\tApplies an AEF file to the existing configuration");

            sb.AppendLine("\t-h\tPrint this list of usage options (meant for backwards compatibility).");

            return sb.ToString();
        }
    }
}
