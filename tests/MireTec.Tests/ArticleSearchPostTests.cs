/*
 * Drives the public controllers against a reset database. Tip lists articles by category slug and
 * stores questions. Module.Search finds items by keyword and type, ignoring accents.
 * Domain.CustomerAddDomain lets a visitor post an item for sale while signing in or registering by
 * e-mail, and Customer.Active activates the account. Helpers insert News, Product and Customer
 * rows with parameterised SQL, and Post fills the fake form and records both the JSON AlertModel
 * and the TempData message. Passwords are stored through Command.EncryptString, so the tests
 * compare against that function's output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using MireTec.Common;
using MireTec.Controllers;
using MireTec.DAL;
using MireTec.Models;
using Xunit;

namespace MireTec.Tests
{
    /// <summary>
    /// Articles and questions (Tip), the search (Module/Search) and a customer posting an item
    /// for sale (Domain/CustomerAddDomain with its e-mail login or registration, AddDrafts).
    /// </summary>
    [Collection("Site")]
    public class ArticleSearchPostTests
    {
        public ArticleSearchPostTests()
        {
            Site.ResetDatabase();
        }

        private static void AddNews(string name, int category, bool active = true, bool hot = false, string description = "nội dung", int daysAgo = 0)
        {
            // DateCreate is now minus daysAgo, so a smaller daysAgo means a newer article.
            Site.Sql("INSERT INTO \"News\" (\"Name\", \"IdCategory\", \"Active\", \"IsHot\", \"Description\", \"DateCreate\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                name, category, active, hot, description, DateTime.Now.AddDays(-daysAgo));
        }

        private static void AddProduct(string name, string domain, int type)
        {
            // Every product added here is active and in category 1.
            Site.Sql("INSERT INTO \"Product\" (\"Name\", \"DomainName\", \"Type\", \"IdCategory\", \"Active\") VALUES (@p0, @p1, @p2, 1, true)", name, domain, type);
        }

        private static void AddCustomer(string email, string password, bool active, bool joined)
        {
            // IdCustomer gets a new Guid string, which the activation tests use as the code. Name
            // and Email are both the address. When joined is false, DateJoin stays null.
            Site.Sql("INSERT INTO \"Customer\" (\"IdCustomer\", \"Name\", \"Email\", \"Password\", \"Active\", \"DateJoin\") VALUES (@p0, @p1, @p1, @p2, @p3, @p4)",
                Guid.NewGuid().ToString(), email, Command.EncryptString(password), active, joined ? (object)DateTime.Now : null);
        }

        private static int Count(string table)
        {
            return Convert.ToInt32(Site.Sql("SELECT count(*) FROM \"" + table + "\""));
        }

        // The answer of the last Post.
        private static AlertModel answer;

        // Posts the sale form as the page's script does; gives the message left in TempData.
        private static string Post(Web web, string domain, string email, string password, string type = "1", string name = "test rao bán")
        {
            // Apart from the arguments, the fields are fixed. The registration test reads Price
            // "1,000,000" and OrderExpiredDate "31-12-2030" back as 1000000 and 31 December 2030.
            web.Form.Clear();
            web.Form.Add(new System.Collections.Specialized.NameValueCollection {
                { "DomainName", domain }, { "Name", name }, { "Price", "1,000,000" }, { "AuctionPrice", "500000" },
                { "Email", email }, { "Password", password }, { "Type", type }, { "IdCategory", "1" }, { "ProvinceId", "2" },
                { "OrderExpiredDate", "31-12-2030" }, { "Summary", "Tên miền đẹp" } });
            var controller = web.Setup(new DomainController());
            // answer becomes null if the JSON data is not an AlertModel.
            answer = ((JsonResult)controller.CustomerAddDomain(new FormCollection(web.Form))).Data as AlertModel;
            // notice is returned when set, otherwise error. A call that sets neither gives null.
            return (string)(controller.TempData["notice"] ?? controller.TempData["error"]);
        }

        [Fact]
        public void Articles_list_by_category_slug_page_by_20_and_open_with_the_side_parts()
        {
            // 22 active articles in category 38, newest first: "Bài 0" is from today and "Bài 21"
            // from 21 days ago. The first eight are hot.
            for (int i = 0; i < 22; i++) AddNews("Bài " + i, 38, hot: i < 8, daysAgo: i);
            AddNews("Ẩn", 38, active: false);
            // The hidden article, the one with a null description and the category 1 article must
            // not be listed. The page assertions leave no room for them.
            AddNews("Nháp", 38, description: null);
            AddNews("Blog", 1);
            var web = new Web();

            // "kinh-nghiem" selects category 38, and a null page means the first page.
            var first = (PageModel)((ViewResult)web.Setup(new TipController()).Index("kinh-nghiem", null)).Model;
            Assert.Equal(38, first.NewsCategoty.Id);
            // 22 articles at 20 a page give two pages.
            Assert.Equal(2, first.totalPage);
            Assert.Equal(20, first.NewI.Count());
            Assert.Equal("Bài 0", first.NewI.First().Name);
            var second = (PageModel)((ViewResult)web.Setup(new TipController()).Index("kinh-nghiem", 2)).Model;
            // Page 2 reports pageIndex 1, so the index is zero-based.
            Assert.Equal(1, second.pageIndex);
            Assert.Equal(new[] { "Bài 20", "Bài 21" }, second.NewI.Select(n => n.Name));

            var id = first.NewI.First().Id;
            var article = (News)((ViewResult)web.Setup(new TipController()).Details(id)).Model;
            Assert.Equal("Kinh nghiệm", article.NewsCategory.Name);

            // BlogLeft gives the six newest hot articles.
            var hot = (IEnumerable<News>)((ViewResult)web.Setup(new TipController()).BlogLeft()).Model;
            Assert.Equal(new[] { "Bài 0", "Bài 1", "Bài 2", "Bài 3", "Bài 4", "Bài 5" }, hot.Select(n => n.Name));
            Site.Sql("UPDATE \"NewsCategory\" SET \"Active\" = false WHERE \"Id\" = 38");
            // Once their category is inactive, BlogLeft gives none of them.
            Assert.Empty((IEnumerable<News>)((ViewResult)web.Setup(new TipController()).BlogLeft()).Model);

            // Category 38 is the single category RenderNewsCat(1) returns.
            var children = (IEnumerable<NewsCategory>)((ViewResult)web.Setup(new TipController()).RenderNewsCat(1)).Model;
            Assert.Equal(38, Assert.Single(children).Id);
        }

        [Fact]
        public void AddQuestion_stores_a_category_2_news_row_with_the_success_message()
        {
            var controller = new Web().Setup(new TipController());
            // The question text is stored as the news row's Name.
            var result = (RedirectToRouteResult)controller.AddQuestion("test Làm sao chuyển tên miền?");
            Assert.Equal("Index", result.RouteValues["action"]);
            // Success redirects to the question-and-answer list with the slug "hoi-dap".
            Assert.Equal("hoi-dap", result.RouteValues["name"]);
            Assert.StartsWith("Đăng câu hỏi thành công", (string)controller.TempData["success"]);
            // Questions always go to category 2.
            Assert.Equal(2, Convert.ToInt32(Site.Sql("SELECT \"IdCategory\" FROM \"News\" WHERE \"Name\" = 'test Làm sao chuyển tên miền?'")));
        }

        [Fact]
        public void Search_ignores_accents_filters_by_type_and_pages_by_40()
        {
            AddProduct("Tên miền đẹp", "tenmiendep.com", 1);
            AddProduct("Giao diện bán hàng", null, 2);
            AddProduct("Trang web đẹp", "webdep.vn", 3);
            // 44 active products in total: three named ones plus 41 type 2 samples.
            for (int i = 0; i < 41; i++) AddProduct("Mẫu đẹp " + i, null, 2);
            var web = new Web();
            Func<string, int?, int?, PageModel> search = (keyword, type, page) =>
                (PageModel)((ViewResult)web.Setup(new ModuleController()).Search(keyword, type, page)).Model;

            // Type 0 means every type. Both spellings find "Tên miền đẹp", so accents and case are
            // ignored.
            Assert.Equal(new[] { "Tên miền đẹp" }, search("ten mien", 0, 1).productI.Select(p => p.Name));
            Assert.Equal(new[] { "Tên miền đẹp" }, search("Tên Miền", 0, 1).productI.Select(p => p.Name));
            // The keyword also matches the domain name.
            Assert.Equal(new[] { "Trang web đẹp" }, search("webdep.vn", 0, 1).productI.Select(p => p.Name));
            // "*" matches every product: 40 on page one plus 4 on page two make 44.
            Assert.Equal(44, search("*", 0, 1).productI.Count() + search("*", 0, 2).productI.Count());

            // Type 2 with "dep" matches the 41 samples, and "Giao diện bán hàng" does not match.
            // That gives 40 plus 1 and two pages, with the last inserted sample first.
            var first = search("dep", 2, 1);
            Assert.Equal(2, first.totalPage);
            Assert.Equal(40, first.productI.Count());
            Assert.Equal("Mẫu đẹp 40", first.productI.First().Name);
            var second = search("đẹp", 2, 2);
            Assert.Equal(1, second.pageIndex);
            Assert.Equal(new[] { "Mẫu đẹp 0" }, second.productI.Select(p => p.Name));
        }

        [Fact]
        public void CustomerAddDomain_registers_a_new_email_inactive_stores_the_post_and_mails_the_activation()
        {
            // MailServer captures the mail sent during the block.
            using (var mail = new MailServer())
            {
                var web = new Web();
                var form = (ViewResult)web.Setup(new DomainController()).CustomerAddDomain();
                // The form's category and province lists come from the seeded database.
                Assert.Equal(4, ((IEnumerable<Category>)form.ViewBag.Categories).Count());
                Assert.Equal(3, ((IEnumerable<Province>)form.ViewBag.Province).Count());

                Assert.StartsWith("Bạn đã Đăng Tin đồng thời Đăng Ký", Post(web, "test-moi.com", "test-moi@tenmien.local", "matkhau"));
                // The new customer is stored inactive with no DateJoin, and its IdCustomer is the
                // activation code.
                var code = (string)Site.Sql("SELECT \"IdCustomer\" FROM \"Customer\" WHERE \"Email\" = 'test-moi@tenmien.local' AND \"Active\" = false AND \"DateJoin\" IS NULL");
                Assert.Equal(Command.EncryptString("matkhau"), Site.Sql("SELECT \"Password\" FROM \"Customer\" WHERE \"IdCustomer\" = @p0", code));
                // The post is linked to the new customer through Product.IdCustomer = Customer.Id,
                // with the parsed prices and expiry.
                Assert.Equal(code, Site.Sql("SELECT c.\"IdCustomer\" FROM \"Product\" p JOIN \"Customer\" c ON c.\"Id\" = p.\"IdCustomer\" WHERE p.\"DomainName\" = 'test-moi.com' AND p.\"Price\" = 1000000 AND p.\"AuctionPrice\" = 500000 AND p.\"OrderExpiredDate\" = '2030-12-31'"));

                // Exactly one mail: it is sent to the address and carries the activation link with
                // the code.
                var message = Assert.Single(mail.Messages());
                Assert.Contains("test-moi@tenmien.local", message);
                Assert.Contains("/Customer/Active?code=" + code, StartTests.Body(message));
            }
        }

        [Fact]
        public void Customerlogin_lets_a_signed_in_an_active_and_a_not_yet_active_customer_post()
        {
            // One active, joined customer and one inactive customer who has never joined.
            AddCustomer("test-active@tenmien.local", "matkhau", true, true);
            AddCustomer("test-new@tenmien.local", "matkhau", false, false);
            var web = new Web();

            Assert.Equal("Bạn đã đăng tin thành công.", Post(web, "test-a.com", "test-active@tenmien.local", "matkhau"));
            // A successful sign-in stores the Customer in the session.
            var customer = (Customer)web.Session["Customer"];
            Assert.Equal("test-active@tenmien.local", customer.Email);
            // Signed in, the next post needs no e-mail.
            Assert.Equal("Bạn đã đăng tin thành công.", Post(web, "test-b.com", "", ""));
            // Both posts belong to the same customer.
            Assert.Equal(2L, Site.Sql("SELECT count(*) FROM \"Product\" WHERE \"IdCustomer\" = @p0", customer.Id));

            var other = new Web();
            // A customer who is not yet active may still post while they have no earlier post.
            Assert.Equal("Bạn đã đăng tin thành công.", Post(other, "test-c.com", "test-new@tenmien.local", "matkhau"));
            Assert.Equal("test-new@tenmien.local", ((Customer)other.Session["Customer"]).Email);
            Assert.Equal(3, Count("Product"));
        }

        [Fact]
        public void Customerlogin_refuses_a_second_post_before_activation_a_locked_customer_and_a_wrong_password()
        {
            AddCustomer("test-new@tenmien.local", "matkhau", false, false);
            AddCustomer("test-locked@tenmien.local", "matkhau", false, true);
            // Gives the inactive customer one earlier post, which is what blocks a second one.
            Site.Sql("INSERT INTO \"Product\" (\"DomainName\", \"Type\", \"IdCustomer\") SELECT 'test-old.com', 1, \"Id\" FROM \"Customer\" WHERE \"Email\" = 'test-new@tenmien.local'");
            var web = new Web();

            // An inactive customer without DateJoin and with a post is limited to one post.
            // Inactive with a DateJoin counts as locked.
            Assert.Equal("Tài khoản của bạn chưa kích hoạt chỉ được phép đăng 1 bài ở mục đăng tin nhanh", Post(web, "test-a.com", "test-new@tenmien.local", "matkhau"));
            Assert.Equal("Tài khoản bạn đã bị khóa, hiện tại không thể đăng tin được", Post(web, "test-a.com", "test-locked@tenmien.local", "matkhau"));
            // A wrong password is checked after the e-mail lookup, and the JSON answer reports
            // failure.
            Assert.Equal("Email hoặc mật khẩu bạn nhập không đúng, vui lòng kiểm tra lại", Post(web, "test-a.com", "test-locked@tenmien.local", "sai"));
            Assert.False(answer.result);
            // A session whose customer is no longer stored as it was signs in by e-mail again.
            web.Session["Customer"] = new Customer { Id = 99, Name = "test-gone", Email = "test-gone@tenmien.local", Active = true, DateJoin = DateTime.Now };
            Assert.Equal("Email hoặc mật khẩu bạn nhập không đúng, vui lòng kiểm tra lại", Post(web, "test-a.com", "test-new@tenmien.local", "sai"));
            // The failed sign-in leaves the stale session customer in place.
            Assert.Equal("test-gone", ((Customer)web.Session["Customer"]).Name);
            web.Session.Remove("Customer");
            // None of the refused posts stored a product or a customer.
            Assert.Equal(1, Count("Product"));
            Assert.Equal(2, Count("Customer"));
            Assert.Null(web.Session["Customer"]);
        }

        [Fact]
        public void Customer_Active_activates_a_new_customer_once_and_refuses_an_unknown_code_and_a_locked_customer()
        {
            AddCustomer("test-new@tenmien.local", "matkhau", false, false);
            AddCustomer("test-locked@tenmien.local", "matkhau", false, true);
            Site.Sql("INSERT INTO \"Product\" (\"DomainName\", \"Type\", \"IdCustomer\") SELECT 'test-old.com', 1, \"Id\" FROM \"Customer\" WHERE \"Email\" = 'test-new@tenmien.local'");
            // The activation code is the customer's IdCustomer.
            Func<string, string> code = email => (string)Site.Sql("SELECT \"IdCustomer\" FROM \"Customer\" WHERE \"Email\" = @p0", email);
            // Follows the mail's link; gives the kind of message that the home page shows.
            Func<string, string> activate = c =>
            {
                var controller = new Web().Setup(new CustomerController());
                Assert.Equal("Home", ((RedirectToRouteResult)controller.Active(c)).RouteValues["controller"]);
                // The kind of message is read from which TempData key the action set.
                return controller.TempData.ContainsKey("notice") ? "notice" : "error";
            };

            Assert.Equal("notice", activate(code("test-new@tenmien.local")));
            // Activation sets Active and fills DateJoin.
            Assert.Equal(1L, Site.Sql("SELECT count(*) FROM \"Customer\" WHERE \"Email\" = 'test-new@tenmien.local' AND \"Active\" AND \"DateJoin\" IS NOT NULL"));
            // Once activated, the earlier post no longer blocks posting.
            Assert.Equal("Bạn đã đăng tin thành công.", Post(new Web(), "test-a.com", "test-new@tenmien.local", "matkhau"));
            // A second activation with the same code is refused.
            Assert.Equal("error", activate(code("test-new@tenmien.local")));
            Assert.Equal("error", activate("khong-co-ma-nay"));
            // A locked customer, inactive but already joined, is refused and stays inactive.
            Assert.Equal("error", activate(code("test-locked@tenmien.local")));
            Assert.Equal(false, Site.Sql("SELECT \"Active\" FROM \"Customer\" WHERE \"Email\" = 'test-locked@tenmien.local'"));
        }

        [Fact]
        public void CustomerAddDomain_refuses_a_posted_domain_an_empty_field_and_a_malformed_name()
        {
            AddProduct("test cũ", "test-cu.com", 1);
            AddProduct("test web", "test-web.com", 3);
            var web = new Web();

            // A taken type 1 name has its own message.
            Assert.Equal("Tên miền bạn đã được đăng từ trước, vui lòng đăng tên miền khác", Post(web, "test-cu.com", "test-x@tenmien.local", "matkhau"));
            // A taken type 3 name gets the same message as the admin website form.
            Assert.Equal("Đã tồn tại tên trang web: <b>test-web.com</b>", Post(web, "test-web.com", "test-x@tenmien.local", "matkhau", "3"));
            // A missing Name and a missing password give different messages.
            Assert.Equal("Lỗi thêm thông tin. Vui lòng nhập đầy đủ thông tin!", Post(web, "test-x.com", "test-x@tenmien.local", "matkhau", name: ""));
            Assert.Equal("Vui lòng nhập đầy đủ thông tin!", Post(web, "test-x.com", "test-x@tenmien.local", ""));
            // A name with a space fails the domain format check.
            Assert.Equal("Lỗi định dạng tên miền!", Post(web, "test x", "test-x@tenmien.local", "matkhau"));
            // No product and no customer were stored by the refused posts.
            Assert.Equal(2, Count("Product"));
            Assert.Equal(0, Count("Customer"));
        }

        [Fact]
        public void AddDrafts_keeps_the_draft_in_the_session_and_returns_home()
        {
            var web = new Web();
            var controller = web.Setup(new DomainController());
            // The draft is kept in the session under "DomainDrafts", and the visitor is sent Home
            // with a notice to register.
            var result = (RedirectToRouteResult)controller.AddDrafts(new Product { DomainName = "test-nhap.com" });
            Assert.Equal("Home", result.RouteValues["controller"]);
            Assert.Equal("test-nhap.com", ((Product)web.Session["DomainDrafts"]).DomainName);
            Assert.Equal("Hãy đăng ký thành viên để đăng bán tên miền của bạn", controller.TempData["notice"]);
        }
    }
}
