/*
 * Sends configuration queries through SpCmd over an open SSH client, parses their pipe-separated
 * text output into DataTables and wraps each table in an SpPdfBuilder with a name and layout
 * flags. GetDataTables calls the section builders in a fixed order. Unless showRaw is set, each
 * builder then passes through its SpDataTableFilter method. CreateDataTableFromOutput is the
 * shared parser. The merge helpers attach interface addresses to interface rows and join DHCP
 * pool, option and parameter rows into one row.
 */
using System.Data;
using SP_CMD;
using Renci.SshNet;

namespace SP_DOCU
{
    public class SpDataTableCreator
    {
        /// <summary>
        /// Each section builder sends its own queries over the client. The DHCP and user steps
        /// contribute several builders, user attributes are always requested, and the cloud backup
        /// section has no raw or filtered variant.
        /// </summary>
        public static List<SpPdfBuilder> GetDataTables(SpCmd spCmd, SshClient client, bool showRaw, bool importUserCredentials, string pathToCsvUser )
        {
            List<SpPdfBuilder> dataTables = new List<SpPdfBuilder>();
            dataTables.Add(GetDataTableSysInfo(spCmd, client, showRaw));
            dataTables.Add(GetDataTableGlobSysInfo(spCmd, client, showRaw));
            dataTables.Add(GetDataTableInterface(spCmd, client, showRaw));
            dataTables.Add(GetDataTableRoute(spCmd, client, showRaw));
            dataTables.AddRange(GetDataTableDhcp(spCmd, client, showRaw));
            dataTables.Add(GetDataTableRules(spCmd, client, showRaw));
            dataTables.Add(GetDataTableOpenVPN(spCmd, client, showRaw));
            dataTables.Add(GetDataTableTransparent(spCmd, client, showRaw));
            dataTables.AddRange(GetDataTableUser(spCmd, client, true, showRaw, importUserCredentials, pathToCsvUser));
            dataTables.Add(GetCloudBackup(spCmd, client));
            return dataTables;
        }

        public static SpPdfBuilder GetDataTableSysInfo(SpCmd spCmd, SshClient client, bool showRaw)
        {
            FwQueryResult result = spCmd.GetConfigSystem(client);
            if (result.Success)
            {
                SpPdfBuilder spPdf = new SpPdfBuilder();
                spPdf.DataTable = CreateDataTableFromOutput(result.Result);
                spPdf.CreateNewPage = false;
                spPdf.Name = "System Info";
                if (showRaw)
                    return spPdf;
                return SpDataTableFilter.FilterSysInfo(spPdf);
            }
            // A failed query still yields a builder, a fresh SpPdfBuilder with no table assigned
            // here, so the list keeps an entry for this section.
            return new SpPdfBuilder();
        }

        public static SpPdfBuilder GetDataTableGlobSysInfo(SpCmd spCmd, SshClient client, bool showRaw)
        {
            string response = spCmd.GetGlobalSysInfo(client);

            if (!string.IsNullOrEmpty(response))
            {
                SpPdfBuilder spPdf = new SpPdfBuilder();
                string mgmServer = spCmd.GetManagementServers(client);
                // The global output has no header line, so its first line serves both as the
                // column names and as the first key-value row.
                DataTable dt = CreateDataTableFromOutput(response, true);
                if (!string.IsNullOrEmpty(mgmServer))
                    dt.Rows.Add("Remote Management Server", mgmServer);
                spPdf.DataTable = dt;
                spPdf.CreateNewPage = false;
                spPdf.HideHeader = true;
                spPdf.Name = "Server Einstellungen";
                if (showRaw)
                    return spPdf;
                return SpDataTableFilter.FilterGlobalSysInfo(spPdf);
            }
            return new SpPdfBuilder();
        }

        public static SpPdfBuilder GetDataTableInterface(SpCmd spCmd, SshClient client, bool showRaw)
        {
            FwQueryResult resultInterface = spCmd.GetConfigInterface(client);
            FwQueryResult resultInterfaceAddress = spCmd.GetConfigInterfaceAddress(client);

            // Both queries must succeed; the addresses are merged into the interface rows as an
            // extra column.
            if (resultInterface.Success && resultInterfaceAddress.Success)
            {
                SpPdfBuilder spPdf = new SpPdfBuilder();
                spPdf.Name = "Interface";
                DataTable interfaceTable = CreateDataTableFromOutput(resultInterface.Result);
                DataTable interfaceAddressTable = CreateDataTableFromOutput(resultInterfaceAddress.Result);
                spPdf.DataTable = MergeDataTableInterface(interfaceTable, interfaceAddressTable);
                if (showRaw)
                    return spPdf;
                return SpDataTableFilter.FilterInterface(spPdf);
            }
            
            return new SpPdfBuilder();
        }

