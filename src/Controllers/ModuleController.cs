/*
 * Serves the site's module views: ad slots filtered by position and active dates, a paged product
 * search, a footer built from module and news queries, and two rank lookups. Search loads matching
 * products into memory, optionally filters them by type, then pages them 40 at a time into a
 * PageModel. The rank actions call two external endpoints whose base addresses come from app
 * settings. The POST PageRank action stores its results in TempData and redirects to the GET
 * action. GetPageRank signs its query with a checksum from ComputeHash, which folds the string
 * through Mix.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Common;
using MireTec.Models;
using System.Xml.Linq;

namespace MireTec.Controllers
{
    public class ModuleController : BaseController
    {
       /// <summary>
       /// Returns up to four position-1 entries that are currently active: the post date has passed
       /// and the expiry date has not, with both bounds inclusive against DateTime.Now.
       /// </summary>
       public PartialViewResult LeftAds()
        {
            var result = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 1 && a.DatePost <= DateTime.Now && a.DateExpire >= DateTime.Now).Take(4);
            return PartialView(result);
        }

        /// <summary>
        /// Uses the same active-date filter as LeftAds, but for position 2, and also requires Type
        /// 2; capped at five.
        /// </summary>
        public PartialViewResult MainAds()
        {
            var result = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 2 && a.DatePost <= DateTime.Now && a.DateExpire >= DateTime.Now && a.Type==2).Take(5);
            return PartialView(result);
        }

        public PartialViewResult RightAds()
        {
            var result = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 3 && a.DatePost <= DateTime.Now && a.DateExpire >= DateTime.Now).Take(5);
            return PartialView(result);
        }

        public PartialViewResult LeftMenu()
        {
            return PartialView();
        }

        /// <summary>
        /// A keyword of "*" becomes empty, and an empty keyword matches every product because
        /// Contains("") is true. pageindex is 1-based.
        /// </summary>
        public ActionResult Search(string keyword = "", int? type = 0, int? pageindex=1)
        {
            const int itemsPerPage = 40;

            if (keyword == "*")
            {
                keyword = "";
            }
            // pageindex - 1 is null only when pageindex is null, so the ?? 0 falls back to the
            // first page. For example, pageindex 3 gives pi 2, which skips 80 items.
            var pi = pageindex - 1 ?? 0;

            // The keyword and each product name go through the same toFriendlyForsearch and
            // lowercasing, so they compare on equal terms. Domain names, checked only for types 1
            // and 3, are lowercased but not normalised.
            var friendkeyword = Command.toFriendlyForsearch(keyword).ToLower();

            // ToList materialises every match here, so the type filter, the count and the paging
            // below all run in memory.
            var result = unitOfWork.ProductRepository.GetProducts().Where(a => Command.toFriendlyForsearch(a.Name.ToLower()).Contains(friendkeyword)
            || ((a.Type == 1 || a.Type == 3) && a.DomainName.ToLower().Contains(friendkeyword))).ToList();
            // A type of 0 or null means all types. Only a specific type also gets newest-Id-first
            // ordering.
            if (type != null && type != 0)
            {
                result = result.Where(a => a.Type == type).OrderByDescending(a=>a.Id).ToList();
            }

            PageModel pm = new PageModel();
            // The page total uses the filtered count before paging trims the list.
            pm.totalPage = Command.PageTotal(result.Count(), itemsPerPage);
            if (pageindex != null)
            {
                result = result.Skip(itemsPerPage * pi).Take(itemsPerPage).ToList();
            }
            else
            {
                result = result.Take(itemsPerPage).ToList();
            }
            pm.productI = result;
            pm.pageIndex = pi;

            pm.type = type;

            if (keyword == null)
            {
                pm.keyword = "";
            }
            else
            {
                pm.keyword = keyword;
            }
            return View(pm);
        }

        public ActionResult Footer()
        {
            // Module 2 is the view model. Module 3 and three lists go through ViewBag, each capped
            // at six. A news item counts if its category, or that category's parent, is 3 (about)
            // or 2 (questions). Blog categories are the children of category 1.
            var column1 = unitOfWork.ModuleRepository.GetModuleByID(2);
            var column2 = unitOfWork.ModuleRepository.GetModuleByID(3);

            ViewBag.result2 = column2;   
            var about = unitOfWork.NewsRepository.GetNews().Where(a => a.NewsCategory.IdParent==3 || a.IdCategory==3).Take(6);
            ViewBag.resultabout = about;

            var blogCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(a => a.IdParent == 1).Take(6);
            ViewBag.resultblog = blogCategories;
            var questions = unitOfWork.NewsRepository.GetNews().Where(a => a.NewsCategory.IdParent==2 || a.IdCategory==2).Take(6);
            ViewBag.resultquestion = questions;
            return View(column1);
        }

        public ActionResult Online()
        {

            return View();
        }

        public ActionResult PageRank()
        {
            return View();
        }

        public ActionResult Domain()
        {
            return View();
        }

        /// <summary>
        /// Follows post-redirect-get: the ranks and the domain go into TempData, which lasts into
        /// the next request, so the GET PageRank view can read them.
        /// </summary>
        [HttpPost]
        public ActionResult PageRank(string domain)
        {

            int rankG = GetPageRank(domain);
            int rankA = GetAlexaRank(domain);

            TempData["dataG"] = rankG;
            TempData["dataA"] = rankA;
            TempData["data1"] = domain;

            return RedirectToAction("PageRank", "Module");
         }

        public ActionResult PageRankAlexe()
        {
            return View();
        }

        [HttpPost]
        public ActionResult PageRankAlexe(string domain)
        {
            int rankA = GetAlexaRank(domain);

            return View(rankA);
        }

        /// <summary>
        /// Builds the URL from the AlexaRankAddress setting with the domain inserted unencoded,
        /// loads it as XML, and parses the RANK attribute of the first COUNTRY element. A missing
        /// element, a non-numeric value or any exception yields -1.
        /// </summary>
        private int GetAlexaRank(string domain)
        {

            int rank = 0;
            try
            {

                var url = string.Format(System.Configuration.ConfigurationManager.AppSettings["AlexaRankAddress"] + "/data?cli=10&dat=snbamz&url={0}", domain);
                XDocument doc = XDocument.Load(url);

                var popularityText = doc.Descendants("POPULARITY")
                  .Select(node => node.Attribute("TEXT").Value)
                  .FirstOrDefault();


                var reach = doc.Descendants("COUNTRY")
                    .Select(node => node.Attribute("RANK").Value)
                    .FirstOrDefault();

                if (!Int32.TryParse(reach, out rank)) rank = -1;

            }
            catch (Exception)
            {
                return -1;
            }


            return rank;
}

        /// <summary>
        /// The ch parameter carries the checksum of the raw url, and q carries its encoded form.
        /// The rank stays -1 unless the response splits on ':' into exactly three parts. Any
        /// exception, including a failed int.Parse, is swallowed.
        /// </summary>
        public static int GetPageRank(string url)
        {
            int rank = -1;

            try
            {
                url = string.Format(System.Configuration.ConfigurationManager.AppSettings["GoogleRankAddress"] + "/tbr?client=navclient-auto&features=Rank&ch={0}&q=info:{1}", ComputeHash(url), UrlEncode(url));
                var req = WebRequest.Create(url);
                string data;
                using (var response = req.GetResponse())
                using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    data = reader.ReadToEnd();
                }
                var tokens = data.Split(':');
                if (tokens.Length == 3) rank = int.Parse(tokens[2]);
            }
            catch (Exception)
            {
            }

            return rank;
        }

        /// <summary>
        /// Letters, digits and the characters in clear pass through unchanged, and a space becomes
        /// '+'. Anything else becomes %XX of the character's low byte; for example, "a b/c" becomes
        /// "a+b%2Fc".
        /// </summary>
        private static string UrlEncode(string url)
        {
            const string clear = "()*-_.!";

            var sb = new StringBuilder();

            foreach (var ch in url)
            {
                if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
                    sb.Append(ch);
                else if (ch == ' ') sb.Append('+');
                else if (clear.IndexOf(ch) >= 0) sb.Append(ch);
                else sb.AppendFormat("%{0:X2}", (byte)ch);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Hashes "info:" plus the url. Each full 12-character block is added into a, b and c as
        /// little-endian groups of four characters, then mixed. The remainder goes through the
        /// switch, followed by one final Mix. The result is "6" followed by c in decimal.
        /// </summary>
        private static string ComputeHash(string url)
        {
            uint a, b;
            uint c = 0xe6359a60;

            int i = 0;

            url = string.Format("info:{0}", url);
            a = b = 0x9e3779b9;

            int len = url.Length;
            // For example, "info:example.com" has 16 characters, so it is one 12-character block
            // with len 4 left for the switch.
            while (len >= 12)
            {
                a += url[i] + ((uint)url[i + 1] << 8) + ((uint)url[i + 2] << 16) + ((uint)url[i + 3] << 24);
                b += url[i + 4] + ((uint)url[i + 5] << 8) + ((uint)url[i + 6] << 16) + ((uint)url[i + 7] << 24);
                c += url[i + 8] + ((uint)url[i + 9] << 8) + ((uint)url[i + 10] << 16) + ((uint)url[i + 11] << 24);
                Mix(ref a, ref b, ref c);
                i += 12;
                len -= 12;
            }

            #region switch

            // The goto case chain mimics fall-through: entering at case len adds that character
            // and every lower-positioned one. Characters 9 to 11 go into c shifted up by 8 or
            // more, which leaves c's lowest byte to the length added here.
            c += (uint)url.Length;
            switch (len)
            {
                case 11:
                    c += (uint)url[i + 10] << 24;
                    goto case 10;
                case 10:
                    c += (uint)url[i + 9] << 16;
                    goto case 9;
                case 9:
                    c += (uint)url[i + 8] << 8;
                    goto case 8;
                case 8:
                    b += (uint)url[i + 7] << 24;
                    goto case 7;
                case 7:
                    b += (uint)url[i + 6] << 16;
                    goto case 6;
                case 6:
                    b += (uint)url[i + 5] << 8;
                    goto case 5;
                case 5:
                    b += url[i + 4];
                    goto case 4;
                case 4:
                    a += (uint)url[i + 3] << 24;
                    goto case 3;
                case 3:
                    a += (uint)url[i + 2] << 16;
                    goto case 2;
                case 2:
                    a += (uint)url[i + 1] << 8;
                    goto case 1;
                case 1:
                    a += url[i];
                    break;
            }

            #endregion

            Mix(ref a, ref b, ref c);

            return string.Format("6{0}", c);
        }

        /// <summary>
        /// Scrambles the three words in place through repeated subtract-and-xor-shift steps. The
        /// uint arithmetic wraps modulo 2^32, which relies on the default unchecked context.
        /// ComputeHash reads only c afterwards.
        /// </summary>
        private static void Mix(ref uint a, ref uint b, ref uint c)
        {
            a -= b;
            a -= c;
            a ^= (c >> 13);
            b -= c;
            b -= a;
            b ^= (a << 8);
            c -= a;
            c -= b;
            c ^= (b >> 13);
            a -= b;
            a -= c;
            a ^= (c >> 12);
            b -= c;
            b -= a;
            b ^= (a << 16);
            c -= a;
            c -= b;
            c ^= (b >> 5);
            a -= b;
            a -= c;
            a ^= (c >> 3);
            b -= c;
            b -= a;
            b ^= (a << 10);
            c -= a;
            c -= b;
            c ^= (b >> 15);
        }
    }
}
