/*
 * Covers the start of the site against a freshly reset database: the domain listing, the admin
 * login and logout, the password reset mail and link, the admin gate and anti-forgery checks, the
 * visitor counts, the unseen counts, the route table and the mobile view switch. Tests seed rows
 * with raw SQL and call one action through the Web helper. They then check the result, the
 * session, the database or the kept mail, and Body decodes a kept mail for the reset test.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using MireTec.Areas.Admin.Controllers;
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using Xunit;
using AdminVisitor = MireTec.Areas.Admin.Controllers.VisitorController;
using PublicDomain = MireTec.Controllers.DomainController;
using PublicHome = MireTec.Controllers.HomeController;
using PublicVisitor = MireTec.Controllers.VisitorController;

namespace MireTec.Tests
{
    /// <summary>
    /// The start of the site: the data layer under a public listing, the admin login and its
    /// gate, the forgotten password mail, the visitor counter and the unseen counts.
    /// </summary>
    [Collection("Site")]
    public class StartTests
    {
        public StartTests()
        {
            Site.ResetDatabase();
        }

        private static void AddDomain(string name, int category, int type = 1)
        {
            Site.Sql("INSERT INTO \"Product\" (\"Name\", \"DomainName\", \"Type\", \"IdCategory\", \"Active\") VALUES (@p0, @p0, @p1, @p2, true)", name, type, category);
        }

        [Fact]
        public void DirectoryDomain_filters_and_pages_the_stored_domains()
        {
            // Category 1 holds three type 1 domains. abc.vn is in category 2 and abcweb.com is
            // type 3, so neither appears in the lists below.
            AddDomain("abc.com", 1);
            AddDomain("abcdef.com", 1);
            AddDomain("xyz.com", 1);
            AddDomain("abc.vn", 2);
            AddDomain("abcweb.com", 1, 3);
            var web = new Web();
            Func<int?, string, string, string, PageModel> list = (page, first, keyword, length) =>
                (PageModel)((ViewResult)web.Setup(new PublicDomain()).DirectoryDomain(1, page, first, keyword, length)).Model;

            // With no filters the list runs newest first.
            Assert.Equal(new[] { "xyz.com", "abcdef.com", "abc.com" }, list(null, null, null, null).products.Select(p => p.DomainName));
            // The first-letter filter keeps abcdef.com and abc.com and drops xyz.com.
            Assert.Equal(new[] { "abcdef.com", "abc.com" }, list(null, "A", null, null).products.Select(p => p.DomainName));
            // The keyword matches anywhere in the name, so "yz" finds xyz.com.
            Assert.Equal(new[] { "xyz.com" }, list(null, null, "yz", null).products.Select(p => p.DomainName));
            // The length filter compares with the part before the first dot: "abcdef" has 6
            // letters, while "abc" and "xyz" have 3.
            Assert.Equal(new[] { "abcdef.com" }, list(null, null, null, "6").products.Select(p => p.DomainName));

            // 23 domains in category 1 at twenty a page give two pages. Page 2 (pageIndex 1) holds
            // the three oldest rows, newest first.
            for (int i = 0; i < 20; i++) AddDomain("page" + i + ".com", 1);
            var second = list(2, null, null, null);
            Assert.Equal(2, second.totalPage);
            Assert.Equal(1, second.pageIndex);
            Assert.Equal(new[] { "xyz.com", "abcdef.com", "abc.com" }, second.products.Select(p => p.DomainName));
        }

        [Fact]
        public void Login_signs_in_the_seeded_admin_and_refuses_a_wrong_password()
        {
            var web = new Web();
            // A wrong password returns the login view with a TempData message and leaves the
            // session without a user.
            var wrong = web.Setup(new LoginController()).Index(new UserModel { Username = "admin", Password = "wrong" });
            Assert.IsType<ViewResult>(wrong);
            Assert.Equal("Login fail. Please check username and password again!", ((ViewResult)wrong).TempData["fail"]);
            Assert.Null(web.Session["User"]);

            // The right password redirects to Home and stores the user and the menu list in a 30
            // minute session. It also sets the user's UserState to 1.
            var right = (RedirectToRouteResult)web.Setup(new LoginController()).Index(new UserModel { Username = "admin", Password = "admin123" });
            Assert.Equal("Home", right.RouteValues["controller"]);
            Assert.Equal("admin", ((UserModel)web.Session["User"]).Username);
            Assert.Equal(30, web.Session.Timeout);
            Assert.Contains(((System.Collections.Generic.List<Menu>)web.Session["MenuList"]), m => m.MenuId == 7);
            Assert.Equal(1, Convert.ToInt32(Site.Sql("SELECT \"UserState\" FROM \"User\" WHERE \"Id\" = 1")));

            // Logout abandons the session and sets UserState back to 0.
            web.Setup(new LoginController()).Logout();
            Assert.True(web.Session.Abandoned);
            Assert.Equal(0, Convert.ToInt32(Site.Sql("SELECT \"UserState\" FROM \"User\" WHERE \"Id\" = 1")));
        }

        [Fact]
        public void ForgotPass_mails_a_new_password_that_signs_in_once_its_link_is_followed()
        {
            using (var mail = new MailServer())
            {
                var web = new Web();
                // An address with no account sends no mail.
                web.Setup(new LoginController()).ForgotPass("nobody@tenmien.local");
                Assert.Empty(mail.Messages());

                web.Setup(new LoginController()).ForgotPass("admin@tenmien.local");
                var message = Assert.Single(mail.Messages());
                Assert.Contains("admin@tenmien.local", message);
                var body = Body(message);
                // The new password is the run of letters and digits after the label in the body.
                var password = Regex.Match(body, "Mật khẩu mới: ([A-Za-z0-9]+)").Groups[1].Value;
                Assert.Equal(8, password.Length);
                // Until the link is followed, the password stays as it was.
                Assert.IsType<RedirectToRouteResult>(web.Setup(new LoginController()).Index(new UserModel { Username = "admin", Password = "admin123" }));
                // ResetPass signals its outcome only through TempData, so the helper reads the
                // "success" key.
                Func<string, string> follow = code =>
                {
                    var controller = web.Setup(new LoginController());
                    controller.ResetPass(code);
                    return controller.TempData.ContainsKey("success") ? "success" : "fail";
                };
                Assert.Equal("fail", follow("khong-co-ma-nay"));
                // The href is HTML-encoded in the body and the code is URL-escaped inside it, so
                // both encodings are undone before the code is used.
                var link = System.Net.WebUtility.HtmlDecode(Regex.Match(body, "href=\"([^\"]+)\"").Groups[1].Value);
                Assert.Contains("/tenmien/quan-tri/Login/ResetPass?code=", link);
                Assert.Equal("success", follow(Uri.UnescapeDataString(link.Substring(link.IndexOf("code=") + 5))));

                // After the reset the old password fails and the new one signs in; reusing the
                // code then fails, so it works only once.
                Assert.IsType<ViewResult>(web.Setup(new LoginController()).Index(new UserModel { Username = "admin", Password = "admin123" }));
                Assert.IsType<RedirectToRouteResult>(web.Setup(new LoginController()).Index(new UserModel { Username = "admin", Password = password }));
                Assert.Equal("fail", follow(Uri.UnescapeDataString(link.Substring(link.IndexOf("code=") + 5))));
            }
        }

        // The text of a kept mail, its body decoded where it was sent as base64.
        public static string Body(string message)
        {
            // Headers and body are split at the first blank line, and "base64" is looked for
            // anywhere in the header block. The body's line breaks are removed before it is
            // decoded as UTF-8.
            var parts = message.Split(new[] { "\r\n\r\n" }, 2, StringSplitOptions.None);
            if (!parts[0].Contains("base64")) return message;
            return Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(parts[1], "\\s", "")));
        }

        [Fact]
        public void Admin_pages_send_a_visitor_without_a_session_to_the_login()
        {
            var web = new Web();
            // Web.Filter yields the result the admin gate sets for the action; without a session
            // user that is a redirect to the Login controller.
            var gate = (RedirectToRouteResult)Web.Filter(web.Setup(new UserController()), "Index");
            Assert.Equal("Login", gate.RouteValues["controller"]);

            // The left menu of an expired session is empty.
            Assert.Empty((System.Collections.Generic.IEnumerable<Menu>)web.Setup(new ControlController()).NavLeft().Model);

            // With a session user the gate sets no result, so Filter returns null and the action
            // may run.
            web.Session["User"] = new UserModel { Id = 1, Username = "admin", RoleId = 1 };
            Assert.Null(Web.Filter(web.Setup(new UserController()), "Index"));
        }

        [Fact]
        public void Admin_deletes_and_the_ad_edit_refuse_a_post_without_the_anti_forgery_token_and_image_helpers_are_no_actions()
        {
            var web = new Web();
            web.Session["User"] = new UserModel { Id = 1, Username = "admin", RoleId = 1 };
            // These are the admin area controllers. Each POST without an anti-forgery token ends
            // in HttpAntiForgeryException.
            foreach (var target in new[] {
                Tuple.Create((Controller)new AdsController(), "Edit"), Tuple.Create((Controller)new AdsController(), "Delete"),
                Tuple.Create((Controller)new UserController(), "Delete"), Tuple.Create((Controller)new SliderPartnerController(), "Delete") })
            {
                Assert.Throws<System.Web.Mvc.HttpAntiForgeryException>(() => Web.Authorize(web.Setup(target.Item1, post: true), target.Item2));
            }
            foreach (var controller in new Controller[] { new InterfaceController(), new ProductController() })
            {
                // FindAction returns null when no action of that name can be selected, so no
                // address reaches DeleteProductImage.
                Assert.Null(new ReflectedControllerDescriptor(controller.GetType()).FindAction(web.Setup(controller).ControllerContext, "DeleteProductImage"));
            }
        }

        [Fact]
        public void Visitor_blocks_count_the_stored_visits()
        {
            var now = DateTime.Now;
            // Two visits now, one at yesterday's midnight and one a month back. Online comes from
            // the application value, not from the table.
            Site.Sql("INSERT INTO \"Visitor\" (\"Time\") VALUES (@p0), (@p0), (@p1), (@p2)", now, now.Date.AddDays(-1), now.AddMonths(-1));
            var web = new Web();
            web.Application["online_visitor"] = 2;
            foreach (var model in new[] {
                (VisitorModel)((ViewResult)web.Setup(new PublicVisitor()).Block()).Model,
                (VisitorModel)((ViewResult)web.Setup(new AdminVisitor()).Block()).Model })
            {
                Assert.Equal(2, model.Online);
                Assert.Equal(4, model.Total);
                Assert.Equal(2, model.Today);
                Assert.Equal(1, model.Yesterday);
                Assert.Equal(1, model.Lastmonth);
                // On the first of a month yesterday's visit lies before the month began, so this
                // month counts only today's two visits.
                Assert.Equal(now.Day == 1 ? 2 : 3, model.Thismonth);
            }

            // Weeks run Monday to Sunday by date, across the start of a month.
            var monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            Site.Sql("DELETE FROM \"Visitor\"");
            // The Monday visit falls in this week; the Sunday before it and the Monday a week
            // earlier fall in last week; the visit eight days back falls before both.
            Site.Sql("INSERT INTO \"Visitor\" (\"Time\") VALUES (@p0), (@p1), (@p2), (@p3)", monday, monday.AddDays(-1), monday.AddDays(-7), monday.AddDays(-8));
            foreach (var model in new[] {
                (VisitorModel)((ViewResult)web.Setup(new PublicVisitor()).Block()).Model,
                (VisitorModel)((ViewResult)web.Setup(new AdminVisitor()).Block()).Model })
            {
                Assert.Equal(1, model.Thisweek);
                Assert.Equal(2, model.Lastweek);
            }
        }

        [Fact]
        public void UpdateNotification_stores_the_unseen_count_only_when_it_rises()
        {
            AddDomain("a.com", 1);
            AddDomain("b.com", 1);
            Site.Sql("UPDATE \"Product\" SET \"CreateBy\" = 2");
            var web = new Web();
            // Both domains are unseen, so argument 7 stores a count of 2 under DomainCount.
            web.Setup(new ControlController()).UpdateNotification(7);
            Assert.Equal("2", Site.Sql("SELECT \"Value\" FROM \"Config\" WHERE \"Id\" = 'DomainCount'"));

            Site.Sql("UPDATE \"Product\" SET \"IsView\" = true WHERE \"DomainName\" = 'a.com'");
            // One domain is now seen, but the lower count of 1 is not stored.
            web.Setup(new ControlController()).UpdateNotification(7);
            Assert.Equal("2", Site.Sql("SELECT \"Value\" FROM \"Config\" WHERE \"Id\" = 'DomainCount'"));
            // Argument 10 selects WebsiteCount, which reads 0 afterwards.
            web.Setup(new ControlController()).UpdateNotification(10);
            Assert.Equal("0", Site.Sql("SELECT \"Value\" FROM \"Config\" WHERE \"Id\" = 'WebsiteCount'"));
        }

        [Fact]
        public void Home_shows_the_newest_active_popup_advert_of_position_4()
        {
            // Only 'new' qualifies, as the newest active row at position 4.
            Site.Sql("INSERT INTO \"SliderPartner\" (\"Title\", \"Position\", \"Active\") VALUES ('old', 4, true), ('new', 4, true), ('off', 4, false), ('other', 5, true)");
            var web = new Web();
            var result = (ViewResult)web.Setup(new PublicHome()).Index(3, null, null);
            // The action hands its first argument back as the model.
            Assert.Equal(3, result.Model);
            Assert.Equal("new", ((SliderPartner)result.ViewBag.AdsPopup).Title);
        }
    
        [Theory]
        [InlineData("~/tenmien/quan-tri", "Login", "Index", "Admin")]
        [InlineData("~/tenmien/quan-tri/Domain/Edit/5", "Domain", "Edit", "Admin")]
        [InlineData("~/ten-mien-dep-ten-mien-com-1", "Domain", "DirectoryDomain", null)]
        [InlineData("~/tin-rao-vat-nha-dat-5-2", "Ads", "Index", null)]
        [InlineData("~/blog", "Tip", "Index", null)]
        [InlineData("~/ten-mien/abc-com-7", "Domain", "Details", null)]
        [InlineData("~/Home/Error", "Home", "Error", null)]
        [InlineData("~/them-bai-dang", "Domain", "CustomerAddDomain", null)]
        public void Routes_registered_at_start_send_each_address_to_its_controller(string url, string controller, string action, string area)
        {
            // Moq's recursive mocking supplies Request; only the paths are set, and those are what
            // the route table reads.
            var context = new Moq.Mock<System.Web.HttpContextBase>();
            context.Setup(c => c.Request.AppRelativeCurrentExecutionFilePath).Returns(url);
            context.Setup(c => c.Request.PathInfo).Returns("");
            var route = Site.Routes.GetRouteData(context.Object);
            Assert.Equal(controller, route.Values["controller"]);
            Assert.Equal(action, route.Values["action"]);
            // Admin addresses carry the Admin area in DataTokens, while the public routes carry
            // none.
            Assert.Equal(area, route.DataTokens["area"]);
        }

        [Fact]
        public void SwitchView_keeps_the_chosen_view_and_returns_only_to_local_addresses()
        {
            var web = new Web();
            // A local return address is followed, and the choice is kept in the browser override
            // cookie.
            var back = web.Setup(new MireTec.Controllers.ViewSwitcherController()).SwitchView(true, "/ten-mien-dep");
            Assert.Equal("/ten-mien-dep", back.Url);
            Assert.Contains("IEMobile", web.ResponseCookies[".ASPXBrowserOverride"].Value);
            // An absolute address on another host is replaced by the site root.
            Assert.Equal("~/", web.Setup(new MireTec.Controllers.ViewSwitcherController()).SwitchView(false, "http://example.com/").Url);
        }
    }
}
