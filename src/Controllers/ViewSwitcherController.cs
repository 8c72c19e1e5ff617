/*
 * Switches between mobile and desktop views, clearing the override when the choice matches the
 * detected device. It then redirects to returnUrl if that URL is local, and otherwise to the site
 * root.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;

namespace MireTec.Controllers
{
    public class ViewSwitcherController : Controller
    {
        public RedirectResult SwitchView(bool mobile, string returnUrl)
        {
            if (Request.Browser.IsMobileDevice == mobile)
                HttpContext.ClearOverriddenBrowser();
            else
                HttpContext.SetOverriddenBrowser(mobile ? BrowserOverride.Mobile : BrowserOverride.Desktop);

            if (!Url.IsLocalUrl(returnUrl))
                return Redirect("~/");

            return Redirect(returnUrl);
        }
    }
}
