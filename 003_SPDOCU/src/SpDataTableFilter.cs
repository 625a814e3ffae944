/*
 * Adjusts each section's SpPdfBuilder before rendering, mostly by calling the builder's own
 * methods for hidden columns, widths, exclusions, display names and cell replacements. The creator
 * calls these only when raw output is not requested. FilterOpenVpn, FilterRouting and
 * FilterTransparentProxy return their input unchanged. FilterUser also edits the table itself,
 * adding a Passwort column and optionally filling it from a CSV file.
 */
using System;

namespace SP_DOCU
{
    internal class SpDataTableFilter
    {
        /// <summary>
        /// The header is hidden and column 0 uses title case; exact and contains exclusion lists
        /// are passed for column 0, and a "%" exclusion for column 1.
        /// </summary>
        internal static SpPdfBuilder FilterSysInfo(SpPdfBuilder spPdf)
        {
            spPdf.HideHeader = true;

            SpDataColumn column = new SpDataColumn(0);
            column.UseTitleCase = true;
            spPdf.SpColumns.Add(column);
            spPdf.AddExclusionList(0, StringComparison.OrdinalIgnoreCase, new string[]
            {
                "build",
                "limited"
            });
            spPdf.AddExclusionListContains(0, StringComparison.OrdinalIgnoreCase, new string[]
            {
                "clamav",
                "swap",
                "server",
                "shutdown",
                "load",
                "ctav",
                "CPU",
                "Mem",
                "imei",
                "uptime"
            });
            spPdf.AddExclusionContains("%", 1, StringComparison.OrdinalIgnoreCase);
            spPdf.ChangeDisplayName("cur", "Current Firmware", 0, StringComparison.OrdinalIgnoreCase);
            // Row mode with index 0 lets FormFilter list the keys in column 0 as checkboxes.
            spPdf.Filter = new SpFilter(SpFilterMode.Row);
            return spPdf;
        }

        internal static SpPdfBuilder FilterInterface(SpPdfBuilder spPdf)
        {
            spPdf.HideColumn("id");
            spPdf.RemoveEmptyColumns = true;
            spPdf.SetColumnWidth("name", 20);
            spPdf.SetColumnWidth("IP Adresse", 140);
            spPdf.SetColumnWidth("flags", 80);
            spPdf.SetColumnWidth("options", 230);
            spPdf.SetColumnWidth("zones", 150);
            spPdf.SetColumnWidth("adi", 200);
            spPdf.SetColumnWidth("state", 50);
            spPdf.SetLineBreakToCommaAllColumns();
            spPdf.ReplaceCellValue("ETHERNET", "ETH");
            return spPdf;
        }

        internal static SpPdfBuilder FilterRules(SpPdfBuilder spPdf)
        {
            spPdf.HideColumn(0);
            spPdf.HideColumn("id");
            spPdf.HideColumn("comment");
            spPdf.RemoveEmptyColumns = true;
            return spPdf;
        }

        internal static SpPdfBuilder FilterOpenVpn(SpPdfBuilder spPdf)
        {
            return spPdf;
        }

        internal static SpPdfBuilder FilterRouting (SpPdfBuilder spPdf)
        {
            return spPdf;
        }

        internal static SpPdfBuilder FilterUser(SpPdfBuilder spPdf, bool importFromCsv, string pathToCsv)
        {
            spPdf.HideColumn("id");
            // Passwort is inserted at ordinal 2 whether or not a CSV is imported, so without an
            // import it stays empty.
            spPdf.DataTable.Columns.Add("Passwort").SetOrdinal(2);

            // The import runs only for a non-blank path to an existing file; otherwise no error is
            // raised.
            if (importFromCsv)
            {
                if (!String.IsNullOrWhiteSpace(pathToCsv))
                {
                    if (System.IO.File.Exists(pathToCsv))
                    { 
                        
                        var csvContent = System.IO.File.ReadAllText(pathToCsv);
                        string[] lines = csvContent.Split('\n');
                        foreach (var line in lines)
                        {
                            // Each line is name;password, so "user1;pw1\r" gives user1 and pw1
                            // once the carriage return is cut. Lines with fewer than two fields
                            // are skipped, and extra fields are ignored.
                            string[] keyPair = line.Split(";");
                            if (keyPair.Length >= 2)
                            {
                                string usrN = keyPair[0];
                                string usrPsw = keyPair[1].TrimEnd('\r');
                                foreach (System.Data.DataRow row in spPdf.DataTable.Rows)
                                {
                                    string rowName = row["name"].ToString();
                                    // Case-sensitive exact match against the name column; every
                                    // matching row is set, and a later line for the same name
                                    // overwrites an earlier one.
                                    if (usrN == rowName)
                                    {
                                        row["Passwort"] = usrPsw;
                                    }
                                }
                            }

                        }
                    }
                }
            }

                return spPdf;
        }
        internal static SpPdfBuilder FilterUserAttribute(SpPdfBuilder spPdf)
        {
            spPdf.HideColumn(0);
            // The creator turns off NameAsHeadline for attribute sections; here the name is added
            // as text before the table instead.
            spPdf.AddTextBefore(spPdf.Name);
            return spPdf;
        }

        internal static SpPdfBuilder FilterDhcpServer(SpPdfBuilder spPdf)
        {
            spPdf.HideColumn(0);
            return spPdf;
        }

        internal static SpPdfBuilder FilterTransparentProxy(SpPdfBuilder spPdf)
        {
            return spPdf;
        }

        internal static SpPdfBuilder FilterGlobalSysInfo(SpPdfBuilder spPdf)

        {
            
            spPdf.ReplaceCellValue("GLOB_HOSTNAME", "Hostname");
            
            return spPdf;
        }
    }

}
