using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using MireTec.Areas.Admin.Controllers;
using MireTec.Areas.Admin.Models;
using MireTec.DAL;
using MireTec.Models;
using Xunit;

namespace MireTec.Tests
{
    /// <summary>
    /// The admin products, domains for sale, and the domain warehouse with the offers on a
    /// domain, through their controllers and the real UnitOfWork.
    /// </summary>
    [Collection("Site")]
    public class AdminDomainTests
    {
        private readonly Web web = new Web();

        /// <summary>
        /// Each test starts from a reset database with user 1 in the session, which is why CreateBy
        /// and UpdateBy are expected to be 1.
        /// </summary>
        public AdminDomainTests()
        {
            Site.ResetDatabase();
            web.Session["User"] = new UserModel { Id = 1, Username = "admin", RoleId = 1 };
        }

        /// <summary>
        /// Each call gives a new controller wired to the same web, so session, form and files carry
        /// over between calls.
        /// </summary>
        private DomainController Domains() { return web.Setup(new DomainController()); }
        private ProductController Products() { return web.Setup(new ProductController()); }

        /// <summary>
        /// RegisterDate is set only when expired is null, so a row holds one of the two dates.
        /// DateCreate is 2026-12-01 plus minute, so minute 21 is newer than minute 20.
        /// </summary>
        private static int Stock(string name, int type, int minute = 0, string expired = null, int? week = null)
        {
            return Convert.ToInt32(Site.Sql("INSERT INTO \"DomainWarehouse\" (\"DomainName\", \"Name\", \"Type\", \"Week\", \"RegisterDate\", \"ExpiredDate\", \"DateCreate\") " +
                "VALUES (@p0, 'Kho', @p1, @p2, CASE WHEN @p3::timestamp IS NULL THEN timestamp '2026-12-01' END, @p3::timestamp, timestamp '2026-12-01' + @p4 * interval '1 minute') RETURNING \"Id\"", name, type, week, expired, minute));
        }

        /// <summary>
        /// The table name goes straight into the SQL, so pass only names written in the test.
        /// </summary>
        private static int Count(string table)
        {
            return Convert.ToInt32(Site.Sql("SELECT count(*) FROM \"" + table + "\""));
        }

        private static Product Row(int id) { return new UnitOfWork().ProductRepository.GetProductByID(id); }
        private static DomainWarehouse Entry(int id) { return new UnitOfWork().DomainWarehouseRepository.GetDomainByID(id); }
        private static List<ProductImage> Images(int id) { return new UnitOfWork().ProductImageRepository.GetProductImagesByProductId(id).OrderBy(i => i.Id).ToList(); }

        /// <summary>
        /// Takes name, value, name, value and so on. An odd count throws IndexOutOfRangeException.
        /// Earlier fields are cleared, and null becomes "".
        /// </summary>
        private FormCollection Form(params object[] pairs)
        {
            web.Form.Clear();
            for (int i = 0; i < pairs.Length; i += 2) web.Form[(string)pairs[i]] = Convert.ToString(pairs[i + 1]);
            return new FormCollection(web.Form);
        }

        /// <summary>
        /// Replaces any earlier upload, so the controller sees one file.
        /// </summary>
        private FakeFile Upload(string name)
        {
            web.Files.Clear();
            web.Files.Add(new FakeFile(name, Site.Png));
            return (FakeFile)web.Files[0];
        }

