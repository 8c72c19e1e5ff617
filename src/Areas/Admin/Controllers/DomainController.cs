/*
 * Admin controller that manages two kinds of domain records: Product rows of type TenMienRaoBan,
 * which carry prices, flags and an optional image, and DomainWarehouse rows, which are bare domain
 * names grouped by a DomainType category. Every action works through the one UnitOfWork held in a
 * field and calls a repository Save after each change. The POST Create action either inserts one
 * Product through DomainCeate or a batch of DomainWarehouse rows through OtherDomainCeate, chosen
 * by the CheckCategory checkbox, after regex and duplicate checks. Small POST actions toggle
 * single flags and return CSS class strings for the clicked button, and the two AjaxHandler
 * actions answer server-side paging requests from jQuery DataTables grids. Audit fields take the
 * acting user from Session["User"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Common;
using MireTec.Models;
using MireTec.Areas.Admin.Models;
using System.Text.RegularExpressions;

namespace MireTec.Areas.Admin.Controllers
{
    public class DomainController : BaseController
    {
        /// <summary>
        /// Shared by every action of one controller instance; it is assigned only in the
        /// constructors, so all repositories used in a request go through the same unit of work.
        /// </summary>
        private UnitOfWork unitOfWork;
        /// <summary>
        /// MVC's default activator calls this parameterless constructor, which builds a fresh
        /// UnitOfWork; the other constructor lets a caller such as a test pass its own.
        /// </summary>
        public DomainController()
            : this(new UnitOfWork())
        {
        }

        public DomainController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        //
        // GET: /Domain/

        [HttpGet]
        public ActionResult Index(int cateId= -1, int feetype=0)
        {
            IEnumerable<Product> domains;
            try
            {
                // Base query for feetype 0 and for any feetype outside 1–3. The ifs below replace
                // this query instead of narrowing it, so each branch repeats the Type filter and
                // the cateId choice. Example: cateId=-1, feetype=2 gives every TenMienRaoBan
                // product with IsVip true.
                domains = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == ProductType.TenMienRaoBan) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == ProductType.TenMienRaoBan);
                if (feetype == 1)
                {
                    domains = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == ProductType.TenMienRaoBan && p.TopType == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == ProductType.TenMienRaoBan && p.TopType == true);
                }
                if (feetype == 2)
                {
                    domains = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == ProductType.TenMienRaoBan && p.IsVip == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == ProductType.TenMienRaoBan && p.IsVip == true);
                }
                if (feetype == 3)
                {
                    domains = cateId == -1 ? unitOfWork.ProductRepository.GetProducts().Where(p => p.Type == ProductType.TenMienRaoBan && p.IsHot == true) : unitOfWork.ProductRepository.GetProducts(cateId).Where(p => p.Type == ProductType.TenMienRaoBan && p.IsHot == true);
                }

                // Ignores cateId and feetype. It is true when any TenMienRaoBan product is
                // unviewed (IsView null or false) and either has a customer or was created by a
                // user other than Id 1. The IsView action clears exactly this set, and Details and
                // Edit clear it one product at a time.
                var isNew = unitOfWork.ProductRepository.GetProducts().Any(
                       p => p.Type == ProductType.TenMienRaoBan && (p.IdCustomer != null || p.CreateBy != 1) &&
                           (p.IsView == null || p.IsView == false));

              

                ViewBag.CheckNew = isNew;
                ViewBag.CateId = cateId;
                return View(domains);
            }
            catch (Exception)
            {
                // Any exception raised while the queries above run sends the admin to the Home
                // index instead of showing an error page.
                return RedirectToAction("Index", "Home");
            }
        }

        [HttpPost]
        public ActionResult UpdateDate(int productId, string regDate, string expDate, int type)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(productId);
            // type 1 sets the TopType dates, 2 the Vip dates and 3 the Hot dates. Any other value
            // saves the product unchanged. DateTime.Parse uses the current culture, and a bad
            // string throws here because there is no catch.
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

        //
        // GET: /Domain/Details/5

        public ActionResult Details(int id = 0)
        {
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // The first time a product is opened, it is marked as viewed and saved, so it no
            // longer counts toward ViewBag.CheckNew in Index. The save is skipped when the flag is
            // already true.
            if (product.IsView == null || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }
            return View(product);
        }

        //
        // GET: /Domain/Create

        public ActionResult Create()
        {
            // The Create view needs the category list for its dropdowns, and the model starts with
            // Price 0 so the price field is not blank.
            var categories = unitOfWork.CategoryRepository.GetCategories();

            ViewBag.Categories = categories;
            var dm = new DomainModel();
            dm.Price = 0;
            return View(dm);
        }

        //
        // POST: /Domain/Create

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
            // One or more labels followed by a dot, then a top-level part of 2–10 letters. Each
            // label is 1–63 letters, digits or hyphens and cannot start or end with a hyphen.
            // Example: "my-site.com.vn" matches, while "-a.com" and "site" do not. Edit and
            // EditOther use the same pattern.
            var pattern = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";
            var dm = new DomainModel();
            // Categories are loaded before the try, so every View(dm) returned below, including
            // the one from the catch, can render its dropdowns.
            var categories = unitOfWork.CategoryRepository.GetCategories();

            ViewBag.Categories = categories;
            try
            {
                // A checked box posts "on". When it is set, the batch fields DomainName1 and
                // Category1 are read for DomainWarehouse rows. Otherwise the single-product fields
                // DomainName and Category are read.
                dm.CheckCategory = form["CheckCategory"] == "on";
                var domainName = dm.CheckCategory ? form["DomainName1"].Trim() : form["DomainName"].Trim();
                dm.Name = form["Name"].Trim();
                dm.Age = string.IsNullOrEmpty(form["Age"]) ? 0 : int.Parse(form["Age"]);
                // Keeps the text before the first '.' and strips commas, so "1,500,000.50" becomes
                // "1500000" and then 1500000. The fraction is dropped, and non-numeric text throws
                // a FormatException that the catch below handles.
                dm.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
                dm.AuctionPrice = string.IsNullOrEmpty(form["AuctionPrice"]) ? 0 : double.Parse(form["AuctionPrice"].Split('.')[0].Replace(",", ""));
                dm.Summary = form["Summary"];
                dm.Description = form["Description"];
                dm.CategoryType = dm.CheckCategory ? int.Parse(form["Category1"]) : int.Parse(form["Category"]);
                dm.TopType = form["TopType"] == "on";
                dm.IsVip = form["IsVip"] == "on";
                dm.IsHot = form["IsHot"] == "on";
                dm.IsActive = form["Active"] == "on";
                // Only an empty string skips parsing. Any other text must parse as a date in the
                // current culture, or the catch reports a processing error.
                if(form["RegisterDate"]!="")
                {
                    dm.RegisterDate = DateTime.Parse(form["RegisterDate"]);
                }
                if (form["ExpiredDate"] != "")
                {
                    dm.ExpiredDate = DateTime.Parse(form["ExpiredDate"]);
                }
                // Read after ExpiredDate, so when both fields are filled, ExpiredDate1 wins.
                if (form["ExpiredDate1"] != "")
                {
                    dm.ExpiredDate = DateTime.Parse(form["ExpiredDate1"]); // Nhóm tên miền tự do
                }                
                // Week stays at its default unless Week1 has text, and OtherDomainCeate copies it
                // only for FreeDomain.
                if(!string.IsNullOrEmpty(form["Week1"]))
                {
                    dm.Week = int.Parse(form["Week1"]); // số tuần 
                }
                
                // Kiem tra ca domain Name

                if (dm.CheckCategory)
                {
                    // Loads the existing names of the chosen category once into an array, so each
                    // entered line is looked up in memory instead of querying per line.
                    var domains = unitOfWork.DomainWarehouseRepository.GetDomains().Where(p => p.Type == dm.CategoryType).Select(p => p.DomainName).ToArray();
                    var arrDomainName = new string[] { };
                    if (domainName.Substring(domainName.Length - 1).Contains("\r\n"))
                    {
                        arrDomainName = Regex.Split(domainName.Substring(0, domainName.Length - 1), "\r\n");
                    }
                    else
                    {
                        // The textarea holds one name per line. Example: "a.com\r\nb.vn" splits
                        // into ["a.com", "b.vn"].
                        arrDomainName = Regex.Split(domainName, "\r\n");
                    }
                    var strError = "";
                    var strErrorFormat = "";

                    // Lines are compared after trimming, so " a.com" and "a.com" count as the same
                    // name. One duplicate rejects the whole batch before any row is saved.
                    var isDuplicate = arrDomainName.GroupBy(a => a.Trim()).Any(c => c.Count() > 1);
                    if (isDuplicate)
                    {
                        TempData["error"] = "Nhập trùng dữ liệu! Vui lòng kiểm tra lại";
                        TempData["chkCategory"] = dm.CheckCategory;
                        dm.DomainName = form["DomainName1"].Trim();
                        return View(dm);
                    }
                    // Collects every badly formatted name and every already-stored name into two
                    // lists instead of stopping at the first, so one message can show them all.
                    // Names are HTML-encoded because the message is rendered with <b> markup.
                    foreach (var item in arrDomainName)
                    {
                        var isUrl = Regex.IsMatch(item.Trim(), pattern);
                        if (!isUrl)
                        {
                            strErrorFormat = strErrorFormat + HttpUtility.HtmlEncode(item.Trim()) + ",\r";
                        }

                        // Exact, case-sensitive match of the line as split against the stored
                        // names of the same category.
                        var isFlag = domains.Contains(item);
                        if (isFlag)
                        {
                            strError = strError + HttpUtility.HtmlEncode(item.Trim()) + ",\r";
                        }
                    }
                    
                    // Nothing is inserted unless every line passes both checks. OtherDomainCeate
                    // saves each row on its own, so an exception partway through leaves the
                    // earlier rows stored.
                    if (string.IsNullOrEmpty(strError) && string.IsNullOrEmpty(strErrorFormat))
                    {
                        
                        foreach (var item in arrDomainName)
                        {
                            // The same model is reused for every line, and only DomainName changes
                            // between inserts.
                            dm.DomainName = item.Trim();
                            OtherDomainCeate(dm);
                        }
                    }
                    else
                    {
                        // Format errors are reported ahead of existing names. The Substring drops
                        // the last character of the list, so a single bad name "x" is built as
                        // "x,\r" and shown as "x,".
                        if (!string.IsNullOrEmpty(strErrorFormat))
                        {
                            TempData["error"] = "Lỗi định dạng tên miền: <b>" + strErrorFormat.Substring(0, strErrorFormat.Length - 1) + "</b>";
                            TempData["chkCategory"] = dm.CheckCategory;
                            // Putting the raw textarea text back into the model redisplays the
                            // admin's input. chkCategory tells the view to reopen the batch panel.
                            dm.DomainName = form["DomainName1"].Trim();
                            return View(dm);
                        }
                        if (!string.IsNullOrEmpty(strError))
                        {
                            TempData["error"] = "Đã tồn tại tên miền: <b>" + strError.Substring(0, strError.Length - 1) + "</b>";
                            TempData["chkCategory"] = dm.CheckCategory;
                            dm.DomainName = form["DomainName1"].Trim();
                            return View(dm);
                        }

                    }
                    // After a batch insert, the admin is sent to the warehouse list instead of the
                    // product index.
                    return RedirectToAction("Other", "Domain");

                }
                else
                {
                    
                    
                    // check định dạng tên miền name.domain
                    var isUrl = Regex.IsMatch(domainName, pattern);
                    // For a single product, the checks run in this order: format, then the name
                    // among existing TenMienRaoBan products, then AuctionPrice. The first failure
                    // returns the form with its message.
                    if (!isUrl)
                    {
                        TempData["error"] = "Lỗi định dạng tên miền: <b>" + HttpUtility.HtmlEncode(domainName) + "</b>";
                        TempData["chkCategory"] = dm.CheckCategory;
                        dm.DomainName = form["DomainName"].Trim();
                        return View(dm);
                    }
                    // check tenmien nếu trùng 
                    var isProduct = unitOfWork.ProductRepository.GetProducts().Any(
                        p => p.DomainName == domainName && p.Type == ProductType.TenMienRaoBan);
                    if (isProduct)
                    {
                        TempData["error"] = "Đã tồn tại tên miền: <b>" + HttpUtility.HtmlEncode(domainName) + "</b>";
                        TempData["chkCategory"] = dm.CheckCategory;
                        dm.DomainName = form["DomainName"].Trim();
                        return View(dm);
                    }
                    dm.DomainName = domainName;
                    // Only AuctionPrice has to be positive; Price may stay 0. An empty
                    // AuctionPrice field parses to 0 and is rejected here.
                    if (dm.AuctionPrice <= 0)
                    {
                        TempData["error"] = "Vui lòng nhập giá lớn hơn 0";
                        TempData["chkCategory"] = dm.CheckCategory;
                        dm.DomainName = form["DomainName"].Trim();
                        return View(dm);
                    }
                    DomainCeate(dm, files);
                    return RedirectToAction("Index", "Domain");
                }

            }
            catch (Exception)
            {
                // Every parse failure, missing form field or data error ends here. dm holds
                // whatever fields were filled before the failure, so the form reopens partly
                // filled.
                TempData["error"] = "Lỗi xử lý thông tin!";
                TempData["chkCategory"] = dm.CheckCategory;
                return View(dm);
            }
        }
       
        /// <summary>
        /// Builds one DomainWarehouse row. NewReg keeps only RegisterDate, ExpiredDomain and
        /// FreeDomain keep only ExpiredDate, and Week is copied only for FreeDomain. The other
        /// dates stay null. Each call saves immediately.
        /// </summary>
        private void OtherDomainCeate(DomainModel dm)
        {
            var user = (UserModel)Session["User"];
            var domain = new DomainWarehouse();
            domain.DomainName = dm.DomainName; // Tên Miền Checked
            domain.Name = dm.Name;
            domain.Type = dm.CategoryType;
            domain.RegisterDate = (dm.CategoryType == (int)DomainType.NewReg ? dm.RegisterDate : null); // tên miền mới đăn kí
            domain.ExpiredDate = (dm.CategoryType == (int)DomainType.ExpiredDomain || dm.CategoryType == (int)DomainType.FreeDomain ? dm.ExpiredDate : null);
            if (dm.CategoryType == (int)DomainType.FreeDomain)
            {
                domain.Week = dm.Week;
            }
            domain.DateCreate = DateTime.Now;
            domain.CreateBy = user.Id;
            domain.DateUpdate = DateTime.Now;
            domain.UpdateBy = user.Id;
            unitOfWork.DomainWarehouseRepository.InsertDomain(domain);
            unitOfWork.DomainWarehouseRepository.Save();
        }
        /// <summary>
        /// Inserts the product and saves it before the image step, because the image folder path
        /// and the ProductImage row both use product.Id.
        /// </summary>
        private void DomainCeate(DomainModel dm, HttpPostedFileBase files)
        {
            var user = (UserModel)Session["User"];
            var product = new Product();
            product.DomainName = dm.DomainName;
            product.Name = dm.Name;
            product.IdCategory = dm.CategoryType;
            product.Price = dm.Price;
            product.AuctionPrice = dm.AuctionPrice;
            product.Age = dm.Age;
            product.Summary = dm.Summary;
            product.Description = dm.Description;
            product.Type = ProductType.TenMienRaoBan;
            product.Viewer = 0;
            product.Active = dm.IsActive;
            product.TopType = dm.TopType;
            product.IsVip = dm.IsVip;
            product.IsHot = dm.IsHot;
            product.IsDeleted = false;
            product.DateCreate = DateTime.Now;
            product.CreateBy = user.Id;
            product.DateUpdate = DateTime.Now;
            product.UpdateBy = user.Id;
            unitOfWork.ProductRepository.InsertProduct(product);
            unitOfWork.ProductRepository.Save();
            if (files != null)
            {
                try
                {
                    // The uploaded file is taken from Request.Files[0]. The files parameter only
                    // decides whether to look, and a file with an empty name is skipped.
                    var file = Request.Files[0];
                    if (!string.IsNullOrEmpty(file.FileName))
                    {
                        // Each product has its own folder, ~/Images/domain/{Id}/. The file name
                        // comes from Command.GetNameImage, and Command.SaveImage receives the
                        // "product" argument.
                        var folder = Server.MapPath("~/Images/domain/" + product.Id + "/");
                        var name = Command.GetNameImage(file);
                        Command.SaveImage(folder, name, file, "product");

                        var image = new ProductImage();
                        image.Image = name;
                        image.Active = true;
                        image.IdProduct = product.Id;
                        image.DateCreate = DateTime.Now;
                        image.DateUpdate = DateTime.Now;
                        unitOfWork.ProductImageRepository.InsertProductImage(image);
                        unitOfWork.ProductTypeRepository.Save();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }

        }

        //
        // GET: /Domain/Edit/5

        public ActionResult Edit(int id)
        {
            // Opening the edit page marks the product as viewed, the same way Details does.
            // SingleOrDefault expects at most one image per product and throws if there are more.
            Product product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            if (product.IsView == null || product.IsView == false)
            {
                product.IsView = true;
                unitOfWork.ProductRepository.UpdateProduct(product);
                unitOfWork.ProductRepository.Save();
            }
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.ProductImage = unitOfWork.ProductImageRepository.GetProductImagesByProductId(id).SingleOrDefault();
            ViewBag.Categories = categories;
            return View(product);
        }

        //
        // POST: /Domain/Edit/5

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
            try
            {
                var user = (UserModel)Session["User"];
                var pattern = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";

                // The product id comes from the posted form, not the route. On any validation
                // failure, the action redirects back to Edit with that id and puts the message in
                // TempData.
                var productId = int.Parse(form["Id"]);
                var product = unitOfWork.ProductRepository.GetProductByID(productId);
                var domainName = form["DomainName"].Trim();

                // check định dạng tên miền name.domain
                var isUrl = Regex.IsMatch(domainName, pattern);
                if (!isUrl)
                {
                    TempData["error"] = "Lỗi định dạng tên miền <b>" + HttpUtility.HtmlEncode(domainName) + "</b>";
                    return RedirectToAction("Edit", "Domain", new { id = productId });
                }
                // Excluding the product's own Id lets an admin keep the current name. Any other
                // TenMienRaoBan product with the same name blocks the save.
                var isProduct = unitOfWork.ProductRepository.GetProducts().Any(
                    p => p.DomainName == domainName && p.Id != productId && p.Type == ProductType.TenMienRaoBan);
                if (isProduct)
                {
                    TempData["error"] = "Tên miền đã tồn tại";
                    return RedirectToAction("Edit", "Domain", new { id = productId });
                }
               
                // Values are assigned to the loaded entity but saved only at the end of the
                // action. A failed AuctionPrice check redirects before Save, so this request does
                // not persist them.
                product.DomainName = domainName;
                product.Name = form["Name"].Trim();
                product.Age = string.IsNullOrEmpty(form["Age"]) ? 0 : int.Parse(form["Age"]);
                product.Price = string.IsNullOrEmpty(form["Price"]) ? 0 : double.Parse(form["Price"].Split('.')[0].Replace(",", ""));
                product.AuctionPrice = string.IsNullOrEmpty(form["AuctionPrice"]) ? 0 : double.Parse(form["AuctionPrice"].Split('.')[0].Replace(",", ""));
                product.Summary = form["Summary"];
                product.Description = form["Description"];
                // The TopType, IsVip, IsHot and Active flags are not read from the form here; they
                // change only through the toggle actions below.
                product.IdCategory = int.Parse(form["Category"]);
                product.Type = ProductType.TenMienRaoBan;
                // A null Viewer count becomes 0, and an existing count is kept.
                product.Viewer = product.Viewer == null ? 0 : product.Viewer;
                if (product.AuctionPrice <= 0)
                {
                    TempData["error"] = "Vui lòng nhập giá lớn hơn 0";
                    return RedirectToAction("Edit", "Domain", new { id = productId });
                }
                product.DateUpdate = DateTime.Now;
                product.UpdateBy = user.Id;
                


                if (files != null)
                {
                    try
                    {
                        var file = Request.Files[0];
                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            var name = file.FileName;
                            var folder = Server.MapPath("~/Images/domain/" + productId + "/");

                            // With no current image, the new file is saved and a row is inserted.
                            // Otherwise, the old file is deleted, the new one is saved under a
                            // fresh name, and the existing row is updated in place.
                            var currentImage =
                                unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId).
                                    SingleOrDefault();
                            if (currentImage == null)
                            {
                                name = Command.GetNameImage(file);
                                Command.SaveImage(folder, name, file, "product");

                                currentImage = new ProductImage();
                                currentImage.Image = name;
                                currentImage.Active = true;
                                currentImage.IdProduct = product.Id;
                                currentImage.DateCreate = DateTime.Now;
                                currentImage.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.InsertProductImage(currentImage);
                            }
                            else
                            {
                                Command.DeleteImage(folder, currentImage.Image);
                                name = Command.GetNameImage(file);
                                Command.SaveImage(folder, name, file, "product");

                                currentImage.Image = name;
                                currentImage.DateUpdate = DateTime.Now;
                                unitOfWork.ProductImageRepository.UpdateProductImage(currentImage);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }


                // One Save stores the product changes together with the image insert or update
                // made above.
                unitOfWork.ProductRepository.Save();
                return RedirectToAction("Index");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                // Entity validation errors are written to the console for each entity and
                // property, then rethrown unchanged. Other exceptions are not caught by this
                // action.
                foreach (var eve in e.EntityValidationErrors)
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

        //
        // Post: /Domain/IsView

        [HttpPost]
        public ActionResult IsView(bool isView)
        {
            // Uses the same predicate as isNew in Index. Every matching product is flagged as
            // viewed and saved one by one, which turns ViewBag.CheckNew false on the next Index
            // load.
            var products = unitOfWork.ProductRepository.GetProducts().Where(
                    p => p.Type == ProductType.TenMienRaoBan && (p.IdCustomer != null || p.CreateBy != 1) &&
                        (p.IsView == null || p.IsView == false));
            if(products.ToList().Count > 0)
            {
                foreach (var p in products.ToList())
                {
                    p.IsView = true;
                    unitOfWork.ProductRepository.UpdateProduct(p);
                    unitOfWork.ProductRepository.Save();
                }
            }
               
            var al = new AlertModel();
            al.result = true;
            al.alert = "Đã xem";
            // The JSON carries a ready-made success label, so the page can swap in the html field
            // directly.
            al.html = "<label class='label label-success'>" + al.alert + "</label>";
            return Json(al, JsonRequestBehavior.AllowGet);
        }
       
        [HttpPost]
        public ActionResult TopType(int id)
        {
            var domain = unitOfWork.ProductRepository.GetProductByID(id);
            if (domain == null)
            {
                return HttpNotFound();
            }
            // null and false both become true, and true becomes false. The returned class string
            // lets the page restyle the button: info when on, default when off.
            domain.TopType = domain.TopType == null ? true : (domain.TopType == false ? true : false);
            unitOfWork.ProductRepository.UpdateProduct(domain);
            unitOfWork.ProductRepository.Save();
            return domain.TopType == true
                       ? Json("TopType btn btn-info btn-circle")
                       : Json("TopType btn btn-default btn-circle");
        }

        [HttpPost]
        public ActionResult IsVip(int id)
        {
            var domain = unitOfWork.ProductRepository.GetProductByID(id);
            if (domain == null)
            {
                return HttpNotFound();
            }
            // Same toggle as TopType. A VIP product gets the danger button class, and a product
            // that is not VIP gets the default class.
            domain.IsVip = domain.IsVip == null ? true : (domain.IsVip == false ? true : false);
            unitOfWork.ProductRepository.UpdateProduct(domain);
            unitOfWork.ProductRepository.Save();
            return domain.IsVip == true
                       ? Json("IsVip btn btn-danger btn-circle")
                       : Json("IsVip btn btn-default btn-circle");
        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var domain = unitOfWork.ProductRepository.GetProductByID(id);
            if (domain == null)
            {
                return HttpNotFound();
            }
            // Same toggle rule. A hot product gets the warning button class, and any other gets
            // the default class.
            domain.IsHot = domain.IsHot == null ? true : (domain.IsHot == false ? true : false);
            unitOfWork.ProductRepository.UpdateProduct(domain);
            unitOfWork.ProductRepository.Save();
            return domain.IsHot == true
                       ? Json("IsHot btn btn-warning btn-circle")
                       : Json("IsHot btn btn-default btn-circle");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var domain = unitOfWork.ProductRepository.GetProductByID(id);
            if (domain == null)
            {
                return HttpNotFound();
            }
            // Same toggle rule applied to Active. An active product gets the success button class
            // under the "status" name.
            domain.Active = domain.Active == null ? true : (domain.Active == false ? true : false);
            unitOfWork.ProductRepository.UpdateProduct(domain);
            unitOfWork.ProductRepository.Save();
            return domain.Active == true
                       ? Json("status btn btn-success btn-circle")
                       : Json("status btn btn-default btn-circle");
        }

        [ChildActionOnly]
        public ActionResult CategoryList()
        {
            // Child-only action: it can be rendered only from inside another view, never requested
            // by URL. It passes the categories both as the model and in ViewBag.IdCategory.
            var categories = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.IdCategory = categories;
            return PartialView(categories);
        }

        /// <summary>
        /// A null sort clears Sort, and a number sets it. The stored value is echoed back so the
        /// grid can show it.
        /// </summary>
        public JsonResult SaveSort(int id, int? sort)
        {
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
            // Image rows and files are removed before the product itself, since DeleteProductImage
            // finds them by productId.
            DeleteProductImage(id);
            unitOfWork.ProductRepository.DeleteProduct(id);
            unitOfWork.ProductRepository.Save();
            return Json(true);

        }

        /// <summary>
        /// For each image row, the main file and its thumb and medium copies are deleted from the
        /// product's folder, then all rows are removed in one call. NonAction keeps this public
        /// method from being routable.
        /// </summary>
        [NonAction]
        public void DeleteProductImage(int productId)
        {
            var images = unitOfWork.ProductImageRepository.GetProductImagesByProductId(productId);
            foreach (var item in images)
            {
                var folder = Server.MapPath("~/Images/domain/" + productId + "/" + item.Image);
                Command.DeleteFile(folder);

                folder = Server.MapPath("~/Images/domain/" + productId + "/thumb/" + item.Image);
                Command.DeleteFile(folder);

                folder = Server.MapPath("~/Images/domain/" + productId + "/medium/" + item.Image);
                Command.DeleteFile(folder);

            }
            unitOfWork.ProductImageRepository.DeleteProductImage(images);
            unitOfWork.ProductImageRepository.Save();
        }
        // function Domain Khác
        [HttpGet]
        public ActionResult Other()
        {
            
            try
            {
                // Renders only the shell page; the grid rows come from AjaxHandler.
                return View();
            }
            catch (Exception)
            {
                return RedirectToAction("Index", "Home");
            }
        }
        public ActionResult AjaxHandler(jQueryDataTableParamModel param)
        {
            // Column 2's filter from DataTables. An empty value means all types (-1).
            // Convert.ToInt32 turns a null (absent) parameter into 0, which filters on Type 0.
            var   typeFilter = (Request["sSearch_2"] != "") ? Convert.ToInt32(Request["sSearch_2"]) : -1;
            var allDomain = typeFilter == -1 ? unitOfWork.DomainWarehouseRepository.GetDomains().OrderByDescending(p=>p.DateCreate) : unitOfWork.DomainWarehouseRepository.GetDomains().Where(p => p.Type == typeFilter).OrderByDescending(p=>p.DateCreate);
            IEnumerable<DomainWarehouse> domains;
            if (!string.IsNullOrEmpty(param.sSearch))
            {
                // The domain name and the search text are lowered before matching, and the dates are
                // matched in their dd/MM/yyyy text form, so typing "/2024" finds every date in that year.
                domains = allDomain.Where(c => 
                    c.DomainName.ToLower().Contains(param.sSearch.ToLower()) || 
                    (c.RegisterDate.HasValue? c.RegisterDate.Value.ToString("dd/MM/yyyy"):"").Contains(param.sSearch)||
                     (c.ExpiredDate.HasValue? c.ExpiredDate.Value.ToString("dd/MM/yyyy"):"").Contains(param.sSearch)
                    ).OrderByDescending(c=>c.DateCreate);
                    
            }
            else
            {
                domains = allDomain;
            }
            // Column 1 sorts by DomainName and column 2 by Type as text, where "10" sorts before
            // "2". Other columns are not re-sorted and keep the newest-first DateCreate order.
            var sortColumnIndex = Convert.ToInt32(Request["iSortCol_0"]);

            Func<DomainWarehouse, string> orderingFunction = (c => sortColumnIndex == 1 ? c.DomainName :
                                                sortColumnIndex == 2 ? c.Type.ToString() :
                                            c.DateCreate.Value.ToString("dd/MM/yyyy"));
            var sortDirection = Request["sSortDir_0"];
            if (sortColumnIndex == 1 || sortColumnIndex == 2)
            {
                domains = sortDirection == "asc"
                               ? domains.OrderBy(orderingFunction)
                               : domains.OrderByDescending(orderingFunction);
            }
            // DataTables paging: iDisplayStart=20 and iDisplayLength=10 return the 21st to 30th
            // rows.
            var displayedDomains = domains.Skip(param.iDisplayStart).Take(param.iDisplayLength);
            // Each row has six cells in grid order: checkbox, name link, type label, register
            // date, expiry, and edit/delete links. NewReg gets its own label, and every other type
            // gets the second label. A FreeDomain with a Week shows its expiry as T{week}/MM/yyyy,
            // so week 2 of a March expiry reads "T2/03/yyyy".
            var result = from c in displayedDomains
                         select new[]
                    {
                                       "<input type='checkbox' name='IsChecked' id='check-"+c.Id+"' class='IsChecked'>" ,
                                     "<a href="+Url.Action("EditOther", new{id = c.Id})+">" + HttpUtility.HtmlEncode(c.DomainName) + "</a>",
                                     c.Type==(int)DomainType.NewReg?"Tên miền mới đăng ký":"Tên miền sắp tự do",
                                     c.RegisterDate.HasValue?c.RegisterDate.Value.ToString("dd/MM/yyyy"):"" ,
                                     c.ExpiredDate.HasValue? (c.Type == (int)DomainType.FreeDomain && c.Week !=null? string.Format("T{0}/{1}",c.Week,c.ExpiredDate.Value.ToString("MM/yyyy")): c.ExpiredDate.Value.ToString("dd/MM/yyyy")):"",
                                     "<a href='"+Url.Action("EditOther", new { id = c.Id })+ "'>Sửa&nbsp;|</a><a class='delete del' data-id='"+c.Id+"'>&nbsp;Xóa</a>" }; 
                                    
            // sEcho is returned unchanged so DataTables can match the reply to its request.
            // iTotalRecords counts the type-filtered set before the search, and
            // iTotalDisplayRecords counts it after.
            var x = new 
            {
                sEcho = param.sEcho,
                iTotalRecords = allDomain.ToList().Count(),
                iTotalDisplayRecords = domains.ToList().Count(),
                aaData = result
            };
            return Json(x, JsonRequestBehavior.AllowGet);
        }
        public ActionResult EditOther(int id)
        {
            // Unknown ids return 404 instead of an empty form.
            var domain = unitOfWork.DomainWarehouseRepository.GetDomainByID(id);
            if(domain == null)
            {
                return HttpNotFound();
            }
            return View(domain);
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditOther(FormCollection form)
        {
            try
            {
                var user = (UserModel)Session["User"];
                var pattern = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,10}$";  // pattern domain

                var dmId = int.Parse(form["Id"]); 
                var domainName = form["DomainName"].Trim();

                // check định dạng tên miền name.domain
                var isUrl = Regex.IsMatch(domainName, pattern);
                if (!isUrl)
                {
                    TempData["error"] = "Lỗi định dạng tên miền <b>" + HttpUtility.HtmlEncode(domainName) + "</b>";
                    return RedirectToAction("EditOther", "Domain", new {id= dmId});
                }
                // The row is loaded after the format check, because the duplicate check needs its
                // Type. A name only clashes with other rows of the same Type, never with the row
                // itself.
                var dm = unitOfWork.DomainWarehouseRepository.GetDomainByID(dmId);
                var isProduct = unitOfWork.DomainWarehouseRepository.GetDomains().Any(
                  p => p.DomainName == domainName && p.Type==dm.Type && p.Id != dmId);
                if (isProduct)
                {
                    TempData["error"] = "Tên miền đã tồn tại";
                    return RedirectToAction("EditOther", "Domain", new { id = dmId });
                }
                // Name is stored as posted, without trimming. Only the date that matches the row's
                // Type is replaced, and for FreeDomain, Week is left as it was.
                dm.Name = form["Name"];
                dm.DomainName = domainName;
                if(dm.Type == (int)DomainType.NewReg)
                {
                    dm.RegisterDate = DateTime.Parse(form["RegisterDate"]);
                }else
                    if(dm.Type == (int)DomainType.ExpiredDomain)
                    {
                        dm.ExpiredDate = DateTime.Parse(form["ExpiredDate"]);
                    } else
                        if (dm.Type == (int)DomainType.FreeDomain)
                        {
                            dm.ExpiredDate = DateTime.Parse(form["ExpiredDate"]);
                        }
                dm.DateUpdate = DateTime.Now;
                dm.UpdateBy = user.Id;

                unitOfWork.DomainWarehouseRepository.UpdateDomain(dm);
                unitOfWork.DomainWarehouseRepository.Save();
                return RedirectToAction("Other", "Domain");
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                foreach (var eve in e.EntityValidationErrors)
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
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteDomainImage(int id)
        {
            // Loads a DomainWarehouse row by id, deletes its Image file and the thumb and medium
            // copies under ~/Images/otherdomain, and then deletes the row.
            var image = unitOfWork.DomainWarehouseRepository.GetDomainByID(id);
            if(image == null)
            {
                return HttpNotFound();
            }
            var folder = Server.MapPath("~/Images/otherdomain/" + image.Image);
            Command.DeleteFile(folder);

            folder = Server.MapPath("~/Images/otherdomain/thumb/" + image.Image);
            Command.DeleteFile(folder);

            folder = Server.MapPath("~/Images/otherdomain/medium/" + image.Image);
            Command.DeleteFile(folder);

            unitOfWork.DomainWarehouseRepository.DeleteDomain(id);
            unitOfWork.DomainWarehouseRepository.Save();
            return Json(true);

        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteDomain(int id)
        {
            var al = new AlertModel();
            var domain = unitOfWork.DomainWarehouseRepository.GetDomainByID(id);
            if (domain == null)
            {
                return HttpNotFound();
            }
            // Removes the warehouse row and answers with an AlertModel marked successful; unknown
            // ids get 404 first.
            unitOfWork.DomainWarehouseRepository.DeleteDomain(id);
            unitOfWork.CategoryRepository.Save();
            al.result = true;
            al.alert = "Thành công";
            return Json(al, JsonRequestBehavior.AllowGet);
            
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteDomainChecked(string idData)
        {
            var al = new AlertModel();
            if(!string.IsNullOrEmpty(idData))
            {
                // idData lists ids separated by '|', so "4|9|12" deletes three rows. Each row is
                // deleted and saved before the next, so an unknown id partway through returns 404
                // with the earlier rows already gone.
                var idDataArr = idData.Split('|');
                
                foreach(var item in idDataArr.ToList())
                {
                     var domain = unitOfWork.DomainWarehouseRepository.GetDomainByID(int.Parse(item));
                     if(domain == null )
                     {
                         return HttpNotFound();
                     }
                        unitOfWork.DomainWarehouseRepository.DeleteDomain(int.Parse(item));
                        unitOfWork.CategoryRepository.Save();
                        
                }

            }
             
            al.result = true;
            al.alert = "Thành công";
            return Json(al, JsonRequestBehavior.AllowGet);
        }
        // function orderDomain
        public ActionResult AjaxHandlerOrder(jQueryDataTableParamModel param)
        {
            
            // sId picks the product. Its orders start highest OrderPrice first, and the search
            // matches the customer name case-insensitively, the order date as dd/MM/yyyy, or the
            // price text.
            var orders = unitOfWork.OrderDomainListRepository.GetOderDomainListByProductID(int.Parse(Request["sId"])).OrderByDescending(c => c.OrderPrice);
            IEnumerable<OrderDomainList> filteredOrder;
            if (!string.IsNullOrEmpty(param.sSearch))
            {
                filteredOrder = orders.Where(c =>
                    c.Customer.Name.ToLower().Contains(param.sSearch.ToLower()) ||
                    (c.RegOrder.HasValue ? c.RegOrder.Value.ToString("dd/MM/yyyy") : "").Contains(param.sSearch) ||
                     (c.OrderPrice.HasValue ? c.OrderPrice.ToString() : "").Contains(param.sSearch)
                    ).OrderByDescending(c => c.OrderPrice);
                

            }
            else
            {
                filteredOrder = orders;
            }
            // The sort is always applied. Column 0 sorts by customer name, column 1 by date text,
            // and any other column by price as text, where "900" sorts after "1000".
            var sortColumnIndex = Convert.ToInt32(Request["iSortCol_0"]);

            Func<OrderDomainList, string> orderingFunction = (c => sortColumnIndex == 0 ? c.Customer.Name :
                                                sortColumnIndex == 1 ? (c.RegOrder.HasValue ? c.RegOrder.Value.ToString("dd/MM/yyyy") : "") :
                                            c.OrderPrice.ToString());
            var sortDirection = Request["sSortDir_0"];

            filteredOrder = sortDirection == "asc"
                           ? filteredOrder.OrderBy(orderingFunction)
                           : filteredOrder.OrderByDescending(orderingFunction);

            var displayedOrders = filteredOrder.Skip(param.iDisplayStart).Take(param.iDisplayLength);
            var result = from c in displayedOrders
                         select new[]
                    {
                                     HttpUtility.HtmlEncode(c.Customer.Name),
                                     c.RegOrder.HasValue ? c.RegOrder.Value.ToString("dd/MM/yyyy") : "",
                                     c.OrderPrice.HasValue ? c.OrderPrice.Value.ToString("#,###") : ""
                                      
                    };

            var x = new
            {
                sEcho = param.sEcho,
                iTotalRecords = orders.ToList().Count(),
                iTotalDisplayRecords = filteredOrder.ToList().Count(),
                aaData = result
            };
            return Json(x, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Bound by MVC from DataTables' request parameters of the same names. sEcho is the draw
        /// counter to echo back, and iDisplayStart and iDisplayLength give the page window used by
        /// both Ajax handlers.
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
    }
}
