/*
 * Handles sign-in, sign-out and password reset for the admin area, using the user, role-menu, menu
 * and config repositories of one UnitOfWork. A posted login encrypts the typed password with
 * Command.EncryptString and looks up a matching user. On success it puts the user model and the
 * role's menus in session, marks the user online and writes a culture cookie. The login and
 * forgot-password pages apply the culture from that cookie first. A forgotten password is mailed
 * with a link whose encrypted code carries the user id, the stored password and the new one, and
 * ResetPass applies it only while the stored password is unchanged.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Linq;
using System.Configuration;
using System.Text;
using Resources;

namespace MireTec.Areas.Admin.Controllers
{
    public class LoginController : Controller
    {
        /// <summary>
        /// Each controller instance holds one unit of work, and every action below reads and saves
        /// through it.
        /// </summary>
        private UnitOfWork unitOfWork = null;

        
        /// <summary>
        /// MVC uses the parameterless constructor, which builds its own UnitOfWork; the other
        /// constructor lets a caller pass one in.
        /// </summary>
        public LoginController()
            : this(new UnitOfWork())
        {
        }

     
        public LoginController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }
        /// <summary>
        /// Showing the login page drops all session values, so the user and menu list from an
        /// earlier sign-in don't carry over.
        /// </summary>
        public ActionResult Index()
        {
            // Clear Session
            Session.Clear();
            ApplyCulture();
            // The Logo config row is queried twice: once to see if it exists, then Single reads
            // it. If no row exists, the view gets an empty string.
            ViewBag.Logo = (from c in unitOfWork.ConfigRepository.GetConfigs() where c.Id == "Logo" select c.Value).Any() ? (from c in unitOfWork.ConfigRepository.GetConfigs() where c.Id == "Logo" select c).Single().Value : "";
            return View();
        }
        [HttpPost]
        public ActionResult Index(UserModel model)
        {
            // Any exception from the login check reaches the catch and shows the system error
            // instead of the login-fail message. That includes a bad SessionTimeout setting or a
            // failed save.
            try
            {
                ApplyCulture();
                var logged = Userlogin(model.Username, model.Password);
                if (logged == true)
                {
                    // If user login success
                    return RedirectToAction("Index", "Home");
                }
                else
                {
                    TempData["fail"] = Resource.Error_Login_Fail;
                    return View();
                }
            }
            catch
            {
                TempData["fail"] = Resource.Error_System;
                return View();
            }
            
        }
        // Check user login
        public bool Userlogin(string username, string password)
        {
            // Passwords written by ResetPass are encrypted with this same method, so the lookup
            // compares encrypted forms and never plain text.
            var pass = Command.EncryptString(password);
            // SingleOrDefault throws if two users share the username and encrypted password; that
            // exception is caught by the posted Index.
            var user = unitOfWork.UserRepository.GetUsers().Where(p=>p.Password == pass && p.Username == username).SingleOrDefault();
            if (user == null)
            {
                return false;
            }
            else
            {
                 var userModel = new UserModel(user);
                 // An inactive user is refused the same way as a wrong password, and nothing is
                 // written to session.
                 if (userModel.IsActive == true)
                    {
                        // Save to session
                        Session.Clear();
                        Session["User"] = userModel;
                        // Get session timeout from cofiguration;
                        string sessTimeout = ConfigurationManager.AppSettings["SessionTimeout"];
                        // Session.Timeout is in minutes. int.Parse throws if the SessionTimeout
                        // app setting is missing or not a number.
                        Session.Timeout = int.Parse(sessTimeout);
                        // End session

                        //Set culture
                        SetCulture(userModel.LanguageAbbreviation);

                        // start session
                        user.OnlineAt = DateTime.Now;
                        user.LastOnlineAt = DateTime.Now;
                        // OnlineAt and LastOnlineAt both get the login time. The state stays
                        // INLINE until Logout sets it to OFFLINE.
                        user.UserState = (int)EntUser.UserState.INLINE;
                        unitOfWork.UserRepository.UpdateUser(user);
                        unitOfWork.UserRepository.Save();
                        // end session

                        
                        // Get Menu
                        var roleId = int.Parse(userModel.RoleId.ToString());
                        // Menus are found in two steps: first the role's MenuIds, then every menu
                        // filtered by them. For example, role-menu rows with MenuId 1 and 4 leave
                        // only menus 1 and 4 in "MenuList".
                        var listRoleMenu = unitOfWork.RoleMenuRepository.GetRoleMenus(roleId).Select(m => m.MenuId).ToArray();
                        var menu = unitOfWork.MenuRepository.GetMenus().Where(m => listRoleMenu.Contains(m.MenuId)).ToList();
                        Session["MenuList"] = menu;
                        // End get menu
                        return true;
                         }
                        else
                        {
                            return false;
                        }
                }
        }



        // Log out
        public ActionResult Logout()
        {
           
            // If no user is in session, for example after a timeout, no database update happens;
            // the session is abandoned and the user is redirected.
            if (Session["User"] != null)
            {
                // Logout account
                var userModel = (UserModel)Session["User"];
                // The entity is reloaded by the id kept in the session model, so the state change
                // is saved through the repository.
                var user = unitOfWork.UserRepository.GetUserByID(userModel.Id);
                user.LastOnlineAt = DateTime.Now;
                user.UserState = (int)EntUser.UserState.OFFLINE;
                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();
                // Logout account


                }
                // Abandon ends the session itself, unlike Clear, which only empties its values.
                Session.Abandon();
                return RedirectToAction("Index", "Login");
            
        }

        public ActionResult ForgotPass()
        {
            Session.Clear();
            ApplyCulture();
            return View();
        }
        [HttpPost]
        public ActionResult ForgotPass(string email)
        {
            // An unknown email sets a TempData message that survives the redirect to the login
            // page. A known one sends the mail and redirects with no message.
            var user = unitOfWork.UserRepository.GetUserByEmail(email);
            if (user != null)
            {
                // The new password is not stored here, so the current one keeps working until the
                // mailed link is followed.
                var passNew = Command.RandomCharecter();
                // The new password is stored when the link of the mail is followed (ResetPass):
                // its code holds the user, the password stored now and the new one.
                var code = Command.EncryptString(user.Id + "|" + user.Password + "|" + Command.EncryptString(passNew));
                 // Send Email
                var mail = new EmailModel();
                // Each GetConfigData call reads all config rows again.
                mail.EmailFrom = GetConfigData().EmailSend;
                mail.EmailTo = email;
                mail.EmailSubject = "Mật khẩu mới của bạn trên hệ thống " +HttpContext.Request.Url.Host;
                // Get url host
                StringBuilder body = new StringBuilder();
                var siteRoot = Command.GetSiteRoot();
                body.Append("<img src='" + siteRoot + "/Images/Logo/" + GetConfigData().Logo + "' />");
                body.AppendFormat("<h2>Mật khẩu mới của bạn trên hệ thống " +siteRoot+ "  là: </h2>");
                body.AppendFormat("<h3>Tài khoản: {0}</h3>", user.Username);
                body.AppendFormat("<h3>Mật khẩu mới: {0}</h3>", passNew);
                // Url.Action gives a relative path with code as a query value; siteRoot is
                // prepended so the link in the mail is absolute.
                body.AppendFormat("<p>Mật khẩu mới có hiệu lực sau khi bạn bấm vào đường dẫn: <a href=\"{0}\">{0}</a></p>", siteRoot + Url.Action("ResetPass", "Login", new { code }));
                mail.EmailBody = body.ToString();
                mail.PasswordEmailFrom = GetConfigData().EmailPassword;
                mail.Host = GetConfigData().Server;
                Command.SendEmail(mail);
            }
            else
            {
                TempData["fail"] = Resource.Error_Email_Not_Exist;
            }
            return RedirectToAction("Index", "Login");
        }
        // The link of the forgot-password mail. The new password is stored only while the user's
        // password is still the one the mail was sent for, so the link works once.
        public ActionResult ResetPass(string code)
        {
            string[] parts;
            try
            {
                // A code that fails to decrypt becomes an empty array, so it takes the same
                // failure branch as a wrongly shaped code.
                parts = Command.DecryptString(code).Split('|');
            }
            catch (Exception)
            {
                parts = new string[0];
            }
            int id;
            // The code needs exactly three parts with an integer first part. For example, a code
            // decrypting to "12|a|b" loads user 12.
            var user = parts.Length == 3 && int.TryParse(parts[0], out id) ? unitOfWork.UserRepository.GetUserByID(id) : null;
            // Matching parts[1] against the stored password makes the link one-time. After the
            // change the stored value is parts[2], so a second use fails, and any other password
            // change in between also voids the link.
            if (user != null && user.Password == parts[1])
            {
                // parts[2] was already encrypted in ForgotPass, so it is stored as it is.
                user.Password = parts[2];
                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();
                TempData["success"] = "Mật khẩu mới đã có hiệu lực, mời bạn đăng nhập.";
            }
            else
            {
                TempData["fail"] = "Đường dẫn không đúng hoặc đã được dùng.";
            }
            return RedirectToAction("Index", "Login");
        }
        /// <summary>
        /// Each field comes from the config row with that Id; the EmailPassword field is read from
        /// the row "PasswordEmail". If a row is missing, SingleOrDefault returns null and reading
        /// Value throws.
        /// </summary>
        public ConfigData GetConfigData()
        {
            var model = new ConfigData();
            var listConfig = unitOfWork.ConfigRepository.GetConfigs();
            model.EmailSite = listConfig.SingleOrDefault(p => p.Id.Equals("EmailSite")).Value;
            model.EmailSend = listConfig.SingleOrDefault(p => p.Id.Equals("EmailSend")).Value;
            model.EmailPassword = listConfig.SingleOrDefault(p => p.Id.Equals("PasswordEmail")).Value;
            model.Server = listConfig.SingleOrDefault(p => p.Id.Equals("Server")).Value;
            model.Logo = listConfig.SingleOrDefault(p => p.Id.Equals("Logo")).Value;
            return model;
        }
        /// <summary>
        /// Writes the cookie that ApplyCulture reads. An existing cookie only gets a new value. A
        /// new cookie expires after one year and is not HttpOnly, so client script can read it.
        /// Adding it to Response.Cookies sends it back to the browser.
        /// </summary>
        private void SetCulture(string culture)
        {
            // Save culture in cookie
            HttpCookie _cookie = Request.Cookies["MireTec_culture"];
            if (_cookie != null)
            {
                _cookie.Value = culture;   // update cookie value
            }
            else
            {
                _cookie = new HttpCookie("MireTec_culture");
                _cookie.HttpOnly = false;
                _cookie.Value = culture;
                _cookie.Expires = DateTime.Now.AddYears(1);
            }
            Response.Cookies.Add(_cookie);
        }

        private void ApplyCulture()
        {
            // The default is vi-VN when there is no cookie. The culture is set on the request
            // thread, and CurrentUICulture decides which language the Resource strings use. A
            // cookie value that is not a valid culture name makes CultureInfo throw.
            string culture = "vi-VN";
            HttpCookie _cookie = Request.Cookies["MireTec_culture"];
            if (_cookie != null)
                culture = _cookie.Value;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }
    }
}
