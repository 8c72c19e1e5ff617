/*
 * Registers the jQuery Mobile script bundle and the two mobile style bundles, kept apart from the
 * main bundles in BundleConfig.
 */
using System.Web;
using System.Web.Optimization;

namespace MireTec
{
    public class BundleMobileConfig
    {
        // For more information on bundling, visit http://go.microsoft.com/fwlink/?LinkId=254725
        public static void RegisterBundles(BundleCollection bundles)
        {

            // {version} picks the versioned jquery.mobile file without naming its number.
            bundles.Add(new ScriptBundle("~/bundles/jquerymobile").Include(
                        "~/Scripts/jquery.mobile-{version}.js"));

            bundles.Add(new StyleBundle("~/Content/Mobile/css").Include(
                        "~/Content/Site.Mobile.css"));
            bundles.Add(new StyleBundle("~/Content/jquerymobile/css").Include(
                        "~/Content/jquery.mobile-{version}.css"));
        }
    }
}
