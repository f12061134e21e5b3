using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Asks for the text to find in the selected tab and how to search for it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class FindBox : Form
    {
        public FindBox()
        {
            InitializeComponent();
        }

        public string SearchString { get { return txtSearch.Text; } }

        /// <summary>
        ///     true when there is text to search for, whichever button closed the dialog
        /// </summary>
        public bool DoSearch { get { return !string.IsNullOrEmpty(txtSearch.Text); } }

        public bool SearchWholeWord { get { return chkWholeWord.Checked; } }

        public bool MatchCase { get { return chkMatchCase.Checked; } }

        public bool Reverse { get { return chkReverse.Checked; } }
    }
}
