/*
 * Admin controller for product types: it lists them, creates them from a form, renames them
 * inline, switches their Active flag and deletes them. Every action goes through one UnitOfWork
 * and saves after each change. A type is deleted only while none of its products remain undeleted.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class ProductTypeController : BaseController
    {
        UnitOfWork unitOfWork;
        public ProductTypeController()
            : this(new UnitOfWork())
        {
        }
        public ProductTypeController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        public ActionResult Index()
        {
            var model = unitOfWork.ProductTypeRepository.GetProductTypes();
            return View(model);
        }

        /// <summary>
        /// Only the name comes from the form. New types start active, with DateCreate set to now.
        /// </summary>
        [HttpPost]
        public ActionResult Create(FormCollection form)
        {
            ProductType productType = new ProductType();
            productType.Name = form["Name"];
            productType.Active = true;
            productType.DateCreate = DateTime.Now;

            unitOfWork.ProductTypeRepository.InsertProductType(productType);
            unitOfWork.ProductTypeRepository.Save();
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Reads the value and pk form fields for an inline rename; pk must parse as an integer and
        /// name an existing type.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateName(FormCollection form)
        {
            string value = form["value"];
            int pk = int.Parse(form["pk"]);

            ProductType productType = unitOfWork.ProductTypeRepository.GetProductTypeById(pk);
            productType.Name = value;
            productType.DateUpdate = DateTime.Now;

            unitOfWork.ProductTypeRepository.UpdateProductType(productType);
            unitOfWork.ProductTypeRepository.Save();
            return Json(true);
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            ProductType productType = unitOfWork.ProductTypeRepository.GetProductTypeById(id);
            // A null Active becomes true, and any other value is negated. The reply gives the
            // button's success style when active and its default style otherwise.
            if(productType.Active == null)
            {
                productType.Active = true;
            }
            else
            {
                productType.Active = !productType.Active;
            }

            unitOfWork.ProductTypeRepository.UpdateProductType(productType);
            unitOfWork.ProductTypeRepository.Save();
            if ( productType.Active == true)
            {
                return Json("status btn btn-circle btn-success");
            }
            else
            {
                return Json("status btn btn-circle btn-default");
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            AlertModel alert = new AlertModel();
            ProductType pt = unitOfWork.ProductTypeRepository.GetProductTypeById(id);
            if(pt != null)
            {
                // Only products whose IsDeleted equals false block the delete, so soft-deleted
                // products do not count.
                if(pt.Products.Where(p => p.IsDeleted == false).ToList().Count > 0)
                {
                    alert.result = false;
                    alert.alert = "Vui lòng xóa hết sản phẩm thuộc loại sản phẩm này";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    unitOfWork.ProductTypeRepository.DeleteProductType(id);
                    unitOfWork.ProductTypeRepository.Save();
                    alert.result = true;
                    alert.alert = "Thành công";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                // An unknown id answers with a bare false rather than an AlertModel.
                return Json(false);
            }
        }
    }
}
