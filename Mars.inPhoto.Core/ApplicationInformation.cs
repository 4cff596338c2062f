namespace Mars.inPhoto.Core
{
    using System.IO;
    using Common;

    /// <summary>
    /// What the running application is: product, device, protection code and mode.
    /// </summary>
    public class ApplicationInformation
    {
        public ApplicationInformation(DeviceType device, string productName, byte protectionCode, bool isCli)
        {
            Device = device;
            ProductName = productName;
            ProtectionCode = protectionCode;
            IsCli = isCli;
        }

        public DeviceType Device { get; }
        public string ProductName { get; }
        public byte ProtectionCode { get; }
        public bool IsCli { get; }

        /// <summary>
        /// The files that keep the settings of this application.
        /// </summary>
        public string[] ConfigFiles => Directory.Exists(AppInfo.DataDirectory)
            ? Directory.GetFiles(AppInfo.DataDirectory, "*.config")
            : new string[0];

        /// <summary>
        /// Makes this the running application, so AppInfo answers for it.
        /// </summary>
        public void Initialize()
        {
            AppInfo.ProductName = ProductName;
            AppInfo.Device = Device;
            AppInfo.IsCli = IsCli;
            Directory.CreateDirectory(AppInfo.DataDirectory);
        }
    }
}