        // The files of an item's image folder, and the three files of one image.
        private string[] Files(string folder, int id)
        {
            // A missing folder gives an empty array, so a delete can be checked with Assert.Empty.
            var dir = Path.Combine(web.Folder, "Images", folder, id.ToString());
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1)).OrderBy(f => f).ToArray() : new string[0];
        }

        /// <summary>
        /// Each image is expected as the original plus medium and thumb copies, sorted the same way
        /// as Files.
        /// </summary>
        private static string[] Copies(params string[] images)
        {
            return images.SelectMany(i => new[] { i, "medium/" + i, "thumb/" + i }).OrderBy(f => f).ToArray();
        }

        /// <summary>
        /// Sorted, so these checks ignore the listing's own order.
        /// </summary>
        private static int[] Ids(ActionResult result)
        {
            return ((IEnumerable<Product>)((ViewResult)result).Model).Select(p => p.Id).OrderBy(i => i).ToArray();
        }

        /// <summary>
        /// GetProperty gives null for a name the answer lacks, so a typo throws
        /// NullReferenceException.
        /// </summary>
        private static object Get(object answer, string name) { return answer.GetType().GetProperty(name).GetValue(answer); }
        private static object Json(ActionResult result) { return ((JsonResult)result).Data; }
        private static string Error(ActionResult result) { return (string)((ViewResult)result).TempData["error"]; }
        private bool CheckNew() { return (bool)((ViewResult)Domains().Index()).ViewBag.CheckNew; }

        /// <summary>
        /// Name and value pairs for Form, in the order they are packed into Description.
        /// </summary>
        private static readonly object[] Packed = { "GiongLua", "ST25", "VungTrong", "Sóc Trăng", "DoAm", "14%", "TiLeTam", "5%", "BaoBi", "Bao 50kg", "TachMau", "Có", "DacTinh", "Thơm" };

        [Fact]
        public void Product_is_created_with_its_packed_description_read_back_edited_and_listed()
        {
            var created = (RedirectResult)Products().Create(new Product { Name = "test-gao", IsNew = true }, "save",
                Form(Packed.Concat(new object[] { "Category", 3, "ProductType", 4, "Price", "25000" }).ToArray()));
            var id = Convert.ToInt32(Site.Sql("SELECT \"Id\" FROM \"Product\" WHERE \"Name\" = 'test-gao'"));
            Assert.Equal("Edit/" + id + "#Image", created.Url);
            var p = Row(id);
            // Price is packed seventh, between TachMau and DacTinh, matching ProductInformation.
            Assert.Equal("ST25|Sóc Trăng|14%|5%|Bao 50kg|Có|25000|Thơm", p.Description);
            Assert.True(p.Active == true && p.IsHot == true && p.IsDeleted == false && p.IsNew == true);
            Assert.Equal(new int?[] { 4, 3 }, new[] { p.Type, p.IdCategory });

            var info = (ProductInformation)((ViewResult)Products().Edit(id)).ViewBag.ProductInfo;
            Assert.Equal(new[] { "ST25", "Sóc Trăng", "25000", "Thơm" }, new[] { info.GiongLua, info.VungTrong, info.Price, info.DacTinh });

            // The edit form posts back, as hidden fields, the values it does not edit.
            p.Name = "test-gao sửa";
            Products().Edit(p, Form("GiongLua", "ST24", "DacTinh", "Dẻo", "Category", 2, "ProductType", 4, "Price", "27000"));
            p = Row(id);
            Assert.Equal("test-gao sửa", p.Name);
            // Fields not posted are stored as "", and their places are kept. Eight fields always
            // give seven bars.
            Assert.Equal("ST24||||||27000|Dẻo", p.Description);
            Assert.True(p.Active == true && p.IsHot == true && p.IdCategory == 2);
            // A price left blank is 0, on create and on edit.
            Products().Edit(p, Form("Category", 2, "ProductType", 4, "Price", ""));
            Assert.Equal("||||||0|", Row(id).Description);

            Assert.Equal(new[] { id }, Ids(Products().Index(2)));
            Assert.Empty(Ids(Products().Index(3)));
            Assert.Equal(id, ((Product)((ViewResult)Products().Details(id)).Model).Id);
            Assert.IsType<HttpNotFoundResult>(Products().Details(9999));
            Products().Create(new Product { Name = "test-gao 2" }, "save", Form("Category", 3, "ProductType", 4, "Price", ""));
            Assert.Equal(0d, Convert.ToDouble(Site.Sql("SELECT \"Price\" FROM \"Product\" WHERE \"Name\" = 'test-gao 2'")));
        }

        [Fact]
        public void Product_images_are_uploaded_made_avatar_and_deleted_with_their_files_and_the_product_delete_is_soft()
        {
            var id = Site.AddProduct(4, "test-gao");
            web.Files.Add(new FakeFile("a.png", Site.Png));
            web.Files.Add(new FakeFile("b.png", Site.Png));
            Assert.Equal(true, Json(Products().Upload(id, web.Files)));
            var images = Images(id);
            Assert.Equal(2, images.Count);
            Assert.Equal(Copies(images[0].Image, images[1].Image), Files("product", id));
            Assert.Equal(2, ((IEnumerable<ProductImage>)Products().Image(id).Model).Count());

            Products().IsAvatar(images[0].Id, 0);
            // IsAvatar(new, old) sets the new image, clears the old one and answers the new id.
            Assert.Equal(images[1].Id, Json(Products().IsAvatar(images[1].Id, images[0].Id)));
            Assert.Equal(new bool?[] { false, true }, Images(id).Select(i => i.Avatar));

            // Upload writes ~/Images/product/{id}; the deletes remove the files from there.
            Products().DeleteImageById(images[0].Id);
            Assert.Equal(Copies(images[1].Image), Files("product", id));
            Products().Delete(id);
            Assert.Empty(Files("product", id));
            Assert.Empty(Images(id));
            // A product delete is soft: the row stays with IsDeleted, while its images and files
            // go.
            Assert.True(Row(id).IsDeleted);
            Assert.Empty(Ids(Products().Index()));
        }

        [Fact]
        public void Domain_is_created_with_an_image_listed_edited_seen_and_deleted_with_its_files()
        {
            // The name is trimmed. "1,500,000" is read as 1500000, and "500,000.75" is stored as
            // 500000.
            var result = (RedirectToRouteResult)Domains().Create(Form("DomainName", " test-x.com ", "Name", "Test X", "Age", "3", "Price", "1,500,000",
                "AuctionPrice", "500,000.75", "Summary", "s", "Description", "d", "Category", 2, "TopType", "on", "Active", "on",
                "RegisterDate", "", "ExpiredDate", "", "ExpiredDate1", ""), Upload("logo.png"));
            Assert.Equal("Index", result.RouteValues["action"]);
            var id = Ids(Domains().Index(2)).Single();
            var p = Row(id);
            Assert.Equal("test-x.com", p.DomainName);
            Assert.Equal(new double?[] { 1500000, 500000 }, new[] { p.Price, p.AuctionPrice });
            Assert.True(p.Type == 1 && p.TopType == true && p.IsVip == false && p.Active == true && p.CreateBy == 1 && p.Viewer == 0);
            Assert.Equal(Copies(Images(id).Single().Image), Files("domain", id));

            var edit = (ViewResult)Domains().Edit(id);
            Assert.Equal(Images(id).Single().Id, ((ProductImage)edit.ViewBag.ProductImage).Id);
            Domains().Edit(Form("Id", id, "DomainName", "test-y.com", "Name", "Test Y", "Age", "", "Price", "2000000", "AuctionPrice", "700000",
                "Summary", "", "Description", "", "Category", 1), Upload("new.png"));
            p = Row(id);
            // A staff edit also marks the post as seen.
            Assert.True(p.DomainName == "test-y.com" && p.IdCategory == 1 && p.AuctionPrice == 700000 && p.UpdateBy == 1 && p.IsView == true);
            Assert.StartsWith("new-", Images(id).Single().Image);
            Assert.Equal(Copies(Images(id).Single().Image), Files("domain", id));
            Assert.Equal(id, ((Product)((ViewResult)Domains().Details(id)).Model).Id);

            Assert.Equal(true, Json(Domains().Delete(id)));
            // A domain delete is hard: the row itself is gone.
            Assert.Null(Row(id));
            Assert.Empty(Images(id));
            Assert.Empty(Files("domain", id));
        }

        [Fact]
        public void Domain_list_filters_by_category_and_fee_type()
        {
            var top = Site.AddProduct(1, "test-top.com");
            var vip = Site.AddProduct(1, "test-vip.com");
            var hot = Site.AddProduct(1, "test-hot.com", 2);
            Site.AddProduct(3, "test-web.com");
            // "TopType" = "Id" = @p0 sets true only on the row with that id, so each of top, vip
            // and hot ends with exactly one flag.
            Site.Sql("UPDATE \"Product\" SET \"TopType\" = \"Id\" = @p0, \"IsVip\" = \"Id\" = @p1, \"IsHot\" = true", top, vip);
            Site.Sql("UPDATE \"Product\" SET \"IsHot\" = false WHERE \"Id\" <> @p0", hot);
            // Fee types 1, 2 and 3 select TopType, IsVip and IsHot. 0 and an unknown 9 give all,
            // and -1 means any category.
            Assert.Equal(new[] { top, vip, hot }, Ids(Domains().Index(-1, 0)));
            Assert.Equal(new[] { top }, Ids(Domains().Index(-1, 1)));
            Assert.Equal(new[] { vip }, Ids(Domains().Index(-1, 2)));
            Assert.Equal(new[] { hot }, Ids(Domains().Index(-1, 3)));
            Assert.Equal(new[] { top, vip, hot }, Ids(Domains().Index(-1, 9)));
            Assert.Equal(new[] { hot }, Ids(Domains().Index(2, 3)));
            Assert.Empty(Ids(Domains().Index(1, 3)));
            Assert.Equal(4, ((IEnumerable<Category>)((PartialViewResult)Domains().CategoryList()).Model).Count());
        }

        [Fact]
        public void A_post_by_a_customer_or_another_user_is_new_until_seen()
        {
            Site.AddProduct(1, "test-mine.com");
            Site.AddProduct(3, "test-web.com", createBy: null, customer: 5);
            Assert.False(CheckNew());
            var customer = Site.AddProduct(1, "test-c.com", createBy: null, customer: 5);
            Assert.True(CheckNew());
            Domains().Details(customer);
            Assert.True(Row(customer).IsView);
            Assert.False(CheckNew());
            var staff = Site.AddProduct(1, "test-s.com", createBy: 2);
            Assert.True(CheckNew());
            Domains().Edit(staff);
            Assert.False(CheckNew());

            var other = Site.AddProduct(1, "test-o.com", createBy: 2);
            // IsView(true) marks every post seen and answers the label HTML.
            var answer = (AlertModel)Json(Domains().IsView(true));
            Assert.True(answer.result);
            Assert.Equal("<label class='label label-success'>Đã xem</label>", answer.html);
            Assert.True(Row(other).IsView);
            Assert.False(CheckNew());
        }

        [Fact]
        public void A_malformed_or_taken_name_and_a_zero_price_are_refused_and_store_nothing()
        {
            Site.AddProduct(1, "test-taken.com");
            Func<string, string, ActionResult> create = (name, price) => Domains().Create(Form("DomainName", name, "Name", "n", "AuctionPrice", price,
                "Category", 1, "RegisterDate", "", "ExpiredDate", "", "ExpiredDate1", ""), null);
            var bad = create("<b>test.com", "100");
            // The message HTML-encodes the name, while the model keeps the raw input to show
            // again.
            Assert.Equal("Lỗi định dạng tên miền: <b>&lt;b&gt;test.com</b>", Error(bad));
            Assert.Equal("<b>test.com", ((DomainModel)((ViewResult)bad).Model).DomainName);
            Assert.Equal("Đã tồn tại tên miền: <b>test-taken.com</b>", Error(create("test-taken.com", "0")));
            Assert.Equal("Vui lòng nhập giá lớn hơn 0", Error(create("test-new.com", "0")));
            Assert.Equal("Lỗi xử lý thông tin!", Error(create("test-new.com", "abc")));
            // Every refused create leaves only the taken row.
            Assert.Equal(1, Count("Product"));

            // The edit refuses the same, and saves nothing.
            var id = Site.AddProduct(1, "test-edit.com");
            Func<string, string, string> edit = (name, price) =>
            {
                var ctl = Domains();
                var r = (RedirectToRouteResult)ctl.Edit(Form("Id", id, "DomainName", name, "Name", "n", "AuctionPrice", price, "Category", 2), null);
                return r.RouteValues["action"] + ":" + ctl.TempData["error"];
            };
            // The edit messages are worded differently from Create's (no colon), so keep the two
            // sets apart.
            Assert.Equal("Edit:Lỗi định dạng tên miền <b>test_edit.com</b>", edit("test_edit.com", "1"));
            Assert.Equal("Edit:Tên miền đã tồn tại", edit("test-taken.com", "1"));
            Assert.Equal("Edit:Vui lòng nhập giá lớn hơn 0", edit("test-edit.com", "0"));
            // Category stays 1 although each refused post sent 2.
            Assert.Equal(1, Row(id).IdCategory);
        }

        // A list of names for the warehouse, one a line, with the form's other fields.
        private ActionResult Batch(string names, int type, string expired1 = "", string week = "")
        {
            return Domains().Create(Form("CheckCategory", "on", "DomainName1", names, "Category1", type, "Name", "Kho", "DomainName", "",
                "RegisterDate", "2026-12-01", "ExpiredDate", "2027-01-01", "ExpiredDate1", expired1, "Week1", week), null);
        }

        [Fact]
        public void A_warehouse_list_is_refused_whole_for_a_duplicate_a_malformed_or_a_taken_name()
        {
            Stock("test-old.com", 1);
            // The trailing space still makes a duplicate, so names are compared trimmed.
            var duplicate = Batch("test-a.com\r\ntest-b.com\r\ntest-a.com ", 1);
            Assert.Equal("Nhập trùng dữ liệu! Vui lòng kiểm tra lại", Error(duplicate));
            Assert.True(((DomainModel)((ViewResult)duplicate).Model).CheckCategory);
            Assert.Equal(true, ((ViewResult)duplicate).TempData["chkCategory"]);
            // The expected text keeps a carriage return after the first comma and must match the
            // controller's output exactly.
            Assert.Equal("Lỗi định dạng tên miền: <b>test_bad,\r&lt;b&gt;.com,</b>", Error(Batch("test-a.com\r\ntest_bad\r\n<b>.com\r\ntest-old.com", 1)));
            Assert.Equal("Đã tồn tại tên miền: <b>test-old.com,</b>", Error(Batch("test-a.com\r\ntest-old.com", 1)));
            Assert.Equal(1, Count("DomainWarehouse"));

            // A name is taken only within its own kind; each kind keeps its own date.
            Assert.Equal("Other", ((RedirectToRouteResult)Batch("test-a.com\r\ntest-old.com", 2)).RouteValues["action"]);
            Batch("test-new.com", 1);
            Batch("test-free.com", 3, "2027-03-01", "2");
            var rows = new UnitOfWork().DomainWarehouseRepository.GetDomains().ToDictionary(d => d.DomainName + d.Type);
            // old under kinds 1 and 2, a under kind 2, new and free make 5.
            Assert.Equal(5, rows.Count);
            // Kind 1 keeps RegisterDate, kind 2 ExpiredDate, and kind 3 ExpiredDate1 with Week.
            Assert.True(rows["test-old.com2"].RegisterDate == null && rows["test-old.com2"].ExpiredDate == new DateTime(2027, 1, 1) && rows["test-old.com2"].CreateBy == 1);
            Assert.True(rows["test-new.com1"].RegisterDate == new DateTime(2026, 12, 1) && rows["test-new.com1"].ExpiredDate == null);
            Assert.True(rows["test-free.com3"].ExpiredDate == new DateTime(2027, 3, 1) && rows["test-free.com3"].Week == 2);
        }

        [Fact]
        public void Toggles_answer_the_new_class_and_sort_and_placement_dates_are_stored()
        {
            var id = Site.AddProduct(1, "test-t.com");
            Assert.Equal("TopType btn btn-info btn-circle", Json(Domains().TopType(id)));
            Assert.Equal("TopType btn btn-default btn-circle", Json(Domains().TopType(id)));
            Assert.Equal("IsVip btn btn-danger btn-circle", Json(Domains().IsVip(id)));
            Assert.Equal("IsHot btn btn-warning btn-circle", Json(Domains().IsHot(id)));
            Assert.Equal("status btn btn-default btn-circle", Json(Domains().Active(id)));
            // An unknown id gives HttpNotFoundResult rather than a class.
            Assert.IsType<HttpNotFoundResult>(Domains().IsVip(9999));
            var p = Row(id);
            Assert.True(p.TopType == false && p.IsVip == true && p.IsHot == true && p.Active == false);
            // The product toggles answer their classes in a different order than the domain ones.
            Assert.Equal("IsHot btn btn-circle btn-default", Json(Products().IsHot(id)));
            Assert.Equal("status btn btn-circle btn-success", Json(Products().Active(id)));

            Assert.Equal(4, Json(Domains().SaveSort(id, 4)));
            Assert.Equal(7, Json(Products().SaveSort(id, 7)));
            // A null sort clears Sort and is answered as null.
            Assert.Null(Json(Domains().SaveSort(id, null)));
            Assert.Null(Row(id).Sort);

            Domains().UpdateDate(id, "2026-12-01", "2027-01-31", 2);
            Domains().UpdateDate(id, "2026-12-02", "2027-02-28", 9);
            p = Row(id);
            // Kind 2 sets the VIP dates; kind 9 changes nothing.
            Assert.Equal(new DateTime?[] { null, null, new DateTime(2026, 12, 1), new DateTime(2027, 1, 31), null, null },
                new[] { p.TopTypeReDay, p.TopTypeExDay, p.VipReDay, p.VipExDay, p.HotReDay, p.HotExDay });
        }

        // One call of the Other page's table script.
        private object Table(string search, string type, int start, int length, int sortCol = 0, string dir = "asc")
        {
            Form("sSearch_2", type, "iSortCol_0", sortCol, "sSortDir_0", dir);
            return Json(Domains().AjaxHandler(new DomainController.jQueryDataTableParamModel { sEcho = "7", sSearch = search, iDisplayStart = start, iDisplayLength = length }));
        }

        private static string[] Names(object table)
        {
            return ((IEnumerable<string[]>)Get(table, "aaData")).Select(r => Regex.Replace(r[1], "<[^>]*>", "")).ToArray();
        }

        [Fact]
        public void The_warehouse_table_searches_filters_sorts_and_pages()
        {
            // Minutes 1 to 12, then 20 and 21, put free, exp and n12 first when newest comes
            // first.
            for (int i = 1; i <= 12; i++) Stock("test-n" + i.ToString("00") + ".com", 1, i);
            Stock("test-exp.net", 2, 20, "2027-02-01");
            var free = Stock("test-free.org", 3, 21, "2027-03-01", 2);
            Assert.IsType<ViewResult>(Domains().Other());

            var first = Table("", "", 0, 10);
            // sEcho comes back as sent.
            Assert.Equal(new object[] { "7", 14, 14 }, new[] { Get(first, "sEcho"), Get(first, "iTotalRecords"), Get(first, "iTotalDisplayRecords") });
            Assert.Equal(new[] { "test-free.org", "test-exp.net", "test-n12.com" }, Names(first).Take(3));
            var row = ((IEnumerable<string[]>)Get(first, "aaData")).First();
            Assert.Contains("id='check-" + free + "'", row[0]);
            Assert.Equal(new[] { "Tên miền sắp tự do", "", "T2/03/2027" }, row.Skip(2).Take(3));
            Assert.Contains("data-id='" + free + "'", row[5]);
            // The second page holds the 4 rows left after 10.
            Assert.Equal(new[] { "test-n04.com", "test-n03.com", "test-n02.com", "test-n01.com" }, Names(Table("", "", 10, 10)));

            var search = Table("n1", "", 0, 10);
            Assert.Equal(new[] { "test-n12.com", "test-n11.com", "test-n10.com" }, Names(search));
            Assert.Equal(3, Get(search, "iTotalDisplayRecords"));
            // "/2027" matches the shown dates, so the search covers the displayed columns too.
            // Only the two rows with an expiry match.
            Assert.Equal(new[] { "test-free.org", "test-exp.net" }, Names(Table("/2027", "", 0, 10)));
            var kind = Table("", "2", 0, 10);
            Assert.Equal(new[] { "test-exp.net" }, Names(kind));
            // iTotalRecords counts after the kind filter, not all 14 rows.
            Assert.Equal(1, Get(kind, "iTotalRecords"));

            Assert.Equal(new[] { "test-exp.net", "test-free.org", "test-n01.com" }, Names(Table("", "", 0, 3, 1, "asc")));
            // Column 1 is the name. Start 1 skips n12 in descending order.
            Assert.Equal(new[] { "test-n11.com", "test-n10.com" }, Names(Table("", "", 1, 2, 1, "desc")));
            Assert.Equal(new[] { "test-free.org", "test-exp.net" }, Names(Table("", "", 0, 2, 2, "desc")));
        }

        [Fact]
        public void Warehouse_entries_are_edited_and_deleted_alone_by_a_checked_list_and_with_their_image()
        {
            var a = Stock("test-a.com", 1);
            var b = Stock("test-b.com", 1);
            var c = Stock("test-c.com", 1);
            var d = Stock("test-d.com", 2, 0, "2027-01-01");
            var e = Stock("test-e.com", 2, 0, "2027-01-01");
            Assert.Equal(a, ((DomainWarehouse)((ViewResult)Domains().EditOther(a)).Model).Id);
            Assert.IsType<HttpNotFoundResult>(Domains().EditOther(9999));

            Func<int, string, string> edit = (id, name) =>
            {
                var ctl = Domains();
                var r = (RedirectToRouteResult)ctl.EditOther(Form("Id", id, "DomainName", name, "Name", "Kho sửa", "RegisterDate", "2026-11-11", "ExpiredDate", "2027-05-05"));
                return r.RouteValues["action"] + ":" + ctl.TempData["error"];
            };
            Assert.Equal("EditOther:Lỗi định dạng tên miền <b>test a.com</b>", edit(a, "test a.com"));
            Assert.Equal("EditOther:Tên miền đã tồn tại", edit(a, "test-b.com"));
            Assert.Equal("test-a.com", Entry(a).DomainName);
            // a may take d's name because d is of another kind. Each entry then keeps only its own
            // kind's date.
            Assert.Equal("Other:", edit(a, "test-d.com"));
            Assert.Equal("Other:", edit(d, "test-d2.com"));
            Assert.True(Entry(a).DomainName == "test-d.com" && Entry(a).RegisterDate == new DateTime(2026, 11, 11) && Entry(a).ExpiredDate == null && Entry(a).UpdateBy == 1);
            Assert.True(Entry(d).DomainName == "test-d2.com" && Entry(d).ExpiredDate == new DateTime(2027, 5, 5) && Entry(d).RegisterDate == null);

            var alone = (AlertModel)Json(Domains().DeleteDomain(b));
            Assert.True(alone.result);
            Assert.Equal("Thành công", alone.alert);
            Assert.Null(Entry(b));
            // Ids are joined by '|'.
            Assert.True(((AlertModel)Json(Domains().DeleteDomainChecked(c + "|" + d))).result);
            Assert.Null(Entry(c));
            Assert.Null(Entry(d));

            Site.Sql("UPDATE \"DomainWarehouse\" SET \"Image\" = 'e.png' WHERE \"Id\" = @p0", e);
            var folder = Path.Combine(web.Folder, "Images", "otherdomain");
            foreach (var f in new[] { "", "thumb", "medium" })
            {
                Directory.CreateDirectory(Path.Combine(folder, f));
                File.WriteAllBytes(Path.Combine(folder, f, "e.png"), Site.Png);
            }
            Assert.Equal(true, Json(Domains().DeleteDomainImage(e)));
            Assert.Null(Entry(e));
            // The image goes from the root, thumb and medium folders.
            Assert.Empty(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
            Assert.Equal(1, Count("DomainWarehouse"));
        }

        [Fact]
        public void The_offers_on_one_domain_are_listed_for_its_details_page()
        {
            var id = Site.AddProduct(1, "test-x.com");
            var other = Site.AddProduct(1, "test-y.com");
            Site.Sql("INSERT INTO \"Customer\" (\"Id\", \"Name\") VALUES (1, 'An <b>'), (2, 'Binh')");
            Site.Sql("INSERT INTO \"OrderDomainList\" (\"IdProduct\", \"IdCustomer\", \"RegOrder\", \"OrderPrice\") VALUES " +
                "(@p0, 1, '2026-12-01', 950000), (@p0, 2, '2026-12-05', 1200000), (@p1, 2, '2026-12-06', 5)", id, other);
            // sId picks the product, so the offer on other is left out.
            Form("sId", id, "iSortCol_0", 0, "sSortDir_0", "asc");
            var data = Json(Domains().AjaxHandlerOrder(new DomainController.jQueryDataTableParamModel { sEcho = "1", iDisplayStart = 0, iDisplayLength = 10 }));
            var rows = ((IEnumerable<string[]>)Get(data, "aaData")).ToList();
            Assert.Equal(2, Get(data, "iTotalRecords"));
            Assert.Equal(2, Get(data, "iTotalDisplayRecords"));
            // Customer names are HTML-encoded.
            Assert.Equal(new[] { "An &lt;b&gt;", "Binh" }, rows.Select(r => r[0]));
            Assert.Equal("05/12/2026", rows[1][1]);
            // The expected value is formatted with the same "#,###" and culture as the controller.
            Assert.Equal(1200000.ToString("#,###"), rows[1][2]);
        }
    }
}
