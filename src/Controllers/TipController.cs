/*
 * Serves the news-based tip pages: a paged list of active articles for one category chosen by
 * slug, a single article by id, a sidebar of hot articles from one category, posting a question,
 * and child category menus. Every action reads or writes through the inherited unitOfWork
 * repositories, and AddQuestion saves a new News row before redirecting to Index.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Extention;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Controllers
{
    public class TipController : BaseController
    {
        // GET: Tip
        public ActionResult Index(string name, int? pageIndex)
        {
            // Only active articles that have a description are listed, and their category name
            // passed through toFriendly(100) must equal the name route value. They are ordered
            // newest created first, then newest updated.
            IEnumerable<News> queryArticle = unitOfWork.NewsRepository.GetNews().
                Where(a => a.Active == true && a.NewsCategory.Name.toFriendly(100) == name && a.Description != null).
                OrderByDescending(a => a.DateCreate)
                .ThenByDescending(a => a.DateUpdate);
            int SizePage = 20;
            // The 1-based page from the query becomes a 0-based index, and null gives 0; for
            // example page 3 gives 2, which skips 40 articles and takes 20.
            int pageIndex1 = pageIndex != null ? pageIndex - 1 ?? 0 : 0;
            var model = new PageModel();
            // The page total comes from the full filtered count, before paging is applied.
            model.totalPage = Command.PageTotal(queryArticle.Count(), SizePage);
            if (pageIndex != 0)
                queryArticle = queryArticle.Skip(pageIndex1 * SizePage).Take(SizePage);
            else queryArticle = queryArticle.Take(SizePage);
            model.NewI = queryArticle;
            model.pageIndex = pageIndex1;
            // SingleOrDefault gives null when no category matches the slug and throws when more
            // than one does.
            model.NewsCategoty = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(a => a.Name.toFriendly(100) == name).SingleOrDefault();
            return View(model);
        }
        public ActionResult Details(int tipId)
        {
            var queryArticle = unitOfWork.NewsRepository.GetNewsByID(tipId);
            if (queryArticle == null)
            {
                return HttpNotFound();
            }
            return View(queryArticle);
        }

        public ActionResult BlogLeft()
        {
            // The sidebar draws only on category 38, and only while it is active; ids are compared
            // as strings.
            string[] subCategory = (from a in unitOfWork.NewsCategoryRepository.GetNewsCategories()
                                    where a.Id == 38 && a.Active == true
                                    select a.Id.ToString()).ToArray();

            // Up to six active hot articles are taken, newest first, and there are none if
            // category 38 is inactive or absent.
            var queryArticle = unitOfWork.NewsRepository.GetNews().
                Where(a => a.Active == true && a.IsHot == true && subCategory.Contains(a.IdCategory.ToString()))
                .OrderByDescending(a => a.DateCreate)
                .ThenByDescending(a => a.DateUpdate)
                .Take(6);

            return View(queryArticle);
        }

        [HttpPost]
        public ActionResult AddQuestion(string Name)
        {
            News news = new News();
            // The question is stored as a News row in category 2, with only its name and creation
            // time set.
            news.IdCategory = 2;
            news.Name = Name;
            news.DateCreate = DateTime.Now;
            unitOfWork.NewsRepository.InsertNews(news);
            unitOfWork.NewsRepository.Save();
            TempData["success"] = "Đăng câu hỏi thành công, chúng tôi sẽ có đâu trả lời sớm nhất có thể";
            // Back to the list of category 2, by its slug as the article route reads it.
            return RedirectToAction("Index", new { name = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => c.Id == 2).Select(c => c.Name.toFriendly(100)).FirstOrDefault() });
        }

        public ActionResult RenderNewsCat(int id)
        {
            var Datacat = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(a => a.IdParent == id).OrderBy(a => a.Sort);
            return View(Datacat);
        }
    }
}
