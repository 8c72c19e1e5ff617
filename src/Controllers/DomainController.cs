/*
 * Serves the domain marketplace pages and the form that lets a visitor post a domain for sale or
 * tender. The listing actions read products through the shared unitOfWork from BaseController and
 * pass them to views, often wrapped in a PageModel with a page index and page total. Posting a
 * domain runs CustomerAddDomain, which validates the form and calls Customerlogin to get a numeric
 * status. That status chooses between saving the product for an existing customer, rejecting the
 * post, or creating an inactive customer and calling SendEmail. SendEmail reads mail settings from
 * GetConfigData. Messages for the next page travel in TempData, while the JSON reply carries only
 * a result flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Common;
using MireTec.Models;
using System.Data.Entity;
using System.Text.RegularExpressions;

namespace MireTec.Controllers
{
    /// <summary>
    /// Listing actions filter products by the type field, except HotDomainHome, which ignores it.
    /// </summary>
    public class DomainController : BaseController
    {
        /// <summary>
        /// Product type used to filter the listings here. With 1, only products whose Type is 1 are
        /// shown, the same value CustomerAddDomain treats as a sale post.
        /// </summary>
        int type = 1;
        public ActionResult Index(int? pageIndex)
        {
            var categories = unitOfWork.CategoryRepository.GetCategories();

            // The page number is only handed to the view; categories are not paged here.
            ViewBag.pageindex = pageIndex;
            // The popup is the active slider partner at Position 5 with the highest Id, or null
            // when none exists.
            ViewBag.AdsPopup = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 5 && a.Active == true).OrderByDescending(a => a.Id).FirstOrDefault();
            return View(categories);
        }

        public ActionResult Details(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            // An unknown id gives a 404 before any related lookups or view-count changes.
            if (product == null)
            {
                return HttpNotFound();
            }
            // SingleOrDefault throws if more than one user has this Id; no match leaves FullName
            // empty.
            var user = unitOfWork.UserRepository.GetUsers().SingleOrDefault(c => c.Id == product.CreateBy);
            ViewBag.FullName = user == null ? "" : string.Format("{0} {1}", user.FirstName, user.LastName);
            // Up to 4 hot products from the same category and type, excluding the one being
            // viewed; Active is not checked.
            ViewBag.cateProductHot = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.IsHot == true && a.Id != product.Id).Take(4);
            ViewBag.cateProduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.Id != product.Id).Take(25);
            // A null counter counts as 0, so the first view stores 1. The count is saved before
            // the view renders, so it rises even if rendering fails later.
            product.Viewer = (product.Viewer ?? 0) + 1;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return View(product);
        }

        public ActionResult DirectoryDomain(int catid, int? pageIndex, string firstChar, string keyword, string length)
        {
            // A null pageIndex makes pageIndex - 1 null, which gives index 0. Otherwise the
            // 1-based page becomes 0-based, for example page 3 gives index 2 and skips 40 rows.
            int index = pageIndex - 1 == null ? 0 : (int)pageIndex - 1;
            int count = 20;
            var page = new PageModel();
            // The whole category is loaded into memory newest-first, so the filters below run in
            // memory in this order.
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.IdCategory == catid).OrderByDescending(a => a.Id).ToList();

            //filter
            if (!string.IsNullOrEmpty(firstChar))
            {
                // Matches the upper-cased first character against firstChar as given, so only an
                // upper-case letter can match.
                products = products.Where(a => a.DomainName.Substring(0, 1).ToUpper() == firstChar).ToList();
            }

            if (!string.IsNullOrEmpty(keyword))
            {
                // Contains is case-sensitive here, so a keyword matches only with the same letter
                // case.
                products = products.Where(a => a.DomainName.Contains(keyword)).ToList();
            }

            if (!string.IsNullOrEmpty(length))
            {
                // int.Parse runs for every product and throws on a non-numeric length, which this
                // action does not catch. The parsed value is compared with what Command.CountWords
                // returns for the name and the escaped-dot pattern.
                products = products.Where(a => Command.CountWords(a.DomainName, "\\.", 0) == int.Parse(length)).ToList();
            }

            // The page total comes from the filtered count before paging, so it reflects the
            // active filters.
            page.totalPage = Command.PageTotal(products.Count, count);
            if (pageIndex != null)
                products = products.Skip(count * index).Take(count).ToList();
            else
                products = products.Take(count).ToList();
            page.products = products;
            page.pageIndex = index;
            page.category = unitOfWork.CategoryRepository.GetCategoryByID(catid);
            page.firstChar = firstChar;
            ViewBag.CategoryId = catid;
            ViewBag.PageIndex = index;
            ViewBag.FirstChar = firstChar;

            // The sidebar shows up to 5 hot products of the category; unlike Details, no product
            // is excluded.
            ViewBag.cateProductHot = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == catid && a.Type == type && a.IsHot == true).Take(5);
            return View(page);
        }

        public PartialViewResult LeftDirectory()
        {
            IOrderedEnumerable<DAL.Category> categories = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true).OrderBy(c => c.Sort);
            return PartialView(categories);
        }

        public PartialViewResult VipDomain(int? pageIndex)
        {
            // Same page arithmetic as DirectoryDomain: page 2 gives index 1 and skips 15 rows.
            int index = pageIndex - 1 == null ? 0 : (int)pageIndex - 1;
            int count = 15;
            var page = new PageModel();
            // Top listings are capped at 100 in source order (no sort), so at most 7 pages of 15
            // exist.
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.TopType == true).Take(100);
            // Count() enumerates the capped sequence. Paging below works on the same capped
            // sequence, so pages never reach past the first 100.
            page.totalPage = Command.PageTotal(products.Count(), count);
            // Page 1 and a missing page both take the first 15. Any other page skips 15 per step.
            if (pageIndex == null || index == 0)
            {
                products = products.Take(count).ToList();
            }
            else
            {
                products = products.Skip(count * index).Take(count).ToList();
            }
            page.productI = products;
            page.pageIndex = index;
            return PartialView(page);
        }

        public PartialViewResult HotDomain(int? pageIndex)
        {
            // Mirrors VipDomain, but filters on IsHot instead of TopType.
            int index = pageIndex - 1 == null ? 0 : (int)pageIndex - 1;
            int count = 15;
            var page = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.IsHot == true).Take(100);
            page.totalPage = Command.PageTotal(products.Count(), count);
            if (pageIndex == null || index == 0)
            {
                products = products.Take(count).ToList();
            }
            else
            {
                products = products.Skip(count * index).Take(count).ToList();
            }
            page.productI = products;
            page.pageIndex = index;
            return PartialView(page);
        }

        public PartialViewResult HotDomainHome(int? pageIndex)
        {
            int index = pageIndex - 1 == null ? 0 : (int)pageIndex - 1;
            int count = 9;
            var page = new PageModel();
            // The home block takes the 81 newest active products of any type: 9 pages of 9.
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true).OrderByDescending(a => a.Id).Take(81);
            page.totalPage = Command.PageTotal(products.Count(), count);
            if (pageIndex == null || index == 0)
            {
                products = products.Take(count).ToList();
            }
            else
            {
                products = products.Skip(count * index).Take(count).ToList();
            }
            page.productI = products;
            page.pageIndex = index;
            return PartialView(page);
        }

        public PartialViewResult MostViewedDomain()
        {
            // The ten active listings of this type with the highest view counts, as incremented by
            // Details.
            return PartialView(unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type).OrderByDescending(a => a.Viewer).Take(10));
        }

        #region Đăng bán tên miền

        /// <summary>
        /// Returns a status code that CustomerAddDomain branches on. 5 means the session customer
        /// still matches an active stored customer. 6 means the e-mail or password is missing. 4
        /// means a provider account without a password, or a wrong password. 2 means active and
        /// joined, 3 means inactive with a join date, 1 means inactive without one. 0 covers every
        /// other case, including an unknown e-mail.
        /// </summary>
        public int Customerlogin(string email, string password)
        {
            bool checkSessionLogin;
            string passCustomer;
            var customer = new Customer();

            if (Session["Customer"] != null)
            {
                customer = (Customer)Session["Customer"];
                // The session customer counts only if a stored active customer has the same name,
                // e-mail, provider and provider user id.
                checkSessionLogin = unitOfWork.CustomerRepository.GetCustomers().Any(c => c.Name == customer.Name && c.Email == customer.Email && c.Provider == customer.Provider && c.ProviderUserId == customer.ProviderUserId && c.Active == true);
                if (checkSessionLogin) { return 5; }
            }
            // Without a session, or with one whose customer no longer matches a stored active
            // customer, the customer signs in by e-mail and password.
            {
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                {
                    return 6;
                }
                else
                {
                    // The e-mail is trimmed before lookup. SingleOrDefault throws if two customers
                    // share the e-mail, which the caller's catch turns into a generic error.
                    customer = unitOfWork.CustomerRepository.GetCustomers().SingleOrDefault(p => p.Email == email.Trim());
                    if (customer != null)
                    {
                        // A customer who signed up through an external provider and has no
                        // password cannot sign in with a password.
                        if (customer.Provider != null && customer.ProviderUserId != null && customer.Password == null)
                        {
                            return 4;
                        }
                        // Passwords are compared in their Command.EncryptString form, the same
                        // form used when a customer is created below.
                        passCustomer = Command.EncryptString(password);
                        if (passCustomer != customer.Password)
                        {
                            return 4;
                        }
                    }
                }
            }

            // Reached only after a password match, or with a null customer when the e-mail is
            // unknown. Null skips these checks and yields 0.
            if (customer != null)
            {
                if (customer.Active == true && customer.DateJoin != null)
                {
                    return 2;
                }
                if (customer.Active == false && customer.DateJoin != null)
                {
                    return 3;
                }
                if (customer.Active == false && customer.DateJoin == null)
                {
                    return 1;
                }
            }
            return 0;
        }

        public ActionResult CustomerAddDomain()
        {
            // Active categories in Sort order fill the form's category list.
            ViewBag.Categories = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true).OrderBy(c => c.Sort);
            ViewBag.Province = unitOfWork.ProvinceRepository.GetProvinces();
            return View();
        }
        [HttpPost]
        public ActionResult CustomerAddDomain(FormCollection form)
        {
            try
            {
                // Accepts one or more labels of letters, digits and inner hyphens, at most 63
                // characters each and each followed by a dot, then a 2 to 10 letter ending. For
                // example, shop.vn matches, while -shop.vn and shop.v do not.
                var REGEX = "^([a-zA-Z0-9]([a-zA-Z0-9\\-]{0,61}[a-zA-Z0-9])?\\.)+[a-zA-Z]{2,10}$";
                var p = new Product();
                p.DomainName = string.IsNullOrEmpty(form["DomainName"]) ? "" : form["DomainName"].Trim();
                p.Name = string.IsNullOrEmpty(form["Name"]) ? "" : form["Name"].Trim();
                // Missing prices default to the string 0, so the later parsing has text to work
                // on.
                var strPriceFloor = string.IsNullOrEmpty(form["Price"]) ? "0" : form["Price"].Trim();
                var strPriceBot = string.IsNullOrEmpty(form["AuctionPrice"]) ? "0" : form["AuctionPrice"].Trim();
                var email = string.IsNullOrEmpty(form["Email"]) ? "" : form["Email"].Trim();
                var password = string.IsNullOrEmpty(form["Password"]) ? "" : form["Password"].Trim();

                p.Type = string.IsNullOrEmpty(form["Type"]) ? 1 : int.Parse(form["Type"]);
                // A missing or non-numeric IdCategory throws, and the catch below turns that into
                // a generic error.
                p.IdCategory = int.Parse(form["IdCategory"]);
                if (!string.IsNullOrEmpty(form["ProvinceId"]))
                {
                    p.ProvinceId = int.Parse(form["ProvinceId"]);
                }
                if (!string.IsNullOrEmpty(form["OrderExpiredDate"]))
                {
                    // The date must be in day-month-four-digit-year form with dashes; any other
                    // form throws into the catch.
                    p.OrderExpiredDate = DateTime.ParseExact(form["OrderExpiredDate"], "dd-MM-yyyy", null);
                }
                p.Summary = string.IsNullOrEmpty(form["Summary"]) ? "" : form["Summary"].Trim();
                p.Description = string.IsNullOrEmpty(form["Summary"]) ? "" : form["Summary"].Trim();

                if(string.IsNullOrEmpty(p.DomainName) || string.IsNullOrEmpty(p.Name) || string.IsNullOrEmpty(strPriceFloor))
                {
                    TempData["error"] = "Lỗi thêm thông tin. Vui lòng nhập đầy đủ thông tin!";
                    // These early failures return a bare false, while later ones return an
                    // AlertModel, so the client receives two different reply shapes.
                    return Json(false);
                }
                if (!Regex.IsMatch(p.DomainName, REGEX))
                {
                    TempData["error"] = "Lỗi định dạng tên miền!";
                    return Json(false);
                }
                // Thousands separators are stripped before parsing, so 1,500,000 becomes 1500000.
                p.Price = double.Parse(strPriceFloor.Replace(",", ""));
                // Sign-in is checked before the type-specific rules, but its result is only acted
                // on after them, except for status 6.
                var resultCustomerLogin = Customerlogin(email, password);
                if (resultCustomerLogin == 6)
                {
                    TempData["error"] = "Vui lòng nhập đầy đủ thông tin!";
                    return Json(false);
                }
                if (p.Type == 1)//đăng bán
                {
                    // A sale post is refused if any type 1 product already has exactly this domain
                    // name.
                    var check = unitOfWork.ProductRepository.GetProducts().Where(x => x.Type == 1 && x.DomainName.Equals(p.DomainName)).ToList();
                    if (check.Count() > 0)
                    {
                        TempData["error"] = "Tên miền bạn đã được đăng từ trước, vui lòng đăng tên miền khác";
                        var model = new AlertModel();
                        model.result = false;
                        return Json(model, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        // A sale needs an auction price above zero. An empty field fails here even
                        // though strPriceBot defaulted to 0.
                        if (string.IsNullOrEmpty(form["AuctionPrice"]) || double.Parse(strPriceBot.Replace(",", "")) <= 0)
                        {
                            TempData["error"] = "Vui lòng nhập giá sàn lớn hơn 0";
                            var model = new AlertModel();
                            model.result = false;
                            return Json(model, JsonRequestBehavior.AllowGet);
                        }
                        else
                        {
                            p.AuctionPrice = double.Parse(strPriceBot.Replace(",", ""));
                        }
                    }
                }
                else if (p.Type == 3)//đăng thầu
                {
                    // Tender posts are checked for duplicates only among type 3 products, so the
                    // same domain may exist as a sale.
                    var check = unitOfWork.ProductRepository.GetProducts().Any(a => a.DomainName == p.DomainName && a.Type == 3);
                    if (check)
                    {
                        TempData["error"] = "Đã tồn tại tên trang web: <b>" + p.DomainName + "</b>";
                        var model = new AlertModel();
                        model.result = false;
                        return Json(model, JsonRequestBehavior.AllowGet);
                    }
                    if (string.IsNullOrEmpty(form["AuctionPrice"]) || double.Parse(strPriceBot.Replace(",", "")) <= 0)
                    {
                        TempData["error"] = "Vui lòng nhập giá sàn lớn hơn 0";
                        var model = new AlertModel();
                        model.result = false;
                        return Json(model, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        p.AuctionPrice = double.Parse(strPriceBot.Replace(",", ""));
                    }
                    // Tender products start with zero backlinks and bounce rate.
                    p.BackLink = 0;
                    p.BounceRate = 0;
                }
                else if (p.Type == 2)
                {
                    // Type 2 posts still had to pass the domain format check above, but they are
                    // stored without a domain name.
                    p.DomainName = null;
                }

                if (resultCustomerLogin == 2)
                {
                    // Storing the customer in the session makes later posts in this session take
                    // the status 5 path.
                    var customer = unitOfWork.CustomerRepository.GetCustomers().Where(a => a.Email.Equals(email)).FirstOrDefault();

                    Session["Customer"] = customer;
                    p.IdCustomer = customer.Id;
                    p.Active = true;
                    p.Viewer = 0;
                    p.DateCreate = DateTime.Now;
                    p.DateUpdate = DateTime.Now;

                    unitOfWork.ProductRepository.InsertProduct(p);
                    unitOfWork.ProductRepository.Save();
                    // Thông báo
                    TempData["notice"] = "Bạn đã đăng tin thành công.";
                    var model = new AlertModel();
                    model.result = true;
                    return Json(model, JsonRequestBehavior.AllowGet);
                }
                else if (resultCustomerLogin == 5)
                {
                    // Status 5 is only returned when this session value is present, so the cast
                    // has a customer to read.
                    var customer = (Customer)Session["Customer"];
                    p.IdCustomer = customer.Id;
                    p.Active = true;
                    p.Viewer = 0;
                    p.DateCreate = DateTime.Now;
                    p.DateUpdate = DateTime.Now;
                    unitOfWork.ProductRepository.InsertProduct(p);
                    unitOfWork.ProductRepository.Save();
                    // Thông báo
                    TempData["notice"] = "Bạn đã đăng tin thành công.";
                    var model = new AlertModel();
                    model.result = true;
                    return Json(model, JsonRequestBehavior.AllowGet);
                }
                else if (resultCustomerLogin == 1)
                {
                    var customer = unitOfWork.CustomerRepository.GetCustomers().Where(a => a.Email.Equals(email)).FirstOrDefault();
                    // An account that is not yet activated may hold only one product. A second
                    // post is refused with the message below.
                    if (customer.Products.Count() < 1)
                    {
                        Session["Customer"] = customer;
                        p.IdCustomer = customer.Id;
                        p.Active = true;
                        p.Viewer = 0;
                        p.DateCreate = DateTime.Now;
                        p.DateUpdate = DateTime.Now;
                        // Thêm bảng product
                        unitOfWork.ProductRepository.InsertProduct(p);
                        unitOfWork.ProductRepository.Save();
                        // Thông báo
                        TempData["notice"] = "Bạn đã đăng tin thành công.";
                        var model = new AlertModel();
                        model.result = true;
                        return Json(model, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        TempData["error"] = "Tài khoản của bạn chưa kích hoạt chỉ được phép đăng 1 bài ở mục đăng tin nhanh";
                        var model = new AlertModel();
                        model.result = false;
                        return Json(model, JsonRequestBehavior.AllowGet);
                    }
                }
                else if (resultCustomerLogin == 3)
                {
                    TempData["error"] = "Tài khoản bạn đã bị khóa, hiện tại không thể đăng tin được";
                    var model = new AlertModel();
                    model.result = false;
                    return Json(model, JsonRequestBehavior.AllowGet);
                }
                else if (resultCustomerLogin == 4)
                {
                    TempData["error"] = "Email hoặc mật khẩu bạn nhập không đúng, vui lòng kiểm tra lại";
                    var model = new AlertModel();
                    model.result = false;
                    return Json(model, JsonRequestBehavior.AllowGet);
                }
                else if (resultCustomerLogin == 0)
                {
                    // A new customer is created inactive, with no join date and the e-mail as
                    // name. The random IdCustomer later serves as the activation code in
                    // SendEmail.
                    Customer cus = new Customer();
                    cus.Email = email.Trim();
                    cus.Password = Command.EncryptString(password);
                    cus.IdCustomer = Guid.NewGuid().ToString();
                    cus.Active = false;
                    cus.Name = cus.Email;
                    unitOfWork.CustomerRepository.InsertCustomer(cus);
                    // The customer is saved before the product so that the product can take the
                    // customer's Id.
                    unitOfWork.CustomerRepository.Save();
                    //Thêm sản phẩm vào customer
                    p.DateCreate = DateTime.Now;
                    p.DateUpdate = DateTime.Now;
                    p.IdCustomer = cus.Id;
                    p.Active = true;
                    p.Viewer = 0;
                    unitOfWork.ProductRepository.InsertProduct(p);
                    unitOfWork.ProductRepository.Save();

                    // The activation mail goes out after both inserts are saved. A mail failure
                    // throws into the catch after the data is already stored.
                    SendEmail(cus.Email);
                    TempData["notice"] = "Bạn đã Đăng Tin đồng thời Đăng Ký tài khoản tại trang web của chúng tôi Thành Công.\n Vui lòng kiểm tra Email kích hoạt tài khoản để có thể tiếp tục Đăng Tin.\n Vui lòng Đăng Nhập để chỉnh sửa thông tin bài đăng";
                    var model = new AlertModel();
                    model.result = true;
                    return Json(model, JsonRequestBehavior.AllowGet);
                }
                return Json(true);
            }
            catch (Exception)
            {
                // Any parse, lookup or save failure ends here with the same message and a false
                // result.
                TempData["error"] = "Lỗi cập nhật hệ thống!";
                var model = new AlertModel();
                model.result = false;
                return Json(model, JsonRequestBehavior.AllowGet);
            }
        }

        void SendEmail(string email)
        {
            // The customer is looked up again by e-mail to read the IdCustomer stored by the
            // insert above; with no match, no mail is sent.
            var customer = unitOfWork.CustomerRepository.GetCustomers().SingleOrDefault(c => c.Email == email);

            if (customer != null)
            {
                EmailModel eclass = new EmailModel();
                eclass.EmailTo = email;
                // The subject names the host of the current request.
                eclass.EmailSubject = "Kích hoạt tài khoản trên " + HttpContext.Request.Url.Host;
                eclass.EmailFrom = GetConfigData().EmailSend;

                StringBuilder stringBuilder = new StringBuilder();
                string url = Command.GetSiteRoot();
                string appPath = Url.Action("Active", "Customer");
                // The link is site root, the Customer Active action, and the customer's IdCustomer
                // as the code query value.
                string activeUrl = url + appPath + "?code=" + customer.IdCustomer;
                stringBuilder.Append("<img src='" + url + "/Images/Logo/logo_ten_mien.png'>");
                stringBuilder.Append("<h2>Cám ơn bạn đã đăng ký thành viên với " + url + ". Vui lòng click vào đường dẫn dưới đây để hoàn tất đăng ký của bạn</h2><br>");
                stringBuilder.AppendFormat("<a href=\"{0}\" target=\"_blank\">{0}</a><br>", activeUrl);
                eclass.EmailBody = stringBuilder.ToString();

                // Each GetConfigData call reloads all config rows, so this method reads them three
                // times.
                eclass.PasswordEmailFrom = GetConfigData().EmailPassword;
                eclass.Host = GetConfigData().Server;
                Command.SendEmail(eclass);
            }
        }

        [HttpPost]
        public ActionResult AddDrafts(Product model)
        {
            // The posted product is only kept in session under DomainDrafts; nothing is saved to
            // the database here.
            Session["DomainDrafts"] = model;
            TempData["notice"] = "Hãy đăng ký thành viên để đăng bán tên miền của bạn";
            return RedirectToAction("Index","Home");
        }
        #endregion

        #region CAU HINH
        public Models.ConfigData GetConfigData()
        {   
            Models.ConfigData configData = new Models.ConfigData();
            // All config rows are loaded once. Each setting is then picked by its key;
            // EmailPassword comes from the PasswordEmail row.
            List<Config> configs = unitOfWork.ConfigRepository.GetConfigs().ToList();
            // If a key is missing, SingleOrDefault gives null and reading Value throws. If a key
            // appears twice, SingleOrDefault throws.
            configData.EmailSite = configs.SingleOrDefault(p => p.Id.Equals("EmailSite")).Value;
            configData.EmailSend = configs.SingleOrDefault(p => p.Id.Equals("EmailSend")).Value;
            configData.EmailPassword = configs.SingleOrDefault(p => p.Id.Equals("PasswordEmail")).Value;
            configData.Server = configs.SingleOrDefault(p => p.Id.Equals("Server")).Value;
            return configData;
        }
        #endregion
    }
}
