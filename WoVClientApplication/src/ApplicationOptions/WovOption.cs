/*
 * Base for the wake-on-voice options, holding the service API wrapper and the RuntimeConfig that
 * subclasses read and change.
 */
using WoVClientApplicationDataTypes;

namespace WoVClientApplication.ApplicationOptions
{
    public abstract class WovOption : ApplicationOption
    {
        protected IWoVServiceApiWrapper _wovApi;
        protected RuntimeConfig _config;

        public WovOption(IWoVServiceApiWrapper wovApi, RuntimeConfig config)
        {
            _wovApi = wovApi;
            _config = config;
        }
    }
}
