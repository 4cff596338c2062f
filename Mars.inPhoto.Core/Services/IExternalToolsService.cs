/*
 * Shared list of external tools: it reads and saves the list, runs one tool on given files, and
 * runs the post-process tools on saved captures.
 */
namespace Mars.inPhoto.Core.Services
{
    using System.Collections.Generic;

    [ServiceMeta(Shared = true)]
    public interface IExternalToolsService : IService
    {
        IEnumerable<ExternalTool> Tools { get;  }

        void SaveTools(IEnumerable<ExternalTool> tools);

        void Execute(ExternalTool tool, string[] files);

        void ExecutePostProcess(string[] files);
    }
}
