/*
 * Help service that shows help content and creates or sends error reports.
 */
namespace Mars.inPhoto.Core.Services
{
    using Common.Exceptions;

    public interface IHelpService : IService
    {
        void ShowHelpContent();

        void SendErrorReport();

        ErrorReport CreateErrorReport();
    }
}
