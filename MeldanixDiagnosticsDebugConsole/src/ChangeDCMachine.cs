using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Asks for the address of the Diagnostics Service, starting from the given one.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ChangeDCMachine : Form
    {
        public ChangeDCMachine(string address)
        {
            InitializeComponent();
            txtServer.Text = address;
        }

        /// <summary>
        /// The address as typed in the dialog.
        /// </summary>
        public string Server
        {
            get { return txtServer.Text; }
            set { txtServer.Text = value; }
        }
    }
}
