// Stand-in for the vendor's licence web service (brasatia.Service1), which can't be had here:
// a licence server stand-in that refuses every registration and every cd-key.
using System.Net;

namespace brasatia
{
    public class AuthHeader
    {
        public string UserName;
        public string Password;
    }

    public class Service1
    {
        public AuthHeader AuthHeaderValue;
        public IWebProxy Proxy;

        public bool ValidateRegistration(string cdKey, string registrationId)
        {
            return false;
        }

        public bool ValidateCdKey(string cdKey)
        {
            return false;
        }
    }
}
