namespace Mars.inPhoto.Core.Protection
{
    using System;
    using System.Threading.Tasks;
    using Activation.Client;
    using Activation.Shared;
    using Common.Logging;

    /// <summary>
    /// Whether this copy runs as a demo; it does until the activation check says otherwise.
    /// </summary>
    public static class ProtectionStatus
    {
        public static byte AppCode { get; set; }
        public static bool DemoMode { get; set; } = true;
    }

    /// <summary>
    /// Reads this product's activation data from the local activation service and checks it.
    /// </summary>
    public static class ActivationCheck
    {
        private static readonly TimeSpan ServiceTimeout = TimeSpan.FromSeconds(3);

        public static string SerialNumber { get; private set; } = string.Empty;

        public static bool Verify(string commandLine)
        {
            ActivationData data = null;
            // The client waits for the service's pipe without end: a service that does not
            // answer in time leaves the copy in demo mode.
            var read = Task.Run(() => new ServiceObject().ReadActivationData(ProtectionStatus.AppCode, out data));
            try
            {
                if (!read.Wait(ServiceTimeout))
                {
                    Log.Warn("Activation service is not answering.");
                    return false;
                }
            }
            catch (AggregateException e)
            {
                Log.WarnFormat("Activation data is not available: {0}", e.InnerException?.Message);
                return false;
            }

            var result = Check(data);
            Log.InfoFormat("Activation check: {0}", result);
            SerialNumber = data?.sSerialNumber ?? string.Empty;
            if (result != CheckActivationDataResult.Ok) return false;
            ProtectionStatus.DemoMode = false;
            return true;
        }

        /// <summary>
        /// The codes are checked by the vendor's activation algorithm, which this build does not
        /// contain: activation codes are never taken as valid here.
        /// </summary>
        internal static CheckActivationDataResult Check(ActivationData data)
        {
            if (data == null || !data.bIsActivated) return CheckActivationDataResult.None;
            if (string.IsNullOrWhiteSpace(data.sSerialNumber)) return CheckActivationDataResult.InvalidSerialNumber;
            return CheckActivationDataResult.InvalidActivationCode;
        }
    }
}
