/*
 * Test helpers for the site under xUnit. Site finds the checkout root, rebuilds the test database
 * from the schema and seed scripts, runs parameterized SQL on a fresh connection per call, and
 * builds the route table once. Web mocks an HttpContext around a controller, backed by its own
 * form, query, file, session, application and cookie collections, and also sets
 * HttpContext.Current; Authorize and Filter read the ControllerContext that Setup installs, so
 * Setup must run first. MailServer starts a Python SMTP script on a free loopback port, points the
 * seeded Server setting at it, and reads back the .eml files it writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Moq;
using MireTec.Areas.Admin;
using Npgsql;
using Xunit;

namespace MireTec.Tests
{
    /// <summary>
    /// The test database (miretec_test, made by "./run.sh test"), laid anew from the site's own
    /// schema and seed before each test, and the folders of the checkout.
    /// </summary>
    public static class Site
    {
        /// <summary>
        /// Computed once, when Site is first touched; every path below is built from it.
        /// </summary>
        public static readonly string Root = FindRoot();
        private static RouteCollection routes;

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "src", "App_Data", "schema.sql"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static void ResetDatabase()
        {
            // Dropping public with CASCADE removes every table, so the schema runs on an empty
            // schema, and the seed runs after it because it inserts into the tables the schema
            // creates; all of it goes to the server as one command text.
            var script = "DROP SCHEMA public CASCADE; CREATE SCHEMA public;"
                + File.ReadAllText(Path.Combine(Root, "src", "App_Data", "schema.sql"))
                + File.ReadAllText(Path.Combine(Root, "src", "App_Data", "seed.sql"));
            Sql(script);
        }

        // Runs SQL with its values as parameters @p0, @p1, ...
        public static object Sql(string sql, params object[] values)
        {
            // Each call opens and disposes its own connection, using the MireTecContext connection
            // string from the test assembly's config.
            using (var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["MireTecContext"].ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                // A null value becomes DBNull.Value so it reaches the database as SQL NULL;
                // AddProduct with no customer sends @p4 this way.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                connection.Open();
                // Answers the first column of the first row, which is how AddProduct reads its
                // RETURNING Id.
                return command.ExecuteScalar();
            }
        }

        // A 1x1 PNG.
        public static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");

        // Stores an active product (its domain name is its name) and answers its Id.
        public static int AddProduct(int type, string name, int category = 1, int? createBy = 1, int? customer = null)
        {
            // @p0 appears twice, so the name fills both Name and DomainName; ExecuteScalar answers
            // object, hence Convert.ToInt32.
            return Convert.ToInt32(Sql("INSERT INTO \"Product\" (\"Name\", \"DomainName\", \"Type\", \"IdCategory\", \"CreateBy\", \"IdCustomer\", \"Active\") " +
                "VALUES (@p0, @p0, @p1, @p2, @p3, @p4, true) RETURNING \"Id\"", name, type, category, createBy, customer));
        }

        public static RouteCollection Routes
        {
            get
            {
                // Built on first use and kept in the static field; the Admin area is registered
                // before the default routes, so its routes are tried first when URLs are
                // generated.
                if (routes == null)
                {
                    var r = new RouteCollection();
                    new AdminAreaRegistration().RegisterArea(new AreaRegistrationContext("Admin", r));
                    RouteConfig.RegisterRoutes(r);
                    routes = r;
                }
                return routes;
            }
        }
    }

    /// <summary>
    /// Test classes marked with the collection "Site" run one after another, which the shared
    /// database needs.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection { }

    public class FakeSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public bool Abandoned;
        public override object this[string name]
        {
            // A missing key answers null, as a real session does.
            get { object v; return items.TryGetValue(name, out v) ? v : null; }
            set { items[name] = value; }
        }
        public override void Clear() { items.Clear(); }
        /// <summary>
        /// Sets a flag for tests to check, and empties the items as well.
        /// </summary>
        public override void Abandon() { Abandoned = true; items.Clear(); }
        public override void Remove(string name) { items.Remove(name); }
        public override int Count { get { return items.Count; } }
        public override int Timeout { get; set; }
    }

    public class FakeApplication : HttpApplicationStateBase
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public override object this[string name]
        {
            get { object v; return items.TryGetValue(name, out v) ? v : null; }
            set { items[name] = value; }
        }
        /// <summary>
        /// No locking is done; these are no-ops.
        /// </summary>
        public override void Lock() { }
        public override void UnLock() { }
    }

    public class FakeFile : HttpPostedFileBase
    {
        private readonly string name;
        private readonly byte[] data;
        public FakeFile(string name, byte[] data) { this.name = name; this.data = data; }
        public override string FileName { get { return name; } }
        public override int ContentLength { get { return data.Length; } }
        public override string ContentType { get { return "application/octet-stream"; } }
        /// <summary>
        /// A new stream on each call, so every reader starts at position 0.
        /// </summary>
        public override Stream InputStream { get { return new MemoryStream(data); } }
        public override void SaveAs(string filename) { File.WriteAllBytes(filename, data); }
    }

    /// <summary>
    /// The smallest request that the actions read: form and query values, uploaded files, the
    /// session, the application state, cookies, Server.MapPath into a folder of the test's own.
    /// </summary>
    public class Web
    {
        public readonly FakeSession Session = new FakeSession();
        public readonly FakeApplication Application = new FakeApplication();
        public readonly NameValueCollection Form = new NameValueCollection();
        public readonly NameValueCollection Query = new NameValueCollection();
        public readonly List<HttpPostedFileBase> Files = new List<HttpPostedFileBase>();
        public readonly HttpCookieCollection ResponseCookies = new HttpCookieCollection();
        /// <summary>
        /// Unique per instance; MapPath resolves into it, so files that actions save stay out of
        /// the checkout.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "miretec-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Reads ConfigurationManager's private configSystem field; clientConfig keeps the
        /// configuration system in effect when Web is first loaded, the test assembly's own, so it
        /// can be put back.
        /// </summary>
        private static readonly System.Reflection.FieldInfo configSystem = typeof(ConfigurationManager)
            .GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        private static readonly object clientConfig = configSystem.GetValue(null);

        // System.Web reads its own sections (as new HttpCookie does) for an application folder.
        static Web()
        {
            // Gives System.Web an application root: the output folder, at virtual path "/".
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        public T Setup<T>(T controller, string url = "http://localhost/", bool post = false) where T : Controller
        {
            var cookies = new HttpCookieCollection { new HttpCookie("MireTec_culture", "vi-VN") };
            // Puts the test config back before mocking, in case an earlier Setup left System.Web's
            // in place.
            configSystem.SetValue(null, clientConfig);
            var request = new Mock<HttpRequestBase>();
            request.Setup(r => r.Form).Returns(Form);
            request.Setup(r => r.QueryString).Returns(Query);
            // The indexer looks in Form first, then Query: a key "id" in both answers the Form
            // value.
            request.Setup(r => r[It.IsAny<string>()]).Returns((string k) => Form[k] ?? Query[k]);
            request.Setup(r => r.Url).Returns(new Uri(url));
            request.Setup(r => r.ApplicationPath).Returns("/");
            request.Setup(r => r.AppRelativeCurrentExecutionFilePath).Returns("~/");
            request.Setup(r => r.Cookies).Returns(cookies);
            request.Setup(r => r.ServerVariables).Returns(new NameValueCollection());
            request.Setup(r => r.Browser).Returns(new Mock<HttpBrowserCapabilitiesBase>().Object);
            request.Setup(r => r.UserAgent).Returns("Mozilla/5.0");
            request.Setup(r => r.HttpMethod).Returns(post ? "POST" : "GET");
            request.Setup(r => r.Headers).Returns(new NameValueCollection());
            var files = new Mock<HttpFileCollectionBase>();
            // The lambdas read Files on each call, so files added after Setup are still seen.
            files.Setup(f => f[It.IsAny<int>()]).Returns((int i) => Files[i]);
            files.Setup(f => f.Count).Returns(() => Files.Count);
            request.Setup(r => r.Files).Returns(files.Object);
            var response = new Mock<HttpResponseBase>();
            response.Setup(r => r.Cookies).Returns(ResponseCookies);
            // Paths come back unchanged, so generated URLs carry nothing added.
            response.Setup(r => r.ApplyAppPathModifier(It.IsAny<string>())).Returns((string s) => s);
            var server = new Mock<HttpServerUtilityBase>();
            server.Setup(s => s.MapPath(It.IsAny<string>())).Returns((string p) =>
                Path.Combine(Folder, p.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar)));
            var context = new Mock<HttpContextBase>();
            context.Setup(c => c.Request).Returns(request.Object);
            context.Setup(c => c.Response).Returns(response.Object);
            context.Setup(c => c.Session).Returns(Session);
            context.Setup(c => c.Application).Returns(Application);
            context.Setup(c => c.Server).Returns(server.Object);
            context.Setup(c => c.Items).Returns(new Dictionary<object, object>());
            var routeData = new RouteData();
            // ProductController gives "Product"; a namespace containing "Admin" adds the Admin
            // area token, so UrlHelper picks the area's routes.
            routeData.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            routeData.Values["action"] = "Index";
            if (typeof(T).Namespace.Contains("Admin")) routeData.DataTokens["area"] = "Admin";
            controller.ControllerContext = new ControllerContext(context.Object, routeData, controller);
            controller.Url = new UrlHelper(new RequestContext(context.Object, routeData), Site.Routes);
            var uri = new Uri(url);
            HttpContext.Current = new HttpContext(new HttpRequest("", uri.GetLeftPart(UriPartial.Path), uri.Query.TrimStart('?')),
                new HttpResponse(new StringWriter()));
            // Under Mono, System.Web then takes over ConfigurationManager and looks for a hosted
            // site's Web.config (as new HttpCookie does): the test assembly's own config file is
            // put back, and the culture cookie is there already.
            configSystem.SetValue(null, clientConfig);
            return controller;
        }

        // Runs the authorization filters of an action (the anti-forgery check): the action of that
        // name that the request's method selects.
        public static void Authorize(Controller controller, string action)
        {
            // FindAction picks among same-named actions by the request's method, so Setup's post
            // flag decides which one is checked.
            var descriptor = new ReflectedControllerDescriptor(controller.GetType()).FindAction(controller.ControllerContext, action);
            var context = new AuthorizationContext(controller.ControllerContext, descriptor);
            // A filter rejects by throwing or by setting context.Result; the result is not
            // returned, so tests see only exceptions.
            foreach (var filter in descriptor.GetFilterAttributes(true).OfType<IAuthorizationFilter>()) filter.OnAuthorization(context);
        }

        // Runs the controller's own action filters (BaseController's admin gate) for an action.
        public static ActionResult Filter(Controller controller, string action)
        {
            var descriptor = new ReflectedControllerDescriptor(controller.GetType()).FindAction(controller.ControllerContext, action);
            var context = new ActionExecutingContext(controller.ControllerContext, descriptor, new Dictionary<string, object>());
            ((IActionFilter)controller).OnActionExecuting(context);
            return context.Result;
        }
    }

    /// <summary>
    /// The SMTP stand-in of stubs/smtp, run on a free port for a test, with the seeded Server
    /// setting pointed at it.
    /// </summary>
    public class MailServer : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "miretec-mail-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;

        public MailServer()
        {
            // Port 0 lets the system choose a free port; it is released at once so the script can
            // bind it.
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            process = Process.Start(new ProcessStartInfo("python3",
                string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(Site.Root, "stubs", "smtp", "smtp_server.py"), port, Folder)) { UseShellExecute = false });
            // Polls for up to 50 tries, 100 ms apart, about five seconds, until the script accepts
            // a connection; if it never does, the constructor goes on anyway.
            for (int i = 0; i < 50; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            // Needs the seeded Config row, so ResetDatabase must have run; without the row the
            // UPDATE changes nothing.
            Site.Sql("UPDATE \"Config\" SET \"Value\" = @p0 WHERE \"Id\" = 'Server'", "127.0.0.1:" + port);
        }

        public string[] Messages()
        {
            // The folder may not exist until the script writes a message; then the answer is
            // empty.
            return Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.eml").Select(File.ReadAllText).ToArray() : new string[0];
        }

        public void Dispose()
        {
            // Kills the script only if it is still running; the mail folder is left on disk.
            if (!process.HasExited) process.Kill();
        }
    }
}
