using System;
using System.Configuration;
using System.IO;

namespace TFSChangeLog
{
    /// <summary>
    /// Settings shared by the window and the command prompt run: how the program was started and
    /// where the release notes go.
    /// </summary>
    public static class TFSChangeLogStaticConfigs
    {
        /// <summary>
        /// True when started with a settings file: there is no window and no progress dialog.
        /// </summary>
        public static bool IsRunningFromCommandPrompt { get; set; }

        /// <summary>
        /// The output folder from the optional "TFSChangeLogOuputDirectory" application setting;
        /// null when it is absent.
        /// </summary>
        public static string tfsChangeLogOuputDirectory { get; set; }

        public static string TFSChangeLogXMLFileName { get; set; }

        public static string TFSChangeLogHTMLFileName { get; set; }

        /// <summary>
        /// Places the release notes in the output folder, else beside the executable, which is
        /// where XmlTransformUtil looks for them.
        /// </summary>
        public static void Initialize()
        {
            tfsChangeLogOuputDirectory = ConfigurationManager.AppSettings["TFSChangeLogOuputDirectory"];
            string directory = tfsChangeLogOuputDirectory ?? AppDomain.CurrentDomain.BaseDirectory;
            TFSChangeLogXMLFileName = Path.Combine(directory, "TFSChangeLog.xml");
            TFSChangeLogHTMLFileName = Path.Combine(directory, "TFSChangeLog.html");
        }
    }
}
