/*
 * Admin back office for listings stored as products with Type 3, each carrying a domain name. It
 * covers filtered lists, create and edit with domain checks, one image per listing under
 * ~/Images/website/{id}/, flag toggles, deletion, batch rank refresh and a DataTables feed of
 * bids. Every action uses the single unitOfWork field, and changes are written with UpdateProduct
 * or Insert followed by Save. The rank refresh is stateless between calls: the client sends back
 * the id list and counter from the previous reply, and each call handles at most 100 more
 * listings.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Linq;
using MireTec.Areas.Admin.Models;
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;

#endregion

namespace MireTec.Areas.Admin.Controllers
{
    public class WebsiteController : BaseController
    {
        //
        // GET: /Admin/Website/

        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork, so each controller instance
        /// owns one unit of work for the whole request.
        /// </summary>
        public WebsiteController()
            : this(new UnitOfWork())
        {
        }

        /// <summary>
        /// This overload accepts a unit of work from the caller, so a prepared instance can be
        /// passed in place of the default one.
        /// </summary>
        public WebsiteController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        /// <summary>
        /// A cateId of -1 means all categories. A feetype of 1, 2 or 3 narrows to TopType, IsVip or
        /// IsHot; 0 or any other value keeps every Type 3 product.
        /// </summary>
        public ActionResult Index(int cateId = -1, int feetype = 0)
        {
            try
            {
                var listProduct = cateId == -1
                                      ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3)
                                      : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 3);

                // Each feetype branch rebuilds the query from scratch rather than filtering
                // listProduct further, so only the last matching branch counts.
                if (feetype == 1)
                {
                    listProduct = cateId == -1
                                      ? unitOfWork.ProductRepository.GetProducts().Where(
                                          p => p.Type == 3 && p.TopType == true)
                                      : unitOfWork.ProductRepository.GetProducts(cateId).Where(
                                          p => p.Type == 3 && p.TopType == true);
                }
                if (feetype == 2)
                {
                    listProduct = cateId == -1
                                      ? unitOfWork.ProductRepository.GetProducts().Where(
                                          p => p.Type == 3 && p.IsVip == true)
                                      : unitOfWork.ProductRepository.GetProducts(cateId).Where(
                                          p => p.Type == 3 && p.IsVip == true);
                }
                if (feetype == 3)
                {
                    listProduct = cateId == -1
                                      ? unitOfWork.ProductRepository.GetProducts().Where(
                                          p => p.Type == 3 && p.IsHot == true)
                                      : unitOfWork.ProductRepository.GetProducts(cateId).Where(
                                          p => p.Type == 3 && p.IsHot == true);
                }
                // CheckNew is true when any Type 3 listing came from a customer or from a creator
                // other than id 1 and has not been viewed. IsView uses the same test to clear
                // these in bulk.
                bool checkNew =
                    unitOfWork.ProductRepository.GetProducts().Any(
                        p => p.Type == 3 && (p.IdCustomer.HasValue || p.CreateBy != 1) && (!p.IsView.HasValue || p.IsView == false));

                ViewBag.CheckNew = checkNew;
                ViewBag.CateId = cateId;
                return View(listProduct);
            }
            catch (Exception)
            {
                // Any exception while building the list sends the user to Home/Index instead of an
                // error page.
                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// The type chooses which pair of dates is set: 1 for TopType, 2 for Vip, 3 for Hot. Any
        /// other type saves the product unchanged and still returns true.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateDate(int productId, string regDate, string expDate, int type)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(productId);
            if (type == 1)
            {
                // DateTime.Parse uses the server's current culture, and text it cannot read throws
                // before anything is saved.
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
        /// Opening the details page also marks the listing as viewed, so it stops counting toward
        /// CheckNew on the index.
        /// </summary>
        public ActionResult Details(int id = 0)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            if (!product.IsView.HasValue || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }
            return View(product);
        }

        /// <summary>
        /// The numeric fields are set to 0 so that the empty form starts with zeros rather than
        /// blanks.
        /// </summary>
        public ActionResult Create()
        {
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;

            var sourcetypes = unitOfWork.SourceTypeRepository.GetSourceTypes();
            ViewBag.SourceType = sourcetypes;
            var product = new Product();
            product.BounceRate = 0;
            product.BackLink = 0;
            product.Price = 0;
            product.AuctionPrice = 0;
            return View(product);
        }

        //
        // POST: /Admin/Website/Create

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // The session user supplies CreateBy and UpdateBy. If there is no session user,
            // user.Id below throws after the product has been filled in.
            var user = (UserModel) Session["User"];
            var product = new Product();
            product.DomainName = form["DomainName"].Trim();
            product.Name = form["Name"].Trim();
            product.IdCategory = int.Parse(form["Category"]);
            product.SourceTypeId = int.Parse(form["SourceType"]);
            product.Type = 3;

            // Only the text before the first '.' is kept, and commas are removed. For example,
            // "1,500,000.75" becomes "1500000", which parses to 1500000, so any fraction is
            // dropped. An empty field gives 0.
            product.Price = !string.IsNullOrEmpty(form["Price"]) ? double.Parse(form["Price"].Split('.')[0].Replace(",", "")) : 0;
            product.AuctionPrice = !string.IsNullOrEmpty(form["AuctionPrice"]) ? double.Parse(form["AuctionPrice"].Split('.')[0].Replace(",", "")) : 0;
            product.Viewer = 0;
            product.BackLink = int.Parse(form["BackLink"]);
            product.BounceRate = int.Parse(form["BounceRate"]);
            // An HTML checkbox posts "on" when it is ticked and nothing when it is not, so a
            // missing key reads as false.
            product.TopType = form["TopType"] == "on";
            product.IsVip = form["IsVip"] == "on";
            product.IsHot = form["IsHot"] == "on";
            product.Active = form["Active"] == "on";
            product.IsDeleted = false;
            product.Summary = form["Summary"];
            product.Description = form["Description"];
            product.DateCreate = DateTime.Now;
            product.CreateBy = user.Id;
            product.DateUpdate = DateTime.Now;
            product.UpdateBy = user.Id;

            // The dropdown lists are loaded before validation because every error path below
            // returns View(product), and that form needs them again.
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.Categories = categories;

            var sourcetypes = unitOfWork.SourceTypeRepository.GetSourceTypes();
            ViewBag.SourceType = sourcetypes;

            // The pattern needs one or more labels followed by a dot, then a top-level part of 2
            // to 10 letters. A label has 1 to 63 letters, digits or hyphens and cannot start or
            // end with a hyphen. "shop.example.vn" passes; "example" and "-a.com" fail.
            string regcheck = "^([a-zA-Z0-9]([a-zA-Z0-9\\-]{0,61}[a-zA-Z0-9])?\\.)+[a-zA-Z]{2,10}$";
            if (!Regex.IsMatch(product.DomainName, regcheck))
            {
                // The message carries HTML and goes through TempData, so the view must render it
                // without encoding to show the bold name.
                TempData["error"] = "Lỗi định dạng tên trang web: <b>" + product.DomainName + "</b>";
                return View(product);
            }

            // A domain already used by another Type 3 product is rejected before anything is
            // inserted.
            bool checkPro =
                unitOfWork.ProductRepository.GetProducts().Any(
                    p => p.DomainName == product.DomainName && p.Type == 3);
            if (checkPro)
            {
                TempData["error"] = "Đã tồn tại tên trang web: <b>" + product.DomainName + "</b>";
                return View(product);
            }

            // AuctionPrice must be positive, but Price may stay 0.
            if (product.AuctionPrice <= 0)
            {
                TempData["error"] = "Vui lòng nhập giá lớn hơn 0";
                return View(product);
            }

            // The product is saved before the image is handled so that product.Id has its
            // generated value for the image folder path and for IdProduct.
            unitOfWork.ProductRepository.InsertProduct(product);
            unitOfWork.ProductRepository.Save();

            // The files parameter only decides whether upload runs; the file actually saved is the
            // first entry in Request.Files.
            if (files != null)
            {
                try
                {
                    var file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // Each product has its own image folder, named by its id.
                        string path = Server.MapPath("~/Images/website/" + product.Id + "/");
                        string name = Command.GetNameImage(file);
                        Command.SaveImage(path, name, file, "product");

                        var pi = new ProductImage();
                        pi.Image = name;
                        pi.Active = true;
                        pi.IdProduct = product.Id;
                        pi.DateCreate = DateTime.Now;
                        pi.DateUpdate = DateTime.Now;
                        unitOfWork.ProductImageRepository.InsertProductImage(pi);
                        unitOfWork.ProductTypeRepository.Save();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // The redirect after success means that refreshing the page does not post the form
            // again.
            return RedirectToAction("Index", "Website");
        }

        //
        // GET: /Admin/Website/Edit/5

        public ActionResult Edit(int id)
        {
            // Like Details, opening the edit page marks the listing as viewed.
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }

            if (!product.IsView.HasValue || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }

            var categories = unitOfWork.CategoryRepository.GetCategories();
            // SingleOrDefault expects at most one image per product; two or more image rows make
            // it throw InvalidOperationException.
            var image = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();

            ViewBag.ProductImage = image;
            ViewBag.Categories = categories;
            var sourcetypes = unitOfWork.SourceTypeRepository.GetSourceTypes();
            ViewBag.SourceType = sourcetypes;
            return View(product);
        }

        //
        // POST: /Admin/Website/Edit/5

        [HttpPost]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            // Only entity validation errors are caught here; any other exception from the body
            // propagates unchanged.
            try
            {
                var user = (UserModel) Session["User"];
                int productId = int.Parse(form["Id"]);
                var product = unitOfWork.ProductRepository.GetProductByID(productId);
                // Unlike Create, the name and domain are not trimmed, so surrounding spaces make
                // the domain check below fail.
                product.Name = form["Name"];
                product.DomainName = form["DomainName"];
                product.Price = !string.IsNullOrEmpty(form["Price"]) ? double.Parse(form["Price"].Split('.')[0].Replace(",", "")) : 0;
                product.AuctionPrice = !string.IsNullOrEmpty(form["AuctionPrice"]) ? double.Parse(form["AuctionPrice"].Split('.')[0].Replace(",", "")) : 0;
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                product.IdCategory = int.Parse(form["Category"]);
                // The edit form posts the source type under the key "SourceTypeId", while the
                // create form uses "SourceType".
                product.SourceTypeId = int.Parse(form["SourceTypeId"]);

                // A null Viewer count becomes 0, and an existing count is kept.
                product.Viewer = !product.Viewer.HasValue ? 0 : product.Viewer;
                product.Type = 3;
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = user.Id;

                var categories = unitOfWork.CategoryRepository.GetCategories();
                ViewBag.Categories = categories;

                var sourcetypes = unitOfWork.SourceTypeRepository.GetSourceTypes();
                ViewBag.SourceType = sourcetypes;

                string regcheck = "^([a-zA-Z0-9]([a-zA-Z0-9\\-]{0,61}[a-zA-Z0-9])?\\.)+[a-zA-Z]{2,10}$";
                // The fields above are already changed on the loaded product, but the error paths
                // return before Save, so nothing is written.
                if (!Regex.IsMatch(product.DomainName, regcheck))
                {
                    TempData["error"] = "Lỗi định dạng tên trang web: <b>" + product.DomainName + "</b>";
                    return View(product);
                }
                // The duplicate check leaves out the product being edited, so keeping the same
                // domain is allowed.
                bool checkPro =
                    unitOfWork.ProductRepository.GetProducts().Any(
                        p => p.DomainName == product.DomainName && p.Type == 3 && p.Id != productId);
                if (checkPro)
                {
                    TempData["error"] = "Đã tồn tại tên trang web: <b>" + product.DomainName + "</b>";
                    return View(product);
                }
                if (product.AuctionPrice <= 0)
                {
                    TempData["error"] = "Vui lòng nhập giá lớn hơn 0";
                    return View(product);
                }

                if (files != null)
                {
                    try
                    {
                        var file = Request.Files[0];
                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            string name = file.FileName;
                            string path = Server.MapPath("~/Images/website/" + productId + "/");

                            var exim =
                                unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId).
                                    SingleOrDefault();

                            // Without an existing image row a new one is created; otherwise the
                            // old file is deleted and the same row is given the new file name.
                            if (exim == null)
                            {
                                name = Command.GetNameImage(file);
                                Command.SaveImage(path, name, file, "product");

                                exim = new ProductImage();
                                exim.Image = name;
                                exim.Active = true;
                                exim.IdProduct = product.Id;

                                exim.DateCreate = DateTime.Now;
                                exim.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.InsertProductImage(exim);
                            }
                            else
                            {
                                Command.DeleteImage(path, exim.Image);

                                name = Command.GetNameImage(file);
                                Command.SaveImage(path, name, file, "product");

                                exim.Image = name;
                                exim.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.UpdateProductImage(exim);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // One Save at the end writes the product changes and the image insert or update
                // together.
                unitOfWork.ProductRepository.Save();

                return RedirectToAction("Index");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException err)
            {
                // Each failing entity and its property errors are written to the console, and the
                // bare throw rethrows the original exception with its stack.
                foreach (var eve in err.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                                      eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (var ve in eve.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",
                                          ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Every pending new listing, by the same test as CheckNew on the index, is marked viewed
        /// and saved one at a time. The reply is a fixed "viewed" alert with label HTML.
        /// </summary>
        [HttpPost]
        public ActionResult IsView(bool isView)
        {
            var products =
                unitOfWork.ProductRepository.GetProducts().Where(
                    p => p.Type == 3 && (p.IdCustomer.HasValue || p.CreateBy != 1) && (!p.IsView.HasValue || p.IsView == false));

            if (products.ToList().Count > 0)
            {
                // The query is turned into a list before the loop, so the entities are updated
                // while walking a fixed list rather than a live query.
                foreach (var product in products.ToList())
                {
                    product.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(product);
                    unitOfWork.ProductRepository.Save();
                }
            }
            var alert = new AlertModel
                            {
                                result = true,
                                alert = "Đã xem",
                                html = "<label class='label label-success'>" + "Đã xem" + "</label>"
                            };

            return Json(alert, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// A null IsVip becomes true; otherwise it flips. The reply is the CSS class string the
        /// button should switch to.
        /// </summary>
        [HttpPost]
        public ActionResult IsVip(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // For example, null gives true, true gives false and false gives true.
            product.IsVip = product.IsVip.HasValue ? !product.IsVip : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return product.IsVip == true ? Json("IsVip btn btn-danger btn-circle") : Json("IsVip btn btn-default btn-circle");
        }

        /// <summary>
        /// TopType follows the same toggle and reply pattern as IsVip, with its own button classes.
        /// </summary>
        [HttpPost]
        public ActionResult TopType(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            product.TopType = product.TopType.HasValue ? !product.TopType : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return product.TopType == true ? Json("TopType btn btn-info btn-circle") : Json("TopType btn btn-default btn-circle");
        }

        /// <summary>
        /// IsHot follows the same toggle and reply pattern as IsVip, with its own button classes.
        /// </summary>
        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            product.IsHot = product.IsHot.HasValue ? !product.IsHot : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return product.IsHot == true ? Json("IsHot btn btn-warning btn-circle") : Json("IsHot btn btn-default btn-circle");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            product.Active = product.Active.HasValue ? !product.Active : true;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            // Active tests HasValue before Value, but after the toggle above it is never null.
            return product.Active.HasValue && product.Active.Value
                       ? Json("status btn btn-success btn-circle")
                       : Json("status btn btn-default btn-circle");
        }

        /// <summary>
        /// ChildActionOnly means this category list can only be rendered from inside another view,
        /// not requested by URL.
        /// </summary>
        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            var categorydb = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.IdCategory = categorydb;
            return PartialView(categorydb);
        }

        /// <summary>
        /// A null sort clears the stored order and a value replaces it. The reply echoes what was
        /// saved.
        /// </summary>
        public JsonResult SaveSort(int id, int? sort)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            product.Sort = null;
            if (sort.HasValue)
            {
                product.Sort = sort;
            }
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return Json(product.Sort);
        }

        //
        // POST: /Admin/Website/Delete/5

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // The image files and rows are removed first, and only then the product row, each with
            // its own Save.
            DeleteProductImage(id);
            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();
            return Json(true);
        }

        /// <summary>
        /// NonAction keeps this public helper from being reachable as a route.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            // For each image row, the file with that name is deleted from the product folder and
            // from its thumb and medium subfolders. Then all the rows are deleted in one call.
            var existing = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
            foreach (var item in existing)
            {
                string path = Server.MapPath("~/Images/website/" + productId + "/" + item.Image);
                Command.DeleteFile(path);

                path = Server.MapPath("~/Images/website/" + productId + "/thumb/" + item.Image);
                Command.DeleteFile(path);

                path = Server.MapPath("~/Images/website/" + productId + "/medium/" + item.Image);
                Command.DeleteFile(path);
            }
            unitOfWork.ProductImageRepository.DeleteProductImage(existing);
            unitOfWork.ProductImageRepository.Save();
        }

        /// <summary>
        /// The list shows at most 1000 Type 3 products, ordered by Viewer and then by DateCreate,
        /// both highest first.
        /// </summary>
        [HttpGet]
        public ActionResult PageRank(int cateId = -1)
        {
            try
            {
                var products = cateId == -1
                                   ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3).OrderByDescending
                                         (p => p.Viewer).ThenByDescending(p => p.DateCreate).Take(1000)
                                   : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == 3)
                                         .OrderByDescending(p => p.Viewer).ThenByDescending(p => p.DateCreate).Take(
                                             1000);

                ViewBag.CateId = cateId;
                return View(products);
            }
            catch (Exception)
            {
                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// One batch of rank refresh. Reply codes are 1 when a batch ran (message holds the updated
        /// idList), 2 when nothing is left or countTimer is 10 or more, and 0 on any exception.
        /// </summary>
        [HttpPost]
        public JsonResult PageRank(int optionType, string idList, int countTimer)
        {
            try
            {
                var dicPageRank = new Dictionary<int, int>();
                var dicAlexaRank = new Dictionary<int, int>();
                bool isUpdate = false;

                // idList is a '|'-separated list of ids already handled. A trailing '|' or an
                // empty idList leaves an empty entry, which matches no id.
                string[] checkedId = idList.Split('|');
                // countTimer caps the number of batches: from the tenth call on, the reply is 2
                // without any lookups.
                if (countTimer < 10)
                {
                    // products stays a deferred query, so Count and each foreach below run it
                    // against the database again. It selects up to 100 listings not yet in idList,
                    // highest Viewer first.
                    var products = unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == 3 && !checkedId.Contains(p.Id.ToString())).OrderByDescending
                        (p => p.Viewer).ThenByDescending(p => p.DateCreate).Take(100).Select(p => new {p.Id, p.DomainName});
                    if (products.Count() == 0)
                    {
                        var jsonm = new JsonModel();
                        jsonm.result = 2;
                        return Json(jsonm, JsonRequestBehavior.AllowGet);
                    }

                    // optionType 1 fetches page rank only, 2 Alexa rank only and 3 both. Any other
                    // value makes no lookups, leaves isUpdate false and returns result 1 with
                    // idList unchanged.
                    if (optionType == 1)
                    {
                        foreach (var p in products)
                        {
                            int pagerank = GetPageRank(p.DomainName);
                            dicPageRank.Add(p.Id, pagerank);
                            isUpdate = true;
                        }
                    }
                    else if (optionType == 2)
                    {
                        foreach (var p in products)
                        {
                            int alexaRank = GetAlexaRank(p.DomainName);
                            dicAlexaRank.Add(p.Id, alexaRank);
                            isUpdate = true;
                        }
                    }
                    else if (optionType == 3)
                    {
                        foreach (var p in products)
                        {
                            int pagerank = GetPageRank(p.DomainName);
                            int alexaRank = GetAlexaRank(p.DomainName);

                            dicPageRank.Add(p.Id, pagerank);
                            dicAlexaRank.Add(p.Id, alexaRank);
                            isUpdate = true;
                        }
                    }

                    // A rank that was not fetched keeps its stored value, so with option 1
                    // AlexaPageRank is left as it was. Each product is saved on its own.
                    if (isUpdate)
                    {
                        foreach (var p in products)
                        {
                            var pro = unitOfWork.ProductRepository.GetProductByID(p.Id);
                            pro.GooglePageRank = dicPageRank.ContainsKey(p.Id)
                                                     ? dicPageRank[p.Id]
                                                     : pro.GooglePageRank;
                            pro.AlexaPageRank = dicAlexaRank.ContainsKey(p.Id)
                                                    ? dicAlexaRank[p.Id]
                                                    : pro.AlexaPageRank;

                            unitOfWork.ProductRepository.UpdateProduct(pro);
                            unitOfWork.ProductRepository.Save();
                            // Appending the id means the next call skips this listing. For
                            // example, "" becomes "12|15|" after products 12 and 15.
                            idList += p.Id + "|";
                        }
                    }
                    var jsonModel = new JsonModel();
                    jsonModel.result = 1;
                    jsonModel.message = idList;
                    return Json(jsonModel, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    var jsonModel = new JsonModel();
                    jsonModel.result = 2;
                    return Json(jsonModel, JsonRequestBehavior.AllowGet);
                }
                
            }
            catch (Exception) // error
            {
                var jsonModel = new JsonModel();
                jsonModel.result = 0;
                return Json(jsonModel, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The request URL is the AlexaRankAddress app setting plus a query carrying the domain.
        /// The reply is read as XML, and the RANK attribute of the first COUNTRY element is the
        /// result.
        /// </summary>
        private int GetAlexaRank(string domain)
        {
            int alexarank = 0;
            try
            {
                string url = string.Format(System.Configuration.ConfigurationManager.AppSettings["AlexaRankAddress"] + "/data?cli=10&dat=snbamz&url={0}", domain);
                // With DTD processing prohibited, a reply that declares a DTD throws, and the
                // catch below turns that into -1.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit };
                XDocument xEle;
                using (var reader = XmlReader.Create(url, settings))
                {
                    xEle = XDocument.Load(reader);
                }

                // A POPULARITY element without a TEXT attribute throws here, which also ends in
                // -1.
                string popularityText = xEle.Descendants("POPULARITY").Select(node => node.Attribute("TEXT").Value).
                    FirstOrDefault();

                string text = xEle.Descendants("COUNTRY").Select(node => node.Attribute("RANK").Value).FirstOrDefault
                    ();
                // A missing COUNTRY element gives null text, so TryParse fails and the result is
                // -1, the same as any error.
                if (!int.TryParse(text, out alexarank))
                    alexarank = -1;
                return alexarank;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// The request URL is the GoogleRankAddress app setting with a ch checksum from ComputeHash
        /// of the raw url and q=info: followed by UrlEncode of the url.
        /// </summary>
        public static int GetPageRank(string url)
        {
            int pageRank = -1;
            try
            {
                url = string.Format(
                    System.Configuration.ConfigurationManager.AppSettings["GoogleRankAddress"] + "/tbr?client=navclient-auto&features=Rank&ch={0}&q=info:{1}",
                    ComputeHash(url), UrlEncode(url));

                var webRequest = (HttpWebRequest) WebRequest.Create(url);

                string resultXml;
                using (var response = webRequest.GetResponse())
                using (var sr = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    resultXml = sr.ReadToEnd();
                }
                // The reply must split into exactly three parts on ':', and the last part is
                // parsed as the rank. For example, "x:y:5" gives 5; any other shape leaves -1.
                string[] splitHalf = resultXml.Split(':');

                if (splitHalf.Length == 3)
                    pageRank = Int32.Parse(splitHalf[splitHalf.Length - 1]);
            }
            catch (Exception)
            {
                //Page rank isn't contained in the toolbar response, so return PageRank of -1 for unknown
            }
            return pageRank;
        }

        /// <summary>
        /// Letters, digits and the characters ()*-_.! are kept, and a space becomes '+'. Anything
        /// else becomes %XX of the char's low byte, so "a b/c" becomes "a+b%2Fc", and a char above
        /// 255 loses its high byte.
        /// </summary>
        private static string UrlEncode(string url)
        {
            var result = new StringBuilder();

            foreach (char symbol in url)
            {
                if ((symbol >= 'a') && (symbol <= 'z') || (symbol >= 'A') && (symbol <= 'Z') ||
                    (symbol >= '0') && (symbol <= '9'))
                    result.Append(symbol);
                else if (symbol == ' ')
                    result.Append('+');
                else if ("()*-_.!".IndexOf(symbol) >= 0)
                    result.Append(symbol);
                else
                    result.AppendFormat("%{0:X2}", (byte) symbol);
            }
            return result.ToString();
        }

        /// <summary>
        /// The input is prefixed with "info:" and read 12 chars at a time into three uint sums,
        /// four chars each, at shifts 0, 8, 16 and 24. Mix runs after every block and once at the
        /// end. The result is "6" followed by c in decimal.
        /// </summary>
        private static string ComputeHash(string url)
        {
            uint a, b;
            uint c = 0xE6359A60;
            int k = 0, len;

            url = string.Format("info:{0}", url);
            a = b = 0x9E3779B9;
            len = url.Length;

            // The arithmetic relies on uint wraparound. A char above 255 spills into the next
            // byte's position because whole char values are shifted.
            while (len >= 12)
            {
                a += (uint) (url[k + 0] + (url[k + 1] << 8) + (url[k + 2] << 16) + (url[k + 3] << 24));
                b += (uint) (url[k + 4] + (url[k + 5] << 8) + (url[k + 6] << 16) + (url[k + 7] << 24));
                c += (uint) (url[k + 8] + (url[k + 9] << 8) + (url[k + 10] << 16) + (url[k + 11] << 24));

                Mix(ref a, ref b, ref c);
                k += 12;
                len -= 12;
            }

            // The full length is added to the low byte of c, which is why the tail below fills c
            // only from shift 8 upward.
            c += (uint) url.Length;

            // Each case falls through to the next lower one, so every leftover char is added. For
            // "info:a.vn", len is 9: 'n' goes into c at shift 8, "a.v" and ':' into b, and "info"
            // into a.
            switch (len)
            {
                case 11:
                    c += (uint) (url[k + 10] << 24);
                    goto case 10;
                case 10:
                    c += (uint) (url[k + 9] << 16);
                    goto case 9;
                case 9:
                    c += (uint) (url[k + 8] << 8);
                    goto case 8;
                case 8:
                    b += (uint) (url[k + 7] << 24);
                    goto case 7;
                case 7:
                    b += (uint) (url[k + 6] << 16);
                    goto case 6;
                case 6:
                    b += (uint) (url[k + 5] << 8);
                    goto case 5;
                case 5:
                    b += url[k + 4];
                    goto case 4;
                case 4:
                    a += (uint) (url[k + 3] << 24);
                    goto case 3;
                case 3:
                    a += (uint) (url[k + 2] << 16);
                    goto case 2;
                case 2:
                    a += (uint) (url[k + 1] << 8);
                    goto case 1;
                case 1:
                    a += url[k + 0];
                    break;
            }

            Mix(ref a, ref b, ref c);
            return string.Format("6{0}", c);
        }

        /// <summary>
        /// This is a fixed sequence of nine steps: each subtracts the other two values and then
        /// XORs in a shifted third. Changing any shift or the order changes every checksum
        /// ComputeHash produces.
        /// </summary>
        private static void Mix(ref uint a, ref uint b, ref uint c)
        {
            a -= b;
            a -= c;
            a ^= (c >> 13);
            b -= c;
            b -= a;
            b ^= (a << 8);
            c -= a;
            c -= b;
            c ^= (b >> 13);
            a -= b;
            a -= c;
            a ^= (c >> 12);
            b -= c;
            b -= a;
            b ^= (a << 16);
            c -= a;
            c -= b;
            c ^= (b >> 5);
            a -= b;
            a -= c;
            a ^= (c >> 3);
            b -= c;
            b -= a;
            b ^= (a << 10);
            c -= a;
            c -= b;
            c ^= (b >> 15);
        }

        #region QUẢN LÝ ĐƠN HÀNG

        /// <summary>
        /// The sId request value is the listing id. Bids are ordered by price, highest first.
        /// Search matches the customer name in lower case, a dd/MM/yyyy date, or the raw price.
        /// Sort column 0 is name, 1 is date, and any other value is price, all compared as strings.
        /// </summary>
        public ActionResult AjaxHandlerOrder(jQueryDataTableParamModel param)
        {
            // Without an sId request value the action returns false instead of table data.
            if (!string.IsNullOrEmpty(Request["sId"]))
            {
                // A non-numeric sId makes int.Parse throw.
                var orders =
                    unitOfWork.OrderDomainListRepository.GetOderDomainListByProductID(int.Parse(Request["sId"])).
                        OrderByDescending(c => c.OrderPrice);

                IEnumerable<OrderDomainList> filteredOrder;
                if (!string.IsNullOrEmpty(param.sSearch))
                {
                    // Only the customer name is matched case-insensitively; the date and price
                    // searches are plain substring matches on the formatted text.
                    filteredOrder =
                        orders.Where(
                            c =>
                            c.Customer.Name.ToLower().Contains(param.sSearch.ToLower()) ||
                            ((c.RegOrder.HasValue ? c.RegOrder.Value.ToString("dd/MM/yyyy") : "").Contains(param.sSearch)) ||
                            ((c.OrderPrice.HasValue ? c.OrderPrice.ToString() : "").Contains(param.sSearch))).
                            OrderByDescending(c => c.OrderPrice);
                }
                else
                {
                    filteredOrder = orders;
                }

                // Because every key is a string, prices sort by text: ascending puts "1000" before
                // "900". Dates sort day first.
                var sortColumnIndex = Convert.ToInt32(Request["iSortCol_0"]);
                Func<OrderDomainList, string> orderingFunction =
                    (c => sortColumnIndex == 0 ? c.Customer.Name : (sortColumnIndex == 1 ? (c.RegOrder.HasValue ? c.RegOrder.Value.ToString("dd/MM/yyyy") : "") : c.OrderPrice.ToString()));

                var sortDirection = Request["sSortDir_0"];
                // Any direction other than "asc", including a missing one, sorts descending.
                filteredOrder = sortDirection == "asc"
                                    ? filteredOrder.OrderBy(orderingFunction)
                                    : filteredOrder.OrderByDescending(orderingFunction);

                // iDisplayStart is the number of rows skipped and iDisplayLength the page size,
                // both taken from the DataTables request.
                var displayedOrders =
                    filteredOrder.Skip(param.iDisplayStart).Take(param.iDisplayLength);
                // Each row is an array of three strings in column order. The "#,###" format turns
                // 1500000 into "1,500,000" with the culture's group separator, and turns 0 into an
                // empty string.
                var result = from c in displayedOrders
                             select new[]
                                        {
                                            c.Customer.Name,
                                            c.RegOrder.HasValue ? c.RegOrder.Value.ToString("dd/MM/yyyy") : "",
                                            c.OrderPrice.HasValue ? c.OrderPrice.Value.ToString("#,###") : ""
                                        };

                // iTotalRecords counts every bid for the listing, and iTotalDisplayRecords counts
                // the bids left after searching. sEcho is sent back as received so the table can
                // match the reply to its request.
                return Json(new
                                {
                                    sEcho = param.sEcho,
                                    iTotalRecords = orders.ToList().Count(),
                                    iTotalDisplayRecords = filteredOrder.ToList().Count(),
                                    aaData = result
                                }, JsonRequestBehavior.AllowGet);
            }
            return Json(false);
        }

        /// <summary>
        /// The model binder fills this class from request values whose names match the properties;
        /// the sort column and direction are read from Request directly.
        /// </summary>
        public class jQueryDataTableParamModel
        {
            public string sEcho { get; set; }
            public string sSearch { get; set; }
            public int iDisplayLength { get; set; }
            public int iDisplayStart { get; set; }
            public int iColumns { get; set; }
            public int iSortingCols { get; set; }
            public string sColumns { get; set; }
        }

        #endregion QUẢN LÝ ĐƠN HÀNG
    }
}
