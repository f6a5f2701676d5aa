using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ReportingServices.Tests
{
    public class ReportingSettingsTests
    {
        private static void Click(Form form, string handler) =>
            typeof(ReportingSettings).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });

        /// <summary>Runs the steps on the shown dialog, with its report tree and the tree's root.</summary>
        private static void WithDialog(Action<ReportingSettings, TreeView, TreeNode> steps)
        {
            using (var form = new ReportingSettings())
            using (var closer = new Timer { Interval = 200 })
            {
                // Message boxes are closed as soon as they show.
                closer.Tick += (s, e) => { foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) open.Close(); };
                closer.Start();
                form.Show();
                var tree = (TreeView)typeof(ReportingSettings).GetField("treeViewReports", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                steps(form, tree, tree.Nodes["Root"]);
            }
        }

        [Fact]
        public void DialogLoadsNewDeletesSavesAndRunsNowAgainstTheRegistry()
        {
            TestRegistry.ClearReports();
            TestRegistry.WriteReport("Report1",
                new object[] { "Name", "Calls", "Enabled", 1, "MailEnabled", 1, "MailServer", "127.0.0.1", "MailServerPort", 2525,
                               "MailSender", "report@reporting.example", "MailRecipient", "a@customer.example", "ExportFilter", "InternalCSV" },
                new[] { "Calls", "SELECT queue FROM calls", "Query" },
                new object[] { "Queue", "Sales|Support" });
            TestRegistry.WriteReport("Report2", new object[] { "Name", "Old", "Enabled", 0 });

            WithDialog((form, tree, root) =>
            {
                Click(form, "buttonLoad_Click");
                Assert.Equal(new[] { "Calls", "Old" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));

                tree.SelectedNode = root;
                Click(form, "toolStripMenuReportNew_Click");
                tree.SelectedNode = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "Old");
                Click(form, "toolStripMenuReportDelete_Click");
                Click(form, "buttonSave_Click");

                Assert.Equal(new[] { "3", "report1" }, TestRegistry.ReportKeys().Select(k => k.ToLowerInvariant()));
                Assert.Equal("Calls", TestRegistry.GetValue("Report1", "Name"));
                Assert.Equal(2525, TestRegistry.GetValue("Report1", "MailServerPort"));
                Assert.Equal("InternalCSV", TestRegistry.GetValue("Report1", "ExportFilter"));
                using (RegistryKey queries = Registry.LocalMachine.OpenSubKey(TestRegistry.ReportsKey + @"\Report1\Queries"))
                    Assert.Equal(new[] { "SELECT queue FROM calls" }, queries.GetValue("Query1"));
                using (RegistryKey parameters = Registry.LocalMachine.OpenSubKey(TestRegistry.ReportsKey + @"\Report1\Parameters"))
                    Assert.Equal("Sales|Support", parameters.GetValue("Queue"));
                Assert.Equal("localhost", TestRegistry.GetValue("3", "MailServer"));
                Assert.Equal(1, TestRegistry.GetValue("3", "Enabled"));

                tree.SelectedNode = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "Calls");
                Click(form, "buttonRunReportNow_Click");

                Assert.Equal(1, TestRegistry.GetValue("Report1", "RunNow"));
            });
        }

        [Fact]
        public void SaveAfterLoadingSlotsWithGapsAndAddingInPlaceOfADeletedReport_KeepsEveryReport()
        {
            TestRegistry.ClearReports();
            TestRegistry.WriteReport("1", new object[] { "Name", "First", "Enabled", 1 });
            TestRegistry.WriteReport("2", new object[] { "Name", "Second", "Enabled", 1 });
            // Slot 1 of each list is empty and slot 2 filled.
            using (RegistryKey servers = Registry.LocalMachine.CreateSubKey(TestRegistry.ReportsKey + @"\2\LinkedServers"))
            {
                servers.SetValue("LinkedServer2.Alias", "Remote");
                servers.SetValue("LinkedServer2.ProviderString", "Provider=remote");
                servers.SetValue("MaxServers", 2, RegistryValueKind.DWord);
            }
            using (RegistryKey queries = Registry.LocalMachine.CreateSubKey(TestRegistry.ReportsKey + @"\2\Queries"))
            {
                queries.SetValue("Query2.Description", "Calls");
                queries.SetValue("Query2", new[] { "SELECT queue FROM calls" }, RegistryValueKind.MultiString);
                queries.SetValue("MaxQueries", 2, RegistryValueKind.DWord);
            }

            WithDialog((form, tree, root) =>
            {
                Click(form, "buttonLoad_Click");
                tree.SelectedNode = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "First");
                Click(form, "toolStripMenuReportDelete_Click");
                tree.SelectedNode = root;
                Click(form, "toolStripMenuReportNew_Click");
                Click(form, "buttonSave_Click");
            });

            Assert.Equal(new[] { "2", "3" }, TestRegistry.ReportKeys());
            Assert.Equal("Second", TestRegistry.GetValue("2", "Name"));
            using (RegistryKey servers = Registry.LocalMachine.OpenSubKey(TestRegistry.ReportsKey + @"\2\LinkedServers"))
                Assert.Equal("Remote", servers.GetValue("LinkedServer1.Alias"));
            using (RegistryKey queries = Registry.LocalMachine.OpenSubKey(TestRegistry.ReportsKey + @"\2\Queries"))
                Assert.Equal(new[] { "SELECT queue FROM calls" }, queries.GetValue("Query1"));
        }

        [Fact]
        public void TypingANonNumericTimeout_KeepsEveryQueryWithTheDefaultTimeout()
        {
            TestRegistry.ClearReports();
            TestRegistry.WriteReport("1", new object[] { "Name", "Calls", "Enabled", 1 },
                new[] { "Calls", "SELECT queue FROM calls", "Query", "Agents", "SELECT agent FROM agents", "Query" });

            WithDialog((form, tree, root) =>
            {
                Click(form, "buttonLoad_Click");
                tree.SelectedNode = root.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Queries");
                var queries = (DataGridView)typeof(ReportingSettings).GetField("dataGridQueries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                queries.Rows[0].Cells[3].Value = "ten";
                Click(form, "buttonSave_Click");
            });

            using (RegistryKey queries = Registry.LocalMachine.OpenSubKey(TestRegistry.ReportsKey + @"\1\Queries"))
            {
                Assert.Equal(600, queries.GetValue("Query1.Timeout"));
                Assert.Equal(new[] { "SELECT agent FROM agents" }, queries.GetValue("Query2"));
            }
        }
    }
}
