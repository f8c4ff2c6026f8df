/*
 * Runs a four-page walkthrough. _step holds the current page index from 0 to 3, and the Next and
 * Back handlers change it by one and pass it to NavigateToStep, which shows the matching grid and
 * hides the other three. Next on the last page closes the window instead of advancing. A checkbox
 * writes the ShowGStarted user setting and saves it immediately on every toggle.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Obtanix.Sat.Properties;

namespace Obtanix.Sat.Dialogs
{
    public sealed class GetStartedDialog : BaseWindow, System.Windows.Markup.IComponentConnector
    {

        /// <summary>
        /// Index of the visible page, 0 for step1 through 3 for step4. It matches the grids only
        /// because the click handlers update it before calling NavigateToStep.
        /// </summary>
        private int _step = 0;
        internal System.Windows.Controls.Button BackBtn;
        internal System.Windows.Controls.Button NextBtn;
        internal System.Windows.Controls.Grid step1;
        internal System.Windows.Controls.Grid step2;
        internal System.Windows.Controls.Grid step3;
        internal System.Windows.Controls.Grid step4;
        internal System.Windows.Controls.CheckBox startup;
        bool _contentLoaded;

        public GetStartedDialog()
        {
            InitializeComponent();
        }

        private void SetNextLabel()
        {
            // Restores the label on pages 0 to 2, so moving back from the last page, where it
            // reads done, shows next again.
            NextBtn.Content = "next";
        }

        private void NavigateToStep(int goToStep)
        {
            // Each case sets all four grids explicitly, so the previous page is hidden wherever
            // navigation came from; an index outside 0 to 3 changes nothing.
            switch (goToStep)
            {
                case 0:
                    step1.Visibility = Visibility.Visible;
                    step2.Visibility = Visibility.Hidden;
                    step3.Visibility = Visibility.Hidden;
                    step4.Visibility = Visibility.Hidden;
                    EnableBack(false);
                    SetNextLabel();
                    break;

                case 1:
                    step1.Visibility = Visibility.Hidden;
                    step2.Visibility = Visibility.Visible;
                    step3.Visibility = Visibility.Hidden;
                    step4.Visibility = Visibility.Hidden;
                    EnableBack(true);
                    SetNextLabel();
                    break;

                // Page 2 leaves Back untouched; it is only reached from page 1 or 3, and Back is
                // already enabled on both, since only page 0 disables it.
                case 2:
                    step1.Visibility = Visibility.Hidden;
                    step2.Visibility = Visibility.Hidden;
                    step3.Visibility = Visibility.Visible;
                    step4.Visibility = Visibility.Hidden;
                    SetNextLabel();
                    break;

                case 3:
                    step1.Visibility = Visibility.Hidden;
                    step2.Visibility = Visibility.Hidden;
                    step3.Visibility = Visibility.Hidden;
                    step4.Visibility = Visibility.Visible;
                    // On the last page Next acts as the finish button, and NextBtn_Click closes
                    // the window when _step is 3.
                    NextBtn.Content = "done";
                    break;
            }
        }

        private void EnableBack(bool enable)
        {
            // Skips the write when the button already has the requested state.
            if (BackBtn.IsEnabled == enable) return;
            BackBtn.IsEnabled = enable;

        }


        private void Startup_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Saving here persists the choice at once, even if the dialog is closed before the
            // last page.
            Obtanix.Sat.Properties.Settings.Default.ShowGStarted = true;
            Obtanix.Sat.Properties.Settings.Default.Save();
        }

        private void Startup_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Obtanix.Sat.Properties.Settings.Default.ShowGStarted = false;
            Obtanix.Sat.Properties.Settings.Default.Save();
        }

        private void NextBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_step == 3)
            {
                Close();
            }
            else
            {
                // Increments _step before navigating, so the field and the visible page stay
                // equal; for example, from 2 this shows page 3 and relabels Next to done.
                NavigateToStep(_step = _step + 1);
            }

        }

        private void BackBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Decrements _step and redisplays the page; reaching page 0 disables Back.
            NavigateToStep(_step = _step - 1);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Obtanix.Sat;component/dialogs/getstartedDialog.xaml", System.UriKind.Relative));
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return ((System.Delegate)(System.Delegate.CreateDelegate(delegateType, this, handler)));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Ids 1 to 7 map to BackBtn, NextBtn, the four step grids and the startup checkbox;
            // any other id only marks the content as loaded.
            switch (connectionId) {
            case 1:
            this.BackBtn = ((System.Windows.Controls.Button)(target));
            this.BackBtn.Click += new System.Windows.RoutedEventHandler(this.BackBtn_Click);
            return;
            case 2:
            this.NextBtn = ((System.Windows.Controls.Button)(target));
            this.NextBtn.Click += new System.Windows.RoutedEventHandler(this.NextBtn_Click);
            return;
            case 3:
            this.step1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.step2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.step3 = ((System.Windows.Controls.Grid)(target));
            return;
            case 6:
            this.step4 = ((System.Windows.Controls.Grid)(target));
            return;
            case 7:
            this.startup = ((System.Windows.Controls.CheckBox)(target));
            this.startup.Checked += new System.Windows.RoutedEventHandler(this.Startup_Checked);
            this.startup.Unchecked += new System.Windows.RoutedEventHandler(this.Startup_Unchecked);
            return;
            }
            this._contentLoaded = true;
        }

    }
}
