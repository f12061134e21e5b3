using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Meldanix.Diagnostics.DebugConsole.Utility;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Shows the whole value of one cell. SQL text is laid out on several lines.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class DetailView : Form
    {
        public DetailView(string text)
        {
            InitializeComponent();

            // TryParseSQL hands back the text unchanged when it cannot lay it out.
            if (SQLMessageFormatter.IsSQL(text))
            {
                SQLMessageFormatter.TryParseSQL(text, out text);
            }

            txtDetail.Text = text;
        }
    }
}