        public static SpPdfBuilder GetDataTableRules(SpCmd spCmd, SshClient client, bool showRaw)
        {
            FwQueryResult result = spCmd.GetConfigRules(client);
            if (result.Success)
            {
                SpPdfBuilder spPdf = new SpPdfBuilder();
                spPdf.Name = "Regeln";
                spPdf.DataTable = CreateDataTableFromOutput(result.Result);
                if (showRaw)
                    return spPdf;
                return SpDataTableFilter.FilterRules(spPdf);
            }
            return new SpPdfBuilder();
        }

        public static SpPdfBuilder GetDataTableOpenVPN(SpCmd spCmd, SshClient client, bool showRaw)
        {
            FwQueryResult result = spCmd.GetConfigOpenVpn(client);
            if (result.Success)
            {
                SpPdfBuilder spPdf = new SpPdfBuilder();
                spPdf.Name = "OpenVPN";
                spPdf.DataTable = CreateDataTableFromOutput(result.Result);
                if (showRaw)
                    return spPdf;
                return SpDataTableFilter.FilterOpenVpn(spPdf);
            }
            return new SpPdfBuilder();
        }

        public static List<SpPdfBuilder> GetDataTableUser (SpCmd spCmd, SshClient client, bool showAttributes, bool showRaw, bool importUserCred, string pathToCsvUserCred)
        {
            List<SpPdfBuilder> spPdfs = new List<SpPdfBuilder>();
            List<string> usrAttributes = spCmd.GetUserAttributes(client);
            string users = spCmd.GetUsers(client);

            SpPdfBuilder spPdfUsers = new SpPdfBuilder();
            spPdfUsers.CreateNewPage = true;
            spPdfUsers.AddTextBefore("Benutzer",true);
            // The user list is built even without attribute tables; with showRaw, the CSV password
            // import in FilterUser is skipped as well.
            spPdfUsers.DataTable = CreateDataTableFromOutput(users);
            if (!showRaw)
                spPdfUsers = SpDataTableFilter.FilterUser(spPdfUsers, importUserCred, pathToCsvUserCred);
            spPdfs.Add(spPdfUsers);

            if (showAttributes)
            {
                foreach (string attr in usrAttributes)
                {
                    DataTable att = CreateDataTableFromOutput(attr);
                    // Attribute outputs without data rows are skipped; the section name comes from
                    // the first cell of the first row.
                    if (att.Rows.Count > 0)
                    {

                        SpPdfBuilder spPdf = new SpPdfBuilder();
                        spPdf.DataTable = att;
                        spPdf.Name = "Benutzer - " + spPdf.DataTable.Rows[0][0].ToString();
                        // Row mode on column 1 makes FormFilter offer that column's values as
                        // checkboxes.
                        spPdf.Filter = new SpFilter(SpFilterMode.Row, 1);
                        spPdf.HideHeader = true;
                        spPdf.NameAsHeadline = false;
                        spPdf.CreateNewPage = false;
                        if (showRaw)
                            spPdfs.Add(spPdf);
                        else
                            spPdfs.Add(SpDataTableFilter.FilterUserAttribute(spPdf));
                    }
                }
                    
            }
            return spPdfs;
        }


        public static SpPdfBuilder GetCloudBackup(SpCmd spCmd, SshClient client)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Benutzername");
            dt.Columns.Add("Passwort");
            dt.Columns.Add("Startzeit");

            string password = spCmd.GetCloudBackupPassword(client);
            string startTime = spCmd.GetCloudBackupTime(client);
            // A start time of "0" is shown as deaktiviert; any other value passes through
            // unchanged.
            if (startTime == "0")
                startTime = "deaktiviert";
            

            dt.Rows.Add("CloudBackup", password, startTime);
            SpPdfBuilder pdf = new SpPdfBuilder();
            pdf.Name = "CloudBackup";
            pdf.DataTable = dt;
            return pdf;
        }

