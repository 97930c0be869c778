// Stand-in for the Team Foundation project picker: a small Windows Forms dialog where the user
// types a collection address (the file: URI of a collection file), connects, and picks one team
// project.
using System;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.TeamFoundation.Client
{
    /// <summary>
    /// Only SingleProject here; the library's enum also has NoProject and MultiProject.
    /// </summary>
    public enum TeamProjectPickerMode { SingleProject }

    public class ProjectInfo
    {
        internal ProjectInfo(string name) { Name = name; }

        public string Name { get; }
    }

    public class TeamProjectPicker : Form
    {
        private readonly TextBox address = new TextBox { Width = 400 };
        private readonly ListBox projects = new ListBox { Width = 400, Height = 120 };
        private readonly Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };

        /// <summary>
        /// Both arguments are ignored here. The library's picker honors the mode and, when
        /// disableCollectionChange is true, keeps the user from choosing another collection.
        /// </summary>
        public TeamProjectPicker(TeamProjectPickerMode mode, bool disableCollectionChange)
        {
            Text = "Connect to Team Project";
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Button connect = new Button { Text = "Connect" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            connect.Click += (sender, e) => Connect();
            projects.SelectedIndexChanged += (sender, e) => ok.Enabled = projects.SelectedItem != null;
            FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { new Label { Text = "Team project collection address:", AutoSize = true },
                address, connect, new Label { Text = "Team projects:", AutoSize = true }, projects, ok, cancel });
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public TfsTeamProjectCollection SelectedTeamProjectCollection { get; private set; }

        public ProjectInfo[] SelectedProjects
        {
            get { return projects.SelectedItem == null ? new ProjectInfo[0] : new[] { new ProjectInfo((string)projects.SelectedItem) }; }
        }

        private void Connect()
        {
            projects.Items.Clear();
            try
            {
                TfsTeamProjectCollection collection = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(new Uri(address.Text));
                collection.EnsureAuthenticated();
                projects.Items.AddRange(collection.Collection.Elements("project").Select(p => (object)(string)p.Attribute("name")).ToArray());
                SelectedTeamProjectCollection = collection;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
