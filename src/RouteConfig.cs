/*
 * Builds the public MVC route table for the site's Vietnamese slug URLs, each mapped to a
 * controller in MireTec.Controllers. Routes are tried in the order they are added and the first
 * match wins. Fixed literal paths come first, then hyphenated listing patterns, a single-segment
 * {name} route to the Tip controller, detail patterns, and finally the generic
 * controller/action/id route. Active categories read from the data layer up front drive three
 * loops that add one route per category.
 */
using MireTec.DAL;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;

namespace MireTec
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // The unit of work is used only to read categories for the per-category routes below.
            var unitOfWork = new UnitOfWork();

            // Only categories whose Active flag is true are used, ordered by Sort; the list is
            // read once here, so each loop below registers routes only for the categories present
            // at this moment, in that order.
            var categoryWebs = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true).OrderBy(c => c.Sort).ToList();

            #region Root
            // Suffix appended to the end of every public pattern below, including the per-category
            // ones, so changing it changes all of them together.
            string prefis = "";
            // Keeps requests for .axd handler resources out of MVC routing; it sits first so none
            // of the broad patterns further down can claim them.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            //Cats web
            routes.MapRoute("web", "trang-web-vang" + prefis, new { controller = "Web", action = "Index", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });

            //Cats interface
            routes.MapRoute("Interface", "giao-dien-dep" + prefis, new { controller = "Interface", action = "Index", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });

            //Cats domain
            routes.MapRoute("domain", "ten-mien-dep" + prefis, new { controller = "Domain", action = "Index", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });

            //Domain check 10
            routes.MapRoute("check_domain10", "kiem-tra-nhieu-ten-mien-hon" + prefis, new { controller = "CheckDomain", action = "CheckDomainMore", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });

            //Customer register
            routes.MapRoute("register", "dang-ky" + prefis, new { controller = "Customer", action = "Register", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            // These fixed single-segment paths must stay above the {name} route to Tip/Index,
            // which would otherwise match any one-segment URL such as chon-loai-tin.
            routes.MapRoute("choose", "chon-loai-tin" + prefis, new { controller = "Customer", action = "CustomerPostChoose", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            routes.MapRoute("choose1", "them-ten-mien" + prefis, new { controller = "Customer", action = "CustomerPostAdd1", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            routes.MapRoute("choose2", "them-giao-dien" + prefis, new { controller = "Customer", action = "CustomerPostAdd2", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            routes.MapRoute("choose3", "them-web-vang" + prefis, new { controller = "Customer", action = "CustomerPostAdd3", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            //Add domain
            routes.MapRoute("adddomain", "them-bai-dang" + prefis, new { controller = "Domain", action = "CustomerAddDomain", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });

            //Moudules
            routes.MapRoute("checkpagerank", "kiem-tra-pagerank" + prefis, new { controller = "Module", action = "PageRank", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            routes.MapRoute("checkdomain", "kiem-tra-ten-mien/" + prefis, new { controller = "CheckDomain", action = "CheckDomain", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            // Hyphen-separated parameters in one segment are matched from the right, so
            // tin-rao-vat-may-tinh-12-3 gives name may-tinh, catId 12 and pageIndex 3.
            routes.MapRoute("DirectoryAds", "tin-rao-vat-{name}-{catId}-{pageIndex}" + prefis, new { controller = "Ads", action = "Index", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });

            //Directory web with cats
            foreach (var catinter in categoryWebs)
            {
                var catin = catinter;
                // Route names must be unique in the collection, so the category Id is appended:
                // category 7 gives Directweb7 with a default id of 7.
                routes.MapRoute("Directweb" + catin.Id, "trang-web-vang-{name}-{catId}" + prefis, new { controller = "Web", action = "DirectoryWeb", id = catin.Id }, new[] { "MireTec.Controllers" });
            }

            foreach (var catinter in categoryWebs)
            {
                var catin = catinter;
                // Same scheme for domain listings, with names such as Directdomain7; a repeated
                // category Id would produce a duplicate route name and make MapRoute throw.
                routes.MapRoute("Directdomain" + catin.Id, "ten-mien-dep-{name}-{catId}" + prefis, new { controller = "Domain", action = "DirectoryDomain", id = catin.Id }, new[] { "MireTec.Controllers" });
            }

            //Customer Post List
            routes.MapRoute("post", "bai-da-dang-{typename}-{type}" + prefis, new { controller = "Customer", action = "CustomerPost", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            //Directory interface with cats
            foreach (var catinterface in categoryWebs)
            {
                var catin = catinterface;
                // Interface listings follow the same per-category naming, e.g.
                // DirectoryInterface7, with id defaulting to that category's Id.
                routes.MapRoute("DirectoryInterface" + catin.Id, "giao-dien-dep-{name}-{catId}" + prefis, new { controller = "Interface", action = "DirectoryInterface", id = catin.Id }, new[] { "MireTec.Controllers" });
            }

            //Default moudule post
            routes.MapRoute("article", "{name}" + prefis, new { controller = "Tip", action = "Index", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            //Detail Domain
            routes.MapRoute("Detailsdomain", "ten-mien/{name}-{Id}" + prefis, new { controller = "Domain", action = "Details", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            //Detail Ads
            routes.MapRoute("DetailsAds", "tin-rao-vat/{name}-{Id}" + prefis, new { controller = "Ads", action = "Details", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            //Detail Web
            routes.MapRoute("Detailtweb", "trang-web/{name}-{Id}" + prefis, new { controller = "Web", action = "Details", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            //Detail Interface
            routes.MapRoute("InterfaceDetails", "giao-dien/{name}-{interfaceId}" + prefis, new { controller = "Interface", action = "InterfaceDetails", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            //Sendmail
            routes.MapRoute("Sendmail", "thanh-vien/gui-mail-mat-khau/{email}" + prefis, new { controller = "Customer", action = "Sendmail", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });

            //Default moudule page detail
            routes.MapRoute("articledetails", "{namecat}/{name}-{tipId}" + prefis, new { controller = "Tip", action = "Details", id = string.Empty, name = string.Empty, namecat = string.Empty }, new[] { "MireTec.Controllers" });
            //DomainWarehouse
            routes.MapRoute("Domainwarehouse1", "{name}/{type}/t{pageIndex}" + prefis, new { controller = "CheckDomain", action = "DomainWarehouse", name = string.Empty, type = string.Empty, pageIndex = string.Empty }, new[] { "MireTec.Controllers" });

            // Registered last so every specific pattern above is tried first; a single-segment URL
            // such as /Home is already taken by the {name} route to Tip/Index, so this route only
            // serves what none of those patterns matched.
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional }, new[] { "MireTec.Controllers" });
            #endregion
        }
    }
}