        public static List<SpPdfBuilder> GetDataTableDhcp(SpCmd spCmd, SshClient client, bool showRaw)
        {
            List<SpPdfBuilder> spPdfs = new List<SpPdfBuilder>();
            string response = spCmd.GetDhcpServer(client);
            // A null or empty listing gives a single text-only builder instead of pool sections.
            if (String.IsNullOrEmpty(response))
            {
                SpPdfBuilder spPdf = new SpPdfBuilder();
                spPdf.Name = "DHCP Server";
                spPdf.AddTextBefore("No DHCP configured");
                spPdfs.Add(spPdf);
                return spPdfs;
            }

            DataTable dtServerPool = CreateDataTableFromOutput(response);
            int createPage = 0;
            foreach (DataRow row in dtServerPool.Rows)
            {
                
                // Requires a name column in the pool output; pools with an empty name are skipped
                // and do not count toward createPage.
                string name = row["name"].ToString();

                SpPdfBuilder spPdf = new SpPdfBuilder();
                if (!String.IsNullOrEmpty(name))
                {
                    spPdf.NameAsHeadline = false;
                    // Only the first named pool starts a new page and carries the DHCP Server
                    // heading; later pools follow on the same page.
                    if (createPage == 0)
                    {
                        spPdf.CreateNewPage = true;
                        spPdf.AddTextBefore("DHCP Server", true);
                    }
                    else
                        spPdf.CreateNewPage = false;
                    spPdf.Name = name;
                    DataTable dtOptions = CreateDataTableFromOutput(spCmd.GetDhcpServerOptions(client, name));
                    DataTable dtParam = CreateDataTableFromOutput(spCmd.GetDhcpServerParameter(client, name));
                    // Both outputs carry a pool column, and adding two columns of the same name to
                    // the merged table would throw DuplicateNameException, so each copy is removed
                    // before merging.
                    dtOptions.Columns.Remove("pool");
                    dtParam.Columns.Remove("pool");
                    DataRow rowOption = null;
                    DataRow rowParam = null;
                    // Only the first option row and the first parameter row of a pool are used; a
                    // missing one contributes neither columns nor values.
                    if (dtOptions.Rows.Count > 0)
                        rowOption = dtOptions.Rows[0];
                    if (dtParam.Rows.Count > 0)
                        rowParam = dtParam.Rows[0];
                    spPdf.DataTable = MergeDataRowDhcp(row, rowOption, rowParam);
                    if (!showRaw)
                        spPdf = SpDataTableFilter.FilterDhcpServer(spPdf);
                    spPdfs.Add(spPdf);
                    createPage++;
                }
            }
            return spPdfs;
        }

        public static SpPdfBuilder GetDataTableTransparent(SpCmd spCmd, SshClient client, bool showRaw)
        {
            SpPdfBuilder spPdf = new SpPdfBuilder();
            spPdf.Name = "Transparenter Proxy";
            spPdf.NameAsHeadline = true;
            bool enabled = spCmd.TransparentProxyEnabled(client);
            if (enabled)
            {
                // When enabled, an italic 12-point Arial status line precedes the rules table.
                iTextSharp.text.Font fontStatus = iTextSharp.text.FontFactory.GetFont("Arial", 12);
                fontStatus.SetStyle("italic");
                spPdf.AddTextBefore("Transparenter Proxy: aktiviert", color: iTextSharp.text.BaseColor.BLACK, spPdfFont: fontStatus);
                string rules = spCmd.GetTransparentRules(client);
                spPdf.DataTable = CreateDataTableFromOutput(rules);
                if (showRaw)
                    return spPdf;
                return SpDataTableFilter.FilterTransparentProxy(spPdf);
            }
            else
            {
                // When disabled, a fixed two-column status table is returned without filtering,
                // whatever showRaw is.
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Status");

                dt.Rows.Add("Transparenter Proxy","deaktiviert");
                spPdf.DataTable = dt;
                return spPdf;
            }
        }

        public static SpPdfBuilder GetDataTableRoute(SpCmd spCmd, SshClient client, bool showRaw)
        {
            FwQueryResult result = spCmd.GetConfigRoute(client);
            if (result.Success)
            {
                SpPdfBuilder spPdf = new SpPdfBuilder();
                spPdf.Name = "Routing";
                spPdf.DataTable = CreateDataTableFromOutput(result.Result);
                if (showRaw)
                    return spPdf;
                return SpDataTableFilter.FilterRouting(spPdf);
            }
            return new SpPdfBuilder();
        }

        public static DataTable CreateDataTableFromOutput(object result, bool hasNoHeader = false, string limiter = "|")
        {
            if (result == null)
                throw new Exception();
            string resultString = result.ToString();
            // Splitting on '\n' alone leaves a '\r' at the end of CRLF lines; SanitizeValues trims
            // it off along with other trailing whitespace.
            string[] resultRows = resultString.Split('\n');
            DataTable dt = new DataTable();
            for (int i = 0; i < resultRows.Count(); i++)
            {
                resultRows[i] = resultRows[i].Replace(") |0|0|0,", ") -0-0-0,"); // Workaround for ipsec vpn ('|0|0|0' break datarows)
                string[] resultColumns = resultRows[i].Split(limiter);
                resultColumns = SanitizeValues(resultColumns);
                if (i == 0) // Columns
                {
                    foreach (string column in resultColumns)
                        dt.Columns.Add(column);

                    if (hasNoHeader) // Key - Value pairs
                    {
                        dt.Rows.Add(resultColumns);
                    }
                }
                else // Rows
                {
                    // Surplus fields are folded into the last column. With 3 columns, "a|b|c|d"
                    // becomes [a, b, "c,d"], because Take(2..) yields c and d and they are joined
                    // with commas. Lines with fewer fields leave the remaining columns unset.
                    if (resultColumns.Length > dt.Columns.Count)
                    {
                        int columnCount = dt.Columns.Count; // Number of regular columns
                        IEnumerable<string> lastValues =  resultColumns.Take((columnCount - 1)..);
                        List<string> newDataRow = resultColumns.Take(columnCount-1).ToList(); // Add normal datarow
                        string lastColumn = string.Join(",", lastValues);
                        newDataRow.Add(lastColumn);
                        resultColumns = newDataRow.ToArray();
                    }
                    if (resultColumns.Count() > 1)
                        dt.Rows.Add(resultColumns);
                }
            }
            return dt;
        }

