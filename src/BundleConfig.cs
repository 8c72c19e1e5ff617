/*
 * Registers the named script and style bundles that views reference by virtual path, such as
 * ~/bundles/admin for the admin area. The {version} token and the * wildcards let file names
 * change without editing these lists.
 */
using System.Web;
using System.Web.Optimization;

namespace MireTec
{
    public class BundleConfig
    {
        // For more information on bundling, visit http://go.microsoft.com/fwlink/?LinkId=254725
        public static void RegisterBundles(BundleCollection bundles)
        {
            // Despite its name this bundle contains only the cookie plugin script.
            bundles.Add(new ScriptBundle("~/bundles/jquery").Include(
                        "~/Scripts/Core/jquery.cookie.js"));

            // {version} matches the version number in the file name, so one jquery-ui-x.y.z.js
            // file is picked up without naming it.
            bundles.Add(new ScriptBundle("~/bundles/jqueryui").Include(
                        "~/Scripts/Core/jquery-ui-{version}.js"));

            // The wildcards pull in every file whose name begins with these prefixes, covering the
            // unobtrusive and validate scripts together.
            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                        "~/Scripts/Core/jquery.unobtrusive*",
                        "~/Scripts/Core/jquery.validate*"));

            // Use the development version of Modernizr to develop with and learn from. Then, when you're
            // ready for production, use the build tool at http://modernizr.com to pick only the tests you need.
            bundles.Add(new ScriptBundle("~/bundles/modernizr").Include(
                        "~/Scripts/Core/modernizr-*"));

            // dataTables.bootstrap.js is listed after jquery.dataTables.js because it extends that
            // plugin.
            bundles.Add(new ScriptBundle("~/bundles/admin").Include(
                        "~/Areas/Admin/Scripts/seldavel-base.js",
                        "~/Areas/Admin/Scripts/theme_edit.js",
                        "~/Scripts/Core/bootstrap.js",
                        "~/Areas/Admin/Scripts/themes/js/jquery.dataTables.js",
                        "~/Areas/Admin/Scripts/themes/js/dataTables.bootstrap.js",
                        "~/Scripts/ckeditor/ckeditor.js",
                        "~/Areas/Admin/Scripts/themes/js/admin.js"
                        ));

            bundles.Add(new StyleBundle("~/Content/css").Include("~/Content/site.css"));

            // Each jQuery UI widget stylesheet is listed one by one, with the theme file last.
            bundles.Add(new StyleBundle("~/Content/themes/base/css").Include(
                        "~/Content/themes/base/jquery.ui.core.css",
                        "~/Content/themes/base/jquery.ui.resizable.css",
                        "~/Content/themes/base/jquery.ui.selectable.css",
                        "~/Content/themes/base/jquery.ui.accordion.css",
                        "~/Content/themes/base/jquery.ui.autocomplete.css",
                        "~/Content/themes/base/jquery.ui.button.css",
                        "~/Content/themes/base/jquery.ui.dialog.css",
                        "~/Content/themes/base/jquery.ui.slider.css",
                        "~/Content/themes/base/jquery.ui.tabs.css",
                        "~/Content/themes/base/jquery.ui.datepicker.css",
                        "~/Content/themes/base/jquery.ui.progressbar.css",
                        "~/Content/themes/base/jquery.ui.theme.css"));
        }
    }
}
