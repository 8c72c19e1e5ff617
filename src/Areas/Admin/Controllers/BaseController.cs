using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    /// <summary>
    /// Every admin action reads the signed-in user: a request without Session["User"] goes to
    /// the admin login.
    /// </summary>
    public class BaseController : Controller
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["User"] == null)
            {
                filterContext.Result = RedirectToAction("Index", "Login", new { area = "Admin" });
                return;
            }
            base.OnActionExecuting(filterContext);
        }
    }
}
