/*
 * Configures the application at startup in a fixed order: Web API registration, then global MVC
 * filters, then the route table; NinjectWebCommon.Stop() runs when the application ends.
 */
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using ZendeBex.App_Start;

namespace ZendeBex
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }

        protected void Application_End()
        {
            NinjectWebCommon.Stop();
        }
    }
}
