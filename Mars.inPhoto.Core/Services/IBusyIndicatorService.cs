/*
 * Shared busy-indicator service tied to a parent control; each Show, for a message or a form,
 * returns an IDisposable.
 */
namespace Mars.inPhoto.Core.Services
{
    using System;

    [ServiceMeta(Shared = true)]
    public interface IBusyIndicatorService : IService
    {
        void SetParent(System.Windows.Forms.Control parent);

        IDisposable Show(string message);

        IDisposable Show(System.Windows.Forms.Form form);
    }
}
