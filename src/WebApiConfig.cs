/*
 * Maps the one Web API route, api/{controller}/{id}, with id optional, so api/items and
 * api/items/5 reach the same controller.
 */
using System.Web.Http;

namespace MireTec
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
