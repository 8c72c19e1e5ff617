/*
 * Serves the ad pages. Index and DirectoryAds both build a paged model of type-4 products, newest
 * first, optionally narrowed to one category, and add a category menu and a popup slider entry.
 * Details shows one product with its creator's name and related products, then raises its view
 * count. Every action reads and writes through the base controller's unitOfWork.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using MireTec.Models;
using MireTec.Common;
using Microsoft.Web.WebPages.OAuth;
using DotNetOpenAuth.AspNet;
using MireTec.DAL;

namespace MireTec.Controllers
{
    public class AdsController : BaseController
    {
        /// <summary>
        /// Product type that every listing query in this controller filters on.
        /// </summary>
        int type = 4;
        public ActionResult Index(int catId, int? pageIndex)
        {
            // Turns the 1-based page parameter into a 0-based index. A missing page gives 0 and
            // page 3 gives 2, which skips 20 items. Page 0 gives -1, and Skip treats a negative
            // count as skipping nothing.
            int pageIndex2 = pageIndex == null ? 0 : ((int)pageIndex) - 1;
            int pageSize = 10;
            PageModel pageModel = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type).OrderByDescending(a => a.Id).ToList();
            // A catId of 0 means all categories. Any other value re-queries with the category
            // filter and replaces the unfiltered list.
            if (catId != 0)
                products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.IdCategory == catId).OrderByDescending(a => a.Id).ToList();
            // Counted on the full list, before paging trims it.
            pageModel.totalPage = Command.PageTotal(products.Count, pageSize);
            // Null when no active slider entry has position 8.
            ViewBag.AdsPopup = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 8 && a.Active == true).OrderByDescending(a => a.Id).FirstOrDefault();
            // Categories with a null Orther are left out, and the rest are sorted by it.
            ViewBag.Category = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true && c.Orther != null).OrderBy(c => c.Orther);
            if (pageIndex.HasValue)
            {
                products = products.Skip(pageSize * pageIndex2).Take(pageSize).ToList();
            }
            else
            {
                products = products.Take(pageSize).ToList();
            }
            pageModel.products = products;
            pageModel.pageIndex = pageIndex2;
            pageModel.catid = catId;
            return View(pageModel);
        }

        public PartialViewResult LeftDirectory()
        {
            var cate = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true && c.Orther != null).OrderBy(c => c.Orther);
            return PartialView(cate);
        }

        public ActionResult Details(int Id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(Id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // A creator with no user record gets an empty full name.
            User c = unitOfWork.UserRepository.GetUsers().SingleOrDefault(a => a.Id == product.CreateBy);
            ViewBag.FullName = c == null ? "" : string.Format("{0} {1}", c.FirstName, c.LastName);
            // Up to 20 other products of the same type and category, with no explicit order.
            ViewBag.cateproduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.Id != Id).Take(20);
            // The counter is saved before the view renders, so the shown product already includes
            // this visit.
            product.Viewer = product.Viewer + 1;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return View(product);
        }

        /// <summary>
        /// Matches Index step for step, so both actions return the same model for the same
        /// arguments.
        /// </summary>
        public ActionResult DirectoryAds(int catId, int? pageIndex)
        {
            int pageIndex2 = pageIndex == null ? 0 : ((int)pageIndex) - 1;
            int pageSize = 10;
            PageModel pageModel = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type).OrderByDescending(a => a.Id).ToList();
            if (catId != 0)
                products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.IdCategory == catId).OrderByDescending(a => a.Id).ToList();
            pageModel.totalPage = Command.PageTotal(products.Count, pageSize);
            ViewBag.AdsPopup = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 8 && a.Active == true).OrderByDescending(a => a.Id).FirstOrDefault();
            ViewBag.Category = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true && c.Orther != null).OrderBy(c => c.Orther);
            if (pageIndex.HasValue)
            {
                products = products.Skip(pageSize * pageIndex2).Take(pageSize).ToList();
            }
            else
            {
                products = products.Take(pageSize).ToList();
            }
            pageModel.products = products;
            pageModel.pageIndex = pageIndex2;
            pageModel.catid = catId;
            return View(pageModel);
        }

    }
}
