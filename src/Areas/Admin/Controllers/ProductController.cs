/*
 * Admin MVC controller that lists, creates, edits, soft-deletes and flips flags on products, and
 * manages their uploaded images. Every action reads and writes through one UnitOfWork, and each
 * change is persisted by calling Save on the repository it touched. Product details typed into
 * separate form fields are packed into Description as eight pipe-separated values, which the Edit
 * page later hands to ProductInformation. Image files are kept under ~/Images/product/{productId}
 * and their rows in the ProductImage repository, and the delete actions remove both. The toggle
 * actions answer with JSON holding the CSS class string for the button they switched.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class ProductController : BaseController
    {
        /// <summary>
        /// Shared by every action of this controller instance; all repository calls and Saves go
        /// through it.
        /// </summary>
        UnitOfWork unitOfWork;

        /// <summary>
        /// Default constructor builds its own UnitOfWork; the other constructor lets a caller
        /// supply one.
        /// </summary>
        public ProductController()
            : this(new UnitOfWork())
        {
        }
        public ProductController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        /// <summary>
        /// A cateId of -1, the default, lists every product; any other value lists only that
        /// category's products.
        /// </summary>
        public ActionResult Index(int cateId = -1)
        {
            try
            {
                IEnumerable<Product> model;
                if (cateId != -1)
                {
                    model = unitOfWork.ProductRepository.GetProducts(cateId);
                }
                else
                {
                    model = unitOfWork.ProductRepository.GetProducts();
                }
                // Passed back to the view so it can tell which category filter is active.
                ViewBag.CateId = cateId;
                return View(model);
            }
            catch (Exception)
            {
                // Any exception while loading the list sends the user to the Home index instead of
                // an error page.
                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// With no id, the lookup uses 0, and a missing product gives a 404.
        /// </summary>
        public ActionResult Details(int id = 0)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            return View(product);
        }

        public ActionResult Create()
        {
            IEnumerable<Category> categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;

            IEnumerable<ProductType> productTypes = unitOfWork.ProductTypeRepository.GetProductTypes();
            ViewBag.ProductTypes = productTypes;

            // A new form starts with IsNew and Active already set to true.
            Product product = new Product();
            product.IsNew = true;
            product.Active = true;
            return View(product);
        }

        /// <summary>
        /// Input validation is turned off, so form fields may contain markup.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(Product product,string submitButton, FormCollection form)
        {
            string GiongLua = form["GiongLua"];
            string VungTrong = form["VungTrong"];
            string DoAm = form["DoAm"];
            string TiLeTam = form["TiLeTam"];
            string BaoBi = form["BaoBi"];
            string TachMau = form["TachMau"];
            // An empty or missing Price becomes 0; text that is not a number makes double.Parse
            // throw.
            double Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"]);
            string DacTinh = form["DacTinh"];

            // Category and ProductType come from raw form fields and must parse as integers, or
            // int.Parse throws.
            product.IdCategory = int.Parse(form["Category"]);
            product.Type = int.Parse(form["ProductType"]);
            product.Active = true;
            // New products always start as active, hot and not deleted, whatever the form sent.
            product.IsHot = true;
            product.IsDeleted = false;
            product.Price = Price;
            // Packs the eight fields in a fixed order, and Price is stored twice. For example,
            // with Price left empty, the seventh slot holds 0. An empty field leaves nothing
            // between its two pipes, so the slot positions stay the same.
            product.Description = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", GiongLua, VungTrong, DoAm, TiLeTam, BaoBi, TachMau, Price, DacTinh);
            product.DateCreate = DateTime.Now;
            product.DateUpdate = DateTime.Now;

            unitOfWork.ProductRepository.InsertProduct(product);
            unitOfWork.ProductRepository.Save();

            // Builds a relative redirect from the Id that product holds after Save, and opens the
            // edit page at its Image anchor so pictures can be added next.
            return Redirect("Edit/" + product.Id + "#Image");
        }

        public ActionResult Edit(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            IEnumerable<Category> categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;

            IEnumerable<ProductType> productTypes = unitOfWork.ProductTypeRepository.GetProductTypes();
            ViewBag.ProductTypes = productTypes;

            // Description is passed to ProductInformation so the form can show the pipe-separated
            // fields separately again.
            ProductInformation productInfo = new ProductInformation(product.Description);
            ViewBag.ProductInfo = productInfo;

            return View(product);
        }

        /// <summary>
        /// Rebuilds Description and the category and type exactly as Create does. It leaves Active,
        /// IsHot, IsDeleted and DateCreate to whatever the bound product carries.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(Product product, FormCollection form)
        {
            try
            {
                string GiongLua = form["GiongLua"];
                string VungTrong = form["VungTrong"];
                string DoAm = form["DoAm"];
                string TiLeTam = form["TiLeTam"];
                string BaoBi = form["BaoBi"];
                string TachMau = form["TachMau"];
                double Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"]);
                string DacTinh = form["DacTinh"];


                product.IdCategory = int.Parse(form["Category"]);
                product.Type = int.Parse(form["ProductType"]);
                product.Description = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", GiongLua, VungTrong, DoAm, TiLeTam, BaoBi, TachMau, Price, DacTinh);
                product.DateUpdate = DateTime.Now;

                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
                return RedirectToAction("Index");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
            {
                // Each validation failure is written to the console, with the entity's type, its
                // state and the property at fault.
                foreach (var validationErrors in dbEx.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                        validationErrors.Entry.Entity.GetType().Name, validationErrors.Entry.State);
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"", validationError.PropertyName, validationError.ErrorMessage);
                    }
                }
                // Rethrows after logging, so the request still fails.
                throw;
            }
        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Any value other than true becomes true, and true becomes false.
            product.IsHot = product.IsHot == true ? false : true;

            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            // The string returned is the class list the page puts on the toggle button: warning
            // style when hot, default style otherwise.
            return product.IsHot == true ? Json("IsHot btn btn-circle btn-warning") : Json("IsHot btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // Flips the value the same way as IsHot, and the reply uses the success style when the
            // product is active.
            product.Active = product.Active == true ? false : true;

            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            return product.Active == true ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }

        /// <summary>
        /// Only callable from inside another view. It sends the categories both as the model and in
        /// ViewBag.IdCategory.
        /// </summary>
        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            IEnumerable<Category> categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.IdCategory = categories;
            return PartialView(categories);
        }

        public JsonResult SaveSort(int id, int? sort)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            // Sort is cleared first, so a null sort removes the ordering value and any other value
            // replaces it. The stored value is sent back.
            product.Sort = null;
            if (sort != null)
                product.Sort = sort;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(product.Sort);
        }

        /// <summary>
        /// The loop reads Request.Files directly rather than the files parameter.
        /// </summary>
        [HttpPost]
        public ActionResult Upload(int id, IEnumerable<HttpPostedFileBase> files)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            // Each product gets its own folder named after its Id, and CreateFolder is called
            // before any file is saved.
            string dirProduct = Server.MapPath("~/Images/product/" + product.Id);
            Command.CreateFolder(dirProduct);

            var request = Request.Files;
            for (int i = 0; i < request.Count; i++)
            {
                var file = Request.Files[i];

                // Empty file entries are skipped. Each stored file gets a non-avatar ProductImage
                // row, and that row is saved before the next file is handled.
                if (file.ContentLength > 0)
                {
                    string nameImage = Command.GetNameImage(file);
                    Command.SaveImage(dirProduct, nameImage, file, "product");

                    var pImage = new ProductImage();
                    pImage.IdProduct = product.Id;
                    pImage.Image = nameImage;
                    pImage.Avatar = false;
                    pImage.DateCreate = DateTime.Now;
                    pImage.DateUpdate = DateTime.Now;
                    unitOfWork.ProductImageRepository.InsertProductImage(pImage);
                    unitOfWork.ProductImageRepository.Save();
                }
            }

            return Json(true, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Makes image id the avatar. A preId of 0 means there was no earlier avatar to clear.
        /// </summary>
        [HttpPost]
        public ActionResult IsAvatar(int id,int preId)
        {
            ProductImage pt = unitOfWork.ProductImageRepository.GetProductImageByID(id);
            if (pt == null)
            {
                return HttpNotFound();
            }
            pt.Avatar = true;
            unitOfWork.ProductImageRepository.UpdateProductImage(pt);
            if (preId != 0)
            {
                ProductImage ptPre = unitOfWork.ProductImageRepository.GetProductImageByID(preId);
                // If the earlier avatar cannot be found, the action returns before Save is called.
                if (ptPre == null)
                {
                    return HttpNotFound();
                }
                ptPre.Avatar = false;
                unitOfWork.ProductImageRepository.UpdateProductImage(ptPre);
            }
            // One Save writes both avatar changes, and the id of the new avatar is sent back.
            unitOfWork.ProductImageRepository.Save();
            return Json(id);
        }

        /// <summary>
        /// Child action that renders the image strip for one product.
        /// </summary>
        [ChildActionOnly]
        public PartialViewResult Image(int id)
        {
            IEnumerable<ProductImage> images = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id);
            return PartialView(images);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteImageById(int id)
        {
            ProductImage img = unitOfWork.ProductImageRepository.GetProductImageByID(id);

            // Each image may have three files: the full-size one in the product folder and copies
            // with the same name in its thumb and medium subfolders. All three are deleted before
            // the row.
            var dirImgDetail = Server.MapPath("~/Images/product/" + img.IdProduct + "/" + img.Image);
            var dirImgThumb = Server.MapPath("~/Images/product/" + img.IdProduct + "/thumb/" + img.Image);
            var dirImgMedium = Server.MapPath("~/Images/product/" + img.IdProduct + "/medium/" + img.Image);
            Command.DeleteFile(dirImgDetail);
            Command.DeleteFile(dirImgThumb);
            Command.DeleteFile(dirImgMedium);

            unitOfWork.ProductImageRepository.DeleteProductImage(id);
            unitOfWork.ProductImageRepository.Save();
            return Json(true);
        }

        /// <summary>
        /// Excluded from routing. It deletes every image file of a product and passes all its rows
        /// to the repository in one call, but calls no Save of its own.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            List<ProductImage> imgs = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId).ToList();

            foreach (var img in imgs)
            {
                var dirImgDetail = Server.MapPath("~/Images/product/" + img.IdProduct + "/" + img.Image);
                Command.DeleteFile(dirImgDetail);

                var dirImgThumb = Server.MapPath("~/Images/product/" + img.IdProduct + "/thumb/" + img.Image);
                Command.DeleteFile(dirImgThumb);

                var dirImgMedium = Server.MapPath("~/Images/product/" + img.IdProduct + "/medium/" + img.Image);
                Command.DeleteFile(dirImgMedium);
            }

            unitOfWork.ProductImageRepository.DeleteProductImage(imgs);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Images are removed first. The product row is then only marked IsDeleted, so it stays
            // in the database.
            DeleteProductImage(id);

            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            product.IsDeleted = true;

            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(true);
        }
    }
}
