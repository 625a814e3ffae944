using FW_Script.Installer;

namespace FW_Script
{
    internal static class Program
    {
        /// <summary>
        /// The wizard starts on its start page.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form01InstallStart());
        }
    }
}
