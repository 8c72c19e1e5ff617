/*
 * Renders the home page with its paging state and a popup advert, plus a plain error page.
 */
using MireTec.DAL;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Controllers
{
    public class HomeController : BaseController
    {
        //
        // GET: /Home/

        public ActionResult Index(int? pageIndex, int? pageindexdm, int? pageindexweb)
        {
            // A missing page index becomes 1 and serves as the view model.
            int index = pageIndex ?? 1;
            ViewBag.pageindexdm = pageindexdm;
            ViewBag.pageindexweb = pageindexweb;
            // The newest active slider entry at position 4, or null when there is none.
            ViewBag.AdsPopup = unitOfWork.SliderPartnerRepository.GetSliderPartners()
                .Where(a => a.Position == 4 && a.Active == true)
                .OrderByDescending(a => a.Id).FirstOrDefault();
            return View(index);
        }

        public ActionResult Error()
        {
            return View();
        }

    }
}
