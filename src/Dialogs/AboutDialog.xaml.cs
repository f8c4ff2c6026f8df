/*
 * Defines an about window whose layout is loaded from a packaged XAML resource. While loading,
 * Connect is called once per named element, which fills the fields below and hooks the button's
 * Click. A click on that button closes the window.
 */
using System;
using System.Windows;
using Obtanix.Sat.Properties;

namespace Obtanix.Sat.Dialogs {
    public sealed class AboutDialog : BaseWindow, System.Windows.Markup.IComponentConnector {

        internal System.Windows.Controls.Button button1;
        internal System.Windows.Controls.Label VersionStr;
        internal System.Windows.Controls.Label preLbl;

        /// <summary>
        /// Set by InitializeComponent before loading, so later calls return at once and the XAML is
        /// loaded at most once per instance.
        /// </summary>
        bool _contentLoaded;

        public AboutDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Obtanix.Sat;component/dialogs/aboutdialog.xaml", System.UriKind.Relative));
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
            // Ids 1 to 3 map, in order, to button1, VersionStr and preLbl; any other id skips the
            // switch and only marks the content as loaded.
            switch (connectionId) {
            case 1:
            this.button1 = ((System.Windows.Controls.Button)(target));
            this.button1.Click += new System.Windows.RoutedEventHandler(this.Button1_Click);
            return;
            case 2:
            this.VersionStr = ((System.Windows.Controls.Label)(target));
            return;
            case 3:
            this.preLbl = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }

        /// <summary>
        /// Takes EventArgs rather than RoutedEventArgs, yet still binds to the RoutedEventHandler
        /// above, because a delegate's parameters accept a method with a less derived parameter
        /// type.
        /// </summary>
        void Button1_Click(object sender, EventArgs e) {
            Close();
        }
    }
}
