/*
 * Backs the admin screens for products whose Type is 2, with their image files under
 * ~/Images/interface/{productId}/. Index lists these products, filtered by category and by one
 * flag, and tells the view whether any unviewed products exist. Opening a product in Details or
 * Edit, or posting to IsView, sets IsView so that indicator clears. Create and Edit read raw form
 * fields into a Product, save it, then write one uploaded image file and its ProductImage row,
 * which needs the saved product's id. The toggle actions flip one flag and return a CSS class for
 * its button, and Delete removes image files and rows before the product.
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
    /// <summary>
    /// Every action reads and writes through the single UnitOfWork held in the field below, so all
    /// repository calls in one request share it.
    /// </summary>
    public class InterfaceController : BaseController
    {
        //
        // GET: /Admin/Interface/

        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork for each controller instance.
        /// </summary>
        public InterfaceController()
            : this(new UnitOfWork())
        {

        }

        /// <summary>
        /// Accepts a ready-made UnitOfWork so a caller can supply the one the actions should use.
        /// </summary>
        public InterfaceController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        /// <summary>
        /// A cateId of -1 means all categories; feetype picks an extra flag filter, and any value
        /// other than 1, 2 or 3 leaves only the Type 2 filter.
        /// </summary>
        public ActionResult Index(int cateId = -1, int feetype = 0)
        {
            try
            {
                // This base query is kept when feetype is 0 or unrecognised. For example, cateId 5
                // with feetype 2 replaces it with GetProducts(5) narrowed to Type 2 and IsVip
                // true.
                var listProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2)
                    : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2);
                if (feetype == 1)
                    listProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2 && p.TopType == true)
                        : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2 && p.TopType == true);
                if (feetype == 2)
                    listProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2 && p.IsVip == true)
                        : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2 && p.IsVip == true);
                if (feetype == 3)
                    listProduct = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 2 && p.IsHot == true)
                        : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 2 && p.IsHot == true);

                // True when any Type 2 product has an IdCustomer or a CreateBy other than 1 and
                // has IsView null or false. IsView uses the same predicate to mark them all
                // viewed.
                var check = unitOfWork.ProductRepository.GetProducts().Any(p =>
                    p.Type == 2
                    && (p.IdCustomer != null || p.CreateBy != 1)
                    && (p.IsView == null || p.IsView == false)
                );
                // The indicator is computed over all categories, whatever cateId is.
                ViewBag.CheckNew = check;

                ViewBag.CateId = cateId;
                return View(listProduct);
            }
            catch (Exception)
            {
                // Any failure while building the list sends the user to the admin home page
                // instead of showing an error.
                return RedirectToAction("Index", "Home");
            }
        }

        //
        // GET: /Admin/Interface/Details

        public ActionResult Details(int id = 0)
        {
            // An id of 0, the default when none is given, goes through the same lookup and a
            // missing product yields 404.
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            else
            {
                // Opening a product marks it viewed so it stops counting toward the CheckNew
                // indicator in Index; the save happens only on the first view.
                if (product.IsView == null || product.IsView == false)
                {
                    product.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(product);
                    unitOfWork.ProductRepository.Save();
                }

                return View(product);
            }
        }

        //
        // GET: /Admin/Interface/Create

        public ActionResult Create()
        {
            // The view gets the categories for its category selector through ViewBag.Categories.
            IEnumerable<Category> categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;
            return View();
        }

        //
        // POST: /Admin/Interface/Create

        [HttpPost, ValidateAntiForgeryToken, ValidateInput(false)]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // The session must hold a UserModel under "User"; without it userInfo is null and
            // reading userInfo.Id throws.
            UserModel userInfo = (UserModel)Session["User"];
            // Checkboxes post "on" when ticked and nothing otherwise, so each flag is true only
            // for "on". Price keeps only the text before the first dot and strips commas:
            // "1,500.99" becomes "1,500", then "1500", then 1500; an empty field gives 0.
            Product product = new Product
            {
                Name = form["Name"].Trim(),
                IdCategory = int.Parse(form["Category"]),
                Type = 2,
                Price = string.IsNullOrEmpty(form["Price"])
                    ? 0
                    : double.Parse(form["Price"].Split('.')[0].Replace(",", "")),
                Viewer = 0,
                TopType = form["TopType"] == "on" ? true : false,
                IsVip = form["IsVip"] == "on" ? true : false,
                IsHot = form["IsHot"] == "on" ? true : false,
                Active = form["Active"] == "on" ? true : false,
                IsDeleted = false,
                Summary = form["Summary"],
                Description = form["Description"],
                DateCreate = DateTime.Now,
                CreateBy = userInfo.Id,
                DateUpdate = DateTime.Now,
                UpdateBy = userInfo.Id
            };
            unitOfWork.ProductRepository.InsertProduct(product);
            // Save first so the database assigns product.Id, because the image folder path and the
            // ProductImage row both need that id.
            unitOfWork.ProductRepository.Save();

            // The product is already saved at this point, so a failure while writing the image
            // leaves the product row in place without an image.
            if (files != null)
            {
                try
                {
                    // The file is read from the first entry of Request.Files, and an entry with an
                    // empty FileName is treated as no upload.
                    HttpPostedFileBase file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // The folder path is keyed by the id that the Save above assigned.
                        string filePath = Server.MapPath("~/Images/interface/" + product.Id + "/");
                        string fileName = Command.GetNameImage(file);
                        Command.SaveImage(filePath, fileName, file, "product");
                        ProductImage productImage = new ProductImage
                        {
                            Image = fileName,
                            Active = true,
                            IdProduct = product.Id,
                            DateCreate = DateTime.Now,
                            DateUpdate = DateTime.Now
                        };
                        unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                        // The ProductImage row is inserted and then saved only after the image
                        // file has been written.
                        unitOfWork.ProductTypeRepository.Save();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return RedirectToAction("Index", "Interface");
        }

        //
        // GET: /Admin/Interface/Edit

        public ActionResult Edit(int id)
        {
            // The GET Edit marks the product viewed exactly as Details does.
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            else
            {
                if (product.IsView == null || product.IsView == false)
                {
                    product.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(product);
                    unitOfWork.ProductRepository.Save();
                }
                IEnumerable<Category> categorys = unitOfWork.CategoryRepository.GetCategories();
                // SingleOrDefault gives null when the product has no image and throws if it has
                // more than one row, so edit assumes at most one image per product.
                var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();
                ViewBag.ProductImage = productImage;
                ViewBag.Categories = categorys;
                return View(product);
            }
        }

        //
        // POST: /Admin/Interface/Edit

        [HttpPost, ValidateAntiForgeryToken, ValidateInput(false)]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            try
            {
                // Unlike Create, the posted Name is stored without trimming; the flag fields are
                // not read here and change only through the toggle actions.
                UserModel userInfo = (UserModel)Session["User"];
                int id = int.Parse(form["Id"]);
                Product product = unitOfWork.ProductRepository.GetProductByID(id);
                product.Name = form["Name"];
                product.Price = string.IsNullOrEmpty(form["Price"])
                    ? 0
                    : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                product.IdCategory = int.Parse(form["Category"]);
                // A null Viewer count is replaced with 0; an existing count is kept.
                product.Viewer = product.Viewer == null ? 0 : product.Viewer;
                // Type is reset to 2 so an edited product stays in this controller's list.
                product.Type = 2;
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = userInfo.Id;
                if (files != null)
                {
                    try
                    {
                        HttpPostedFileBase file = Request.Files[0];
                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            // image starts as the uploaded name but is always replaced by the
                            // generated name before it is stored.
                            var image = file.FileName;
                            var filePath = Server.MapPath("~/Images/interface/" + id + "/");
                            var productImage = unitOfWork.ProductImageRepository
                                .GetProductImagesByProductId(id).SingleOrDefault();
                            // With no image row yet, the upload is saved and a new row inserted;
                            // otherwise the old file is deleted first, then the new file is saved
                            // and the existing row repointed to it.
                            if (productImage == null)
                            {
                                image = Command.GetNameImage(file);
                                Command.SaveImage(filePath, image, file, "product");
                                productImage = new ProductImage
                                {
                                    Image = image,
                                    Active = true,
                                    IdProduct = product.Id,
                                    DateCreate = DateTime.Now,
                                    DateUpdate = DateTime.Now
                                };
                                unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                            }
                            else
                            {
                                Command.DeleteImage(filePath, productImage.Image);
                                image = Command.GetNameImage(file);
                                Command.SaveImage(filePath, image, file, "product");
                                productImage.Image = image;
                                productImage.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.UpdateProductImage(productImage);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // Product and image changes are written in one Save at the end, after any file
                // work has succeeded.
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
                return RedirectToAction("Index");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Each failing entity's type, state and per-property messages are written to the
                // console, then the exception is rethrown with its stack intact.
                foreach (var entityValidationErrors in ex.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                        entityValidationErrors.Entry.Entity.GetType().Name, entityValidationErrors.Entry.State);
                    foreach (var validationError in entityValidationErrors.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"", validationError.PropertyName,
                            validationError.ErrorMessage);
                    }
                }
                throw;
            }
        }

        //
        // POST: /Admin/Interface/IsView

        [HttpPost]
        public ActionResult IsView(bool isView)
        {
            // Same predicate as the CheckNew query in Index, so after this runs that query finds
            // nothing until another matching product appears.
            IEnumerable<Product> products = unitOfWork.ProductRepository.GetProducts()
                .Where(p =>
                    p.Type == 2
                    && (p.IdCustomer != null || p.CreateBy != 1)
                    && (p.IsView == null || p.IsView == false)
                );
            // The query is materialised with ToList before the loop, and each product is saved as
            // it is updated.
            if (products.ToList().Count > 0)
            {
                foreach (var item in products.ToList())
                {
                    item.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(item);
                    unitOfWork.ProductRepository.Save();
                }
            }
            // The reply carries a success flag, the message and a ready-made label element the
            // page can insert as is.
            AlertModel alert = new AlertModel();
            alert.result = true;
            alert.alert = "Đã xem";
            alert.html = "<label class='label label-success'>" + alert.alert + "</label>";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        //
        // POST: /Admin/Interface/IsVip

        [HttpPost]
        public ActionResult IsVip(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            else
            {
                // A nullable bool stays null under !, so null is handled first and becomes true;
                // true becomes false and false becomes true.
                product.IsVip = product.IsVip == null ? true : !product.IsVip;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();

                // The returned string is the full class list for the clicked button, so the page
                // can swap it in directly; the colour class marks the on state.
                return product.IsVip == true
                    ? Json("IsVip btn btn-danger btn-circle")
                    : Json("IsVip btn btn-default btn-circle");
            }
        }

        /// <summary>
        /// Flips TopType with the same null-to-true rule as IsVip and returns the button's new
        /// class list.
        /// </summary>
        [HttpPost]
        public ActionResult TopType(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            else
            {
                // A null TopType becomes true; otherwise the value is inverted.
                product.TopType = product.TopType == null ? true : !product.TopType;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();

                return product.TopType == true
                    ? Json("TopType btn btn-info btn-circle")
                    : Json("TopType btn btn-default btn-circle");
            }
        }

        /// <summary>
        /// Flips IsHot with the same null-to-true rule and returns the button's new class list.
        /// </summary>
        [HttpPost]
        public ActionResult IsHot(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            else
            {
                // A null IsHot becomes true; otherwise the value is inverted.
                product.IsHot = product.IsHot == null ? true : !product.IsHot;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();

                return product.IsHot == true
                    ? Json("IsHot btn btn-warning btn-circle")
                    : Json("IsHot btn btn-default btn-circle");
            }
        }

        /// <summary>
        /// Flips Active with the same null-to-true rule and returns the class list for the status
        /// button.
        /// </summary>
        [HttpPost]
        public ActionResult Active(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            else
            {
                // A null Active becomes true; otherwise the value is inverted.
                product.Active = product.Active == null ? true : !product.Active;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();

                return product.Active == true
                    ? Json("status btn btn-success btn-circle")
                    : Json("status btn btn-default btn-circle");
            }
        }

        /// <summary>
        /// ChildActionOnly means this renders only as a child action inside another view and cannot
        /// be requested directly.
        /// </summary>
        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            var categories = unitOfWork.CategoryRepository.GetCategories();
            // The same category list goes to the partial view both as its model and as
            // ViewBag.IdCategory.
            ViewBag.IdCategory = categories;
            return PartialView(categories);
        }

        /// <summary>
        /// A null sort clears the product's order; any given value is stored as is, and the stored
        /// value is returned.
        /// </summary>
        public JsonResult SaveSort(int id, int? sort)
        {
            // The product is used without a null check, so an unknown id throws on the next line.
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            product.Sort = null;
            if (sort != null)
            {
                product.Sort = sort;
            }
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(product.Sort);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Image files and rows are removed first, then the product row is deleted and saved.
            DeleteProductImage(id);
            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();
            return Json(true);
        }

        /// <summary>
        /// NonAction keeps this public method from being routed as an action; only Delete calls it.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            // For each image row, the original file and its thumb and medium copies are deleted,
            // then all the rows are removed in one call and saved.
            var productImages = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
            foreach (var productImage in productImages)
            {
                var filePath = Server.MapPath("~/Images/interface/" + productId + "/" + productImage.Image);
                Command.DeleteFile(filePath);
                filePath = Server.MapPath("~/Images/interface/" + productId + "/thumb/" + productImage.Image);
                Command.DeleteFile(filePath);
                filePath = Server.MapPath("~/Images/interface/" + productId + "/medium/" + productImage.Image);
                Command.DeleteFile(filePath);
            }
            unitOfWork.ProductImageRepository.DeleteProductImage(productImages);
            unitOfWork.ProductImageRepository.Save();
        }
    }
}
