/*
 * Serves the admin pages for members: it lists and shows customers, and has two POST endpoints
 * that switch a customer's active flag or remove the customer. Both endpoints answer with a JSON
 * AlertModel that the page uses for its status button. All data access goes through one
 * UnitOfWork, and each change is followed by a Save call on the repository.
 */
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class MemberController : BaseController
    {
        /// <summary>
        /// Shared by every action. The parameterless constructor builds a new one, and the other
        /// constructor takes one from the caller.
        /// </summary>
        private UnitOfWork unitOfWork;

        public MemberController()
            : this(new UnitOfWork())
        {
        }

        public MemberController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }
        public ActionResult Index()
        {
            // Newest join date first. Among equal join dates, active members come before inactive
            // ones.
            var customers = unitOfWork.CustomerRepository.GetCustomers().OrderByDescending(c => c.DateJoin).ThenByDescending(c => c.Active);
            return View(customers);
        }

        public ActionResult Details(int id)
        {
            // Null when no customer has this id, and passed to the view as it is.
            Customer customer = unitOfWork.CustomerRepository.GetCustomerByID(id);
            return View(customer);
        }

        [HttpPost]
        public ActionResult Active(int id)
        {
            AlertModel obj;
            Customer customer = unitOfWork.CustomerRepository.GetCustomerByID(id);
            if (customer == null)
            {
                return HttpNotFound();
            }
            else
            {
                // A member with no join date who is not active (false or null) is activated for
                // the first time.
                if (customer.DateJoin == null && customer.Active != true)
                {
                    // The join date is set only on this path, so later toggles keep the date of
                    // the first activation. The response returns it in a date-join-field span for
                    // the page to show.
                    customer.Active = true;
                    customer.DateJoin = DateTime.Now;
                    unitOfWork.CustomerRepository.UpdateCustomer(customer);
                    unitOfWork.CustomerRepository.Save();
                    if (customer.Active == true)
                    {
                        obj = new AlertModel
                        {
                            result = true,
                            alert = "<span class='date-join-field'>" + customer.DateJoin.Value.ToShortDateString() + "</span>",
                            html = "status btn btn-circle btn-success"
                        };
                    }
                    else
                    {
                        obj = new AlertModel { result = false, html = "status btn btn-circle btn-default" };
                    }

                }
                else
                {
                    // Flips the flag, with null counted as inactive: null or false becomes true,
                    // and true becomes false. A member with no join date but Active true lands
                    // here and becomes inactive, still with no join date.
                    customer.Active = (customer.Active == null) ? true : !customer.Active;
                    unitOfWork.CustomerRepository.UpdateCustomer(customer);
                    unitOfWork.CustomerRepository.Save();
                    if (customer.Active == true)
                    {
                        obj = new AlertModel { result = true, html = "status btn btn-circle btn-success" };
                    }
                    else
                    {
                        obj = new AlertModel { result = false, html = "status btn btn-circle btn-default" };
                    }
                }                
                // result tells the page whether the member is now active, and html is the class
                // string for the status button.
                return Json(obj, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            AlertModel obj = new AlertModel();            
            Customer customer = unitOfWork.CustomerRepository.GetCustomerByID(id);
            if (customer == null)
            {
                // An unknown id returns 404 before anything is changed.
                return HttpNotFound();
            }
            if (customer.Products.ToList().Count > 0)
            {
                var products = unitOfWork.ProductRepository.GetProducts().Where(p => p.IdCustomer == id);
                foreach (var item in products)
                {
                    Product product = unitOfWork.ProductRepository.GetProductByID(item.Id);
                    unitOfWork.ProductRepository.Save();
                }
            }
            unitOfWork.CustomerRepository.DeleteCustomer(id);
            unitOfWork.CustomerRepository.Save();
            obj.result = true;
            obj.alert = "Thành công";
            return Json(obj, JsonRequestBehavior.AllowGet);
        }
    }
}
