/*
 * Serves the public pages for products of one fixed type: a category index, a product detail page
 * that also counts views, a per-category directory that can be filtered by first letter, and hot
 * and VIP product lists paged eight at a time. All data comes through the inherited unitOfWork
 * repositories, and every product query is filtered by the private type field. Two further actions
 * fetch a rank for a domain from services whose base addresses come from AppSettings and return it
 * as plain text. The page-rank request is signed by ComputeHash, which packs the prefixed URL into
 * three 32-bit words and scrambles them with Mix.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Xml.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Data;
using MireTec.Extention;
namespace MireTec.Controllers
{
    public class WebController : BaseController
    {

        /// <summary>
        /// pageIndex is not used for paging here; it is only handed to the view. The popup is the
        /// active Position 6 slider partner with the highest Id, or null when none exists.
        /// </summary>
        public ActionResult Index(int? pageIndex)
        {
            var model = unitOfWork.CategoryRepository.GetCategories();
            ViewBag.pageindex = pageIndex;
            ViewBag.AdsPopup = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(a => a.Position == 6 && a.Active == true).OrderByDescending(a => a.Id).FirstOrDefault();
            return View(model);
        }
        /// <summary>
        /// Loads the product, its author's name, and up to 4 hot and 15 other products from the
        /// same category and type, excluding the product itself.
        /// </summary>
        public ActionResult Details(int id)
        {
            var product = unitOfWork.ProductRepository.GetProductByID(id);
            if (product == null)
            {
                return HttpNotFound();
            }
            // CreateBy is matched against user Ids; a missing user gives an empty FullName rather
            // than an error.
            var user = unitOfWork.UserRepository.GetUsers().SingleOrDefault(c => c.Id == product.CreateBy);
            string FullName = user == null ? "" : string.Format("{0} {1}", user.FirstName, user.LastName);
            ViewBag.FullName = FullName;
            ViewBag.cateProductHot = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.IsHot == true && a.Id != product.Id).Take(4);
            ViewBag.cateProduct = unitOfWork.ProductRepository.GetProducts().Where(a => a.IdCategory == product.IdCategory && a.Type == type && a.Id != product.Id).Take(15);
            // The view count is incremented and saved on every successful request, before the view
            // is rendered, so each reload counts as a view.
            product.Viewer = product.Viewer + 1;
            unitOfWork.ProductRepository.UpdateProduct(product);
            unitOfWork.ProductRepository.Save();
            return View(product);
        }
        /// <summary>
        /// Lists the products of one category, newest Id first, ten per page.
        /// </summary>
        public ViewResult DirectoryWeb(int catid, int? pageIndex, string firstchar)
        {
            // pageIndex is one-based: 3 gives page 2 and Skip(20), and null gives 0. A pageIndex
            // of 0 gives -1, which Skip treats as zero, so the first page is shown.
            int page = (pageIndex - 1) ?? 0;
            int pagesize = 10;
            PageModel pageModel = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Type == type && a.IdCategory == catid).OrderByDescending(a => a.Id).ToList();
            // The filter runs in memory on the already materialised list and compares the
            // upper-cased first letter of Name with firstchar exactly as passed.
            if (!string.IsNullOrEmpty(firstchar))
                products = products.Where(a => a.Name.Substring(0, 1).ToUpper() == firstchar).ToList();
            // The total is taken after the letter filter but before paging, so it counts all
            // matching products.
            pageModel.totalPage = Command.PageTotal(products.Count, pagesize);
            if (pageIndex == null)
            {
                products = products.Take(pagesize).ToList();
            }
            else
            {
                products = products.Skip(pagesize * page).Take(pagesize).ToList();
            }
            pageModel.products = products;
            // Stored zero-based, unlike the pageIndex argument.
            pageModel.pageIndex = page;
            pageModel.category = unitOfWork.CategoryRepository.GetCategoryByID(catid);
            pageModel.firstChar = firstchar;

            return View(pageModel);
        }
        public PartialViewResult LeftDirectory()
        {
            var category = unitOfWork.CategoryRepository.GetCategories().Where(c => c.Active == true).OrderBy(c => c.Sort);
            return PartialView(category);
        }
        /// <summary>
        /// Hot products of this type, eight per page. The candidate set is cut to 100 before
        /// counting, so totalPage is derived from at most 100 items, and no ordering is applied.
        /// </summary>
        public PartialViewResult HotWeb(int? pageIndex)
        {
            int page = (pageIndex - 1) ?? 0;
            int pagesize = 8;
            PageModel pageModel = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.IsHot == true).Take(100);
            pageModel.totalPage = Command.PageTotal(products.Count(), pagesize);
            // Both null and a pageIndex of 1 give page 0 and the first eight items.
            if (pageIndex == null || page == 0)
            {
                products = products.Take(pagesize).ToList();
            }
            else
            {
                products = products.Skip(pagesize * page).Take(pagesize).ToList();
            }
            pageModel.productI = products;
            pageModel.pageIndex = page;
            return PartialView(pageModel);
        }
        /// <summary>
        /// Same paging as HotWeb, selecting IsVip instead of IsHot.
        /// </summary>
        public PartialViewResult VipWeb(int? pageIndex)
        {
            int page = (pageIndex - 1) ?? 0;
            int pagesize = 8;
            PageModel pageModel = new PageModel();
            var products = unitOfWork.ProductRepository.GetProducts().Where(a => a.Active == true && a.Type == type && a.IsVip == true).Take(100);
            pageModel.totalPage = Command.PageTotal(products.Count(), pagesize);
            if (pageIndex == null || page == 0)
            {
                products = products.Take(pagesize).ToList();
            }
            else
            {
                products = products.Skip(pagesize * page).Take(pagesize).ToList();
            }
            pageModel.productI = products;
            pageModel.pageIndex = page;
            return PartialView(pageModel);
        }

        /// <summary>
        /// Product type filter used by every product query in this controller.
        /// </summary>
        private int type = 3;

        #region GoogleRank

        /// <summary>
        /// Get google page rank for the given domain
        /// </summary>
        /// <returns>Google Page Rank for url</returns>
        public ActionResult PageRankGoogle(string domain)
        {
            // Returns -1 as text when the rank could not be obtained.
            int rank = GetPageRank(domain);
            return Content(rank.ToString());
        }
        public ActionResult PageRankAlexe(string domain)
        {
            int rank = GetAlexaRank(domain);
            return Content(rank.ToString());
        }

        /// <summary>
        /// Returns the rank from the first COUNTRY element of the XML reply, or -1 on any failure.
        /// </summary>
        private int GetAlexaRank(string domain)
        {
            int rank_alexa = 0;
            try
            {
                // The domain is inserted into the query without encoding, after the configured
                // base address.
                string url = string.Format(System.Configuration.ConfigurationManager.AppSettings["AlexaRankAddress"] + "/data?cli=10&dat=snbamz&url={0}", domain);

                var xml = XDocument.Load(url);

                var strPopularityText =
                    (from node in xml.Descendants("POPULARITY")
                     select node.Attribute("TEXT").Value).FirstOrDefault();
                // A missing COUNTRY element yields null, which TryParse rejects, giving -1. A
                // POPULARITY or COUNTRY element present without its attribute throws, and the
                // exception is caught below.
                string strRank = (from node in xml.Descendants("COUNTRY")
                                  select node.Attribute("RANK").Value).FirstOrDefault();
                if (!Int32.TryParse(strRank, out rank_alexa))
                    rank_alexa = -1;
            }
            catch (Exception)
            {
                return -1;
            }
            return rank_alexa;
        }

        /// <summary>
        /// Gets the pagerank for a fully qualified domain name
        /// </summary>
        /// <param name="url">the url you&#39;re trying to get the page rank for</param>
        /// <returns>
        /// A pagerank value from 1 - 10
        /// -1 indicates an error occured
        /// </returns>
        public static int GetPageRank(string url)
        {
            // Stays -1 unless a response parses.
            int Rank = -1;

            try
            {
                // The query carries both a check value from ComputeHash and the encoded url, and
                // both are computed from the unmodified argument.
                url = string.Format(System.Configuration.ConfigurationManager.AppSettings["GoogleRankAddress"] + "/tbr?client=navclient-auto&features=Rank&ch={0}&q=info:{1}", ComputeHash(url), UrlEncode(url));

                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                StreamReader responseReader = new StreamReader(request.GetResponse().GetResponseStream());

                string response = responseReader.ReadToEnd();
                responseReader.Close();
                // Only a reply with exactly two colons is accepted: for x:y:5 the third piece, 5,
                // becomes the rank. A non-numeric third piece throws and is swallowed, leaving -1.
                string[] pieces = response.Split(':');

                if (pieces.Length == 3)
                    Rank = int.Parse(pieces[2]);
            }
            catch (Exception)
            {
            }

            return Rank;
        }

        /// <summary>
        /// Encodes a URL to be pagerank checker safe
        /// </summary>
        /// <param name="url">URL to encode</param>
        /// <returns>pagerank checker safe URL</returns>
        private static string UrlEncode(string url)
        {
            // Keeps ASCII letters, digits and ()*-_.!, turns a space into '+', and percent-encodes
            // everything else as two hex digits, so "/" becomes %2F.
            StringBuilder builder = new StringBuilder();

            foreach (char ch in url)
            {
                // A character above 255 is cast to byte, so only its low 8 bits are encoded.
                if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
                    builder.Append(ch);
                else if (ch == ' ')
                    builder.Append('+');
                else if ("()*-_.!".IndexOf(ch) >= 0)
                    builder.Append(ch);
                else
                    builder.AppendFormat("%{0:X2}", (byte)ch);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Computes the hash for pagerank checking safe urls
        /// </summary>
        /// <param name="url">URL to compute hash for</param>
        /// <returns>Hash for the given URL</returns>
        private static string ComputeHash(string url)
        {
            // Hashes "info:" plus url in 12-character blocks, then folds in the total length and
            // the remaining characters, returning "6" followed by the final c in decimal.
            uint a, b;
            uint c = 0xE6359A60;
            int index = 0;
            int len;

            url = string.Format("info:{0}", url);

            a = b = 0x9E3779B9;
            len = url.Length;

            // Each block packs four characters into each of a, b and c, the first character at the
            // low byte. Characters are 16-bit, so code points above 255 spill into the next byte's
            // bits.
            while (len >= 12)
            {
                a += url[index] + ((uint)(url[index + 1] << 8)) + ((uint)(url[index + 2] << 16)) + ((uint)url[index + 3] << 24);
                b += url[index + 4] + ((uint)(url[index + 5] << 8)) + ((uint)(url[index + 6] << 16)) + ((uint)url[index + 7] << 24);
                c += url[index + 8] + ((uint)(url[index + 9] << 8)) + ((uint)(url[index + 10] << 16)) + ((uint)url[index + 11] << 24);

                Mix(ref a, ref b, ref c);

                index += 12;
                len -= 12;
            }

            // The total length is added before the tail, and the tail's c bytes start at shift 8,
            // which leaves the low byte to that length.
            c += (uint)url.Length;

            // len is now 0 to 11, and each case falls through to the next lower one, so all
            // remaining characters are added. For "a.com" the prefixed string has 10 characters,
            // so the loop is skipped, c gains 10, and cases 10 down to 1 add them all; a len of 0
            // adds nothing.
            switch (len)
            {
                case 11:
                    c += (uint)url[index + 10] << 24;
                    goto case 10;
                case 10:
                    c += (uint)url[index + 9] << 16;
                    goto case 9;
                case 9:
                    c += (uint)url[index + 8] << 8;
                    goto case 8;
                case 8:
                    b += (uint)url[index + 7] << 24;
                    goto case 7;
                case 7:
                    b += (uint)url[index + 6] << 16;
                    goto case 6;
                case 6:
                    b += (uint)url[index + 5] << 8;
                    goto case 5;
                case 5:
                    b += url[index + 4];
                    goto case 4;
                case 4:
                    a += (uint)url[index + 3] << 24;
                    goto case 3;
                case 3:
                    a += (uint)url[index + 2] << 16;
                    goto case 2;
                case 2:
                    a += (uint)url[index + 1] << 8;
                    goto case 1;
                case 1:
                    a += url[index];
                    break;
            }

            // One final Mix runs after the tail, even when len was 0.
            Mix(ref a, ref b, ref c);

            return string.Format("6{0}", c);
        }

        /// <summary>
        /// Mixes 3 32-bit integers reversibly.  Used to compute the hash for pagerank checking.
        /// </summary>
        private static void Mix(ref uint a, ref uint b, ref uint c)
        {
            // Nine rounds of subtraction and shift-xor among the three words. uint subtraction
            // wraps modulo 2^32 in the default unchecked context, and the hash relies on that.
            a -= b; a -= c; a ^= (c >> 13);
            b -= c; b -= a; b ^= (a << 8);
            c -= a; c -= b; c ^= (b >> 13);
            a -= b; a -= c; a ^= (c >> 12);
            b -= c; b -= a; b ^= (a << 16);
            c -= a; c -= b; c ^= (b >> 5);
            a -= b; a -= c; a ^= (c >> 3);
            b -= c; b -= a; b ^= (a << 10);
            c -= a; c -= b; c ^= (b >> 15);
        }
        #endregion
    }
}
