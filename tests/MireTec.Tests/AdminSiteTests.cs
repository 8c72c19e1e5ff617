/*
 * Tests that drive the admin controllers, and one public module action, against a freshly reset
 * database and a per-test web folder. The constructor resets the database and signs in user 1 with
 * role 1, and Dispose deletes the folder that uploads were saved into. Each action goes through
 * `web.Setup` on a new controller and then reads results back either from the returned view or
 * JSON data or with raw SQL through `Value`. Uploads are real PNG bitmaps so the image-saving code
 * can resize them, and `Copies` counts the main, thumb and medium files left on disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using MireTec.Areas.Admin.Controllers;
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using Xunit;

namespace MireTec.Tests
{
    /// <summary>
    /// The admin staff users, members, news, product types, adverts and the site modules, with
    /// the uploaded images and files in the test's own folder.
    /// </summary>
    [Collection("Site")]
    public class AdminSiteTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every fact, so each test gets its own `Web` with
        /// its own session, file list and folder.
        /// </summary>
        private readonly Web web = new Web();

        public AdminSiteTests()
        {
            // The reset runs before every test, so the fixed ids and counts asserted below (admin
            // id 1, its password, category ids, row counts) hold no matter which test ran first.
            Site.ResetDatabase();
            // The signed-in user is id 1. `Info` and `ChangePassword` act on this user, and
            // `Delete(1)` is refused because it is this user.
            web.Session["User"] = new UserModel { Id = 1, Username = "admin", RoleId = 1 };
        }

        public void Dispose()
        {
            // Deletes recursively so images and attachments saved by one test cannot raise the
            // `Copies` count of the next.
            if (Directory.Exists(web.Folder)) Directory.Delete(web.Folder, true);
        }

        // A real PNG, so that SaveImage can read and resize it.
        private static FakeFile Png(string name)
        {
            // A 30x20 bitmap encoded as PNG bytes. The logo test shows it is stretched to the
            // configured sizes, so its own size does not matter.
            using (var bitmap = new Bitmap(30, 20))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return new FakeFile(name, stream.ToArray());
            }
        }

        private string InFolder(string path)
        {
            // Turns a slash path such as "Images/news/thumb/a.png" into a path under `web.Folder`
            // with the platform's separator.
            return Path.Combine(web.Folder, path.Replace('/', Path.DirectorySeparatorChar));
        }

        // How many of the image, its thumb and its medium copy are on disk.
        private int Copies(string folder, string name)
        {
            // For folder "Images/news/" and name "a.png" this checks "Images/news/a.png",
            // "Images/news/thumb/a.png" and "Images/news/medium/a.png", so the result ranges from
            // 0 to 3.
            return new[] { "", "thumb/", "medium/" }.Count(copy => File.Exists(InFolder(folder + copy + name)));
        }

        private static object Value(string sql, params object[] values)
        {
            // Parameters bind in order to @p0, @p1 and so on. Counts come back as long, which is
            // why the tests compare them with 2L or 0L.
            return Site.Sql(sql, values);
        }

        private static FormCollection UserForm(string username, string email)
        {
            // Every form built here has password "testpass" and role "2", which the create test
            // checks in encrypted form and as `RoleId` 2.
            return new FormCollection { { "Username", username }, { "Password", "testpass" }, { "FirstName", "Nguyễn" }, { "LastName", "An" },
                { "Email", email }, { "Address", "Hà Nội" }, { "PhoneNo", "0900" }, { "Company", "test" }, { "Role", "2" } };
        }

        [Fact]
        public void User_Index_lists_by_role_and_marks_users_online_for_30_minutes_offline()
        {
            // Both rows start with `UserState` 1. "stale" was last online 31 minutes ago and
            // "fresh" 5 minutes ago, which falls on either side of the 30-minute cut-off.
            Value("INSERT INTO \"User\" (\"Username\", \"Email\", \"RoleId\", \"UserState\", \"LastOnlineAt\") VALUES ('stale', 's@x', 2, 1, @p0), ('fresh', 'f@x', 2, 1, @p1)",
                DateTime.Now.AddMinutes(-31), DateTime.Now.AddMinutes(-5));
            var result = (ViewResult)web.Setup(new UserController()).Index(2);
            // The list comes back in insertion order and holds only role 2, so the role 1 admin is
            // left out.
            Assert.Equal(new[] { "stale", "fresh" }, ((IEnumerable<User>)result.Model).Select(u => u.Username));
            Assert.Equal(2, result.ViewBag.RoleId);
            // Listing the users also writes the state back: only the user past 30 minutes drops to
            // 0.
            Assert.Equal(0, Value("SELECT \"UserState\" FROM \"User\" WHERE \"Username\" = 'stale'"));
            Assert.Equal(1, Value("SELECT \"UserState\" FROM \"User\" WHERE \"Username\" = 'fresh'"));
            // With no role given, all three users are listed: the seeded admin plus the two
            // inserted here.
            Assert.Equal(3, ((IEnumerable<User>)((ViewResult)web.Setup(new UserController()).Index()).Model).Count());
        }

        [Fact]
        public void User_Create_and_Edit_store_the_user_and_refuse_a_taken_username_or_email()
        {
            var roles = (IEnumerable<Role>)((ViewResult)web.Setup(new UserController()).Create()).ViewBag.RoleList;
            // Only role 2 is offered on the create page. Role 1, which the signed-in admin has, is
            // not in the list.
            Assert.Equal(new[] { 2 }, roles.Select(r => r.RoleId));

            var created = (AlertModel)web.Setup(new UserController()).Create(UserForm("test-user", "test@tenmien.local")).Data;
            Assert.True(created.result);
            var id = (int)Value("SELECT \"Id\" FROM \"User\" WHERE \"Username\" = 'test-user'");
            // The password is stored as `Command.EncryptString` of the typed text, not as plain
            // text.
            Assert.Equal(Command.EncryptString("testpass"), Value("SELECT \"Password\" FROM \"User\" WHERE \"Id\" = @p0", id));
            Assert.Equal(2, Value("SELECT \"RoleId\" FROM \"User\" WHERE \"Id\" = @p0", id));

            // The username repeats the user just created, so the duplicate username is reported.
            Assert.Equal("Username đã tồn tại", ((AlertModel)web.Setup(new UserController()).Create(UserForm("test-user", "other@x")).Data).alert);
            Assert.Equal("Địa chỉ Email đã tồn tại", ((AlertModel)web.Setup(new UserController()).Create(UserForm("other", "admin@tenmien.local")).Data).alert);
            // Two users means neither refused create inserted a row.
            Assert.Equal(2L, Value("SELECT count(*) FROM \"User\""));

            // The edit keeps the admin's email so that it fails first, which proves the refused
            // edit changes no field. The blank username and password are kept for the successful
            // edit below.
            var edit = UserForm("", "admin@tenmien.local");
            edit["UserId"] = id.ToString();
            edit["Password"] = "";
            edit["FirstName"] = "Trần";
            Assert.Equal("Địa chỉ Email đã tồn tại", ((AlertModel)web.Setup(new UserController()).Edit(edit).Data).alert);
            // The refused edit left the first name as created.
            Assert.Equal("Nguyễn", Value("SELECT \"FirstName\" FROM \"User\" WHERE \"Id\" = @p0", id));

            edit["Email"] = "test-new@tenmien.local";
            Assert.True(((AlertModel)web.Setup(new UserController()).Edit(edit).Data).result);
            Assert.Equal("Trần", Value("SELECT \"FirstName\" FROM \"User\" WHERE \"Id\" = @p0", id));
            Assert.Equal("test-new@tenmien.local", Value("SELECT \"Email\" FROM \"User\" WHERE \"Id\" = @p0", id));
            // A blank password in the edit form keeps the stored hash from creation.
            Assert.Equal(Command.EncryptString("testpass"), Value("SELECT \"Password\" FROM \"User\" WHERE \"Id\" = @p0", id));
        }

        [Fact]
        public void User_Info_and_ChangePassword_change_the_signed_in_user_and_refuse_a_wrong_old_password()
        {
            var info = (ViewResult)web.Setup(new UserController()).Info();
            Assert.Equal("admin", ((User)info.Model).Username);
            // The view bag carries the name of role 1 for the signed-in user.
            Assert.Equal("Quản trị", info.ViewBag.RoleName);
            // `Info(form)` takes only profile fields and no id, because it updates the user held
            // in the session.
            var form = new FormCollection { { "FirstName", "Lê" }, { "LastName", "Bình" }, { "Email", "boss@tenmien.local" }, { "Address", "" }, { "Company", "" }, { "PhoneNo", "" } };
            Assert.True(((AlertModel)web.Setup(new UserController()).Info(form).Data).result);
            Assert.Equal("boss@tenmien.local", Value("SELECT \"Email\" FROM \"User\" WHERE \"Id\" = 1"));

            var wrong = (ViewResult)web.Setup(new UserController()).ChangePassword(new FormCollection { { "oldPass", "wrong" }, { "newPass", "testnew" } });
            // A wrong old password comes back as a view with an error message in TempData, and the
            // stored hash stays as seeded.
            Assert.Equal("Mật khẩu hiện tại không đúng hoặc không chính xác vui lòng nhập chính xác!", wrong.TempData["error"]);
            // The seeded admin password is "admin123", going by this hash comparison.
            Assert.Equal(Command.EncryptString("admin123"), Value("SELECT \"Password\" FROM \"User\" WHERE \"Id\" = 1"));

            var right = (ViewResult)web.Setup(new UserController()).ChangePassword(new FormCollection { { "oldPass", "admin123" }, { "newPass", "testnew" } });
            Assert.Equal("Mật khẩu đã được thay đổi thành công!", right.TempData["success"]);
            Assert.Equal(Command.EncryptString("testnew"), Value("SELECT \"Password\" FROM \"User\" WHERE \"Id\" = 1"));
        }

        [Fact]
        public void User_Active_toggles_and_Delete_refuses_oneself()
        {
            // The user starts active, so the first toggle turns it off (default button) and the
            // second turns it back on (success button).
            var id = (int)Value("INSERT INTO \"User\" (\"Username\", \"Email\", \"RoleId\", \"IsActive\") VALUES ('test-user', 'test@x', 2, true) RETURNING \"Id\"");
            Assert.Equal("status btn btn-circle btn-default", ((JsonResult)web.Setup(new UserController()).Active(id)).Data);
            Assert.Equal("status btn btn-circle btn-success", ((JsonResult)web.Setup(new UserController()).Active(id)).Data);

            var self = (AlertModel)web.Setup(new UserController()).Delete(1).Data;
            Assert.False(self.result);
            Assert.Equal("Không thể xóa tài khoản của chính bạn", self.alert);
            Assert.True(((AlertModel)web.Setup(new UserController()).Delete(id).Data).result);
            // Only the seeded admin remains after the delete.
            Assert.Equal(1L, Value("SELECT count(*) FROM \"User\""));
        }

        [Fact]
        public void Member_Active_sets_the_join_date_only_at_the_first_activation()
        {
            // One member is explicitly inactive and the other has `Active` left null. Both are
            // checked below as first activations.
            var id = (int)Value("INSERT INTO \"Customer\" (\"Name\", \"Email\", \"Active\") VALUES ('test-member', 'm@x', false) RETURNING \"Id\"");
            var unset = (int)Value("INSERT INTO \"Customer\" (\"Name\", \"Email\") VALUES ('test-unset', 'u@x') RETURNING \"Id\"");
            Value("INSERT INTO \"Product\" (\"Name\", \"Type\", \"IdCustomer\") VALUES ('test.com', 1, @p0)", id);
            // The two inserted customers are the only ones, so the reset seeds no `Customer` rows.
            Assert.Equal(2, ((IEnumerable<Customer>)((ViewResult)web.Setup(new MemberController()).Index()).Model).Count());
            // `Details` loads the member's products, matched through `IdCustomer`.
            Assert.Equal("test.com", ((Customer)((ViewResult)web.Setup(new MemberController()).Details(id)).Model).Products.Single().Name);

            var first = (AlertModel)((JsonResult)web.Setup(new MemberController()).Active(id)).Data;
            // The join date is read back from the row, so the expected alert text depends on
            // whatever time the controller stored.
            var joined = (DateTime)Value("SELECT \"DateJoin\" FROM \"Customer\" WHERE \"Id\" = @p0", id);
            Assert.Equal("status btn btn-circle btn-success", first.html);
            // On first activation the alert carries the join date as a span for the page to show.
            Assert.Equal("<span class='date-join-field'>" + joined.ToShortDateString() + "</span>", first.alert);

            var off = (AlertModel)((JsonResult)web.Setup(new MemberController()).Active(id)).Data;
            Assert.Equal("status btn btn-circle btn-default", off.html);
            var on = (AlertModel)((JsonResult)web.Setup(new MemberController()).Active(id)).Data;
            Assert.True(on.result);
            // A later reactivation returns no alert and leaves `DateJoin` as it was first set.
            Assert.Null(on.alert);
            Assert.Equal(joined, Value("SELECT \"DateJoin\" FROM \"Customer\" WHERE \"Id\" = @p0", id));

            // Active null is a first activation too.
            Assert.True(((AlertModel)((JsonResult)web.Setup(new MemberController()).Active(unset)).Data).result);
            // For a null `Active`, a non-null `DateJoin` afterwards shows the first-activation
            // path ran.
            Assert.NotEqual(DBNull.Value, Value("SELECT \"DateJoin\" FROM \"Customer\" WHERE \"Id\" = @p0", unset));

            Assert.True(((AlertModel)((JsonResult)web.Setup(new MemberController()).Delete(id)).Data).result);
            Assert.Equal(1L, Value("SELECT count(*) FROM \"Customer\""));
        }

        [Fact]
        public void News_Create_Edit_and_Delete_keep_the_image_copies_and_the_attached_file_together()
        {
            var categories = (IEnumerable<NewsCategory>)((PartialViewResult)web.Setup(new NewsController()).NewsCategoryList()).Model;
            // The partial list holds top-level categories 1, 2 and 3. Ids are sorted, so their
            // order does not matter.
            Assert.Equal(new[] { 1, 2, 3 }, categories.Select(c => c.Id).OrderBy(i => i));
            var offered = (IEnumerable<NewsCategory>)((ViewResult)web.Setup(new NewsController()).Create()).ViewBag.NewsCategories;
            // The create page offers the tree, where category 1 has a single child, 38.
            Assert.Equal(new[] { 38 }, offered.Single(c => c.Id == 1).Children.Select(c => c.Id));

            // The image name has a space and a non-ASCII letter. The saved image takes a generated
            // name read from `news.Image`, while the attachment keeps its own name.
            web.Files.Add(Png("test ảnh.png"));
            web.Files.Add(new FakeFile("test-doc.txt", new byte[] { 65 }));
            // The order matters: `Files[0]` is the image and `Files[1]` is the attachment, stored
            // under "Files/news/{id}/".
            web.Setup(new NewsController()).Create(new News { IdCategory = 2, Name = "test-tin" }, web.Files);
            var news = new UnitOfWork().NewsRepository.GetNews(2).Single();
            // A newly created news item is active, with all three image copies on disk.
            Assert.True(news.Active);
            Assert.Equal(3, Copies("Images/news/", news.Image));
            Assert.True(File.Exists(InFolder("Files/news/" + news.Id + "/test-doc.txt")));
            // The item sits in category 2, so category 1's index is empty.
            Assert.Empty(((IEnumerable<News>)((ViewResult)web.Setup(new NewsController()).Index(1)).Model));

            var first = news.Image;
            web.Files[0] = Png("test-b.png");
            web.Files[1] = new FakeFile("test-doc2.txt", new byte[] { 66 });
            // The old `Image` and `AttachedFile` names travel in the model so that the controller
            // can delete the old files when the new uploads replace them.
            web.Setup(new NewsController()).Edit(new News { Id = news.Id, IdCategory = 1, Name = "test-sửa", Image = first, AttachedFile = "test-doc.txt", Active = true, DateCreate = news.DateCreate }, web.Files);
            news = new UnitOfWork().NewsRepository.GetNewsByID(news.Id);
            // Category, name and attachment are all replaced, and `Active` stays true.
            Assert.Equal(new object[] { 1, "test-sửa", "test-doc2.txt", true }, new object[] { news.IdCategory, news.Name, news.AttachedFile, news.Active });
            Assert.Equal(0, Copies("Images/news/", first));
            Assert.False(File.Exists(InFolder("Files/news/" + news.Id + "/test-doc.txt")));
            Assert.Equal(3, Copies("Images/news/", news.Image));

            // Delete returns true and removes the image copies, the attachment and the row.
            Assert.Equal(true, ((JsonResult)web.Setup(new NewsController()).Delete(news.Id)).Data);
            Assert.Equal(0, Copies("Images/news/", news.Image));
            Assert.False(File.Exists(InFolder("Files/news/" + news.Id + "/test-doc2.txt")));
            Assert.Equal(0L, Value("SELECT count(*) FROM \"News\""));
        }

        [Fact]
        public void News_Active_and_IsHot_toggle_their_buttons()
        {
            var id = (int)Value("INSERT INTO \"News\" (\"Name\", \"IdCategory\", \"Active\") VALUES ('test', 1, true) RETURNING \"Id\"");
            // Starting active, one toggle turns `Active` off. `IsHot` starts off, so it turns on
            // (warning) and then back off.
            Assert.Equal("status btn btn-circle btn-default", ((JsonResult)web.Setup(new NewsController()).Active(id)).Data);
            Assert.Equal("IsHot btn btn-circle btn-warning", ((JsonResult)web.Setup(new NewsController()).IsHot(id)).Data);
            Assert.Equal("IsHot btn btn-circle btn-default", ((JsonResult)web.Setup(new NewsController()).IsHot(id)).Data);
        }

        [Fact]
        public void ProductType_is_created_renamed_toggled_and_not_deleted_while_it_has_products()
        {
            // A newly created type is stored as active, which the query's `"Active"` filter relies
            // on.
            web.Setup(new ProductTypeController()).Create(new FormCollection { { "Name", "test-loại" } });
            var id = (int)Value("SELECT \"Id\" FROM \"ProductType\" WHERE \"Name\" = 'test-loại' AND \"Active\"");
            // `UpdateName` reads the field from "name", the new text from "value" and the row id
            // from "pk", and returns true in its JSON data.
            Assert.Equal(true, web.Setup(new ProductTypeController()).UpdateName(new FormCollection { { "name", "Name" }, { "value", "test-mới" }, { "pk", id.ToString() } }).Data);
            Assert.Equal("test-mới", Value("SELECT \"Name\" FROM \"ProductType\" WHERE \"Id\" = @p0", id));
            Assert.Equal("status btn btn-circle btn-default", ((JsonResult)web.Setup(new ProductTypeController()).Active(id)).Data);
            Assert.Equal("status btn btn-circle btn-success", ((JsonResult)web.Setup(new ProductTypeController()).Active(id)).Data);

            // One product of this type blocks deletion, and the row is still there afterwards.
            Value("INSERT INTO \"Product\" (\"Name\", \"Type\") VALUES ('test.com', @p0)", id);
            var refused = (AlertModel)((JsonResult)web.Setup(new ProductTypeController()).Delete(id)).Data;
            Assert.Equal("Vui lòng xóa hết sản phẩm thuộc loại sản phẩm này", refused.alert);
            Assert.Equal(1L, Value("SELECT count(*) FROM \"ProductType\" WHERE \"Id\" = @p0", id));

            // Soft-deleted products no longer count, so the delete now goes through.
            Value("UPDATE \"Product\" SET \"IsDeleted\" = true");
            Assert.True(((AlertModel)((JsonResult)web.Setup(new ProductTypeController()).Delete(id)).Data).result);
            Assert.Equal(0L, Value("SELECT count(*) FROM \"ProductType\" WHERE \"Id\" = @p0", id));
        }

        [Fact]
        public void SliderPartner_Create_Edit_and_Delete_an_advert_with_its_image()
        {
            // The "Category" value becomes the advert's `Position`, as the edit check below shows
            // with 3.
            var form = new FormCollection { { "Title", "test-qc" }, { "Link", "http://test/" }, { "Caption", "" }, { "Category", "2" },
                { "DatePost", "2024-01-02" }, { "DateExpire", "2099-02-03" } };
            web.Files.Add(Png("test.png"));
            web.Setup(new SliderPartnerController()).Create(form, web.Files[0]);
            var advert = new UnitOfWork().SliderPartnerRepository.GetSliderPartners().Single();
            // The expiry date is parsed from the form text "2099-02-03".
            Assert.Equal(new DateTime(2099, 2, 3), advert.DateExpire);
            Assert.True(advert.Active);
            Assert.Equal(3, Copies("Images/sliderpartner/", advert.Image));
            Assert.Single((IEnumerable<SliderPartner>)((ViewResult)web.Setup(new SliderPartnerController()).Index(2)).Model);
            // A new advert is of the type that the middle slot shows.
            var middle = (IEnumerable<SliderPartner>)web.Setup(new MireTec.Controllers.ModuleController()).MainAds().Model;
            Assert.Equal(advert.Id, middle.Single().Id);
            Assert.Empty((IEnumerable<SliderPartner>)((ViewResult)web.Setup(new SliderPartnerController()).Index(3)).Model);

            // The edit finds the advert by the "Id" in the form. Moving it to category 3 and
            // uploading a new image removes the old copies.
            form["Id"] = advert.Id.ToString();
            form["Category"] = "3";
            web.Files[0] = Png("test-b.png");
            web.Setup(new SliderPartnerController()).Edit(form, web.Files[0]);
            var edited = new UnitOfWork().SliderPartnerRepository.GetSliderPartnerByID(advert.Id);
            Assert.Equal(3, edited.Position);
            Assert.Equal(0, Copies("Images/sliderpartner/", advert.Image));
            Assert.Equal(3, Copies("Images/sliderpartner/", edited.Image));

            // The advert starts active, so the toggle turns it off.
            Assert.Equal("status btn btn-circle btn-default", ((JsonResult)web.Setup(new SliderPartnerController()).Active(advert.Id)).Data);
            Assert.Equal(true, ((JsonResult)web.Setup(new SliderPartnerController()).Delete(advert.Id)).Data);
            Assert.Equal(0, Copies("Images/sliderpartner/", edited.Image));
            Assert.Equal(0L, Value("SELECT count(*) FROM \"SliderPartner\""));
        }

        [Fact]
        public void Module_LogoBanner_saves_the_logo_at_the_configured_sizes_and_replaces_the_last_one()
        {
            var page = (ViewResult)web.Setup(new ModuleController()).LogoBanner();
            // The logo and banner page exposes image configs 10 and 13.
            Assert.Equal(new[] { 10, 13 }, ((IEnumerable<ImageConfig>)page.ViewBag.ImageConfigs).Select(c => c.Id));
            // Config 10 is set to 200x50. The main logo file is checked at that size below.
            Assert.True(((AlertModel)web.Setup(new ModuleController()).UpdateWidth(new FormCollection { { "name", "Width" }, { "value", "200" }, { "pk", "10" } }).Data).result);
            web.Setup(new ModuleController()).UpdateHeight(new FormCollection { { "name", "Height" }, { "value", "50" }, { "pk", "10" } });

            web.Files.Add(Png("test-logo.png"));
            // The banner slot gets an empty nameless file, and `model.Banner` comes back empty.
            web.Files.Add(new FakeFile("", new byte[0]));
            var form = new FormCollection { { "Logo", "" }, { "Banner", "" }, { "ColorMenu", "#aa3300" } };
            var model = (ConfigModel)((ViewResult)web.Setup(new ModuleController()).LogoBanner(form, web.Files)).Model;
            Assert.Equal("#aa3300", Value("SELECT \"Value\" FROM \"Config\" WHERE \"Id\" = 'ColorMenu'"));
            Assert.Equal(model.Logo, Value("SELECT \"Value\" FROM \"Config\" WHERE \"Id\" = 'Logo'"));
            Assert.Equal("", model.Banner);
            // Each entry is a subfolder prefix with the expected width and height. The 30x20 PNG
            // ends up 200x50, 60x20 and 120x40.
            foreach (var size in new[] { new[] { "", "200", "50" }, new[] { "thumb/", "60", "20" }, new[] { "medium/", "120", "40" } })
            {
                // The `using` releases each file before `Dispose` deletes the folder.
                using (var image = Image.FromFile(InFolder("Images/Logo/" + size[0] + model.Logo)))
                {
                    Assert.Equal(size[1] + "x" + size[2], image.Width + "x" + image.Height);
                }
            }

            web.Files[0] = Png("test-logo2.png");
            // Sending the current logo name lets the controller delete all three old copies when
            // the new logo is saved.
            form["Logo"] = model.Logo;
            var second = (ConfigModel)((ViewResult)web.Setup(new ModuleController()).LogoBanner(form, web.Files)).Model;
            Assert.Equal(0, Copies("Images/Logo/", model.Logo));
            Assert.Equal(3, Copies("Images/Logo/", second.Logo));
        }

        [Fact]
        public void Module_Footer_stores_modules_2_and_3_and_Video_module_3()
        {
            // "Name1" and "Value1" are stored in module 2, and "Name2" and "Value2" in module 3.
            web.Setup(new ModuleController()).Footer(new FormCollection { { "Name1", "Cột 1" }, { "Value1", "<b>một</b>" }, { "Name2", "Cột 2" }, { "Value2", "hai" } });
            Assert.Equal("<b>một</b>", Value("SELECT \"Value\" FROM \"Module\" WHERE \"Id\" = 2"));
            Assert.Equal("Cột 2", Value("SELECT \"Name\" FROM \"Module\" WHERE \"Id\" = 3"));

            var video = (Module)((ViewResult)web.Setup(new ModuleController()).Video()).Model;
            // `Video` writes module 3 as well, replacing the footer's second column value set
            // above, and keeps the `DateCreate` that was loaded.
            web.Setup(new ModuleController()).Video(new Module { Name = "Video", Value = "<iframe></iframe>", DateCreate = video.DateCreate });
            Assert.Equal("<iframe></iframe>", Value("SELECT \"Value\" FROM \"Module\" WHERE \"Id\" = 3"));
            Assert.NotEqual(DBNull.Value, Value("SELECT \"DateCreate\" FROM \"Module\" WHERE \"Id\" = 3"));
        }
    }
}
