/*
 * Exercises the admin controllers for web sites, interfaces and ads against a freshly reset
 * database. Every action is driven through one fake web context whose session holds an admin user
 * with Id 1. Helpers refill the fake form and upload collections before each call. Rows are read
 * back through a new UnitOfWork, and the image files are listed from the Images folder under the
 * fake web root. The tests cover create, edit and delete with images, validation messages, index
 * filters, the new-post mark, the JSON toggles and date setters, and the paged table of offers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using MireTec.Areas.Admin.Controllers;
using MireTec.DAL;
using MireTec.Models;
using Xunit;

namespace MireTec.Tests
{
    /// <summary>
    /// The admin catalogue of web sites (type 3), interfaces (type 2) and ads (type 4): create
    /// with an image, list, edit, delete, and the rules that differ from the domains'.
    /// </summary>
    [Collection("Site")]
    public class AdminWebInterfaceAdsTests
    {
        /// <summary>
        /// Every controller in a test is passed through web.Setup with this one object. The tests
        /// expect form, files, query and session set by one call to be seen by the next, until a
        /// helper clears them.
        /// </summary>
        private readonly Web web = new Web();

        public AdminWebInterfaceAdsTests()
        {
            // Each test starts from a reset database. The session user's Id 1 is the value the
            // CreateBy and UpdateBy assertions expect.
            Site.ResetDatabase();
            web.Session["User"] = new UserModel { Id = 1, Username = "admin", RoleId = 1 };
        }

        private static int IdOf(string name)
        {
            // Matches the exact stored Name. Because Create trims names, tests look up "Giao diện
            // 1" rather than the padded form value.
            return Convert.ToInt32(Site.Sql("SELECT \"Id\" FROM \"Product\" WHERE \"Name\" = @p0", name));
        }

        private static Product Row(int id)
        {
            return new UnitOfWork().ProductRepository.GetProductByID(id);
        }

        private FormCollection Form(params string[] pairs)
        {
            // Clears the previous form first, then reads alternating key and value arguments. For
            // example, Form("Name", "Shop", "Price", "5") sets Name=Shop and Price=5. An odd count
            // throws IndexOutOfRangeException on the last key.
            web.Form.Clear();
            for (int i = 0; i < pairs.Length; i += 2) web.Form[pairs[i]] = pairs[i + 1];
            return new FormCollection(web.Form);
        }

        private FakeFile Upload(string name)
        {
            // Replaces any earlier upload, so each Create or Edit sees exactly one PNG with the
            // given file name.
            web.Files.Clear();
            var file = new FakeFile(name, Site.Png);
            web.Files.Add(file);
            return file;
        }

        // An image and its medium and thumb copies.
        private static string[] Copies(string image)
        {
            // Sorted the same way Files sorts, so the two arrays can be compared element by
            // element with Assert.Equal.
            return new[] { image, "medium/" + image, "thumb/" + image }.OrderBy(f => f).ToArray();
        }

        private static object Get(object answer, string name)
        {
            // Reads a property by reflection because the JSON answer is an anonymous object. A
            // missing property name makes GetProperty return null and GetValue then throws
            // NullReferenceException.
            return answer.GetType().GetProperty(name).GetValue(answer);
        }

        private string[] Files(string folder, int id)
        {
            // Lists files relative to Images/<folder>/<id>, subfolders included; Substring drops
            // the directory plus one separator. A missing folder gives an empty array, which is
            // how deletion is checked.
            var dir = Path.Combine(web.Folder, "Images", folder, id.ToString());
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1)).OrderBy(f => f).ToArray() : new string[0];
        }

        private static IEnumerable<Product> List(ActionResult result)
        {
            // Throws InvalidCastException if the action returned anything other than a ViewResult.
            return (IEnumerable<Product>)((ViewResult)result).Model;
        }

        [Fact]
        public void Website_is_created_with_its_image_edited_seen_and_deleted()
        {
            // The create form uses the key SourceType, while Edit reads SourceTypeId. " shop.vn "
            // should come back trimmed and "1,500,000.50" as 1500000. The "on" checkboxes become
            // true, and the absent IsVip becomes false.
            var created = web.Setup(new WebsiteController()).Create(Form("DomainName", " shop.vn ", "Name", "Shop", "Category", "3", "SourceType", "2",
                "Price", "1,500,000.50", "AuctionPrice", "900,000", "BackLink", "12", "BounceRate", "40", "IsHot", "on", "Active", "on",
                "Summary", "s", "Description", "d"), Upload("Ảnh web.png"));
            // A successful create redirects to the Index action.
            Assert.Equal("Index", ((RedirectToRouteResult)created).RouteValues["action"]);
            int id = IdOf("Shop");
            var p = Row(id);
            // Type 3 comes from the website controller, not from the form. CreateBy is the session
            // user's Id 1.
            Assert.Equal(new object[] { "shop.vn", 3, 3, 2, 1500000d, 900000d, 12, 40d, true, false, true, 1 },
                new object[] { p.DomainName, p.Type, p.IdCategory, p.SourceTypeId, p.Price, p.AuctionPrice, p.BackLink, p.BounceRate, p.IsHot, p.IsVip, p.Active, p.CreateBy });
            // Single also proves that exactly one image row was stored. Its name starts with a
            // slug of "Ảnh web.png": accent removed, lower case, space turned into a dash.
            var image = new UnitOfWork().ProductImageRepository.GetProductImagesByProductId(id).Single().Image;
            Assert.StartsWith("anh-web-", image);
            // The image plus its medium and thumb copies, all under Images/website/<id>.
            Assert.Equal(Copies(image), Files("website", id));
            // Index(3) lists category 3, the category the new item was given.
            Assert.Contains(List(web.Setup(new WebsiteController()).Index(3)), x => x.Id == id);

            var edit = (ViewResult)web.Setup(new WebsiteController()).Edit(id);
            // Edit hands the current image to the view through ViewBag.ProductImage.
            Assert.Equal(image, ((ProductImage)edit.ViewBag.ProductImage).Image);
            // Opening Edit marks the item as seen.
            Assert.True(Row(id).IsView);
            // An empty Price should be stored as 0. The new upload should replace the old image
            // rather than add a second one.
            web.Setup(new WebsiteController()).Edit(Form("Id", id.ToString(), "Name", "Shop 2", "DomainName", "shop2.vn", "Price", "", "AuctionPrice", "5",
                "Summary", "s2", "Description", "d2", "Category", "4", "SourceTypeId", "3"), Upload("moi.png"));
            p = Row(id);
            // UpdateBy is set from the session user.
            Assert.Equal(new object[] { "Shop 2", "shop2.vn", 0d, 5d, 4, 3, 1 }, new object[] { p.Name, p.DomainName, p.Price, p.AuctionPrice, p.IdCategory, p.SourceTypeId, p.UpdateBy });
            var replaced = new UnitOfWork().ProductImageRepository.GetProductImagesByProductId(id).Single().Image;
            Assert.StartsWith("moi-", replaced);
            // Only the new image's three files remain in the folder.
            Assert.Equal(Copies(replaced), Files("website", id));

            // Delete answers JSON true, and it removes both the row and the image folder.
            Assert.Equal(true, ((JsonResult)web.Setup(new WebsiteController()).Delete(id)).Data);
            Assert.Null(Row(id));
            Assert.Empty(Files("website", id));
        }

        [Fact]
        public void Website_Create_and_Edit_refuse_a_malformed_or_taken_name_and_a_zero_price()
        {
            // A type 3 "taken.com" blocks that name. A type 1 "free.com" does not. "mine.com" is
            // the row the edit lambda changes.
            Site.AddProduct(3, "taken.com");
            Site.AddProduct(1, "free.com");
            int mine = Site.AddProduct(3, "mine.com");
            // The price under test is sent only as AuctionPrice; the form has no Price field.
            Func<string, string, ActionResult> create = (name, price) => web.Setup(new WebsiteController()).Create(Form("DomainName", name, "Name", "n",
                "Category", "1", "SourceType", "1", "AuctionPrice", price, "BackLink", "0", "BounceRate", "0", "Summary", "", "Description", ""), Upload("a.png"));
            // A refused create or edit comes back as a ViewResult, with the message in
            // TempData["error"].
            Func<ActionResult, object> error = r => ((ViewResult)r).TempData["error"];
            Assert.Equal("Lỗi định dạng tên trang web: <b>http://bad.com/</b>", error(create("http://bad.com/", "5")));
            Assert.Equal("Đã tồn tại tên trang web: <b>taken.com</b>", error(create("taken.com", "5")));
            var zero = (ViewResult)create("new.com", "");
            Assert.Equal("Vui lòng nhập giá lớn hơn 0", zero.TempData["error"]);
            // The refused form is shown again with the posted Product, so the typed name is kept.
            Assert.Equal("new.com", ((Product)zero.Model).DomainName);
            // None of the three refused creates stored a product or an image. Only the two seeded
            // type 3 rows exist.
            Assert.Equal(2L, Site.Sql("SELECT count(*) FROM \"Product\" WHERE \"Type\" = 3"));
            Assert.Equal(0L, Site.Sql("SELECT count(*) FROM \"ProductImage\""));
            // A name taken only by a domain for sale (type 1), or by the item itself, is free.
            Assert.IsType<RedirectToRouteResult>(create("free.com", "5"));

            // Edit is called with a null upload. The taken-name check must ignore the item's own
            // Id, or keeping "mine.com" would fail.
            Func<string, string, ActionResult> edit = (name, price) => web.Setup(new WebsiteController()).Edit(Form("Id", mine.ToString(), "Name", "n", "DomainName", name,
                "AuctionPrice", price, "Category", "1", "SourceTypeId", "1"), null);
            Assert.Equal("Đã tồn tại tên trang web: <b>taken.com</b>", error(edit("taken.com", "5")));
            Assert.Equal("Lỗi định dạng tên trang web: <b>a..com</b>", error(edit("a..com", "5")));
            // A price of 0 is refused like an empty one, and the stored name is unchanged.
            Assert.Equal("Vui lòng nhập giá lớn hơn 0", error(edit("mine.com", "0")));
            Assert.Equal("mine.com", Row(mine).DomainName);
            Assert.IsType<RedirectToRouteResult>(edit("mine.com", "7"));
            // The accepted edit stores the new AuctionPrice.
            Assert.Equal(7d, Row(mine).AuctionPrice);
        }

        [Fact]
        public void Interface_is_created_with_its_image_edited_and_deleted_with_its_files()
        {
            // The padded name should be trimmed and "300,000" stored as 300000. TopType is on,
            // while the absent Active and IsHot become false.
            web.Setup(new InterfaceController()).Create(Form("Name", " Giao diện 1 ", "Category", "2", "Price", "300,000", "TopType", "on",
                "Summary", "s", "Description", "d"), Upload("gd.png"));
            int id = IdOf("Giao diện 1");
            var p = Row(id);
            // Type 2 comes from the interface controller.
            Assert.Equal(new object[] { 2, 2, 300000d, true, false, false, 1 }, new object[] { p.Type, p.IdCategory, p.Price, p.TopType, p.Active, p.IsHot, p.CreateBy });
            // Three files: the image and its two copies.
            Assert.Equal(3, Files("interface", id).Length);

            web.Setup(new InterfaceController()).Edit(Form("Id", id.ToString(), "Name", "Giao diện 2", "Price", "", "Summary", "s2", "Description", "d2", "Category", "3"), Upload("gd2.png"));
            p = Row(id);
            Assert.Equal(new object[] { "Giao diện 2", 0d, 3, "s2" }, new object[] { p.Name, p.Price, p.IdCategory, p.Summary });
            // After the edit, every file in the folder comes from the second upload.
            Assert.All(Files("interface", id), f => Assert.Contains("gd2-", f));

            // The files are written under ~/Images/interface/ and must be deleted from there too.
            web.Setup(new InterfaceController()).Delete(id);
            Assert.Null(Row(id));
            Assert.Empty(Files("interface", id));
            // Deleting also removes the item's ProductImage rows, so the table is empty.
            Assert.Equal(0L, Site.Sql("SELECT count(*) FROM \"ProductImage\""));
        }

        [Fact]
        public void Ad_is_created_with_province_expiry_and_image_edited_and_deleted()
        {
            // Expdate is read as day-month-year, so "31-01-2027" is 31 January 2027. The padded
            // Summary and Description should be trimmed.
            web.Setup(new AdsController()).Create(Form("Name", "Bán nhà", "Category", "3", "Province", "2", "Expdate", "31-01-2027", "IsVip", "on", "Active", "on",
                "Summary", " s ", "Description", " d "), Upload("nha.png"));
            int id = IdOf("Bán nhà");
            var p = Row(id);
            // Province is stored as ProvinceId, and type 4 comes from the ads controller.
            Assert.Equal(new object[] { 4, 3, 2, new DateTime(2027, 1, 31), true, true, "s", "d" }, new object[] { p.Type, p.IdCategory, p.ProvinceId, p.ExpDate, p.IsVip, p.Active, p.Summary, p.Description });
            Assert.Equal(3, Files("ads", id).Length);

            // An empty expiry date keeps the stored one.
            web.Setup(new AdsController()).Edit(Form("Id", id.ToString(), "Name", "Bán đất", "Summary", "s2", "Description", "d2", "Province", "3", "Expdate", "", "Category", "1"), Upload("dat.png"));
            p = Row(id);
            // The expiry is still 31 January after an edit with an empty Expdate.
            Assert.Equal(new object[] { "Bán đất", 3, 1, new DateTime(2027, 1, 31) }, new object[] { p.Name, p.ProvinceId, p.IdCategory, p.ExpDate });
            // This edit has no upload but a new date. The date "15-02-2027" replaces the expiry,
            // and the image stays.
            web.Setup(new AdsController()).Edit(Form("Id", id.ToString(), "Name", "Bán đất", "Summary", "", "Description", "", "Province", "3", "Expdate", "15-02-2027", "Category", "1"), null);
            Assert.Equal(new DateTime(2027, 2, 15), Row(id).ExpDate);
            // The files still come from the earlier "dat.png" upload.
            Assert.All(Files("ads", id), f => Assert.Contains("dat-", f));

            web.Setup(new AdsController()).Delete(id);
            Assert.Null(Row(id));
            Assert.Empty(Files("ads", id));
        }

        [Fact]
        public void Index_filters_by_category_and_fee_type_within_its_own_type()
        {
            // The same rows and checks run for each type. The rows are deleted at the end of each
            // pass, so the next type starts empty.
            foreach (var type in new[] { 3, 2, 4 })
            {
                // Four rows per type. The assertions below treat "hot" (third argument 2) as the
                // only category 2 row, and the other three as category 1.
                int plain = Site.AddProduct(type, "plain" + type), top = Site.AddProduct(type, "top" + type), vip = Site.AddProduct(type, "vip" + type), hot = Site.AddProduct(type, "hot" + type, 2);
                // Each flag is set from the name's prefix, so top, vip and hot each carry exactly
                // one flag and plain carries none.
                Site.Sql("UPDATE \"Product\" SET \"TopType\" = \"Name\" LIKE 'top%', \"IsVip\" = \"Name\" LIKE 'vip%', \"IsHot\" = \"Name\" LIKE 'hot%'");
                Func<int, int, int[]> ids = (cateId, fee) => List(type == 3 ? web.Setup(new WebsiteController()).Index(cateId, fee)
                    : type == 2 ? web.Setup(new InterfaceController()).Index(cateId, fee) : web.Setup(new AdsController()).Index(cateId, fee)).Select(x => x.Id).ToArray();
                // cateId -1 means every category and fee 0 means no fee filter. Fees 1, 2 and 3
                // select TopType, IsVip and IsHot rows.
                Assert.Equal(new[] { plain, top, vip, hot }, ids(-1, 0).OrderBy(i => i));
                Assert.Equal(new[] { top }, ids(-1, 1));
                Assert.Equal(new[] { vip }, ids(-1, 2));
                Assert.Equal(new[] { hot }, ids(-1, 3));
                Assert.Equal(new[] { plain, top, vip }, ids(1, 0).OrderBy(i => i));
                // The two filters combine: category 1 has no hot row, so the result is empty.
                Assert.Empty(ids(1, 3));
                Assert.Equal(new[] { hot }, ids(2, 3));
                Site.Sql("DELETE FROM \"Product\"");
            }
        }

        [Fact]
        public void New_mark_shows_customer_and_staff_posts_until_seen()
        {
            // Web sites and interfaces are seen by opening Details or Edit; ads only by IsView.
            int web1 = Site.AddProduct(3, "c.com", customer: 5), web2 = Site.AddProduct(3, "s.com", createBy: 2), mine = Site.AddProduct(3, "m.com");
            // The d.com row has type 1. The ads IsView call must leave its IsView unchanged.
            int face = Site.AddProduct(2, "gd", createBy: null), ad = Site.AddProduct(4, "ad", createBy: 3), otherType = Site.AddProduct(1, "d.com", customer: 5);
            Func<ActionResult, bool> isNew = r => (bool)((ViewResult)r).ViewBag.CheckNew;
            // Each controller's Index sets ViewBag.CheckNew from the unseen rows of its own type.
            Assert.True(isNew(web.Setup(new WebsiteController()).Index()));
            Assert.True(isNew(web.Setup(new InterfaceController()).Index()));
            Assert.True(isNew(web.Setup(new AdsController()).Index()));

            web.Setup(new WebsiteController()).Details(web1);
            // After web1's Details, web2 is still unseen, so the mark stays.
            Assert.True(isNew(web.Setup(new WebsiteController()).Index()));
            web.Setup(new WebsiteController()).Edit(web2);
            // Editing web2 clears the mark. mine's IsView stays null, since it never counted as
            // new.
            Assert.False(isNew(web.Setup(new WebsiteController()).Index()));
            Assert.Null(Row(mine).IsView);
            web.Setup(new InterfaceController()).Details(face);
            Assert.False(isNew(web.Setup(new InterfaceController()).Index()));
            web.Setup(new AdsController()).Details(ad);
            // Neither Details nor Edit marks an ad as seen, so the ads mark stays on.
            web.Setup(new AdsController()).Edit(ad);
            Assert.True(isNew(web.Setup(new AdsController()).Index()));

            // IsView(true) marks the ads as seen and answers with the label HTML that the page
            // shows.
            var seen = (AlertModel)((JsonResult)web.Setup(new AdsController()).IsView(true)).Data;
            Assert.Equal("<label class='label label-success'>Đã xem</label>", seen.html);
            Assert.False(isNew(web.Setup(new AdsController()).Index()));
            Assert.Null(Row(otherType).IsView);

            // Types 2 and 3 are set back to unseen to check that their own IsView(true) actions
            // mark every row except mine as seen.
            Site.Sql("UPDATE \"Product\" SET \"IsView\" = false WHERE \"Type\" IN (2, 3)");
            web.Setup(new WebsiteController()).IsView(true);
            web.Setup(new InterfaceController()).IsView(true);
            Assert.Equal(0L, Site.Sql("SELECT count(*) FROM \"Product\" WHERE \"Type\" IN (2, 3) AND \"IsView\" = false AND \"Id\" <> @p0", mine));
        }

        [Fact]
        public void Toggles_sort_and_placement_dates_answer_for_the_page_script()
        {
            int w = Site.AddProduct(3, "w.com"), i = Site.AddProduct(2, "gd"), a = Site.AddProduct(4, "ad");
            // With Active nulled, all four flags of every item start null.
            Site.Sql("UPDATE \"Product\" SET \"Active\" = NULL");
            // The JSON answer for each flag turning on is the button's CSS class string. The
            // Active toggle's class starts with "status".
            var expected = new[] { "TopType btn btn-info btn-circle", "IsVip btn btn-danger btn-circle", "IsHot btn btn-warning btn-circle", "status btn btn-success btn-circle" };
            // dynamic lets one loop call the same action names on three unrelated controller
            // types.
            var controllers = new Func<dynamic>[] { () => web.Setup(new WebsiteController()), () => web.Setup(new InterfaceController()), () => web.Setup(new AdsController()) };
            var ids = new[] { w, i, a };
            for (int k = 0; k < 3; k++)
            {
                Func<dynamic> c = controllers[k];
                int id = ids[k];
                // A null flag turns on first, then each call flips it.
                var on = new[] { c().TopType(id), c().IsVip(id), c().IsHot(id), c().Active(id) }.Select(r => (string)((JsonResult)r).Data);
                Assert.Equal(expected, on);
                // A second call turns TopType and Active off, giving the btn-default class.
                Assert.Equal("TopType btn btn-default btn-circle", ((JsonResult)c().TopType(id)).Data);
                Assert.Equal("status btn btn-default btn-circle", ((JsonResult)c().Active(id)).Data);
                var p = Row(id);
                // Net result: TopType and Active were flipped twice and are false. IsVip and IsHot
                // were flipped once and are true.
                Assert.Equal(new bool?[] { false, true, true, false }, new[] { p.TopType, p.IsVip, p.IsHot, p.Active });
                // An unknown Id gives HttpNotFoundResult instead of JSON.
                Assert.IsType<HttpNotFoundResult>(c().IsHot(999));

                // SaveSort echoes the stored value. A null sort clears the column.
                Assert.Equal(4, ((JsonResult)c().SaveSort(id, 4)).Data);
                Assert.Equal(4, Row(id).Sort);
                Assert.Null(((JsonResult)c().SaveSort(id, null)).Data);
                Assert.Null(Row(id).Sort);
            }

            // UpdateDate (web sites and ads) sets the pair of the chosen fee type only.
            web.Setup(new WebsiteController()).UpdateDate(w, "2027-01-05", "2027-02-05", 2);
            web.Setup(new AdsController()).UpdateDate(a, "2027-03-01", "2027-04-01", 3);
            Assert.Equal(true, ((JsonResult)web.Setup(new AdsController()).UpdateDate(a, "2027-05-01", "2027-06-01", 1)).Data);
            var pw = Row(w);
            var pa = Row(a);
            Assert.Equal(new DateTime?[] { null, new DateTime(2027, 1, 5), new DateTime(2027, 2, 5), null },
                new[] { pw.TopTypeReDay, pw.VipReDay, pw.VipExDay, pw.HotExDay });
            // The ad's later fee 1 call left its Hot dates from the fee 3 call in place, and its
            // Vip dates stay null.
            Assert.Equal(new DateTime?[] { new DateTime(2027, 5, 1), new DateTime(2027, 6, 1), new DateTime(2027, 3, 1), new DateTime(2027, 4, 1), null },
                new[] { pa.TopTypeReDay, pa.TopTypeExDay, pa.HotReDay, pa.HotExDay, pa.VipReDay });
        }

        [Fact]
        public void AjaxHandlerOrder_searches_sorts_and_pages_the_offers_of_one_site()
        {
            // The 9000 offer belongs to the other product and must never show up.
            int site = Site.AddProduct(3, "w.com"), other = Site.AddProduct(3, "x.com");
            Site.Sql("INSERT INTO \"Customer\" (\"Id\", \"Name\") VALUES (1, 'an'), (2, 'binh')");
            // Four offers for the site: 3000 and 2000 by an, 1500 and a dateless 100 by binh.
            Site.Sql("INSERT INTO \"OrderDomainList\" (\"IdProduct\", \"IdCustomer\", \"RegOrder\", \"OrderPrice\") VALUES " +
                "(@p0, 1, '2027-01-03', 3000), (@p0, 2, '2027-01-01', 1500), (@p0, 1, '2027-01-02', 2000), (@p1, 2, '2027-01-04', 9000), (@p0, 2, NULL, 100)", site, other);
            // Builds the query the table script sends. sId picks the product, iSortCol_0 the
            // column (0 name, 1 date, 2 price) and sSortDir_0 the direction. Each page holds two
            // rows.
            Func<string, int, string, int, object> ask = (search, col, dir, start) =>
            {
                web.Query.Clear();
                web.Query["sId"] = site.ToString();
                web.Query["iSortCol_0"] = col.ToString();
                web.Query["sSortDir_0"] = dir;
                return ((JsonResult)web.Setup(new WebsiteController()).AjaxHandlerOrder(new WebsiteController.jQueryDataTableParamModel
                    { sEcho = "7", sSearch = search, iDisplayStart = start, iDisplayLength = 2 })).Data;
            };
            // Joins one column of the returned rows with ";" so a whole page can be compared as
            // one string.
            Func<object, int, string> column = (answer, c) => string.Join(";", ((IEnumerable<string[]>)Get(answer, "aaData")).Select(r => r[c]));

            // Highest offer first by default; two a page.
            var first = ask("", 2, "desc", 0);
            Assert.Equal("7", Get(first, "sEcho"));
            Assert.Equal(4, Get(first, "iTotalRecords"));
            Assert.Equal(4, Get(first, "iTotalDisplayRecords"));
            // By price descending, page one holds 3000 and 2000, both by an. Dates are shown as
            // day/month/year.
            Assert.Equal("an;an", column(first, 0));
            Assert.Equal("03/01/2027;02/01/2027", column(first, 1));
            // Prices are formatted with "#,###" under the current culture, so the expected text is
            // built the same way.
            Assert.Equal(3000d.ToString("#,###") + ";" + 2000d.ToString("#,###"), column(first, 2));
            // Page two (start 2) holds 1500 and 100, both by binh.
            Assert.Equal("binh;binh", column(ask("", 2, "desc", 2), 0));
            // Sorting by name descending puts binh's rows first.
            Assert.Equal("binh;binh", column(ask("", 0, "desc", 0), 0));
            // An offer without a date shows an empty date.
            Assert.Equal(";01/01/2027", column(ask("", 1, "asc", 0), 1));
            // The search matches the name, the date or the raw price.
            Assert.Equal(2, Get(ask("bin", 2, "desc", 0), "iTotalDisplayRecords"));
            // Each search matches only binh's 1500 offer of 1 January. iTotalRecords stays 4 while
            // iTotalDisplayRecords drops to 1.
            foreach (var search in new[] { "01/01/2027", "1500" })
            {
                Assert.Equal(4, Get(ask(search, 2, "desc", 0), "iTotalRecords"));
                Assert.Equal(1, Get(ask(search, 2, "desc", 0), "iTotalDisplayRecords"));
                Assert.Equal("binh", column(ask(search, 2, "desc", 0), 0));
            }

            web.Query.Clear();
            // Without sId in the query the action answers false.
            Assert.Equal(false, ((JsonResult)web.Setup(new WebsiteController()).AjaxHandlerOrder(new WebsiteController.jQueryDataTableParamModel())).Data);
        }
    }
}
