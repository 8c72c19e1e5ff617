/*
 * Admin screens for site-wide settings. Logo and banner images and the menu color are kept in
 * config rows, and the image sizes are edited one field at a time through JSON posts. Module rows
 * hold the footer columns and a video block. Each action reads and writes through one UnitOfWork
 * held by the controller instance. An uploaded image replaces the previous file on disk before its
 * config value changes, and all config changes are saved in one call after both files are handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.DAL;
using MireTec.Models;
using MireTec.Common;
using Resources;

namespace MireTec.Areas.Admin.Controllers
{
    public class ModuleController : BaseController
    {
        /// <summary>
        /// One unit of work per controller instance, shared by every action below.
        /// </summary>
        private UnitOfWork unitOfWork = null;

        public ModuleController()
            : this(new UnitOfWork())
        { 
        }
        public ModuleController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }
        // Logo,Banner
        public ActionResult LogoBanner()
        {
            var listConfig = unitOfWork.ConfigRepository.GetConfigs();
            var model = new ConfigModel(listConfig);
            // && binds tighter than ||, so this keeps only the "large" entries of the logo and
            // banner modules, the same filter that is written with explicit parentheses in the
            // post action.
            var imageConfig = unitOfWork.ImageConfigRepository.GetImageConfigs().Where(p => p.Module == "logo" && p.Key == "large" || p.Module == "banner" && p.Key == "large");
            ViewBag.ImageConfigs = imageConfig;
            return View(model);
        }
        [HttpPost]
        public ActionResult LogoBanner(FormCollection form, IEnumerable<HttpPostedFileBase> files)
        {
            // The posted names go through ImageFileName, so only the file-name part is used when
            // deleting the old image. For example, "sub/old.png" becomes "old.png".
            var lastImageLogo = ImageFileName(form["Logo"].Trim());
            var lastImageBanner = ImageFileName(form["Banner"].Trim());
            var colorMenu = form["ColorMenu"].Trim();
            var listConfig = unitOfWork.ConfigRepository.GetConfigs();
            // The menu color changes on the loaded config list even when no file is posted, and is
            // saved together with the rest of the list.
            listConfig.Single(c => c.Id == "ColorMenu").Value = colorMenu;
            if (files != null)
            {
                try
                {
                // Files are taken by position: the first upload is the logo and the second the
                // banner. An input with no chosen file has an empty FileName and leaves that image
                // unchanged.
                var fileLogo = Request.Files[0];
                if (!string.IsNullOrEmpty(fileLogo.FileName))
                {
                    var imageName = fileLogo.FileName;
                    var savedPath = Server.MapPath("~/Images/Logo/");
                    // The old file is deleted before the new one is saved. The name from
                    // GetNameImage replaces the uploaded name, and that name is what goes into the
                    // config row.
                    Command.DeleteImage(savedPath, lastImageLogo);
                    // Save Images
                    imageName = Command.GetNameImage(fileLogo);

                    Command.SaveImage(savedPath,imageName, fileLogo, "logo");
                    listConfig.Single(c => c.Id == "Logo").Value = imageName;
                }
                var fileBanner = Request.Files[1];
                if (!string.IsNullOrEmpty(fileBanner.FileName))
                {
                    var imageName = fileBanner.FileName;
                    var savedPath = Server.MapPath("~/Images/Banner/");
                    Command.DeleteImage(savedPath, lastImageBanner);

                    // Save Images
                    imageName = Command.GetNameImage(fileBanner);
                 

                    Command.SaveImage(savedPath, imageName, fileBanner, "banner");
                    listConfig.Single(c => c.Id == "Banner").Value = imageName;

                }
                }
                catch (Exception)
                {
                    throw;
                }

            }
            // The whole config list is passed back at once and committed with a single Save.
            unitOfWork.ConfigRepository.UpdateConfig(listConfig);
            unitOfWork.ConfigRepository.Save();
            var configModel = new ConfigModel(listConfig);
            var imageConfig = unitOfWork.ImageConfigRepository.GetImageConfigs().Where(p => (p.Module == "logo" && p.Key == "large") || (p.Module == "banner" && p.Key == "large"));
            ViewBag.ImageConfigs = imageConfig;
            return View(configModel);
        }

        /// <summary>
        /// Path.GetFileName strips any directory part. "." and ".." give an empty string, so no
        /// directory name reaches DeleteImage.
        /// </summary>
        private static string ImageFileName(string name)
        {
            var fileName = Path.GetFileName(name);
            return fileName == "." || fileName == ".." ? string.Empty : fileName;
        }
        [HttpPost]
        public JsonResult UpdateWidth(FormCollection form)
        {
            var name = form["name"].Trim();
            var value = form["value"].Trim();
            // pk is the ImageConfig id. A non-numeric pk or value makes int.Parse throw before
            // anything is saved.
            var pk = int.Parse(form["pk"]);
            var imgCfg = unitOfWork.ImageConfigRepository.GetImageConfigByID(pk);
            imgCfg.Width = int.Parse(value);
            unitOfWork.ImageConfigRepository.UpdateImageConfig(imgCfg);
            unitOfWork.ImageConfigRepository.Save();
            var alert = new AlertModel();
            alert.result = true;
            alert.alert = "Cập nhật thành công!";
            // After the save, the reply always reports success with the fixed message.
            return Json(alert, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Same flow as UpdateWidth, but it sets Height.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateHeight(FormCollection form)
        {
            var name = form["name"].Trim();
            var value = form["value"].Trim();
            var pk = int.Parse(form["pk"]);
            var imgCfg = unitOfWork.ImageConfigRepository.GetImageConfigByID(pk);
            imgCfg.Height = int.Parse(value);
            unitOfWork.ImageConfigRepository.UpdateImageConfig(imgCfg);
            unitOfWork.ImageConfigRepository.Save();
            var alert = new AlertModel();
            alert.result = true;
            alert.alert = "Cập nhật thành công!";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }
        // Footer
        public ActionResult Footer()
        {
            // The footer columns are module rows with fixed ids 2 and 3. The first is the view
            // model and the second goes through ViewBag.result2.
            var column1 = unitOfWork.ModuleRepository.GetModuleByID(2);
            var column2 = unitOfWork.ModuleRepository.GetModuleByID(3);
            ViewBag.result2 = column2;
            return View(column1);
        }
        /// <summary>
        /// ValidateInput(false) turns off request validation, so the posted names and values may
        /// contain HTML markup.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Footer(FormCollection collection)
        {
            // Both rows are loaded, overwritten from the form and committed with one Save before
            // redirecting to the home page.
            var column1 = unitOfWork.ModuleRepository.GetModuleByID(2);
            column1.Name = collection["Name1"];
            column1.Value = collection["Value1"];
            var column2 = unitOfWork.ModuleRepository.GetModuleByID(3);
            column2.Name = collection["Name2"];
            column2.Value = collection["Value2"];
            unitOfWork.ModuleRepository.UpdateModule(column1);
            unitOfWork.ModuleRepository.UpdateModule(column2);
            unitOfWork.ModuleRepository.Save();
            return RedirectToAction("Index", "Home");
        }

        // Video
        public ActionResult Video()
        {
            // The video block is the module row with id 3. On the first visit, if it is missing,
            // it is created with the Resource.Video name and saved.
            var video = unitOfWork.ModuleRepository.GetModuleByID(3);
            if (video == null)
            {
                // New object
                var result  = new Module();
                result.Id = 3;
                result.Name = Resource.Video;
                result.DateCreate = DateTime.Now;
                result.DateUpdate = DateTime.Now;
                unitOfWork.ModuleRepository.InsertModule(result);
                unitOfWork.ModuleRepository.Save();
                return View(result);

            }
            else
            {
                return View(video);
            }
        }
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Video(Module module)
        {
            // The id is forced to 3, so the posted form always updates that row. DateUpdate is
            // refreshed and the other fields come from model binding.
            module.Id = 3;
            module.DateUpdate = DateTime.Now;
            unitOfWork.ModuleRepository.UpdateModule(module);
            unitOfWork.ModuleRepository.Save();
            return View(module);
        }
    }
}
