namespace Mars.inPhoto.Core.Services
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Common.Logging;
    using Settings = Properties.Settings;

    /// <summary>
    /// The user's tools, kept in the core settings, started on files.
    /// </summary>
    public class ExternalToolsService : IExternalToolsService
    {
        public IEnumerable<ExternalTool> Tools => Settings.Default.ExternalTools ?? new ExternalTool[0];

        public void SaveTools(IEnumerable<ExternalTool> tools)
        {
            Settings.Default.ExternalTools = tools.ToArray();
            Settings.Default.Save();
        }

        public void Execute(ExternalTool tool, string[] files)
        {
            Start(tool, files)?.Dispose();
        }

        /// <summary>
        /// Each post-process tool in turn, each finishing before the file goes on.
        /// </summary>
        public void ExecutePostProcess(string[] files)
        {
            foreach (var tool in Tools.Where(t => t.PostProcess))
            {
                using (var process = Start(tool, files))
                {
                    process?.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Starts the tool with the files, quoted, where its arguments say "%1", else after them.
        /// </summary>
        private static Process Start(ExternalTool tool, string[] files)
        {
            var quoted = string.Join(" ", files.Select(f => "\"" + f + "\""));
            var arguments = tool.Arguments ?? string.Empty;
            arguments = arguments.Contains("%1") ? arguments.Replace("%1", quoted) : (arguments + " " + quoted).Trim();
            Log.InfoFormat("Running {0}: {1} {2}", tool.Title, tool.Program, arguments);
            return Process.Start(new ProcessStartInfo(tool.Program, arguments) { UseShellExecute = false });
        }
    }
}
