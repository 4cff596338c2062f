namespace Mars.inPhoto.Core.Protection
{
    using System;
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
        public static string SerialNumber { get; private set; } = string.Empty;

        public static bool Verify(string commandLine)
        {
            ActivationData data;
            try
            {
                new ServiceObject().ReadActivationData(ProtectionStatus.AppCode, out data);
            }
            catch (Exception e)
            {
                Log.WarnFormat("Activation data is not available: {0}", e.Message);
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