        /// <summary>
        /// Trims trailing whitespace only and keeps leading spaces; it returns a new array and
        /// leaves the input untouched.
        /// </summary>
        static string[] SanitizeValues(string[] values)
        {
            string[] newValues = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i];
                value = value.TrimEnd();
                newValues[i] = value;
            }
            return newValues;
        }

        /// <summary>
        /// Copies the interface schema, inserts IP Adresse at ordinal 2 and gives each interface
        /// row its matching addresses from dtAddress, joined with commas. Matching compares name to
        /// device exactly, and rows with an empty name or device never match.
        /// </summary>
        static DataTable MergeDataTableInterface(DataTable dtInterface, DataTable dtAddress)
        {
            DataTable mergedTable = dtInterface.Clone();
            mergedTable.Columns.Add("IP Adresse").SetOrdinal(2);
            foreach (DataRow row in dtInterface.Rows)
            {
                
                List<string> addresses = new List<string>();
                // Scans backwards so that removing a matched address row does not shift rows still
                // to be visited. Removed rows are gone from the caller's address table, so each
                // address is attached to at most one interface, and addresses come out in reverse
                // table order.
                for (int i = dtAddress.Rows.Count-1; i >= 0; i--)
                {
                    string interfaceName = row["name"].ToString();
                    string device = dtAddress.Rows[i]["device"].ToString();
                    if (!string.IsNullOrEmpty(interfaceName) && !string.IsNullOrEmpty(device))
                    {
                        if (interfaceName.Equals(device))
                        {
                            addresses.Add(dtAddress.Rows[i]["address"].ToString());
                            dtAddress.Rows.Remove(dtAddress.Rows[i]);
                        }
                    }
                }
                List<object> objects = new List<object>();
                for (int i = 0; i < dtInterface.Columns.Count; i++)
                {
                    // The joined addresses go in before original column 2, mirroring
                    // SetOrdinal(2): interface columns id, name, flags become values [id, name,
                    // addresses, flags].
                    if (i == 2)
                        objects.Add(string.Join(",", addresses));
                    objects.Add(row[i]);
                }
                mergedTable.Rows.Add(objects.ToArray());
            }
            return mergedTable;
        }

        /// <summary>
        /// Builds a one-row table whose columns are the pool columns, then the option columns, then
        /// the parameter columns. A null options or parameter row adds neither columns nor values,
        /// so MergeDatarows stays aligned with the schema.
        /// </summary>
        static DataTable MergeDataRowDhcp(DataRow dhcpPool,DataRow dhcpOptions,DataRow dhcpParam)
        {
            DataTable merged = dhcpPool.Table.Clone();
            if (dhcpOptions!=null)
                AddColumnsFromDataTable(merged, dhcpOptions.Table);
            if (dhcpParam != null)
                AddColumnsFromDataTable(merged, dhcpParam.Table);
            merged.Rows.Add(MergeDatarows(dhcpPool,dhcpOptions,dhcpParam));
            return merged;
        }

        /// <summary>
        /// Concatenates the values of the given rows in argument order, skipping null rows.
        /// </summary>
        static object[] MergeDatarows(params DataRow[] rows)
        {
            List<object> objects = new List<object>();
            foreach (DataRow datarow in rows)
            {
                if (datarow != null)
                {
                    for (int i = 0; i < datarow.ItemArray.Length; i++)
                    {
                        if (datarow[i] != null)
                            objects.Add(datarow[i]);
                    }
                }
            }
            return objects.ToArray();
        }

        /// <summary>
        /// Copies names only; the added columns take the default string type, and the same
        /// DataTable is returned.
        /// </summary>
        static DataTable AddColumnsFromDataTable(DataTable dt, DataTable CopyColumns)
        {
           foreach (DataColumn column in CopyColumns.Columns)
            {
                dt.Columns.Add(column.ColumnName);
            }
            return dt;
        }
    }
}
