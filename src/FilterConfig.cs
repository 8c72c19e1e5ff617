/*
 * Registers HandleErrorAttribute as a global filter, applying its exception handling to every MVC
 * action.
 */
using System.Web;
using System.Web.Mvc;

namespace MireTec
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
