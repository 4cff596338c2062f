namespace ActivationLib
{
    /// <summary>
    /// Where and how a product is activated online: the activation servers (the first that
    /// answers is used), the page a user opens to activate by hand, the request name and the
    /// product's secret. The GUI module registers them; nothing here reads them.
    /// </summary>
    public class ActivationParams
    {
        public ActivationParams(string[] activationUrls, string manualActivationUrl, string requestName, string secret)
        {
        }
    }
}
