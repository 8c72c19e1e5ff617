using System.Web.Mvc;
using MireTec.DAL;

namespace MireTec.Controllers
{
    /// <summary>
    /// The public controllers share one UnitOfWork a request.
    /// </summary>
    public class BaseController : Controller
    {
        protected UnitOfWork unitOfWork = new UnitOfWork();
    }
}
