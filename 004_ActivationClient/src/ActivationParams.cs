namespace ActivationLib
{
    /// <summary>
    /// Where and how a product is activated online: the activation servers (the first that
    /// answers is used), the page a user opens to activate by hand, the request name and the
    /// product's secret.
    /// </summary>
    public class ActivationParams
    {
        public ActivationParams(string[] activationUrls, string manualActivationUrl, string requestName, string secret)
        {
            ActivationUrls = activationUrls;
            ManualActivationUrl = manualActivationUrl;
            RequestName = requestName;
            Secret = secret;
        }

        public string[] ActivationUrls { get; }
        public string ManualActivationUrl { get; }
        public string RequestName { get; }
        public string Secret { get; }
    }
}
