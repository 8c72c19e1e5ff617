/*
 * Checks the rank lookups against a local Python server that answers from a small data file;
 * RankServer starts it and stops it around each check. The public ModuleController and
 * WebController actions return one domain's Google and Alexa ranks. The admin WebsiteController
 * refreshes the stored ranks of the web sites in batches and reports progress as a JsonModel. The
 * server runs only inside a using block, so code after the block finds the service down.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Web.Mvc;
using MireTec.Controllers;
using MireTec.DAL;
using MireTec.Models;
using Xunit;
using AdminWebsite = MireTec.Areas.Admin.Controllers.WebsiteController;

namespace MireTec.Tests
{
    /// <summary>
    /// The rank checks against the rank stand-in of stubs/rank: the public rank pages and the
    /// admin batch refresh of the web sites' ranks.
    /// </summary>
    [Collection("Site")]
    public class RankTests
    {
        public RankTests()
        {
            Site.ResetDatabase();
        }

        [Fact]
        public void PageRank_post_hands_the_ranks_of_a_known_domain_to_the_form()
        {
            using (new RankServer())
            {
                var web = new Web();
                var module = web.Setup(new ModuleController());
                // The POST redirects back to the PageRank action and passes its results through
                // TempData: dataG holds the Google rank, dataA the Alexa rank and data1 the
                // domain.
                var redirect = (RedirectToRouteResult)module.PageRank("vnexpress.net");
                Assert.Equal("PageRank", redirect.RouteValues["action"]);
                Assert.Equal(7, module.TempData["dataG"]);
                Assert.Equal(12, module.TempData["dataA"]);
                Assert.Equal("vnexpress.net", module.TempData["data1"]);

                // The same ranks also come back as a view model and as plain text content.
                Assert.Equal(12, ((ViewResult)web.Setup(new ModuleController()).PageRankAlexe("vnexpress.net")).Model);
                var site = web.Setup(new WebController());
                Assert.Equal("7", ((ContentResult)site.PageRankGoogle("vnexpress.net")).Content);
                Assert.Equal("12", ((ContentResult)site.PageRankAlexe("vnexpress.net")).Content);
            }
        }

        [Fact]
        public void Ranks_are_minus_one_for_an_unknown_domain_and_when_the_service_is_down()
        {
            var web = new Web();
            using (new RankServer())
            {
                var module = web.Setup(new ModuleController());
                // A domain missing from the data file gives -1 for both ranks.
                module.PageRank("khongco.vn");
                Assert.Equal(-1, module.TempData["dataG"]);
                Assert.Equal(-1, module.TempData["dataA"]);
            }
            // The server stopped when the using block ended, so the failed connection also yields
            // -1.
            var down = web.Setup(new ModuleController());
            down.PageRank("vnexpress.net");
            Assert.Equal(-1, down.TempData["dataG"]);
            Assert.Equal(-1, down.TempData["dataA"]);
        }

        [Fact]
        public void Website_PageRank_refreshes_in_batches_until_nothing_is_left_or_ten_calls()
        {
            // Three sites: a third toolbar query goes through only when the earlier answers were closed.
            var known = AddWeb("vnexpress.net", 5);
            var other = AddWeb("webvang.vn", 3);
            var unknown = AddWeb("khongco.vn", 1);
            // A type 1 domain, which the web site refresh leaves alone.
            Site.Sql("INSERT INTO \"Product\" (\"Name\", \"DomainName\", \"Type\", \"Active\") VALUES ('tenmien.vn', 'tenmien.vn', 1, true)");
            var web = new Web();
            using (new RankServer())
            {
                // A batch of 3 with no ids done and a call count of 0. Result 1 means work was
                // done, and message lists the updated ids, each followed by "|".
                var first = Answer(web.Setup(new AdminWebsite()).PageRank(3, "", 0));
                Assert.Equal(1, first.result);
                Assert.Equal(known + "|" + other + "|" + unknown + "|", first.message);

                var list = ((IEnumerable<Product>)((ViewResult)web.Setup(new AdminWebsite()).PageRank()).Model).ToList();
                Assert.Equal(new[] { "vnexpress.net", "webvang.vn", "khongco.vn" }, list.Select(p => p.DomainName));
                // The pairs are Google then Alexa for each site, and the domain missing from the
                // file is stored as -1 for both.
                Assert.Equal(new int?[] { 7, 12, 3, 15400, -1, -1 }, list.SelectMany(p => new[] { p.GooglePageRank, p.AlexaPageRank }));

                // Handing the done ids back leaves nothing to refresh, which the action reports as
                // result 2.
                Assert.Equal(2, Answer(web.Setup(new AdminWebsite()).PageRank(3, first.message, 1)).result);

                Site.Sql("UPDATE \"Product\" SET \"GooglePageRank\" = NULL");
                // A call count of 10 stops the batch before any query, so the cleared rank stays
                // NULL.
                Assert.Equal(2, Answer(web.Setup(new AdminWebsite()).PageRank(3, "", 10)).result);
                Assert.Equal(DBNull.Value, Site.Sql("SELECT \"GooglePageRank\" FROM \"Product\" WHERE \"Id\" = @p0", known));
            }
        }

        private static int AddWeb(string domain, int viewer)
        {
            // A direct unboxing cast, so the returned Id must arrive as a 32-bit integer.
            return (int)Site.Sql("INSERT INTO \"Product\" (\"Name\", \"DomainName\", \"Type\", \"Active\", \"Viewer\") VALUES (@p0, @p0, 3, true, @p1) RETURNING \"Id\"", domain, viewer);
        }

        private static JsonModel Answer(JsonResult result)
        {
            return (JsonModel)result.Data;
        }

        /// <summary>
        /// The rank stand-in of stubs/rank on the port of the test config's rank addresses, with a
        /// data file of the test's own: vnexpress.net has Google rank 7 and Alexa rank 12, webvang.vn 3
        /// and 15400.
        /// </summary>
        private class RankServer : IDisposable
        {
            private readonly string file = Path.GetTempFileName();
            private readonly Process process;

            public RankServer()
            {
                // One line per domain: name, Google rank, Alexa rank.
                File.WriteAllText(file, "vnexpress.net 7 12\nwebvang.vn 3 15400\n");
                // Only the port is taken from the GoogleRankAddress setting; the readiness check
                // connects to it on 127.0.0.1.
                var port = new Uri(ConfigurationManager.AppSettings["GoogleRankAddress"]).Port;
                // Needs python3 on the PATH; the script gets the port and the data file path as
                // arguments. Standard error is redirected and never read.
                process = Process.Start(new ProcessStartInfo("python3",
                    string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(Site.Root, "stubs", "rank", "rank_server.py"), port, file)) { UseShellExecute = false, RedirectStandardError = true });
                // Waits up to 50 × 100 ms, about five seconds, for the port to accept a
                // connection. If it never does, the constructor returns anyway and the lookups
                // then give -1.
                for (int i = 0; i < 50; i++)
                {
                    try { using (new TcpClient("127.0.0.1", port)) break; }
                    catch (SocketException) { Thread.Sleep(100); }
                }
            }

            public void Dispose()
            {
                // Kills the server if it is still running and waits for it to exit, so the port
                // and the data file are free before the next test.
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
                File.Delete(file);
            }
        }
    }
}
