/*
 * Registers the Admin MVC area, whose routes sit under tenmien/quan-tri and resolve only to
 * controllers in MireTec.Areas.Admin.Controllers.
 */
using System.Web.Mvc;

namespace MireTec.Areas.Admin
{
    public class AdminAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Admin";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Admin_login",
                "tenmien/quan-tri/{controller}/{action}",
                new { controller = "Login", action = "Index" },
                new[] { "MireTec.Areas.Admin.Controllers" }
            );
            // A URL with a third segment is too long for the first route and lands here as id;
            // with two or fewer segments the first route applies, defaulting to Login/Index.
            context.MapRoute(
                "Admin_default",
                "tenmien/quan-tri/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[] {"MireTec.Areas.Admin.Controllers"}
            );
        }
    }
}
