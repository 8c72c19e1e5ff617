/*
 * Supplies the shared header and footer partial views: the header reads its logo, banner and menu
 * colour from the config list, and the footer reads the text of one stored module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;

namespace MireTec.Controllers
{

    public class ControlController : BaseController
    {
        public PartialViewResult Header()
        {
            IEnumerable<Config> configs = unitOfWork.ConfigRepository.GetConfigs();
            // Each setting falls back to an empty string when its Id is absent; if two configs
            // share an Id, Single throws.
            ViewBag.Logo = configs.Any(c => c.Id == "Logo") ? configs.Where(c => c.Id == "Logo").Single().Value : "";
            ViewBag.Banner = configs.Any(c => c.Id == "Banner") ? configs.Where(c => c.Id == "Banner").Single().Value : "";
            ViewBag.ColorMenu = configs.Any(c => c.Id == "ColorMenu") ? configs.Where(c => c.Id == "ColorMenu").Single().Value : "";

            return PartialView();
        }

        public PartialViewResult Footer()
        {
            string fInfo = unitOfWork.ModuleRepository.GetModuleByID(2).Value;
            ViewBag.FooterInfo = fInfo;


            return PartialView();
        }




    }
}
