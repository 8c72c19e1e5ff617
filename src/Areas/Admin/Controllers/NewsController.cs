/*
 * Admin actions that list, create, edit and delete news items, toggle their active and hot flags,
 * and render top-level news categories. Every action reads and writes through one UnitOfWork's
 * news and category repositories and calls Save after each change. Uploads arrive in
 * Request.Files: slot 0 is the image, kept under ~/Images/news/, and slot 1 is the attachment,
 * kept in a folder named by the item's Id under ~/Files/news/. Create and Edit store the resulting
 * file names on the entity, and Delete removes those files before removing the row.
 */
using MireTec.Common;
using MireTec.DAL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class NewsController : BaseController
    {
        private UnitOfWork unitOfWork;
        /// <summary>
        /// Builds its own UnitOfWork; the other constructor lets a caller supply one, and all
        /// actions share that instance.
        /// </summary>
        public NewsController() : this(new UnitOfWork())
        {

        }
        public NewsController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }
        [ChildActionOnly]
        public ActionResult NewsCategoryList()
        {
            // Only categories with no parent are offered, so child categories never appear in this
            // list.
            var newsCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => !c.IdParent.HasValue);
            ViewBag.IdNewsCategory = newsCategories;
            return PartialView(newsCategories);
        }
        public ActionResult Index(int newsCateId = -1)
        {
            IEnumerable<News> news;
            // The default -1 means no category filter, so all news are listed; any other value
            // narrows the list to that category.
            news = newsCateId == -1 ? unitOfWork.NewsRepository.GetNews() : unitOfWork.NewsRepository.GetNews(newsCateId);

            ViewBag.NewsCateId = newsCateId;
            return View(news);
        }

        public ActionResult Create()
        {
            var newsCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => !c.IdParent.HasValue);
            ViewBag.NewsCategories = newsCategories;
            return View();
        }

        [HttpPost]

        [ValidateInput(false)]
        public ActionResult Create(News news, IEnumerable<HttpPostedFileBase> files)
        {
            // New items start active, with both timestamps set to the same moment.
            news.Active = true;
            news.DateCreate = DateTime.Now;
            news.DateUpdate = DateTime.Now;
            // Saved first: the attached file's folder is named by the new Id, as Edit and Delete read it.
            unitOfWork.NewsRepository.InsertNews(news);
            unitOfWork.NewsRepository.Save();
            // The parameter is only checked for null; the files themselves are read by position
            // from Request.Files, so the form must post the image first and the attachment second.
            if (files != null)
            {
                try
                {
                    var file = Request.Files[0];
                    if (!String.IsNullOrEmpty(file.FileName))
                    {
                        var imageName = Command.GetNameImage(file);
                        var imageRoot = Server.MapPath("~/Images/news/");
                        Command.DeleteFile(string.Format("{0}\\{1}", imageRoot, Path.GetFileName(news.Image)));
                        Command.SaveImage(imageRoot, imageName, file, "news");
                        news.Image = imageName;
                    }
                    file = Request.Files[1];
                    if (!String.IsNullOrEmpty(file.FileName))
                    {
                        var attachedName = Path.GetFileName(file.FileName);
                        // For an item saved with Id 42 and an upload named report.pdf, the file
                        // goes to ~/Files/news/42/report.pdf.
                        var attachedRoot = Server.MapPath("~/Files/news/" + news.Id);
                        Command.DeleteFile(string.Format("{0}\\{1}", attachedRoot, Path.GetFileName(news.AttachedFile)));
                        Command.SaveFile(attachedRoot, attachedName, file);
                        news.AttachedFile = attachedName;
                    }
                }
                catch (Exception e)
                {

                    throw e;
                }
            }

            // Second save stores the Image and AttachedFile names set above, which only exist
            // after the first save gave the item an Id.
            unitOfWork.NewsRepository.Save();
            return RedirectToAction("Index");
        }

        public ActionResult Edit(int id)
        {
            var news = unitOfWork.NewsRepository.GetNewsByID(id);
            if (news == null)
            {
                return HttpNotFound();
            }
            var newsCategories = unitOfWork.NewsCategoryRepository.GetNewsCategories().Where(c => !c.IdParent.HasValue);
            ViewBag.NewsCategories = newsCategories;
            return View(news);
        }
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(News news, IEnumerable<HttpPostedFileBase> files)
        {
            // File handling comes before UpdateNews, so any new file names are part of the update;
            // a slot left empty keeps the name posted with the form.
            if (files != null)
            {
                try
                {
                    var file = Request.Files[0];
                    if (!String.IsNullOrEmpty(file.FileName))
                    {
                        var imageName = Command.GetNameImage(file);
                        var imageRoot = Server.MapPath("~/Images/news/");
                        // The old image is removed before the new one is written, so replacing an
                        // image leaves no stale file.
                        Command.DeleteImage(imageRoot, Path.GetFileName(news.Image));
                        Command.SaveImage(imageRoot, imageName, file, "news");
                        news.Image = imageName;
                    }
                    file = Request.Files[1];
                    if (!String.IsNullOrEmpty(file.FileName))
                    {
                        var attachedName = Path.GetFileName(file.FileName);
                        var attachedRoot = Server.MapPath("~/Files/news/" + news.Id);
                        Command.DeleteFile(string.Format("{0}/{1}", attachedRoot, Path.GetFileName(news.AttachedFile)));
                        Command.SaveFile(attachedRoot, attachedName, file);
                        news.AttachedFile = attachedName;
                    }
                }
                catch(Exception)
                {

                    throw;
                }
            }
            // Only DateUpdate is stamped here; other fields, DateCreate among them, are saved as
            // the form posted them.
            news.DateUpdate = DateTime.Now;
            unitOfWork.NewsRepository.UpdateNews(news);
            unitOfWork.NewsRepository.Save();
            return RedirectToAction("Index");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var n = unitOfWork.NewsRepository.GetNewsByID(id);
            if (n == null)
            {
                return HttpNotFound();
            }
            // Flips the flag; any value other than true becomes true.
            n.Active = n.Active == true ? false : true;
            unitOfWork.NewsRepository.UpdateNews(n);
            unitOfWork.NewsRepository.Save();
            // Returns the CSS classes for the toggle button, so the page can restyle it without
            // reloading.
            return (n.Active == true) ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }

        [HttpPost]
        public ActionResult IsHot(int id)
        {
            var n = unitOfWork.NewsRepository.GetNewsByID(id);
            if (n == null)
            {
                return HttpNotFound();
            }
            // Same toggle as Active, applied to the hot flag, with its own button classes returned
            // below.
            n.IsHot = n.IsHot == true ? false : true;
            unitOfWork.NewsRepository.UpdateNews(n);
            unitOfWork.NewsRepository.Save();
            return (n.IsHot == true) ? Json("IsHot btn btn-circle btn-warning") : Json("IsHot btn btn-circle btn-default");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id = 0)
        {
            // A request without an id binds 0 and goes through the same lookup, returning 404 when
            // nothing is found.
            var n = unitOfWork.NewsRepository.GetNewsByID(id);
            if (n == null)
            {
                return HttpNotFound();
            }
            var imageName = Path.GetFileName(n.Image);
            var path = Server.MapPath("~/Images/news/" + imageName);
            Command.DeleteFile(path);
            // Besides the main image, copies under thumb/ and medium/ with the same file name are
            // removed.
            path = Server.MapPath("~/Images/news/" + "thumb/" + imageName);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/news/" + "medium/" + imageName);
            Command.DeleteFile(path);
            // The attachment is found in the folder named by the item's Id, the same path Create
            // and Edit write to.
            path = Server.MapPath("~/Files/news/" + n.Id + "/" + Path.GetFileName(n.AttachedFile));
            Command.DeleteFile(path);
            // Files are removed before the row, while the entity still holds their names.
            unitOfWork.NewsRepository.DeleteNews(id);
            unitOfWork.NewsRepository.Save();
            return Json(true);
        }
    }
}
