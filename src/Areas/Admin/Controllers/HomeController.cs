using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    /// <summary>
    /// The admin home page that the login and the other admin pages send the user back to.
    /// </summary>
    public class HomeController : BaseController
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
