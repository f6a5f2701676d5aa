/*
 * Edits report definitions kept in the registry under HKEY_LOCAL_MACHINE, either on this machine
 * or on the machine named in the server box. LoadSettings reads each subkey of the Reports key
 * into a Property held in PropertiesCollection. It also adds a tree node whose Tag is that subkey
 * name, with three child nodes tagged "" for linked servers, queries and parameters. Selecting a
 * node fills the matching page from the selected report's Property, and each control's change
 * handler writes edits back into that Property. SaveSettings deletes the whole Reports subtree and
 * rebuilds it from the tree and the collection, so edits exist only in memory until then. The
 * UpdateControls flag is cleared while code fills controls, so that filling them does not trigger
 * write-backs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ReportingServices
{
    public partial class ReportingSettings : Form
    {
        /// <summary>
        /// This class holds one report's settings as loaded from, and saved to, its registry
        /// subkey. The dictionary keys of LinkedServers and Queries are the one-based positions as
        /// strings, without gaps, and Save writes each to the slot of that number.
        /// </summary>
        internal class Property
        {
            /// <summary>
            /// Display name and tree node text; LoadSettings falls back to a braced GUID when the
            /// registry has no Name value.
            /// </summary>
            public string Name;
            /// <summary>
            /// LoadSettings sets this only when the stored value's text is "1". A missing value
            /// yields the fallback true, whose text "True" is not "1", so it loads as false.
            /// </summary>
            public bool Enabled;
            public bool MailEnabled;
            /// <summary>
            /// LoadSettings reads this and new reports set it to 0. SaveSettings does not write it;
            /// buttonRunReportNow_Click sets the registry value directly instead.
            /// </summary>
            public int RunNow;
            public string MailServer;
            /// <summary>
            /// Defaults to 25. The port text box handler updates it only when its text parses as an
            /// int.
            /// </summary>
            public int MailServerPort;
            public string MailSender;
            public string MailSenderName;
            /// <summary>
            /// Holds the recipients text exactly as typed; the form's hint asks for several
            /// recipients to be separated by "|".
            /// </summary>
            public string MailRecipient;
            public string MailAttachment;
            /// <summary>
            /// Free text from the export filter combo box, so it is not limited to the listed
            /// filter names; defaults to "CSV".
            /// </summary>
            public string ExportFilter;
            public Dictionary<string, LinkedServer> LinkedServers = new Dictionary<string, LinkedServer>();
            public Dictionary<string, Query> Queries = new Dictionary<string, Query>();
            /// <summary>
            /// Kept in registry value order on load and in grid row order after edits. Each entry
            /// is saved as a registry value named after the parameter.
            /// </summary>
            public List<Parameter> Parameters = new List<Parameter>();
        }

        /// <summary>
        /// One alias and provider string pair, saved as the values LinkedServerN.Alias and
        /// LinkedServerN.ProviderString for slot N.
        /// </summary>
        internal class LinkedServer
        {
            public string Alias = "";
            public string ProviderString = "";
        }

        /// <summary>
        /// Name is set to the slot name only when loading, and SaveSettings does not write it. SQL
        /// is saved as a multi-string value, and Timeout defaults to 600 both here and in the
        /// loader.
        /// </summary>
        internal class Query
        {
            public string Name = "";
            public string SQL = "";
            public string Description = "";
            public string Type = "";
            public int Timeout = 600;
        }

        /// <summary>
        /// Name becomes the registry value name and Value becomes its string data, so two
        /// parameters with the same name end up as one value after saving.
        /// </summary>
        internal class Parameter
        {
            public string Name = "";
            public string Value = "";
        }

        /// <summary>
        /// Maps each report's registry subkey name to its settings. The same string is the report
        /// node's Tag, and every handler finds the report's settings through that Tag.
        /// </summary>
        private readonly Dictionary<string, Property> PropertiesCollection = new Dictionary<string, Property>();
        /// <summary>
        /// While false, every change handler returns at once. Code clears it before filling
        /// controls, so a programmatic fill is neither written back into PropertiesCollection nor
        /// able to set off other handlers in a chain.
        /// </summary>
        private bool UpdateControls = true;

        public ReportingSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only shows the report properties page and focuses the server box. No settings are read
        /// until Load or Enter in the server box calls LoadSettings.
        /// </summary>
        private void frmReportConfig_Load(object sender, EventArgs e)
        {
            try
            {
                this.multipageReports.SelectedPage = this.pageReportProperties;
                this.comboBoxServer.Focus();
            }
            catch { }
        }

        /// <summary>
        /// Rebuilds the in-memory state from the registry of the chosen server, replacing whatever
        /// was loaded before. Any exception after the key is opened ends the loop and shows one
        /// error message, but the finishing steps after the outer catch still run.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Clearing both first keeps reports from an earlier server out of the tree. It
                // also keeps the Add calls below from throwing on keys that are already present.
                this.PropertiesCollection.Clear();
                this.treeViewReports.Nodes["Root"].Nodes.Clear();

                RegistryKey registryKey = null;

                try
                {
                    // "localhost" in any letter case uses the local hive directly. Any other text
                    // is taken as a machine name for a remote registry connection.
                    if (this.comboBoxServer.Text.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        registryKey = Registry.LocalMachine;
                    }
                    else
                    {
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, this.comboBoxServer.Text);
                    }
                }
                catch (Exception)
                {
                    Application.UseWaitCursor = false;
                    MessageBox.Show("Configration cannot be loaded", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                try
                {
                    // OpenSubKey returns null when the key is missing. GetSubKeyNames then throws
                    // on the null key, and that lands in this catch, so a missing key shows the
                    // "not found" message.
                    registryKey = registryKey.OpenSubKey("SOFTWARE\\valdaNo\\Reporting Services\\Reports", true);
                    this.progressBarLoadProgress.Maximum = registryKey.GetSubKeyNames().Length;
                }
                catch (Exception)
                {
                    Application.UseWaitCursor = false;
                    MessageBox.Show("valdaNo Reporting Services have not been found on this server", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                this.progressBarLoadProgress.Maximum = registryKey.GetSubKeyNames().Length;
                this.progressBarLoadProgress.Visible = true;
                this.progressBarLoadProgress.Value = 0;

                Application.UseWaitCursor = false;

                // Stays false for the whole load, so that the handlers of the controls touched by
                // tree changes do not write into half-built reports.
                this.UpdateControls = false;

                foreach (string strReport in registryKey.GetSubKeyNames())
                {
                    // The bar's Maximum equals the subkey count, so after the last report the
                    // value reaches Maximum.
                    this.progressBarLoadProgress.Value++;

                    // Opened writable because the CreateSubKey calls below may add child keys to
                    // it.
                    RegistryKey registryReport = registryKey.OpenSubKey(strReport, true);

                    if (registryReport == null)
                    {
                        // A subkey that cannot be opened stops the loop, so reports listed after
                        // it are not loaded.
                        break;
                    }

                    Property NewProperty = new Property();
                    NewProperty.Name            = registryReport.GetValue("Name", "{" + Guid.NewGuid() + "}").ToString();
                    NewProperty.Enabled         = (registryReport.GetValue("Enabled", true).ToString() == "1" ? true : false);
                    // The value is converted through its text, so a non-numeric string throws into
                    // the outer catch and ends the load at this report.
                    NewProperty.RunNow          = Convert.ToInt32(registryReport.GetValue("RunNow", 0).ToString());
                    NewProperty.MailEnabled     = (registryReport.GetValue("MailEnabled", true).ToString() == "1" ? true : false);
                    NewProperty.MailServer      = registryReport.GetValue("MailServer", "localhost").ToString();
                    NewProperty.MailServerPort  = Convert.ToInt32(registryReport.GetValue("MailServerPort", 25).ToString());
                    NewProperty.MailSender      = registryReport.GetValue("MailSender", "report@reporting.example").ToString();
                    NewProperty.MailRecipient   = registryReport.GetValue("MailRecipient", "report@customer.example").ToString();
                    NewProperty.MailAttachment  = "";
                    NewProperty.ExportFilter    = registryReport.GetValue("ExportFilter", "CSV").ToString();

                    // Only report nodes get the delete menu; their child nodes carry no menu.
                    TreeNode node1 = new TreeNode(NewProperty.Name);
                    node1.ImageKey = "Report";
                    node1.SelectedImageKey = "Report";
                    node1.ContextMenuStrip = this.contextMenuStripReportDelete;
                    this.treeViewReports.Nodes["Root"].Nodes.Add(node1);

                    // The Tag is set to the subkey name before the Add. Subkey names are unique
                    // under one key, so the Add does not meet a duplicate here.
                    node1.Tag = strReport;
                    this.PropertiesCollection.Add(node1.Tag.ToString(), NewProperty);

                    TreeNode node2 = new TreeNode("Linked servers");
                    // An empty Tag marks a child node. treeViewReports_AfterSelect and
                    // toolStripMenuReportDelete_Click use this to tell child nodes from report
                    // nodes.
                    node2.Tag = "";
                    node2.ImageKey = "LinkedServer";
                    node2.SelectedImageKey = "LinkedServer";
                    node1.Nodes.Add(node2);

                    TreeNode node3 = new TreeNode("Queries");
                    node3.Tag = "";
                    node3.ImageKey = "Query";
                    node3.SelectedImageKey = "Query";
                    node1.Nodes.Add(node3);

                    TreeNode node4 = new TreeNode("Parameters");
                    node4.Tag = "";
                    node4.ImageKey = "Parameter";
                    node4.SelectedImageKey = "Parameter";
                    node1.Nodes.Add(node4);

                    // Runs once per report, so the tree is expanded and sorted by node text each
                    // time a report is added. Reports therefore appear in name order, not in
                    // registry order.
                    this.treeViewReports.ExpandAll();
                    this.treeViewReports.Sort();

                    // CreateSubKey opens the key, or creates it when it is missing. A report
                    // without a LinkedServers key therefore gains an empty one in the registry
                    // just by being loaded.
                    RegistryKey registryLinkedServers = registryReport.CreateSubKey("LinkedServers");

                    if (registryLinkedServers != null)
                    {
                        // Slots are numbered from 1 to MaxServers, and MaxServers defaults to 10
                        // when it is missing. Empty slots are skipped, and the kept entries are
                        // numbered from 1 without gaps, as Save looks them up.
                        int MaxServers = Convert.ToInt32(registryLinkedServers.GetValue("MaxServers", 10).ToString());

                        for (int i = 1; i <= MaxServers; i++)
                        {
                            LinkedServer NewServer = new LinkedServer();

                            NewServer.Alias = registryLinkedServers.GetValue("LinkedServer" + i + ".Alias", "").ToString();
                            NewServer.ProviderString = registryLinkedServers.GetValue("LinkedServer" + i + ".ProviderString", "").ToString();

                            // A slot is kept only when both its alias and its provider string are
                            // non-empty.
                            if (NewServer.Alias != "" && NewServer.ProviderString != "")
                            {
                                // For example, with slots 1 and 3 filled and slot 2 empty, the two
                                // servers get the keys "1" and "2".
                                this.PropertiesCollection[node1.Tag.ToString()].LinkedServers.Add((this.PropertiesCollection[node1.Tag.ToString()].LinkedServers.Count + 1).ToString(), NewServer);
                            }
                        }
                    }

                    RegistryKey registryQueries = registryReport.CreateSubKey("Queries");

                    if (registryQueries != null)
                    {
                        // As with linked servers, the loader scans slots 1 to MaxQueries and falls
                        // back to 10 slots when MaxQueries is missing.
                        int MaxQueries = Convert.ToInt32(registryQueries.GetValue("MaxQueries", 10).ToString());

                        for (int i = 1; i <= MaxQueries; i++)
                        {
                            Query Query = new Query();
                            string[] Arr_strQuery = new string[0];
                            string Str_strQuery = string.Empty;

                            // The slot name is fixed here and is never written back; SaveSettings
                            // renames slots by their position.
                            Query.Name = "Query" + i;

                            try
                            {
                                // GetValueKind throws when the value does not exist. The empty
                                // catch below swallows that, so SQL stays "" and the check further
                                // down drops the slot.
                                if (registryQueries.GetValueKind("Query" + i) == RegistryValueKind.MultiString)
                                {
                                    Arr_strQuery = (string[])registryQueries.GetValue("Query" + i, new string[] { });
                                    // The lines of a multi-string value are joined with CRLF.
                                    // SaveSettings writes the SQL back as a single element, so
                                    // after a save each query is one element that holds its line
                                    // breaks.
                                    Query.SQL = string.Join("\r\n", Arr_strQuery);
                                }
                                else if (registryQueries.GetValueKind("Query" + i) == RegistryValueKind.String)
                                {
                                    Str_strQuery = (string)registryQueries.GetValue("Query" + i, string.Empty);
                                    Query.SQL = Str_strQuery;
                                }
                            }
                            catch (Exception)
                            {

                            }

                            Query.Description = registryQueries.GetValue("Query" + i + ".Description", "").ToString();
                            Query.Type = registryQueries.GetValue("Query" + i + ".Type", "Query").ToString();
                            // A missing timeout falls back to 600; a non-numeric one throws into
                            // the outer catch and ends the load.
                            Query.Timeout = Convert.ToInt32(registryQueries.GetValue("Query" + i + ".Timeout", 600).ToString());

                            // A query needs both a description and SQL to be kept. The Type value
                            // is stored as read, with "Query" when it is missing.
                            if (Query.Description != "" && Query.SQL != "")
                            {
                                this.PropertiesCollection[node1.Tag.ToString()].Queries.Add((this.PropertiesCollection[node1.Tag.ToString()].Queries.Count + 1).ToString(), Query);
                            }
                        }
                    }

                    RegistryKey registryParameters = registryReport.CreateSubKey("Parameters");

                    if (registryParameters != null)
                    {
                        // Each value name under the Parameters key is a parameter name. Parameters
                        // have no slot numbers and no count value.
                        string[] ParameterNames = registryParameters.GetValueNames();

                        foreach (string ParameterName in ParameterNames)
                        {
                            Parameter NewParameter = new Parameter();
                            NewParameter.Name = ParameterName;
                            NewParameter.Value = registryParameters.GetValue(ParameterName, "").ToString();

                            // This drops the key's unnamed default value, whose name is "", as
                            // well as any value whose text is empty.
                            if (!NewParameter.Name.Equals("") && !NewParameter.Value.Equals(""))
                            {
                                this.PropertiesCollection[node1.Tag.ToString()].Parameters.Add(NewParameter);
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error on loading configuration", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            this.progressBarLoadProgress.Visible = false;

            this.Cursor = Cursors.Default;

            // Enables the page set only when at least one report was loaded.
            if (this.PropertiesCollection.Count != 0)
            {
                this.multipageReports.Enabled = true;
            }

            if (this.treeViewReports.Nodes.Count != 0)
            {
                // Nodes[0] is the "Reports" root, the tree's only top-level node.
                this.treeViewReports.SelectedNode = this.treeViewReports.Nodes[0];
            }

            // Restored only at the end, so the control fills done while loading never counted as
            // edits.
            this.UpdateControls = true;
        }

        /// <summary>
        /// Writes the in-memory reports back to the chosen server. The Reports key under the
        /// product key is deleted and recreated, so any report removed from the tree is removed
        /// from the registry at this step.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                RegistryKey registryKey = null;

                try
                {
                    if (this.comboBoxServer.Text.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        registryKey = Registry.LocalMachine;
                    }
                    else
                    {
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, this.comboBoxServer.Text);
                    }
                }
                catch
                {
                    Application.UseWaitCursor = false;
                    MessageBox.Show("Configration cannot be loaded", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                try
                {
                    // Opens the parent of Reports, because DeleteSubKeyTree and CreateSubKey below
                    // need the parent key. If OpenSubKey returns null, the next line does not
                    // touch the key, so the failure comes later at DeleteSubKeyTree and shows the
                    // save error instead.
                    registryKey = registryKey.OpenSubKey("SOFTWARE\\valdaNo\\Reporting Services", true);
                    this.progressBarLoadProgress.Maximum = this.treeViewReports.Nodes["Root"].Nodes.Count;
                }
                catch
                {
                    Application.UseWaitCursor = false;
                    MessageBox.Show("valdaNo Reporting Services have not been found on this server", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                this.progressBarLoadProgress.Visible = true;
                this.progressBarLoadProgress.Value = 0;

                this.UpdateControls = false;

                // DeleteSubKeyTree throws when Reports does not exist, which ends in the outer
                // catch with the save error message.
                registryKey.DeleteSubKeyTree("Reports");
                registryKey = registryKey.CreateSubKey("Reports");

                // The tree's node order decides the order in which reports are written. Each
                // report is written under its own Tag, so subkey names are kept as they were and
                // not renumbered.
                foreach (TreeNode node in this.treeViewReports.Nodes["Root"].Nodes)
                {
                    this.progressBarLoadProgress.Value++;

                    RegistryKey registryKeyTree = registryKey.CreateSubKey(node.Tag.ToString());
                    Property PropertiesCollectionItem = this.PropertiesCollection[node.Tag.ToString()];

                    registryKeyTree.SetValue("Name"            , PropertiesCollectionItem.Name           , RegistryValueKind.String);
                    // The bools go out as DWORD values, so true is stored as 1. That is the text
                    // LoadSettings compares against.
                    registryKeyTree.SetValue("Enabled"         , PropertiesCollectionItem.Enabled        , RegistryValueKind.DWord);
                    registryKeyTree.SetValue("MailEnabled"     , PropertiesCollectionItem.MailEnabled    , RegistryValueKind.DWord);
                    registryKeyTree.SetValue("MailServer"      , PropertiesCollectionItem.MailServer     , RegistryValueKind.String);
                    registryKeyTree.SetValue("MailServerPort"  , PropertiesCollectionItem.MailServerPort , RegistryValueKind.DWord);
                    registryKeyTree.SetValue("MailSender"      , PropertiesCollectionItem.MailSender     , RegistryValueKind.String);
                    registryKeyTree.SetValue("MailRecipient"   , PropertiesCollectionItem.MailRecipient  , RegistryValueKind.String);
                    registryKeyTree.SetValue("ExportFilter"    , PropertiesCollectionItem.ExportFilter   , RegistryValueKind.String);

                    RegistryKey registryLinkedServers = registryKeyTree.CreateSubKey("LinkedServers");
                    RegistryKey registryQueries = registryKeyTree.CreateSubKey("Queries");
                    RegistryKey registryParameters = registryKeyTree.CreateSubKey("Parameters");

                    if (registryLinkedServers != null)
                    {
                        // This loop looks up the keys "1" to Count, which relies on the dictionary
                        // keys having no gaps. MaxServers ends up equal to Count. With no servers
                        // MaxServers is never written, so a later load scans its default of 10
                        // empty slots.
                        for (int i = 1; i <= PropertiesCollectionItem.LinkedServers.Count; i++)
                        {
                            registryLinkedServers.SetValue("LinkedServer" + i + ".Alias", PropertiesCollectionItem.LinkedServers[i.ToString()].Alias, RegistryValueKind.String);
                            registryLinkedServers.SetValue("LinkedServer" + i + ".ProviderString", PropertiesCollectionItem.LinkedServers[i.ToString()].ProviderString, RegistryValueKind.String);
                            registryLinkedServers.SetValue("MaxServers", i, RegistryValueKind.DWord);
                        }
                    }

                    if (registryQueries != null)
                    {
                        for (int i = 1; i <= PropertiesCollectionItem.Queries.Count; i++)
                        {
                            registryQueries.SetValue("Query" + i + ".Description", PropertiesCollectionItem.Queries[i.ToString()].Description, RegistryValueKind.String);
                            // Saved as a one-element multi-string, so LoadSettings takes the
                            // MultiString branch when it reads it back.
                            registryQueries.SetValue("Query" + i                 , new string[] { PropertiesCollectionItem.Queries[i.ToString()].SQL }, RegistryValueKind.MultiString);
                            registryQueries.SetValue("Query" + i + ".Type"       , PropertiesCollectionItem.Queries[i.ToString()].Type, RegistryValueKind.String);
                            registryQueries.SetValue("Query" + i + ".Timeout"    , PropertiesCollectionItem.Queries[i.ToString()].Timeout, RegistryValueKind.DWord);
                            // Written on every pass, so the value left in the registry is the last
                            // slot number written.
                            registryQueries.SetValue("MaxQueries", i, RegistryValueKind.DWord);
                        }
                    }

                    if (registryParameters != null)
                    {
                        for (int i = 1; i <= PropertiesCollectionItem.Parameters.Count; i++)
                        {
                            // The list is written in order, so when two parameters share a name
                            // the later one overwrites the earlier.
                            registryParameters.SetValue(PropertiesCollectionItem.Parameters[i - 1].Name, PropertiesCollectionItem.Parameters[i - 1].Value, RegistryValueKind.String);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error on saving configuration", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            this.progressBarLoadProgress.Visible = false;

            this.Cursor = Cursors.Default;

            if (this.treeViewReports.Nodes.Count != 0)
            {
                this.treeViewReports.SelectedNode = this.treeViewReports.Nodes[0];
            }

            // Runs after both a success and a caught failure, so the handlers are active again.
            // The early returns at the top of the method, however, leave before the flag is
            // changed.
            this.UpdateControls = true;
        }

        private void comboBoxServer_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the server box loads the configuration in the same way as the Load
                // button.
                if (e.KeyCode == Keys.Enter)
                {
                    LoadSettings();
                }
            }
            catch { }
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            LoadSettings();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch { }
        }

        /// <summary>
        /// Chooses the page from the kind of node selected. The root disables the page set, a node
        /// with a non-empty Tag is a report, and child nodes are told apart by their text and read
        /// their settings through Parent.Tag. The flag is cleared first so that filling the
        /// controls does not write back.
        /// </summary>
        private void treeViewReports_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.UpdateControls = false;

            try
            {
                if (e.Node.Text == "Reports")
                {
                    this.multipageReports.SelectedPage = this.pageReportProperties;
                    this.multipageReports.Enabled = false;
                }
                else
                {
                    // Report nodes are the only ones with a non-empty Tag. The root is caught by
                    // the text test above before this point.
                    if (e.Node.Tag.ToString() != "")
                    {
                        this.multipageReports.Enabled = true;
                        this.multipageReports.SelectedPage = this.pageReportProperties;

                        this.checkBoxReportEnabled.Checked        = (this.PropertiesCollection[e.Node.Tag.ToString()].Enabled);
                        this.textBoxReportName.Text               = (this.PropertiesCollection[e.Node.Tag.ToString()].Name);
                        this.checkBoxReportMailEnabled.Checked    = (this.PropertiesCollection[e.Node.Tag.ToString()].MailEnabled);
                        this.textBoxReportMailServer.Text         = (this.PropertiesCollection[e.Node.Tag.ToString()].MailServer);
                        this.textBoxReportMailServerPort.Text     = (this.PropertiesCollection[e.Node.Tag.ToString()].MailServerPort.ToString());
                        this.textBoxReportMailSender.Text         = (this.PropertiesCollection[e.Node.Tag.ToString()].MailSender);
                        this.textBoxReportMailRecipients.Text     = (this.PropertiesCollection[e.Node.Tag.ToString()].MailRecipient);
                        this.comboBoxReportExportFilter.Text      = (this.PropertiesCollection[e.Node.Tag.ToString()].ExportFilter);
                    }
                    else if (e.Node.Text == "Linked servers")
                    {
                        this.multipageReports.Enabled = true;
                        this.multipageReports.SelectedPage = this.pageLinkedServers;

                        // The grid is cleared and refilled from the dictionary. Row order follows
                        // the order of the dictionary's entries, which for entries only ever added
                        // is the order they were added.
                        this.dataGridLinkedServers.Rows.Clear();

                        foreach (KeyValuePair<string, LinkedServer> linkedServer in this.PropertiesCollection[e.Node.Parent.Tag.ToString()].LinkedServers)
                        {
                            this.dataGridLinkedServers.Rows.Add(new string[] { linkedServer.Value.Alias, linkedServer.Value.ProviderString });
                        }
                    }
                    else if (e.Node.Text == "Queries")
                    {
                        this.multipageReports.Enabled = true;
                        this.multipageReports.SelectedPage = this.pageQueries;

                        this.dataGridQueries.Rows.Clear();

                        foreach (KeyValuePair<string, Query> query in this.PropertiesCollection[e.Node.Parent.Tag.ToString()].Queries)
                        {
                            this.dataGridQueries.Rows.Add(new string[] { query.Value.Description, query.Value.SQL, query.Value.Type, query.Value.Timeout.ToString() });
                        }

                        this.UpdateControls = false;
                        // Shows the first row's SQL in the editor. When the grid has no first row
                        // with a value, the exception is swallowed by the catch below and the
                        // editor keeps its earlier text.
                        this.sourceEditorQuery.Text = this.dataGridQueries.Rows[0].Cells[1].Value.ToString();
                        this.UpdateControls = true;
                    }
                    else if (e.Node.Text == "Parameters")
                    {
                        this.multipageReports.Enabled = true;
                        this.multipageReports.SelectedPage = this.pageParameters;

                        this.dataGridParameters.Rows.Clear();

                        foreach (Parameter parameter in this.PropertiesCollection[e.Node.Parent.Tag.ToString()].Parameters)
                        {
                            this.dataGridParameters.Rows.Add(new string[] { parameter.Name, parameter.Value });
                        }
                    }
                }
            }
            catch { }

            // Reached after any swallowed exception too, because the catch above is empty.
            this.UpdateControls = true;
        }

        /// <summary>
        /// Each simple field handler follows the same pattern and writes into the Property keyed by
        /// the selected node's Tag. When a child node is selected, its Tag "" finds no entry, and
        /// the KeyNotFoundException is swallowed.
        /// </summary>
        private void checkBoxReportEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;
            
            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].Enabled = this.checkBoxReportEnabled.Checked;
            }
            catch { }
        }

        private void textBoxReportName_TextChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;
            
            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].Name = this.textBoxReportName.Text;
                // The node text follows the name as it is typed. The tree is not sorted again
                // until the next load or new report.
                this.treeViewReports.SelectedNode.Text = this.textBoxReportName.Text;
            }
            catch { }
        }

        private void checkBoxReportMailEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;

            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].MailEnabled = this.checkBoxReportMailEnabled.Checked;
            }
            catch { }
        }

        private void textBoxReportMailServer_TextChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;
            
            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].MailServer = this.textBoxReportMailServer.Text;
            }
            catch { }
        }

        private void textBoxReportMailServerPort_TextChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;
            
            try
            {
                // int.Parse throws on empty, non-numeric or overflowing text, for example "25a".
                // The box then turns red and the Property keeps the last valid port.
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].MailServerPort = int.Parse(this.textBoxReportMailServerPort.Text);
                // Returns the box to the system window colour once the text parses again.
                this.textBoxReportMailServerPort.BackColor = System.Drawing.Color.FromName("Window");
            }
            catch (Exception)
            {
                this.textBoxReportMailServerPort.BackColor = System.Drawing.Color.Red;
            }
        }

        private void textBoxReportMailSender_TextChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;
            
            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].MailSender = this.textBoxReportMailSender.Text;
            }
            catch { }
        }

        private void textBoxReportMailRecipients_TextChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;
            
            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].MailRecipient = this.textBoxReportMailRecipients.Text;
            }
            catch { }
        }

        /// <summary>
        /// The designer wires this to both TextUpdate and SelectedIndexChanged, so both typed text
        /// and a picked item are stored.
        /// </summary>
        private void comboBoxReportExportFilter_TextUpdate(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;
            
            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Tag.ToString()].ExportFilter = this.comboBoxReportExportFilter.Text;
            }
            catch { }
        }

        /// <summary>
        /// Shows the SQL of the newly selected query row. The flag is cleared so that the editor's
        /// TextInserted and TextDeleted handlers do not copy the text back into the grid.
        /// </summary>
        private void dataGridQueries_SelectionChanged(object sender, EventArgs e)
        {
            if (!this.UpdateControls) return;

            this.UpdateControls = false;

            try
            {
                this.sourceEditorQuery.Text = "";
                this.sourceEditorQuery.Text = this.dataGridQueries.SelectedRows[0].Cells[1].Value.ToString();
            }
            catch { }

            this.UpdateControls = true;
        }

        /// <summary>
        /// Rebuilds the report's whole LinkedServers dictionary from the grid after any cell
        /// change. The report is found through the parent of the selected "Linked servers" node.
        /// Rows with a null first cell, such as the empty new-row line, are skipped.
        /// </summary>
        private void dataGridLinkedServers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this.UpdateControls) return;

            // The default values written into cells below would raise CellValueChanged again; the
            // cleared flag makes those nested calls return at once.
            this.UpdateControls = false;

            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].LinkedServers.Clear();

                foreach (DataGridViewRow row in this.dataGridLinkedServers.Rows)
                {
                    if (row.Cells[0].Value != null)
                    {
                        if (row.Cells[0].Value.ToString() == "")
                        {
                            // A blank alias is given a generated name from the row index. For
                            // example, a blank alias in the third row becomes "LinkedServer2".
                            row.Cells[0].Value = "LinkedServer" + row.Index;
                        }

                        if (row.Cells[1].Value == null)
                        {
                            row.Cells[1].Value = "";
                        }

                        // The key is the one-based row number, which is the numbering SaveSettings
                        // looks up.
                        this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].LinkedServers.Add((row.Index + 1).ToString(), new LinkedServer() { Alias = row.Cells[0].Value.ToString(), ProviderString = row.Cells[1].Value.ToString() });
                    }
                }
            }
            catch { }

            this.UpdateControls = true;
        }

        private void dataGridLinkedServers_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // A removed row changes the numbering, so the same full rebuild runs; the handler does
            // not use its event argument.
            dataGridLinkedServers_CellValueChanged(sender, null);
        }

        /// <summary>
        /// Does the same full rebuild as the linked server handler for the Queries dictionary,
        /// filling blank cells with defaults. It then refreshes the editor from the selected row.
        /// </summary>
        private void dataGridQueries_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this.UpdateControls) return;

            this.UpdateControls = false;

            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Queries.Clear();

                foreach (DataGridViewRow row in this.dataGridQueries.Rows)
                {
                    if (row.Cells[0].Value != null)
                    {
                        if (row.Cells[0].Value.ToString() == "")
                        {
                            // For example, a blank description in the first row becomes "Query0".
                            row.Cells[0].Value = "Query" + row.Index;
                        }

                        if (row.Cells[1].Value == null)
                        {
                            row.Cells[1].Value = "";
                        }

                        if (row.Cells[2].Value == null)
                        {
                            // Missing cells get the same defaults the loader uses: type "Query"
                            // and timeout 600. A non-numeric timeout gets the default as well.
                            row.Cells[2].Value = "Query";
                        }

                        // A timeout such as "abc" is replaced by "600", so the int.Parse below
                        // always receives digits.
                        if (row.Cells[3].Value == null || !int.TryParse(row.Cells[3].Value.ToString(), out _))
                        {
                            row.Cells[3].Value = "600";
                        }

                        this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Queries.Add((row.Index + 1).ToString(), new Query() { Description = row.Cells[0].Value.ToString(), SQL = row.Cells[1].Value.ToString(), Type = row.Cells[2].Value.ToString(), Timeout = int.Parse(row.Cells[3].Value.ToString()) });
                    }
                }

                // Copies the SQL cell into the editor while the flag is still false, so the
                // editor's text events do not write back.
                this.sourceEditorQuery.Text = this.dataGridQueries.SelectedCells[1].Value.ToString();
            }
            catch { }

            this.UpdateControls = true;
        }

        private void dataGridQueries_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            this.dataGridQueries_CellValueChanged(sender, null);
        }

        /// <summary>
        /// Rebuilds the report's Parameters list in grid row order after any cell change, with the
        /// same skipping and defaulting as the other grids.
        /// </summary>
        private void dataGridParameters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this.UpdateControls) return;

            this.UpdateControls = false;

            try
            {
                this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Parameters.Clear();

                foreach (DataGridViewRow row in this.dataGridParameters.Rows)
                {
                    if (row.Cells[0].Value != null)
                    {
                        if (row.Cells[0].Value.ToString() == "")
                        {
                            // For example, a blank name in the second row becomes "Parameter1".
                            row.Cells[0].Value = "Parameter" + row.Index;
                        }

                        if (row.Cells[1].Value == null)
                        {
                            row.Cells[1].Value = "";
                        }

                        this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Parameters.Add(new Parameter() { Name = row.Cells[0].Value.ToString(), Value = row.Cells[1].Value.ToString() });
                    }
                }
            }
            catch { }

            this.UpdateControls = true;
        }

        private void dataGridParameters_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            this.dataGridParameters_CellValueChanged(sender, null);
        }

        /// <summary>
        /// Copies the editor's full text into the selected row's SQL cell and then rebuilds Queries
        /// from every row. The flag is cleared first, so the cell write does not also start
        /// dataGridQueries_CellValueChanged. Unlike that handler, this one fills in no defaults for
        /// blank cells.
        /// </summary>
        private void sourceEditorQuery_TextInserted(object sender, ScintillaNet.TextModifiedEventArgs e)
        {
            if (!this.UpdateControls) return;

            this.UpdateControls = false;

            try
            {
                this.dataGridQueries.SelectedRows[0].Cells[1].Value = this.sourceEditorQuery.Text;

                this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Queries.Clear();

                foreach (DataGridViewRow row in this.dataGridQueries.Rows)
                {
                    if (row.Cells[0].Value != null)
                    {
                        this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Queries.Add((row.Index + 1).ToString(), new Query() { Description = row.Cells[0].Value.ToString(), SQL = row.Cells[1].Value.ToString(), Type = row.Cells[2].Value.ToString(), Timeout = int.Parse(row.Cells[3].Value.ToString()) });
                    }
                }
            }
            catch { }

            this.UpdateControls = true;
        }

        /// <summary>
        /// Does the same as sourceEditorQuery_TextInserted for deletions, so every edit in the
        /// editor keeps the grid and the dictionary current.
        /// </summary>
        private void sourceEditorQuery_TextDeleted(object sender, ScintillaNet.TextModifiedEventArgs e)
        {
            if (!this.UpdateControls) return;

            this.UpdateControls = false;

            try
            {
                this.dataGridQueries.SelectedRows[0].Cells[1].Value = this.sourceEditorQuery.Text;

                this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Queries.Clear();

                foreach (DataGridViewRow row in this.dataGridQueries.Rows)
                {
                    if (row.Cells[0].Value != null)
                    {
                        this.PropertiesCollection[this.treeViewReports.SelectedNode.Parent.Tag.ToString()].Queries.Add((row.Index + 1).ToString(), new Query() { Description = row.Cells[0].Value.ToString(), SQL = row.Cells[1].Value.ToString(), Type = row.Cells[2].Value.ToString(), Timeout = int.Parse(row.Cells[3].Value.ToString()) });
                    }
                }
            }
            catch { }

            this.UpdateControls = true;
        }

        /// <summary>
        /// Adds a report only in memory, with the same fallback values LoadSettings uses, except
        /// that both enabled flags are true. Nothing reaches the registry until SaveSettings.
        /// </summary>
        private void toolStripMenuReportNew_Click(object sender, EventArgs e)
        {
            Property NewProperty = new Property();
            // A braced GUID is a placeholder name that differs from one report to the next; the
            // user can rename it on the properties page.
            NewProperty.Name = "{" + Guid.NewGuid() + "}";
            NewProperty.Enabled = true;
            NewProperty.RunNow = 0;
            NewProperty.MailEnabled = true;
            NewProperty.MailServer = "localhost";
            NewProperty.MailServerPort = 25;
            NewProperty.MailSender = "report@reporting.example";
            NewProperty.MailRecipient = "report@customer.example";
            NewProperty.MailAttachment = "";
            NewProperty.ExportFilter = "CSV";

            TreeNode node1 = new TreeNode(NewProperty.Name);
            node1.ImageKey = "Report";
            node1.SelectedImageKey = "Report";
            node1.ContextMenuStrip = this.contextMenuStripReportDelete;
            this.treeViewReports.Nodes["Root"].Nodes.Add(node1);

            // The key is the number of reports after the add, counted on while a report already
            // holds it. For example, adding to a tree that holds the reports "1" and "2" gives the
            // Tag "3", and so does adding to one that holds "2" after "1" was deleted.
            int Key = this.treeViewReports.Nodes["Root"].Nodes.Count;
            while (this.PropertiesCollection.ContainsKey(Key.ToString())) Key++;
            node1.Tag = Key.ToString();
            node1.ContextMenuStrip = this.contextMenuStripReportDelete;
            this.PropertiesCollection.Add(node1.Tag.ToString(), NewProperty);

            TreeNode node2 = new TreeNode("Linked servers");
            node2.Tag = "";
            node2.ImageKey = "LinkedServer";
            node2.SelectedImageKey = "LinkedServer";
            node1.Nodes.Add(node2);

            TreeNode node3 = new TreeNode("Queries");
            node3.Tag = "";
            node3.ImageKey = "Query";
            node3.SelectedImageKey = "Query";
            node1.Nodes.Add(node3);

            TreeNode node4 = new TreeNode("Parameters");
            node4.Tag = "";
            node4.ImageKey = "Parameter";
            node4.SelectedImageKey = "Parameter";
            node1.Nodes.Add(node4);

            // Sorting places the new node by its GUID text among the existing reports.
            this.treeViewReports.ExpandAll();
            this.treeViewReports.Sort();
        }
        
        /// <summary>
        /// Acts on the tree's selected node. Only a report node, which has a non-empty Tag, is
        /// removed from both the collection and the tree. The registry keeps the report until the
        /// next save rewrites the Reports key.
        /// </summary>
        private void toolStripMenuReportDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.treeViewReports.SelectedNode.Tag.ToString() != "")
                {
                    this.PropertiesCollection.Remove(this.treeViewReports.SelectedNode.Tag.ToString());
                    this.treeViewReports.SelectedNode.Remove();
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Writes straight to the registry without saving the other edits. The service side is
        /// expected to pick up RunNow = 1.
        /// </summary>
        private void buttonRunReportNow_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                RegistryKey registryKey = null;

                try
                {
                    if (this.comboBoxServer.Text.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        registryKey = Registry.LocalMachine;
                    }
                    else
                    {
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, this.comboBoxServer.Text);
                    }
                }
                catch
                {
                    Application.UseWaitCursor = false;
                    MessageBox.Show("Configration cannot be loaded", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                try
                {
                    // Unlike SaveSettings, this opens the Reports key itself, because it only
                    // needs one report's subkey.
                    registryKey = registryKey.OpenSubKey("SOFTWARE\\valdaNo\\Reporting Services\\Reports", true);
                }
                catch
                {
                    Application.UseWaitCursor = false;
                    MessageBox.Show("valdaNo Reporting Services have not been found on this server", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                // The subkey opened is the node's Tag, the name Load and Save use.
                RegistryKey registryReportKey = registryKey.OpenSubKey(this.treeViewReports.SelectedNode.Tag.ToString(), true);
                // For a report added since the last save there is no subkey yet. OpenSubKey then
                // returns null, and SetValue throws into the catch below, which shows "Error
                // running report".
                registryReportKey.SetValue("RunNow", 1, RegistryValueKind.DWord);
                MessageBox.Show("Report has been scheduled for execution", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch 
            {
                MessageBox.Show("Error running report", "valdaNo Reporting Services", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Runs on both success and failure. It is not reached through the early returns above.
            Application.UseWaitCursor = false;
        }
    }
}
