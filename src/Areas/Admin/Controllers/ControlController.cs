/*
 * Serves the admin area's navigation partials and a notification-update endpoint, all working
 * through one UnitOfWork. NavHeader and NavLeft are child actions that read the current user from
 * Session["User"] and fill ViewBag for their partial views. The header gets a shortened user name
 * and the logo config value. The left nav gets the role's top-level menus plus counts of products
 * per Type that are not yet viewed. UpdateNotification recomputes one of those same counts and
 * stores it in a Config row when it has risen above the stored value, so its product filters must
 * stay identical to NavLeft's for the two numbers to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;
using System.Web.Security;
using System.Web.Routing;
using System.ComponentModel.DataAnnotations;

namespace MireTec.Areas.Admin.Controllers
{
    public class ControlController : Controller
    {
        /// <summary>
        /// Shared by every action; the parameterless constructor builds a new UnitOfWork, so each
        /// controller instance gets its own.
        /// </summary>
        private UnitOfWork unitOfWork = null;
        //////////////////////////
        //// DEFAUL CONTROLLER ///
        //////////////////////////
        public ControlController()
            : this(new UnitOfWork())
        {            
        }
        //////////////////////////
        /// CONTROLLER INIT UOW //  
        //////////////////////////
        public ControlController(UnitOfWork uow)
        {
            // Accepts any UnitOfWork, letting a caller supply one other than the default
            // constructor's.
            this.unitOfWork = uow;
        }

        //////////////////////////
        /// NAV HEADER PARTIAL ///
        //////////////////////////
        [ChildActionOnly]
        public PartialViewResult NavHeader()
        {
            // Null when no user is in session; the next line then falls back to an empty name.
            UserModel user = (UserModel)Session["User"];

            string username = user !=null?user.Username:"";
            // Keeps the first 30 characters and appends an ellipsis, so a 35-character name shows
            // as 30 characters plus "..."; names of 30 or fewer pass unchanged.
            if (username.Length > 30) username = username.Substring(0, 30) + "...";
            ViewBag.UserName = username;

            //Get Config
            string logo = unitOfWork.ConfigRepository.GetConfigs().Any(c => c.Id== "Logo") ? unitOfWork.ConfigRepository.GetConfigs().Where(c => c.Id == "Logo").Single().Value : "";            
            // Holds the Value of the config row with Id "Logo", or an empty string when no such
            // row exists; Single throws if more than one exists.
            ViewBag.Logo = logo;
                        
            return PartialView();
        }

        //////////////////////////
        /// NAV LEFT PARTIAL ///
        //////////////////////////
        [ChildActionOnly]
        public PartialViewResult NavLeft()
        {
            // Without a session user the role id becomes 0, so menus come only from role-menu rows
            // for role 0.
            UserModel user = (UserModel)Session["User"];
            
            // Get Menu
            int roleId = user != null ? int.Parse(user.RoleId.ToString()) : 0;
            // Menu ids granted to the role, also handed to the view through ViewBag.ListRoleMenu.
            var listRoleMenu = unitOfWork.RoleMenuRepository.GetRoleMenus(roleId).Select(m=>m.MenuId).ToArray();
            // Keeps granted menus that have no parent and have IsMenu set to true, sorted by
            // ShowOrder; nothing runs until the view enumerates it.
            var allMenu = unitOfWork.MenuRepository.GetMenus().Where(m => listRoleMenu.Contains(m.MenuId)).Where(m => !m.ParentId.HasValue && m.IsMenu == true).OrderBy(m => m.ShowOrder);            

            // Get Count
            int domainCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 1 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));
            int websiteCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 3 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));
            int interfaceCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 2 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));
            int adsCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 4 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));

            // Each count takes products of one Type (1 domain, 3 website, 2 interface, 4 ads) that
            // have an IdCustomer or a CreateBy other than 1, and whose IsView is null or false.
            ViewBag.DomainCount = domainCount;
            ViewBag.WebsiteCount = websiteCount;
            ViewBag.InterfaceCount = interfaceCount;
            ViewBag.AdsCount = adsCount;

            // Pass parameter to Page Menu
            ViewBag.ListRoleMenu = listRoleMenu;
            
            // The partial receives the filtered top-level menus as its model.
            return PartialView(allMenu);
        }

        //////////////////////
        /// UPDATE STATUS ///
        /////////////////////
        [HttpPost]
        public JsonResult UpdateNotification(int id)
        {
            // Loaded once and reused both to read the stored count and to find the row to update.
            IEnumerable<Config> listConfigs = unitOfWork.ConfigRepository.GetConfigs();

	         // The id picks which count to refresh: 7 DomainCount, 10 WebsiteCount, 13
	         // InterfaceCount, 14 AdsCount; any other id changes nothing.
	         if(id==7){
                // Single throws unless exactly one DomainCount row exists, and int.Parse below
                // throws if its Value is not numeric.
                string DomainCount = listConfigs.Where(c => c.Id == "DomainCount").Single().Value;

                if (DomainCount != null)
                {
                    int domainCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 1 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));


                    // The stored value only grows: stored 5 and current 8 saves 8, while current 3
                    // leaves 5 in place.
                    if (domainCount > int.Parse(DomainCount))
                    {
                        Config config = listConfigs.SingleOrDefault(c => c.Id == "DomainCount");
                        config.Value = domainCount.ToString();
                        unitOfWork.ConfigRepository.UpdateConfig(config);
                        // Save persists the changed config; each branch below repeats this
                        // read-compare-save sequence for its own key and product Type.
                        unitOfWork.ConfigRepository.Save();
                    }

                }
                return Json(true);
	        }else if(id==10){
                string WebsiteCount = listConfigs.Where(c => c.Id == "WebsiteCount").Single().Value;

                if (WebsiteCount != null)
                {
                    // Same filter as the WebsiteCount shown in NavLeft, so both report the same
                    // number.
                    int websiteCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 3 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));

                    if (websiteCount > int.Parse(WebsiteCount))
                    {
                        Config config = listConfigs.SingleOrDefault(c => c.Id == "WebsiteCount");
                        config.Value = websiteCount.ToString();
                        unitOfWork.ConfigRepository.UpdateConfig(config);
                        unitOfWork.ConfigRepository.Save();
                    }
                    
                }                

                return Json(true);
	        }else if(id==13){
                string InterfaceCount = listConfigs.Where(c => c.Id == "InterfaceCount").Single().Value;

                if (InterfaceCount != null)
                {
                    int interfaceCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 2 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));

                    if (interfaceCount > int.Parse(InterfaceCount))
                    {
                        Config config = listConfigs.SingleOrDefault(c => c.Id == "InterfaceCount");
                        config.Value = interfaceCount.ToString();
                        unitOfWork.ConfigRepository.UpdateConfig(config);
                        unitOfWork.ConfigRepository.Save();
                    }

                }                

                return Json(true);
	        }else if(id==14){
                string AdsCount = listConfigs.Where(c => c.Id == "AdsCount").Single().Value;

                if (AdsCount != null)
                {
                    int adsCount = unitOfWork.ProductRepository.GetProducts().Count(p => p.Type == 4 && (p.IdCustomer != null || p.CreateBy != 1) && (p.IsView == null || p.IsView == false));

                    if (adsCount > int.Parse(AdsCount))
                    {
                        Config config = listConfigs.SingleOrDefault(c => c.Id == "AdsCount");
                        config.Value = adsCount.ToString();
                        unitOfWork.ConfigRepository.UpdateConfig(config);
                        unitOfWork.ConfigRepository.Save();
                    }
                }              
                
                return Json(true);
	        }
	    else{
	       // Unknown ids also return true, so the result does not tell the caller whether a count
	       // was stored.
	       return Json(true);
	    }
        }
                
    }

}
