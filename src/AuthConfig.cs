using Microsoft.Web.WebPages.OAuth;
using MireTec;
using System.Collections.Generic;

namespace MireTec
{
    /// <summary>
    /// Registers the external sign-in providers with OAuthWebSecurity; it has to run once at
    /// startup, before any login page lists or uses the providers.
    /// </summary>
    public static class AuthConfig
    {
        public static void RegisterAuth()
        {
            var extraData = new Dictionary<string, object>();
            // Facebook reads this scope entry as the comma-separated permission list it asks the
            // user to grant.
            extraData.Add("scope", "email,publish_actions"); //Yêu cầu quyền login vào với email và publish_actions cho facebook cá nhân
            extraData.Add("icon", "~/Images/orderedList1.png"); //Thêm logo đại diện
            OAuthWebSecurity.RegisterFacebookClient(
                appId: "YOUR_FACEBOOK_APP_ID",
                appSecret: "YOUR_FACEBOOK_APP_SECRET", displayName: "FaceBook", extraData: extraData);

            OAuthWebSecurity.RegisterGoogleClient();
        }
    }
}
