/*
 * Delegate type that receives one Bitmap frame produced by a worker.
 */
namespace Mars.inPhoto.Core.Processing
{
    using System.Drawing;

    public delegate void WorkerResultHandler(Bitmap frame);
}
