/*
 * Serves the admin screens for user accounts: listing, creating, editing, enabling or disabling
 * and deleting users, plus the signed-in user's own profile and password. Every action goes
 * through the single UnitOfWork held by the controller, and each change is followed at once by a
 * Save on the user repository. Form posts answer with an AlertModel serialized as JSON, carrying a
 * result flag and a message for the page script. The signed-in user is read from Session["User"]
 * as a UserModel, so Info, ChangePassword and Delete need that session entry to be set.
 */
using MireTec.DAL;
using MireTec.Common;
using MireTec.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class UserController : BaseController
    {

        /// <summary>
        /// The parameterless constructor creates a new UnitOfWork and passes it on, so every
        /// request gets its own data context unless one is injected.
        /// </summary>
        public UserController()
            : this(new UnitOfWork())
        {
        }
        /// <summary>
        /// Shared by all actions of this controller instance; set only by the constructor.
        /// </summary>
        private UnitOfWork unitOfWork = null;
        public UserController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }

        /// <summary>
        /// A roleId of -1, the default, lists users of every role; any other value filters by that
        /// role. The user with Id 0 is always left out, and rows are ordered by UserState.
        /// </summary>
        public ActionResult Index(int roleId = -1)
        {
            try
            {
                var listUser = roleId == -1 ? unitOfWork.UserRepository.GetUsers().Where(u => u.Id != 0).OrderBy(u => u.UserState) : unitOfWork.UserRepository.GetUsers(roleId).Where(u => u.Id != 0).OrderBy(u => u.UserState);
                ViewBag.RoleId = roleId;

                // Before rendering, users shown as INLINE are marked OFFLINE once their last
                // activity is 30 minutes or more old. For example, a LastOnlineAt 45 minutes ago
                // gives spanMins 45 and the user turns OFFLINE, while 10 minutes keeps INLINE.
                // Every user is updated and saved one by one, whether or not its state changed.
                foreach (var user in listUser.ToList())
                {
                    if (user.UserState == (int)EntUser.UserState.INLINE)
                    {
                        // A null LastOnlineAt on an INLINE user throws here, which lands in the
                        // catch and redirects to the Home index.
                        var spanMins = (DateTime.Now - user.LastOnlineAt.Value).TotalMinutes;
                        if (spanMins >= 30) user.UserState = (int)EntUser.UserState.OFFLINE;
                        else user.UserState = user.UserState;
                    }
                    else
                    {
                        user.UserState = user.UserState;
                    }
                    unitOfWork.UserRepository.UpdateUser(user);
                    unitOfWork.UserRepository.Save();
                }
                // listUser is a deferred query, so the view enumerates it again after the saves
                // above.
                return View(listUser);
            }
            catch (Exception)
            {
                return RedirectToAction("Index", "Home");
            }
        }

        [HttpGet]
        public ActionResult Create()
        {
            // The role with RoleId 1 is never offered in the role list.
            var listRole = unitOfWork.RoleRepository.GetRoles().Where(r => r.RoleId != 1);
            ViewBag.RoleList = listRole;
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Create(FormCollection form)
        {
            AlertModel alert;
            try
            {
                var user = new User();

                var userName = form["Username"].Trim();
                var userEmail = form["Email"].Trim();
                // Username is checked before email, so when both already exist only the username
                // message is returned.
                var hasUserName = unitOfWork.UserRepository.GetUsers().Any(p => p.Username == userName);
                var hasUserEmail = unitOfWork.UserRepository.GetUsers().Any(p => p.Email == userEmail);
                if (hasUserName)
                {
                    alert = new AlertModel();
                    alert.result = false;
                    alert.alert = "Username đã tồn tại";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }

                if (hasUserEmail)
                {
                    alert = new AlertModel();
                    alert.result = false;
                    alert.alert = "Địa chỉ Email đã tồn tại";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }

                user.Username = userName;
                // The password is stored only in the form produced by Command.EncryptString;
                // UserChangePass compares against that same form.
                user.Password = Common.Command.EncryptString(form["Password"].Trim());
                user.FirstName = form["FirstName"].Trim();
                user.LastName = form["LastName"].Trim();
                user.Email = userEmail;
                user.Address = form["Address"].Trim();
                user.PhoneNo = form["PhoneNo"].Trim();
                user.Company = form["Company"].Trim();
                user.RoleId = int.Parse(form["Role"]);
                // New accounts start active, in Vietnamese, OFFLINE, with creator and updater both
                // recorded as user 1.
                user.IsActive = true;
                user.LanguageAbbreviation = "vi-VN";
                user.UserState = (int)EntUser.UserState.OFFLINE;
                user.DateCreate = DateTime.Now;
                user.CreateBy = 1;
                user.DateUpdate = DateTime.Now;
                user.UpdateBy = 1;


                unitOfWork.UserRepository.InsertUser(user);
                unitOfWork.UserRepository.Save();

                alert = new AlertModel();
                alert.result = true;
                alert.alert = "Cập nhật thông tin thành công";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                alert = new AlertModel();
                alert.result = false;
                alert.alert = "Lỗi cập nhật thông tin";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult Edit(int id)
        {
            var user = unitOfWork.UserRepository.GetUserByID(id);
            if (user == null)
            {
                return HttpNotFound();
            }
            var listRole = unitOfWork.RoleRepository.GetRoles().Where(r => r.RoleId != 1);
            ViewBag.RoleList = listRole;
            return View(user);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Edit(FormCollection form)
        {
            AlertModel alert;
            try
            {
                var userId = int.Parse(form["UserId"]);
                var user = unitOfWork.UserRepository.GetUserByID(userId);
                if (user == null)
                {
                    alert = new AlertModel();
                    alert.result = false;
                    alert.alert = "Lỗi cập nhật thông tin";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }

                // A blank password field keeps the stored password; only a non-empty value
                // replaces it.
                var password = form["Password"].Trim();
                if (!string.IsNullOrEmpty(password))
                {
                    user.Password = Common.Command.EncryptString(password);
                }

                var userEmail = form["Email"].Trim();
                // The email may stay as it is: only other users (Id different from userId) count
                // as duplicates.
                var hasUserEmail = unitOfWork.UserRepository.GetUsers().Any(p => p.Email == userEmail && p.Id != userId);
                if (hasUserEmail)
                {
                    alert = new AlertModel();
                    alert.result = false;
                    alert.alert = "Địa chỉ Email đã tồn tại";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }
                user.FirstName = form["FirstName"].Trim();
                user.LastName = form["LastName"].Trim();
                user.Email = userEmail;
                user.RoleId = int.Parse(form["Role"]);
                user.Address = form["Address"].Trim();
                user.PhoneNo = form["PhoneNo"].Trim();
                user.Company = form["Company"].Trim();
                user.DateUpdate = DateTime.Now;
                user.UpdateBy = 1;

                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();

                alert = new AlertModel();
                alert.result = true;
                alert.alert = "Cập nhật thông tin thành công";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                alert = new AlertModel();
                alert.result = false;
                alert.alert = "Lỗi cập nhật thông tin";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }

        }

        public ActionResult ChangePassword()
        {
            return View();
        }
        [HttpPost]
        public ActionResult ChangePassword(FormCollection form)
        {
            try
            {
                // Missing fields become empty strings, so UserChangePass always gets non-null
                // input.
                string oldPass = form["oldPass"] == null ? "" : form["oldPass"].Trim();
                string newPass = form["newPass"] == null ? "" : form["newPass"].Trim();

                bool checkWork = UserChangePass(oldPass, newPass);
                if (checkWork)
                {
                    TempData["success"] = "Mật khẩu đã được thay đổi thành công!";
                    return View();
                }
                else
                {
                    // A false result from UserChangePass means the current password did not match;
                    // exceptions fall to the catch with a separate message.
                    TempData["error"] = "Mật khẩu hiện tại không đúng hoặc không chính xác vui lòng nhập chính xác!";
                    return View();
                }
            }
            catch
            {
                TempData["error"] = "Thay đổi mật khẩu thất bại";
                return View();
            }

        }

        [HttpGet]
        public ActionResult Info()
        {
            // The session user gives both the role name, looked up by RoleId, and the Id used to
            // load the full record.
            var thisuser = (UserModel)Session["User"];

            int roleId = int.Parse(thisuser.RoleId.ToString());
            ViewBag.RoleName = unitOfWork.RoleRepository.GetRoleByID(roleId).Name;
         
            User user = unitOfWork.UserRepository.GetUserByID(thisuser.Id);
            return View(user);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Info(FormCollection form)
        {
            AlertModel alert;
            try
            {
                // Edits only the signed-in user's own record; unlike Edit, role and password are
                // left untouched.
                var thisuser = (UserModel)Session["User"];
                var userId = thisuser.Id;
                var user = unitOfWork.UserRepository.GetUserByID(userId);
                if (user == null)
                {
                    alert = new AlertModel();
                    alert.result = false;
                    alert.alert = "Lỗi cập nhật thông tin";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }

                var userEmail = form["Email"].Trim();
                var hasUserEmail = unitOfWork.UserRepository.GetUsers().Any(p => p.Email == userEmail && p.Id != userId);
                if (hasUserEmail)
                {
                    alert = new AlertModel();
                    alert.result = false;
                    alert.alert = "Địa chỉ Email đã tồn tại";
                    return Json(alert, JsonRequestBehavior.AllowGet);
                }
                user.FirstName = form["FirstName"].Trim();
                user.LastName = form["LastName"].Trim();
                user.Email = userEmail;
                user.Address = form["Address"].Trim();
                user.Company = form["Company"].Trim();
                user.PhoneNo = form["PhoneNo"].Trim();
                user.DateUpdate = DateTime.Now;
                // The user is recorded as their own updater.
                user.UpdateBy = user.Id;

                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();

                alert = new AlertModel();
                alert.result = true;
                alert.alert = "Cập nhật thông tin thành công";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                alert = new AlertModel();
                alert.result = false;
                alert.alert = "Lỗi cập nhật thông tin";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Encrypts the given old password and compares it with the stored value of the session
        /// user, found by Username. On a match the new password is encrypted, saved and true is
        /// returned; otherwise nothing is written and the result is false.
        /// </summary>
        bool UserChangePass(string oldPass, string newPass)
        {
            string OldPassword = Command.EncryptString(oldPass);
            var thisuser = (UserModel)Session["User"];
            var user = unitOfWork.UserRepository.GetUserByUsername(thisuser.Username);
            if (user.Password == OldPassword)
            {
                newPass = Command.EncryptString(newPass);
                user.Password = newPass;
                unitOfWork.UserRepository.UpdateUser(user);
                unitOfWork.UserRepository.Save();
                return true;

            }
            else
            {
                return false;
            }
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            User user = unitOfWork.UserRepository.GetUserByID(id);
            if (user == null)
            {
                return HttpNotFound();
            }

            // A null IsActive counts as inactive, so the first toggle sets it to true.
            user.IsActive = user.IsActive == null ? true : !user.IsActive;
            unitOfWork.UserRepository.UpdateUser(user);
            unitOfWork.UserRepository.Save();

            // The JSON reply is a CSS class string the page can put on the status button: success
            // styling when active, default styling otherwise.
            var mark = user.IsActive == null ? false : (bool)user.IsActive;
            return mark ? Json("status btn btn-circle btn-success") : Json("status btn btn-circle btn-default");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Delete(int id)
        {
            AlertModel alert;

            var thisuser = (UserModel)Session["User"];

            // A user cannot delete their own account; the check compares the requested id with the
            // session user's Id.
            if (id == thisuser.Id)
            {
                alert = new AlertModel();
                alert.result = false;
                alert.alert = "Không thể xóa tài khoản của chính bạn";
                return Json(alert, JsonRequestBehavior.AllowGet);
            }

            unitOfWork.UserRepository.DeleteUser(id);
            unitOfWork.UserRepository.Save();

            alert = new AlertModel();
            alert.result = true;
            alert.alert = "Xóa thông tin thành công";
            return Json(alert, JsonRequestBehavior.AllowGet);
        }


    }
}
