/*
 * Shows background correction options, given an action that applies the chosen settings.
 */
namespace Mars.inPhoto.Core.Processors
{
    using System;

    public interface IBackgroundCorrectionOptions : IService
    {
        void Show(Action applySettings);
    }
}
