/*
 * Serves the product listings that match the type field: a category index, a detail page that
 * counts views, paged category and featured lists, and side partials. Page numbers arrive 1-based
 * and are turned into 0-based indexes before skipping. The shared PageModel carries the page
 * slice, the total page count and the index to the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;
using MireTec.Common;

namespace MireTec.Controllers
{
    public class InterfaceController : BaseController
    {
        //
        // GET: /Interface/

        private int type = 2;
        public ActionResult Index(int? pageIndex)
        {
            IEnumerable<Category> cate = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.pageindex = pageIndex;
            // The newest active slider entry at position 7, or null when there is none.
            ViewBag.AdsPopup = unitOfWork.SliderPartnerRepository.GetSliderPartners()
                .Where(a => a.Position == 7 && a.Active == true)
                .OrderByDescending(a => a.Id).FirstOrDefault();
            return View(cate);
        }

        public ActionResult InterfaceDetails(int interfaceId)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(interfaceId);
            if (product == null)
            {
                return HttpNotFound();
            }

            // The author is found by CreateBy; a missing user gives an empty name instead of an
            // error.
            var user = unitOfWork.UserRepository.GetUsers().SingleOrDefault(c => c.Id == product.CreateBy);

            string FullName = user == null ? "" : string.Format("{0} {1}", user.FirstName, user.LastName);
            ViewBag.FullName = FullName;

            // Up to 20 other products of the same category and type, leaving out the one being
            // shown.
            var relate = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.Id != interfaceId).Take(20);
            ViewBag.cateproduct = relate;
            // The view count is raised and saved on every detail request, before the view renders.
            product.Viewer = product.Viewer + 1;

            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            return View(product);
        }

        public ActionResult DirectoryInterface(int catId, int? pageIndex)
        {
            // A null page gives 0; page 3 gives 2, so the Skip below passes 40 items and takes
            // items 41 to 60.
            int PageIndex = (pageIndex - 1) ?? 0;
            int PageSize = 20;
            PageModel pageModel = new PageModel();

            var product = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.IdCategory == catId)
                .OrderByDescending(a => a.Id).ToList();

            // The page total comes from the full filtered count, before slicing.
            pageModel.totalPage = Command.PageTotal(product.Count, PageSize);
            if (pageIndex == null)
            {
                product = product.Take(PageSize).ToList();
            }
            else
            {
                product = product.Skip(PageSize * PageIndex).Take(PageSize).ToList();
            }

            pageModel.products = product;
            pageModel.pageIndex = PageIndex;
            pageModel.category = unitOfWork.CategoryRepository.GetCategoryByID(catId);
            return View(pageModel);
        }

        public PartialViewResult LeftDirectory()
        {
            var cate = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true).OrderBy(c => c.Sort);
            return PartialView(cate);
        }

        public PartialViewResult NiceInterface(int? pageIndex)
        {
            int PageIndex = (pageIndex - 1) ?? 0;
            int PageSize = 9;

            PageModel pageModel = new PageModel();

            // The listing is capped at 100 active top products, so the page total is based on at
            // most 100 items.
            var product = unitOfWork.ProductRepository.GetProducts()
                .Where(a => a.Active == true && a.Type == type && a.TopType == true).Take(100);

            pageModel.totalPage = Command.PageTotal(product.Count(), PageSize);

            // Page 1 or no page both give index 0; page 2 gives 1, skipping 9 to show items 10 to
            // 18.
            if (pageIndex == null || PageIndex == 0)
            {
                product = product.Take(PageSize).ToList();
            }
            else
            {
                product = product.Skip(PageSize * PageIndex).Take(PageSize).ToList();
            }


            pageModel.productI = product;
            pageModel.pageIndex = PageIndex;

            return PartialView(pageModel);
        }

        public PartialViewResult HotInterface()
        {
            // At most five hot products of this type, in the repository's order.
            var product = unitOfWork.ProductRepository.GetProducts().Where(a => a.IsHot == true && a.Type == type).Take(5);
            return PartialView(product);
        }

    }
}
