/*
 * Serves the admin pages that list, create, edit, toggle and delete slider partner records,
 * storing each record through the unit of work's SliderPartnerRepository and its image under
 * ~/Images/sliderpartner/. Each write action loads or builds an entity, changes it, calls insert,
 * update or delete on the repository, and then calls Save. Create and Edit read raw form fields
 * instead of using model binding. Both pass an uploaded image to Command helpers and keep only the
 * returned file name in Image. Active and Delete answer with JSON for script callers instead of a
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Common;

namespace MireTec.Areas.Admin.Controllers
{
    public class SliderPartnerController : BaseController
    {
        /// <summary>
        /// All actions in one request share this single unit of work, so every repository change is
        /// persisted by the Save call that follows it.
        /// </summary>
        private UnitOfWork unitOfWork;

        /// <summary>
        /// The parameterless constructor builds its own UnitOfWork, and the second constructor lets
        /// a caller supply one instead.
        /// </summary>
        public SliderPartnerController()
            : this(new UnitOfWork())
        {
        }

        public SliderPartnerController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }
        //
        // GET: /Admin/SliderPartner/

        public ActionResult Index(int cateId = -1)
        {
            try
            {
                IEnumerable<SliderPartner> model;
                // A value of -1 is the default and means no filter, so every record is listed. Any
                // other value keeps only records whose Position equals it. For example, cateId=2
                // lists only Position 2. Either way, the newest DatePost comes first.
                if (cateId != -1)
                {
                    model = unitOfWork.SliderPartnerRepository.GetSliderPartners().Where(s => s.Position == cateId)
                            .OrderByDescending(c => c.DatePost);
                }
                else
                {
                    model = unitOfWork.SliderPartnerRepository.GetSliderPartners()
                            .OrderByDescending(c => c.DatePost);
                }
                // The chosen filter is passed back to the view, so the page knows which category,
                // or -1 for all, is being shown.
                ViewBag.CateId = cateId;
                return View(model);
            }
            catch (Exception)
            {
                // Any failure while listing sends the user to the Home index instead of showing an
                // error page.
                return RedirectToAction("Index", "Home");
            }
        }

        //
        // GET: /Admin/SliderPartner/Create

        public ActionResult Create()
        {
            return View();
        }

        //
        // POST: /Admin/SliderPartner/Create

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(FormCollection form, HttpPostedFileBase files)
        {
                var model = new SliderPartner();
                model.Title = form["Title"];
                model.Link = form["Link"];
                model.Caption = form["Caption"];
                // int.Parse and DateTime.Parse throw if a field is missing or malformed, so a bad
                // Category, DatePost or DateExpire ends the request before anything is saved.
                model.Position = int.Parse(form["Category"]);
                model.DatePost = DateTime.Parse(form["DatePost"]);
                model.DateExpire = DateTime.Parse(form["DateExpire"]);
                // New records start active. Active can later be flipped by the Active action.
                model.Active = true;
                model.DateCreate = DateTime.Now;
                model.CreateBy = 1;
                model.DateUpdate = DateTime.Now;
                model.UpdateBy = 1;

                if (files != null)
                {
                    try
                    {
                        // The upload is read as the first file in Request.Files, while the files
                        // parameter only decides whether this block runs.
                        var file = Request.Files[0];
                        // An empty file name means no file was chosen, and then Image is left
                        // unset.
                        if(!string.IsNullOrEmpty(file.FileName)){
                        string path = Server.MapPath("~/Images/sliderpartner/");
                        string fileName = Command.GetNameImage(file);
                        Command.SaveImage(path, fileName, file, "slider");
                        model.Image = fileName;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // The insert is not stored until the Save call that follows it.
                unitOfWork.SliderPartnerRepository.InsertSliderPartner(model);
                unitOfWork.SliderPartnerRepository.Save();
                return RedirectToAction("Index", "SliderPartner");
        }

        //
        // GET: /Admin/SliderPartner/Edit/5

        public ActionResult Edit(int id)
        {
            var model = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }
            return View(model);
        }

        //
        // POST: /Admin/SliderPartner/Edit/5

        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Edit(FormCollection form, HttpPostedFileBase files)
        {
                // The record to edit is found from the hidden Id form field. If no record has that
                // id, the action returns 404 and nothing is changed.
                var id = int.Parse(form["Id"]);
                var model = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
                if (model == null)
                {
                    return HttpNotFound();
                }
                model.Title = form["Title"];
                model.Link = form["Link"];
                model.Caption = form["Caption"];
                model.Position = int.Parse(form["Category"]);
                model.DatePost = DateTime.Parse(form["DatePost"]);
                model.DateExpire = DateTime.Parse(form["DateExpire"]);
                if (files != null)
                {
                    try
                    {
                        var file = Request.Files[0];
                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            var fileName = file.FileName;
                            var path = Server.MapPath("~/Images/sliderpartner/");
                            // When a new image is uploaded, the current image is removed before
                            // the new one is saved. Without an upload, Image keeps its old value.
                            Command.DeleteImage(path, model.Image);
                            fileName = Command.GetNameImage(file);
                            Command.SaveImage(path, fileName, file, "slider");
                            model.Image = fileName;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // Only the update stamp changes here. DateCreate and CreateBy keep the values set
                // by Create.
                model.DateUpdate = DateTime.Now;
                model.UpdateBy = 1;
                unitOfWork.SliderPartnerRepository.UpdateSliderPartner(model);
                unitOfWork.SliderPartnerRepository.Save();
                return RedirectToAction("Index", "SliderPartner");
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            var model = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (model == null)
            {
                return HttpNotFound();
            }
            else
            {
                // Active is nullable, so a null value becomes true. Otherwise the value is
                // inverted, so true becomes false and false becomes true.
                model.Active = model.Active != null ? !model.Active : true;
                unitOfWork.SliderPartnerRepository.UpdateSliderPartner(model);
                unitOfWork.SliderPartnerRepository.Save();
                // The reply is a CSS class string, success-styled when the record is now active
                // and default-styled otherwise, so the calling script can restyle its button.
                return model.Active == true ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");

            }
        }
        //
        // POST: /Admin/SliderPartner/Delete/5

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id = 0)
        {
            SliderPartner sliderpartner = unitOfWork.SliderPartnerRepository.GetSliderPartnerByID(id);
            if (sliderpartner == null)
            {
                return HttpNotFound();
            }

            // The image name is removed from three folders: the main one, thumb and medium. Only
            // after that is the record deleted.
            string path = Server.MapPath("~/Images/sliderpartner/" + sliderpartner.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/sliderpartner/thumb/" + sliderpartner.Image);
            Command.DeleteFile(path);
            path = Server.MapPath("~/Images/sliderpartner/medium/" + sliderpartner.Image);
            Command.DeleteFile(path);
            unitOfWork.SliderPartnerRepository.DeleteSliderPartner(id);
            unitOfWork.SliderPartnerRepository.Save();
            // The reply is JSON true rather than a redirect, because this action is posted from
            // script.
            return Json(true);
        }
    }
}
