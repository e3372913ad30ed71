using System;

namespace SmartTenancy.Properties
{
    /// <summary>
    /// The app's build resources. ServiceUrl is the CMGR SOAP endpoint (CMGR_SERVICE_URL, when set,
    /// wins); a non-empty ConfigurationName fixes the configuration, an empty one lets the user choose.
    /// </summary>
    public static class Resources
    {
        public static string ServiceUrl
        {
            get { return Environment.GetEnvironmentVariable("CMGR_SERVICE_URL") ?? "http://127.0.0.1:5080/CmgrService.svc"; }
        }

        public static string ConfigurationName
        {
            get { return string.Empty; }
        }
    }
}
