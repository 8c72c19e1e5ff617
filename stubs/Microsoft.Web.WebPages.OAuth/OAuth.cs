// Plain stand-in for the external sign-in services (Facebook/Google).
// Microsoft.Web.WebPages.OAuth and DotNetOpenAuth.AspNet are not served here, so this
// assembly only keeps the clients the site registers; it signs nobody in.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DotNetOpenAuth.AspNet;

namespace DotNetOpenAuth.AspNet
{
    public class AuthenticationClientData
    {
        public AuthenticationClientData(string displayName, IDictionary<string, object> extraData)
        {
            DisplayName = displayName;
            ExtraData = extraData ?? new Dictionary<string, object>();
        }

        public string DisplayName { get; }

        public IDictionary<string, object> ExtraData { get; }
    }
}

namespace Microsoft.Web.WebPages.OAuth
{
    public static class OAuthWebSecurity
    {
        private static readonly List<AuthenticationClientData> Clients = new List<AuthenticationClientData>();

        public static ICollection<AuthenticationClientData> RegisteredClientData
        {
            get { lock (Clients) return new ReadOnlyCollection<AuthenticationClientData>(Clients.ToArray()); }
        }

        public static void RegisterFacebookClient(string appId, string appSecret, string displayName, IDictionary<string, object> extraData)
        {
            // This stub ignores appId and appSecret; the library builds its Facebook client from
            // them.
            Register(new AuthenticationClientData(displayName ?? "Facebook", extraData));
        }

        public static void RegisterGoogleClient()
        {
            Register(new AuthenticationClientData("Google", null));
        }

        private static void Register(AuthenticationClientData client)
        {
            lock (Clients) Clients.Add(client);
        }
    }
}
