/*
 * Admin MVC controller for products whose Type is 4. It lists them with optional category and
 * feature filters, creates and edits them from raw form fields, toggles their flag fields over
 * AJAX, sets feature date ranges, and deletes them along with their image files. Every action
 * reads and writes through the one UnitOfWork held by the controller, and each change is committed
 * with a repository Save call before the response is built. Create and edit stamp the id of the
 * user in Session["User"] into the creator and updater fields. Image files sit in a folder named
 * after the product id, so a product must be saved before its image can be stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;

namespace MireTec.Areas.Admin.Controllers
{
    public class AdsController : BaseController
    {
        /// <summary>
        /// Shared by every action of this controller instance; it is set once, by whichever
        /// constructor runs.
        /// </summary>
        private UnitOfWork unitOfWork;
        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork and hands it to the other
        /// constructor, so both paths set the field the same way.
        /// </summary>
        public AdsController(): this(new UnitOfWork())
        {
        }
        /// <summary>
        /// Takes a UnitOfWork from the caller instead of creating one.
        /// </summary>
        public AdsController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        /// <summary>
        /// cateId -1 means all categories; any other value narrows the list to that category.
        /// feetype picks a flag filter: 1 TopType, 2 IsVip, 3 IsHot. Any other value, including the
        /// default 0, keeps the unfiltered type-4 list.
        /// </summary>
        public ActionResult Index(int cateId = -1, int feetype = 0)
        {
            IEnumerable<Product> models;
            try
            {
                // The base list of type-4 products, used as is unless one of the feetype branches
                // below replaces it.
                models = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => (p.Type == 4)) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => (p.Type == 4));

                if (feetype == 1)
                {
                    // Each flag branch rebuilds the query from the repository rather than
                    // narrowing the base list, repeating the cateId choice. For example, cateId 7
                    // with feetype 2 gives type-4 products of category 7 whose IsVip is true.
                    models = cateId == -1
                        ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 4 && p.TopType == true)
                        : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 4 && p.TopType == true);
                }

                if (feetype == 2)
                {
                    models = cateId == -1
                        ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 4 && p.IsVip == true)
                        : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 4 && p.IsVip == true);
                }

                if (feetype == 3)
                {
                    models = cateId == -1
                        ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 4 && p.IsHot == true)
                        : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 4 && p.IsHot == true);
                }

                // True when at least one type-4 product is still unseen (IsView null or false) and
                // either has an IdCustomer or was created by a user other than id 1. This uses the
                // same condition that IsView later marks as seen, across all categories.
                var checkNew = unitOfWork.ProductRepository.GetProducts().Any(p => p.Type == 4 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));
                ViewBag.CheckNew = checkNew;
                ViewBag.CateId = cateId;
            }
            catch (Exception)
            {
                // Any exception while building the list or the ViewBag sends the admin to the Home
                // index instead of showing an error.
                return RedirectToAction("Index", "Home");
            }
            

            return View(models);
        }

        /// <summary>
        /// type 1 sets the TopType dates, 2 the Vip dates and 3 the Hot dates. Any other type
        /// changes no field but still calls update and save and returns true. Dates are read with
        /// DateTime.Parse under the current culture, and text that cannot be parsed throws.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateDate(int productId, string regDate, string expDate, int type)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(productId);

            if (type == 1)
            {
                product.TopTypeReDay = DateTime.Parse(regDate);
                product.TopTypeExDay = DateTime.Parse(expDate);
            }
            else if (type == 2)
            {
                product.VipReDay = DateTime.Parse(regDate);
                product.VipExDay = DateTime.Parse(expDate);
            }
            else if (type == 3)
            {
                product.HotReDay = DateTime.Parse(regDate);
                product.HotExDay = DateTime.Parse(expDate);
            }

            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();

            return Json(true);
        }

        /// <summary>
        /// id defaults to 0 when it is missing from the route, which gives a 404 unless a product
        /// has that id.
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

        /// <summary>
        /// The form only offers active categories, in their Sort order, plus the full province
        /// list.
        /// </summary>
        public ActionResult Create()
        {
            var categories = unitOfWork.CategoryRepository.GetCategories()
                .Where(c => (c.Active == true))
                .OrderBy(c => c.Sort);

            ViewBag.Categories = categories;

            ViewBag.Province = unitOfWork.ProvinceRepository.GetProvinces();

            return View();
        }

        //
        // POST: /Admin/Ads/Create

        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // The session user supplies the creator and updater ids below; this action has no null
            // check on it.
            UserModel user = (UserModel)Session["User"];

            Product product = new Product();
            product.Name = form["Name"].Trim();
            // int.Parse throws if the Category or Province field is missing or not numeric.
            product.IdCategory = int.Parse(form["Category"]);
            product.ProvinceId = int.Parse(form["Province"]);
            // The expiry date is optional. When given, it must be day-month-year with hyphens
            // (dd-MM-yyyy), or ParseExact throws.
            if (!string.IsNullOrEmpty(form["Expdate"]))
            {
                product.ExpDate = DateTime.ParseExact(form["Expdate"], "dd-MM-yyyy", null);
            }

            // New products here are always Type 4 with a zero view count. A checkbox counts as
            // checked only when the form sends "on".
            product.Type = 4;
            product.Viewer = 0;
            product.TopType = form["TopType"] == "on";
            product.IsVip = form["IsVip"] == "on";
            product.IsHot = form["IsHot"] == "on";
            product.Active = (form["Active"] == "on");
            product.IsDeleted = false;
            product.Summary = form["Summary"].Trim();
            product.Description = form["Description"].Trim();
            product.DateCreate = DateTime.Now;
            product.CreateBy = user.Id;
            product.DateUpdate = DateTime.Now;
            product.UpdateBy = user.Id;
            // The product is inserted and saved first so that its generated Id exists; the image
            // folder path and the image row below both depend on it.
            unitOfWork.ProductRepository.InsertProduct(product);
            unitOfWork.ProductRepository.Save();

            // The files parameter only decides whether to look for an upload; the file actually
            // stored is the first one in Request.Files.
            if (files != null)
            {
                try
                {
                    var file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        string savePath = Server.MapPath("~/Images/ads/" + product.Id + "/");
                        // The stored name comes from Common.Command.GetNameImage, not from the
                        // uploaded file name, and that name is what the image row records.
                        string img = Common.Command.GetNameImage(file);
                        Common.Command.SaveImage(savePath, img, file, "product");

                        ProductImage productImage = new ProductImage();
                        productImage.Image = img;
                        productImage.Active = true;
                        productImage.IdProduct = product.Id;
                        productImage.DateCreate = DateTime.Now;
                        productImage.DateUpdate = DateTime.Now;

                        unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                        unitOfWork.ProductTypeRepository.Save();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while saving the image is rethrown. By then the product row is
                    // already committed.
                    throw ex;
                }
            }

            // After a create, control always returns to the list.
            return RedirectToAction("Index", "Ads");
        }

        //
        // GET: /Admin/Ads/Edit/5

        public ActionResult Edit(int id)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);

            if (product == null)
            {
                return HttpNotFound();
            }

            var categories = unitOfWork.CategoryRepository.GetCategories()
                .Where(c => (c.Active == true))
                .OrderBy(c => c.Sort);

            // SingleOrDefault gives null when the product has no image and throws if it has more
            // than one, so the edit page expects at most one image per product.
            var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();

            ViewBag.Province = unitOfWork.ProvinceRepository.GetProvinces();
            ViewBag.ProductImage = productImage;
            ViewBag.Categories = categories;
            
            return View(product);
        }

        //
        // POST: /Admin/Ads/Edit/5

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            try
            {
                UserModel user = (UserModel)Session["User"];

                // The product to edit is found from the hidden Id form field, not from the route.
                int id = int.Parse(form["Id"]);
                Product product = unitOfWork.ProductRepository.GetProductByID(id);
                // Unlike Create, these text fields are stored as sent, without trimming.
                product.Name = form["Name"];
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                product.ProvinceId = int.Parse(form["Province"]);
                if (!string.IsNullOrEmpty(form["Expdate"]))
                {
                    product.ExpDate = DateTime.ParseExact(form["Expdate"], "dd-MM-yyyy", null);
                }
                product.IdCategory = int.Parse(form["Category"]);
                // A null view count is normalized to 0 on edit; an existing count is kept.
                product.Viewer = (product.Viewer == null) ? 0 : product.Viewer;
                product.Type = 4;
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = user.Id;
                if (files != null)
                {
                    try
                    {
                        var file = Request.Files[0];
                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            // img starts as the uploaded file name but is replaced in both
                            // branches by a generated name before use.
                            string savePath, img = file.FileName;

                            savePath = Server.MapPath("~/Images/ads/" + id + "/");
                            var productImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();

                            // If there is no image row yet, the file is saved and a new row is
                            // inserted. Otherwise the row is reused and only its file and name
                            // change.
                            if (productImage == null)
                            {
                                img = Common.Command.GetNameImage(file);
                                Common.Command.SaveImage(savePath, img, file, "product");

                                productImage = new ProductImage();
                                productImage.Image = img;
                                productImage.Active = true;
                                productImage.IdProduct = product.Id;
                                productImage.DateCreate = DateTime.Now;
                                productImage.DateUpdate = DateTime.Now;

                                unitOfWork.ProductImageRepository.InsertProductImage(productImage);
                            }
                            else
                            {
                                // delete old image in server
                                Common.Command.DeleteImage(savePath, productImage.Image);

                                // The new file is saved only after the old file has been deleted,
                                // and the existing row is then pointed at the new name.
                                img = Common.Command.GetNameImage(file);
                                Common.Command.SaveImage(savePath, img, file, "product");

                                productImage.Image = img;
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

                // A single Save after the product and image changes commits the edit; it runs
                // whether or not a file was uploaded.
                unitOfWork.ProductRepository.Save();

                return RedirectToAction("Index");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
            {
                // Each entity that failed validation is written to the console with its type, its
                // state and every failing property and message. The bare throw then rethrows the
                // original exception.
                foreach (var validationErrors in dbEx.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                        validationErrors.Entry.Entity.GetType().Name, validationErrors.Entry.State);
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"", validationError.PropertyName,
                            validationError.ErrorMessage);
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Marks as seen every product matched by the same unseen-product query that Index uses for
        /// CheckNew. Each product is saved one by one. The returned JSON carries a success label as
        /// HTML for the page.
        /// </summary>
        [HttpPost]
        public ActionResult IsView(bool isView)
        {
            IEnumerable<Product> products = unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 4 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));
            // When nothing is unseen, no update runs, but the same success response is still
            // returned.
            if (products.ToList().Count > 0)
            {
                foreach (var product in products.ToList())
                {
                    product.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(product);
                    unitOfWork.ProductRepository.Save();
                }
            }
            AlertModel alert = new AlertModel();
            alert.result = true;
            alert.alert = "Đã xem";
            alert.html = "<label class='label label-success'>"+alert.alert+"</label>";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult TopType(int id)
        {
            var model = unitOfWork.ProductRepository.GetProductByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }

            // Nullable toggle: a null flag becomes true (the negation of null is null, so the ??
            // gives true), true becomes false, and false becomes true.
            model.TopType = !model.TopType ?? true;
            unitOfWork.ProductRepository.UpdateProduct(model);
            unitOfWork.ProductRepository.Save();

            // The response is a CSS class string for the toggle button. The coloured class means
            // the flag is now true and the default class means it is false. IsVip, IsHot and
            // Active below follow the same pattern with their own colours.
            return model.TopType != null && (bool)model.TopType
                ? Json("TopType btn btn-info btn-circle")
                : Json("TopType btn btn-default btn-circle");
        }

        [HttpPost]
        public ActionResult IsVip(int id)
        {
            var model = unitOfWork.ProductRepository.GetProductByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }

            model.IsVip = !model.IsVip ?? true;
            unitOfWork.ProductRepository.UpdateProduct(model);
            unitOfWork.ProductRepository.Save();

            return model.IsVip != null && (bool)model.IsVip
                ? Json("IsVip btn btn-danger btn-circle")
                : Json("IsVip btn btn-default btn-circle");
        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var model = unitOfWork.ProductRepository.GetProductByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }

            model.IsHot = !model.IsHot ?? true;
            unitOfWork.ProductRepository.UpdateProduct(model);
            unitOfWork.ProductRepository.Save();

            return model.IsHot != null && (bool)model.IsHot
                ? Json("IsHot btn btn-warning btn-circle")
                : Json("IsHot btn btn-default btn-circle");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var model = unitOfWork.ProductRepository.GetProductByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }

            model.Active = !model.Active ?? true;
            unitOfWork.ProductRepository.UpdateProduct(model);
            unitOfWork.ProductRepository.Save();

            return model.Active != null && (bool)model.Active
                ? Json("status btn btn-success btn-circle")
                : Json("status btn btn-default btn-circle");
        }

        /// <summary>
        /// Can only be rendered from within another view. It passes the full, unfiltered category
        /// list both as the model and as ViewBag.IdCategory.
        /// </summary>
        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.IdCategory = categories;

            return PartialView(categories);
        }

        /// <summary>
        /// A null sort clears the product's Sort value, and any other value replaces it. The stored
        /// value is returned, so the client sees null after a clear.
        /// </summary>
        public JsonResult SaveSort(int id,int? sort)
        {
            var model = unitOfWork.ProductRepository.GetProductByID(id);
            model.Sort = null;
            if (sort != null)
            {
                model.Sort = sort;
            }
            unitOfWork.ProductRepository.UpdateProduct(model);
            unitOfWork.ProductRepository.Save();

            return Json(model.Sort);
        }

        //
        //POST: /Admin/Ads/Delete/5

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Image files and rows are removed before the product itself.
            DeleteProductImage(id);
            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();

            return Json(true);
        }

        /// <summary>
        /// Hidden from routing, so it can only be called from code. It deletes the original, thumb
        /// and medium copies of each image file, then deletes every image row of the product and
        /// saves.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            var productImages = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
            foreach (var image in productImages)
            {
                string path = Server.MapPath("~/Images/ads/" + productId + "/" + image.Image);
                Common.Command.DeleteFile(path);

                path = Server.MapPath("~/Images/ads/" + productId + "/thumb/" + image.Image);
                Common.Command.DeleteFile(path);

                path = Server.MapPath("~/Images/ads/" + productId + "/medium/" + image.Image);
                Common.Command.DeleteFile(path);
            }

            // The rows are deleted only after all their files have been removed, because each file
            // path is built from the row's image name.
            unitOfWork.ProductImageRepository.DeleteProductImage(productImages);
            unitOfWork.ProductImageRepository.Save();
        }
    }
}
