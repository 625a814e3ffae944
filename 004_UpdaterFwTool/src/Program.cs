/*
 * Updates the tool in place. It downloads a zip from the configured UpdateUrl into a fresh tmp
 * folder next to the executable and extracts it, archives the current FW-Tool.exe and FW-SCRPT.exe
 * into old_version, moves the new FW-SCRPT.exe into place, removes Resources and tmp, then
 * launches whichever executable exists. All steps run in order inside one try block, so any
 * exception skips the remaining steps.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;

namespace UpdaterFwTool
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            // This read sits outside the try; a missing key yields null, which makes the download
            // below throw into the catch.
            string url = ConfigurationManager.AppSettings["UpdateUrl"];

            try
            {
                Console.WriteLine("Update wird vorbereitet");
                Thread.Sleep(2000);
            
                string basePath = AppDomain.CurrentDomain.BaseDirectory;
                string pathFile = Path.Combine(basePath, "FW-Tool.exe");
                string pathScrpt = Path.Combine(basePath, "FW-SCRPT.exe");
                // The tmp folder is wiped and recreated first, so ExtractToDirectory, which
                // refuses to overwrite existing files, starts clean.
                string tmp = Path.Combine(basePath, "tmp");
                string downloadFile = Path.Combine(tmp, "fw-tool.zip");
                string deleteFolder = Path.Combine(basePath, "Resources");
            
                // Delete Tmp Folder
                if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
            
                // Create Tmp Folder
                Directory.CreateDirectory(tmp);
            
                Console.WriteLine("Lade Update herunter");
                // Download file
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, downloadFile);
                }
            
                // Unpack first, so a broken download leaves the old executables in place
                Console.WriteLine("Entpacke Daten");
                ZipFile.ExtractToDirectory(downloadFile, tmp);

                // If FW-Tool exists
                if (File.Exists(pathFile))
                {
                    Directory.CreateDirectory(Path.Combine(basePath, "old_version"));
                    string oldDir = Path.Combine(basePath, "old_version");
                    string oldPath = Path.Combine(oldDir, pathFile);
                
                    File.Move(pathFile, oldPath);
                
                    string newFileName = "FW-Tool_" + FileVersionInfo.GetVersionInfo(oldPath).FileVersion + ".exe";
                
                    // If that version is already archived, the older copy is kept and this one is
                    // deleted.
                    if(!File.Exists(Path.Combine(oldDir, newFileName)))
                        File.Move(oldPath, Path.Combine(oldDir, newFileName));
                    else
                        File.Delete(oldPath);
                }
                
                // If FW-SCRPT exists
                if (File.Exists(pathScrpt))
                {
                    Directory.CreateDirectory(Path.Combine(basePath, "old_version"));
                    string oldDir = Path.Combine(basePath, "old_version");
                    string oldPath = Path.Combine(oldDir, pathScrpt);
                
                    File.Move(pathScrpt, oldPath);
                
                    string newFileName = "FW-SCRPT_" + FileVersionInfo.GetVersionInfo(oldPath).FileVersion + ".exe";
                
                    if(!File.Exists(Path.Combine(oldDir, newFileName)))
                        File.Move(oldPath, Path.Combine(oldDir, newFileName));
                    else
                        File.Delete(oldPath);
                }

                // This throws if the archive has no FW-SCRPT.exe at its root, after the old
                // executables have already been archived.
                File.Move(Path.Combine(tmp, "FW-SCRPT.exe"), Path.Combine(basePath, "FW-SCRPT.exe"));
            
                // Delete Resources
                if (Directory.Exists(deleteFolder))
                    Directory.Delete(deleteFolder, true);
            
                Console.WriteLine("Lösche Daten");
                // Delete Tmp Folder
                Directory.Delete(tmp, true);
            
                Console.WriteLine("Update abgeschlossen");
                // Start FW-Tool
                if (File.Exists(pathFile))
                    Process.Start(pathFile);
                else if(File.Exists(pathScrpt)) 
                    Process.Start(pathScrpt);
            }
            catch (Exception e)
            {
                // Files already moved stay where they are; ReadLine keeps the console open until
                // Enter is pressed.
                Console.WriteLine("Es ist ein Fehler aufgetreten." + e.Message);
                Console.ReadLine();
            }
        }
    }
}
