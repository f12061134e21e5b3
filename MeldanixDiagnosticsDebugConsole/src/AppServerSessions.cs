/*
 * Fills the list from the session admin service when the form loads and whenever Refresh is
 * clicked, both through RefreshSessions, which passes the returned array to ShowSessions.
 * Disconnect sends the session IDs of the selected rows, and the service's reply replaces the
 * list. A failed call leaves a localized message in the status label, and a successful one clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Meldanix.Diagnostics.DebugConsole.SessionAdminService;
using Meldanix.Localization;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Lists the application server's active sessions and disconnects the selected ones. The
    /// server is reached at the DiagnosticsConsole_SessionAdminService_SessionAdmin setting.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class AppServerSessions : Form
    {
        /// <summary>
        /// One client instance serves every call this form makes.
        /// </summary>
        private readonly SessionAdmin _sessionAdmin = new SessionAdmin();

        public AppServerSessions()
        {
            InitializeComponent();
        }

        private void AppServerSessions_Load(object sender, EventArgs e)
        {
            RefreshSessions();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshSessions();
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            List<string> sessionIDs = new List<string>();
            foreach (ListViewItem item in lvSessions.SelectedItems)
            {
                // Tag holds the ID set in ShowSessions, so column order does not matter; with no
                // row selected an empty array is sent.
                sessionIDs.Add((string)item.Tag);
            }

            try
            {
                // The server answers with the sessions left.
                ShowSessions(_sessionAdmin.DisconnectSessions(sessionIDs.ToArray()));
            }
            catch (Exception)
            {
                // On failure the list keeps its current rows, unlike a failed refresh.
                lblStatus.Text = Strings.GetString("STR_FAILED_TO_DISCONNECT_SESSIONS");
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void RefreshSessions()
        {
            try
            {
                ShowSessions(_sessionAdmin.GetActiveSessions());
            }
            catch (Exception)
            {
                // Clearing the list keeps sessions from an earlier call from showing under the
                // error.
                lvSessions.Items.Clear();
                lblStatus.Text = Strings.GetString("STR_APP_SERVER_CONNECTION_ERROR");
            }
        }

        private void ShowSessions(SessionInformation[] sessions)
        {
            // The list is rebuilt from scratch on each call.
            lvSessions.Items.Clear();
            foreach (SessionInformation session in sessions)
            {
                ListViewItem item = new ListViewItem(new string[] {
                    session.UserName,
                    session.SessionID,
                    session.LastAccessed.ToString(),
                    session.IdleTime });
                item.Tag = session.SessionID;
                lvSessions.Items.Add(item);
            }

            // Success clears any error left by an earlier call.
            lblStatus.Text = string.Empty;
        }
    }
}
