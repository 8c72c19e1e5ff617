/*
 * Drives the public catalogue controllers against a freshly reset database and checks what each
 * action puts in its model and ViewBag. Each test seeds rows with raw SQL through Add and
 * AddPopups, passes a new controller to web.Setup, calls one action, and reads the result back
 * through Model, Names and Viewer. The "Site" collection keeps these tests from running in
 * parallel with the other classes that reset the same database. xUnit builds a new instance, and
 * so runs a new reset, for every test.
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
    /// The public catalogue: domains, web sites, interfaces, classified ads, and the advert and
    /// page parts of the layout.
    /// </summary>
    [Collection("Site")]
    public class CatalogueTests
    {
        /// <summary>
        /// One Web helper per test instance; each action call passes a new controller to web.Setup
        /// rather than reusing one.
        /// </summary>
        private readonly Web web = new Web();

        public CatalogueTests()
        {
            // Runs before every test, so rows added by one test never reach another.
            Site.ResetDatabase();
        }

        // Stores an active product (flags "top", "hot", "vip") seen 0 times, created by the admin.
        private static int Add(string name, int type, int category, string flags = "")
        {
            // The name is stored as both Name and DomainName. The flags are found by substring, so
            // "top hot" sets TopType and IsHot and leaves IsVip false. RETURNING hands back the
            // new Id, and Convert accepts whichever integer type the scalar comes back as.
            return Convert.ToInt32(Site.Sql("INSERT INTO \"Product\" (\"Name\", \"DomainName\", \"Type\", \"IdCategory\", \"Active\", \"Viewer\", \"CreateBy\", \"TopType\", \"IsHot\", \"IsVip\") " +
                "VALUES (@p0, @p0, @p1, @p2, true, 0, 1, @p3, @p4, @p5) RETURNING \"Id\"", name, type, category, flags.Contains("top"), flags.Contains("hot"), flags.Contains("vip")));
        }

        private static void AddPopups(int position)
        {
            // Of the four rows only 'new' should win: 'old' is an older active row at the same
            // position, 'off' is inactive and 'other' sits at position 1. Each controller test
            // passes its own position: 5 for domains, 6 for web sites, 7 for interfaces and 8 for
            // ads.
            Site.Sql("INSERT INTO \"SliderPartner\" (\"Title\", \"Position\", \"Active\") VALUES ('old', @p0, true), ('new', @p0, true), ('off', @p0, false), ('other', 1, true)", position);
        }

        private static int Viewer(int id)
        {
            return Convert.ToInt32(Site.Sql("SELECT \"Viewer\" FROM \"Product\" WHERE \"Id\" = @p0", id));
        }

        /// <summary>
        /// Works for both full and partial view results; any other result, such as
        /// HttpNotFoundResult, throws on the cast.
        /// </summary>
        private static T Model<T>(ActionResult result)
        {
            return (T)((ViewResultBase)result).Model;
        }

        private static string[] Names(IEnumerable<Product> products)
        {
            return products.Select(p => p.Name).ToArray();
        }

        [Fact]
        public void Domain_pages_show_the_popup_a_counted_domain_and_the_parts()
        {
            AddPopups(5);
            // top.com and plain.com are type 1 domains of category 1, and other.vn is a hot domain
            // of category 2. web.com is a type 3 entry that the domain lists must leave out even
            // though it is top and hot.
            var top = Add("top.com", 1, 1, "top hot");
            var plain = Add("plain.com", 1, 1);
            Add("other.vn", 1, 2, "hot");
            Add("web.com", 3, 1, "top hot");

            var index = (ViewResult)web.Setup(new DomainController()).Index(2);
            Assert.Equal("new", ((SliderPartner)index.ViewBag.AdsPopup).Title);
            // The reset database holds four categories, and the domain index lists all of them.
            Assert.Equal(4, Model<IEnumerable<Category>>(index).Count());

            // FullName comes from CreateBy 1, the seeded admin. Related domains share the category
            // and exclude the one shown, so cateProduct is just plain.com and cateProductHot is
            // empty, because top.com is the only hot domain of category 1.
            var details = (ViewResult)web.Setup(new DomainController()).Details(top);
            Assert.Equal("Quản Trị", (string)details.ViewBag.FullName);
            Assert.Equal(new[] { "plain.com" }, Names((IEnumerable<Product>)details.ViewBag.cateProduct));
            Assert.Empty((IEnumerable<Product>)details.ViewBag.cateProductHot);
            // A second visit: each Details call adds one to Viewer, giving 2.
            web.Setup(new DomainController()).Details(top);
            Assert.Equal(2, Viewer(top));
            Assert.Equal(new[] { "top.com" }, Names((IEnumerable<Product>)((ViewResult)web.Setup(new DomainController()).Details(plain)).ViewBag.cateProductHot));

            // The directory's hot list is kept to the category, so other.vn in category 2 is
            // absent.
            Assert.Equal(new[] { "top.com" }, Names((IEnumerable<Product>)((ViewResult)web.Setup(new DomainController()).DirectoryDomain(1, null, null, null, null)).ViewBag.cateProductHot));
            // top.com leads because its two visits beat the zero of every other row.
            Assert.Equal("top.com", Model<IEnumerable<Product>>(web.Setup(new DomainController()).MostViewedDomain()).First().Name);
            // The VIP domain list follows TopType, not IsVip: top.com was flagged "top" and "hot"
            // only.
            Assert.Equal(new[] { "top.com" }, Names(Model<PageModel>(web.Setup(new DomainController()).VipDomain(null)).productI));
            // Hot domains are those flagged hot, of any category.
            Assert.Equal(new[] { "other.vn", "top.com" }, Names(Model<PageModel>(web.Setup(new DomainController()).HotDomain(1)).productI).OrderBy(n => n));
            Assert.Equal(new[] { 1, 2, 3, 4 }, Model<IEnumerable<Category>>(web.Setup(new DomainController()).LeftDirectory()).Select(c => c.Id));
        }

        [Fact]
        public void Web_pages_page_by_ten_filter_by_the_first_letter_of_the_name_and_count_a_visit()
        {
            AddPopups(6);
            // Ten web sites (type 3), with w1 hot and w2 vip; Kweb.com makes eleven, and k.com is
            // a type 1 domain that the web lists skip.
            for (int i = 0; i < 10; i++) Add("w" + i + ".com", 3, 1, i == 1 ? "hot" : i == 2 ? "vip" : "");
            var kweb = Add("Kweb.com", 3, 1);
            Add("k.com", 1, 1);

            Assert.Equal("new", ((SliderPartner)((ViewResult)web.Setup(new WebController()).Index(null)).ViewBag.AdsPopup).Title);
            // Eleven web sites at ten a page give two pages, newest first, so Kweb.com opens page
            // one.
            var first = Model<PageModel>(web.Setup(new WebController()).DirectoryWeb(1, null, null));
            Assert.Equal(2, first.totalPage);
            Assert.Equal("Kweb.com", first.products.First().Name);
            // pageIndex is zero-based: page 2 reports 1 and holds only w0, the oldest row.
            var second = Model<PageModel>(web.Setup(new WebController()).DirectoryWeb(1, 2, null));
            Assert.Equal(1, second.pageIndex);
            Assert.Equal(new[] { "w0.com" }, Names(second.products));
            // The letter is compared with the upper-cased first letter of the name.
            Assert.Equal(new[] { "Kweb.com" }, Names(Model<PageModel>(web.Setup(new WebController()).DirectoryWeb(1, null, "K")).products));
            // The filter letter itself is not upper-cased, so a lower-case "k" matches nothing.
            Assert.Empty(Model<PageModel>(web.Setup(new WebController()).DirectoryWeb(1, null, "k")).products);

            var details = (ViewResult)web.Setup(new WebController()).Details(kweb);
            Assert.Equal(1, Viewer(kweb));
            // The ten w sites of the same category, without Kweb.com itself and without the type 1
            // k.com.
            Assert.Equal(10, ((IEnumerable<Product>)details.ViewBag.cateProduct).Count());
            Assert.Equal(new[] { "w1.com" }, Names(Model<PageModel>(web.Setup(new WebController()).HotWeb(null)).productI));
            // VipWeb follows IsVip, unlike VipDomain, so only w2 is listed.
            Assert.Equal(new[] { "w2.com" }, Names(Model<PageModel>(web.Setup(new WebController()).VipWeb(1)).productI));
        }

        [Fact]
        public void Interface_pages_page_by_twenty_count_a_visit_and_show_the_nice_and_hot_parts()
        {
            AddPopups(7);
            // Twenty-one interfaces (type 2) in category 3, with i0 top and i1 hot.
            for (int i = 0; i < 21; i++) Add("i" + i, 2, 3, i == 0 ? "top" : i == 1 ? "hot" : "");

            Assert.Equal("new", ((SliderPartner)((ViewResult)web.Setup(new InterfaceController()).Index(null)).ViewBag.AdsPopup).Title);
            // At twenty a page, 21 rows make two pages, and page 2 holds only the oldest row, i0.
            var second = Model<PageModel>(web.Setup(new InterfaceController()).DirectoryInterface(3, 2));
            Assert.Equal(2, second.totalPage);
            Assert.Equal("Thương mại điện tử", second.category.Name);
            Assert.Equal(new[] { "i0" }, Names(second.products));

            var id = second.products[0].Id;
            var details = (ViewResult)web.Setup(new InterfaceController()).InterfaceDetails(id);
            Assert.Equal(1, Viewer(id));
            // The ViewBag key here is the lower-case cateproduct, and the list leaves out the
            // interface being shown.
            Assert.DoesNotContain("i0", Names((IEnumerable<Product>)details.ViewBag.cateproduct));
            // NiceInterface follows TopType, so i0 appears. HotInterface returns a plain list
            // rather than a PageModel.
            Assert.Equal(new[] { "i0" }, Names(Model<PageModel>(web.Setup(new InterfaceController()).NiceInterface(null)).productI));
            Assert.Equal(new[] { "i1" }, Names(Model<IEnumerable<Product>>(web.Setup(new InterfaceController()).HotInterface())));
        }

        [Fact]
        public void Ads_list_all_categories_or_one_page_by_ten_and_count_a_visit()
        {
            AddPopups(8);
            // Ten ads (type 4) in category 1 plus ad-vn in category 2 make eleven; domain.com is
            // type 1 and stays out of the ad lists.
            for (int i = 0; i < 10; i++) Add("ad" + i, 4, 1);
            var vn = Add("ad-vn", 4, 2);
            Add("domain.com", 1, 1);

            // Category 0 means every category, so both actions page the eleven ads into two pages
            // of ten, with page 2 holding the oldest, ad0.
            foreach (var result in new[] { web.Setup(new AdsController()).Index(0, 2), web.Setup(new AdsController()).DirectoryAds(0, 2) })
            {
                var page = Model<PageModel>(result);
                Assert.Equal(2, page.totalPage);
                Assert.Equal(new[] { "ad0" }, Names(page.products));
                Assert.Equal("new", ((SliderPartner)((ViewResult)result).ViewBag.AdsPopup).Title);
            }
            // A category id limits the list to that category and is echoed back in catid.
            var category = (ViewResult)web.Setup(new AdsController()).Index(2, null);
            Assert.Equal(new[] { "ad-vn" }, Names(Model<PageModel>(category).products));
            Assert.Equal(2, Model<PageModel>(category).catid);
            // Only categories with an ad order (Orther) are ad categories.
            Assert.Equal(new[] { 1, 2, 3 }, ((IEnumerable<Category>)category.ViewBag.Category).Select(c => c.Id));
            // The ads sidebar gives the same three categories as the index's ViewBag.
            Assert.Equal(new[] { 1, 2, 3 }, Model<IEnumerable<Category>>(web.Setup(new AdsController()).LeftDirectory()).Select(c => c.Id));

            // Two visits raise Viewer from 0 to 2.
            web.Setup(new AdsController()).Details(vn);
            web.Setup(new AdsController()).Details(vn);
            Assert.Equal(2, Viewer(vn));
        }

        [Fact]
        public void Adverts_show_only_within_their_date_window_and_the_footer_lists_the_news()
        {
            var now = DateTime.Now;
            // The current rows run from yesterday to tomorrow, the expired ones ended two days
            // ago, and 'coming' starts in two days. Position picks the block (1 left, 2 main, 3
            // right). The main block also needs Type 2, so 'main type 1' is left out.
            Site.Sql("INSERT INTO \"SliderPartner\" (\"Title\", \"Position\", \"Type\", \"DatePost\", \"DateExpire\") VALUES " +
                "('left', 1, 1, @p0, @p1), ('expired', 1, 1, @p2, @p3), ('coming', 1, 1, @p4, @p5), " +
                "('main', 2, 2, @p0, @p1), ('main type 1', 2, 1, @p0, @p1), ('right', 3, 1, @p0, @p1), ('right expired', 3, 1, @p2, @p3)",
                now.AddDays(-1), now.AddDays(1), now.AddDays(-3), now.AddDays(-2), now.AddDays(2), now.AddDays(3));
            Func<ActionResult, string[]> titles = r => Model<IEnumerable<SliderPartner>>(r).Select(a => a.Title).ToArray();
            Assert.Equal(new[] { "left" }, titles(web.Setup(new ModuleController()).LeftAds()));
            Assert.Equal(new[] { "main" }, titles(web.Setup(new ModuleController()).MainAds()));
            Assert.Equal(new[] { "right" }, titles(web.Setup(new ModuleController()).RightAds()));

            // Category 3 feeds the about list and category 2 the question list. The category 38
            // row is in no asserted list, since resultblog lists news categories rather than news.
            Site.Sql("INSERT INTO \"News\" (\"IdCategory\", \"Name\") VALUES (3, 'about'), (38, 'blog post'), (2, 'question')");
            var footer = (ViewResult)web.Setup(new ModuleController()).Footer();
            // The footer's model and result2 are the Module rows 2 and 3 of the reset data.
            Assert.Equal(2, Model<Module>(footer).Id);
            Assert.Equal(3, ((Module)footer.ViewBag.result2).Id);
            Assert.Equal(new[] { "about" }, ((IEnumerable<News>)footer.ViewBag.resultabout).Select(n => n.Name));
            Assert.Equal(new[] { "Kinh nghiệm" }, ((IEnumerable<NewsCategory>)footer.ViewBag.resultblog).Select(c => c.Name));
            Assert.Equal(new[] { "question" }, ((IEnumerable<News>)footer.ViewBag.resultquestion).Select(n => n.Name));
        }

        [Fact]
        public void A_missing_item_is_not_found_and_a_missing_category_has_no_category_for_its_page()
        {
            // The directory views fail on the missing category; HandleErrorAttribute turns that
            // into the site's error page.
            Assert.IsType<HttpNotFoundResult>(web.Setup(new DomainController()).Details(999));
            Assert.IsType<HttpNotFoundResult>(web.Setup(new WebController()).Details(999));
            Assert.IsType<HttpNotFoundResult>(web.Setup(new InterfaceController()).InterfaceDetails(999));
            Assert.IsType<HttpNotFoundResult>(web.Setup(new AdsController()).Details(999));
            Assert.IsType<HttpNotFoundResult>(web.Setup(new TipController()).Details(999));
            // A missing category does not stop the directory actions: they return a PageModel
            // whose category is null.
            Assert.Null(Model<PageModel>(web.Setup(new DomainController()).DirectoryDomain(999, null, null, null, null)).category);
            Assert.Null(Model<PageModel>(web.Setup(new WebController()).DirectoryWeb(999, null, null)).category);
            Assert.Null(Model<PageModel>(web.Setup(new InterfaceController()).DirectoryInterface(999, null)).category);
        }

        [Fact]
        public void Paging_counts_whole_pages_and_the_length_filter_reads_the_name_before_the_first_dot()
        {
            // PageTotal rounds up: 0 rows give 0 pages, 20 rows at 20 a page give 1, and 41 rows
            // give 3.
            Assert.Equal(0, Command.PageTotal(0, 20));
            Assert.Equal(1, Command.PageTotal(20, 20));
            Assert.Equal(3, Command.PageTotal(41, 20));
            Assert.Equal(3, Command.CountWords("abc.com.vn", "\\.", 0));
            // Substring returns the text between the two markers, and null when the closing marker
            // never appears.
            Assert.Equal("b", MireTec.Extention.Strings.Substring("a[b]c", "[", "]"));
            Assert.Null(MireTec.Extention.Strings.Substring("a[b", "[", "]"));

            // Sixteen type 1 domains flagged top, which puts all of them in the VIP list.
            for (int i = 0; i < 16; i++) Add("vip" + i + ".com", 1, 1, "top");
            // The VIP domain page holds fifteen rows: 16 rows make two pages, and page 2
            // (pageIndex 1) has the single oldest row.
            var second = Model<PageModel>(web.Setup(new DomainController()).VipDomain(2));
            Assert.Equal(2, second.totalPage);
            Assert.Equal(1, second.pageIndex);
            Assert.Single(second.productI);
        }
    }
}
