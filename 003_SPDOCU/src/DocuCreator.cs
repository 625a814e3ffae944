/*
 * Produces the PDF documentation of a device's configuration: it prepares the target document
 * through SpPdfCreator, collects all section builders from SpDataTableCreator over SSH, and
 * renders them one by one into that document. One overload uses a client the caller has already
 * connected. The other creates, connects and disposes its own client from ConnectionInfo. Both
 * return true once the sections are rendered and the document is closed.
 */
using SP_CMD;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace SP_DOCU
{
    public class DocuCreator
    {
        public static bool CreateSimpleDocu(SpCmd spCmd, SshClient client, string SavePath, bool showRaw, bool importUserCred, string pathToCsvUser)
        {
            using (iTextSharp.text.Document document = SpPdfCreator.PrepareDocument(SavePath))
            {
                // Every query runs over the given client, which must already be connected;
                // exceptions from this overload reach the caller.
                List<SpPdfBuilder> spPdfBuilders = SpDataTableCreator.GetDataTables(spCmd, client, showRaw, importUserCred, pathToCsvUser);
                if (spPdfBuilders.Count == 0)
                    return false;
                CreatePdfOfListDataTable(spPdfBuilders, document);
                document.Close();
                document.Dispose();
                return true;
            }
        }

        public static bool CreateSimpleDocu(SpCmd spCmd, ConnectionInfo ci, string SavePath, bool showRaw, bool importUserCred, string pathToCsvUser)
        {
            // The try spans connecting, querying and writing, so a failure in any of these shows
            // the same SSH error box and returns false.
            try
            {
                using (SshClient client = new SshClient(ci))
                {
                    client.Connect();
                    using (iTextSharp.text.Document document = SpPdfCreator.PrepareDocument(SavePath))
                    {
                        List<SpPdfBuilder> spPdfBuilders = SpDataTableCreator.GetDataTables(spCmd, client, showRaw, importUserCred, pathToCsvUser);
                        if (spPdfBuilders.Count == 0)
                            return false;
                        CreatePdfOfListDataTable(spPdfBuilders, document);
                        document.Close();
                        document.Dispose();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error connecting SSH!\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sections are rendered in list order, so the order built by GetDataTables becomes the
        /// section order of the PDF.
        /// </summary>
        public static void CreatePdfOfListDataTable(List<SpPdfBuilder> spPdfBuilders, iTextSharp.text.Document document)
        {
            for (int i = 0; i < spPdfBuilders.Count; i++)
            {
                SpPdfCreator.CreatePDF(spPdfBuilders[i], document);
            }
        }
    }


}
