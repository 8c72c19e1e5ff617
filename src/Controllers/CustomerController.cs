using MireTec.DAL;
using System;
using System.Linq;
using System.Web.Mvc;

namespace MireTec.Controllers
{
    public class CustomerController : BaseController
    {
        // GET: /Customer/Active?code=... (the link of the activation mail, Domain/SendEmail)
        public ActionResult Active(string code)
        {
            // A customer signed up through Facebook or Google has no code: an empty code finds nobody.
            Customer customer = string.IsNullOrEmpty(code) ? null : unitOfWork.CustomerRepository.GetCustomers().FirstOrDefault(c => c.IdCustomer == code);
            if (customer != null && customer.Active == false && customer.DateJoin == null)
            {
                customer.Active = true;
                customer.DateJoin = DateTime.Now;
                unitOfWork.CustomerRepository.UpdateCustomer(customer);
                unitOfWork.CustomerRepository.Save();
                TempData["notice"] = "Kích hoạt tài khoản thành công. Bạn có thể tiếp tục đăng tin.";
            }
            else
            {
                TempData["error"] = "Mã kích hoạt không đúng hoặc tài khoản đã được kích hoạt trước đó.";
            }
            return RedirectToAction("Index", "Home");
        }
    }
}
