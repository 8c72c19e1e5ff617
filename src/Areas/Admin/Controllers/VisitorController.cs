/*
 * Builds the visitor statistics block for the admin area from the visitor table and an
 * application-wide online counter. Block asks Listvisitor for the full list and counts its entries
 * by day, week and month. getTimeNow supplies the day of the month on which the current week
 * starts, from which the Monday of this week is worked out.
 */
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Areas.Admin.Controllers
{
    public class VisitorController : BaseController
    {
        /// <summary>
        /// Set once by a constructor and used for every visitor query.
        /// </summary>
        private UnitOfWork unitOfWork;

        public VisitorController()
            : this(new UnitOfWork())
        {
        }

        public VisitorController(UnitOfWork uow)
        {
            this.unitOfWork = uow;
        }

        /// <summary>
        /// Listvisitor is called once per figure, so each count loads the visitor list again.
        /// </summary>
        public ActionResult Block()
        {
            VisitorModel visitor = new VisitorModel();
            // The online count lives in HttpContext.Application under "online_visitor" as an
            // object and is parsed from its string form; a missing entry throws here.
            visitor.Online = int.Parse(HttpContext.Application["online_visitor"].ToString());
            visitor.Total = Listvisitor().Count();
            // Today matches on day, month and year together, so the same day of another month is
            // not counted.
            visitor.Today = Listvisitor().Where(p => p.Time.Day == DateTime.Now.Day && p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count();
            var yesterday = DateTime.Today.AddDays(-1);
            visitor.Yesterday = Listvisitor().Where(p => p.Time.Date == yesterday).ToList().Count();
            // Subtracting today's day of the month from FirstDaythisWeek gives a negative offset
            // back to Monday. On a Wednesday the 10th, FirstDaythisWeek is 8 and the offset is -2,
            // so monday falls on the 8th.
            var monday = DateTime.Today.AddDays(getTimeNow().FirstDaythisWeek - DateTime.Today.Day);
            // This week runs from Monday through Sunday (monday plus 6), both days included.
            visitor.Thisweek = Listvisitor().Where(p => p.Time.Date >= monday && p.Time.Date <= monday.AddDays(6)).ToList().Count();
            // Last week covers the seven days before monday, with monday itself excluded.
            visitor.Lastweek = Listvisitor().Where(p => p.Time.Date >= monday.AddDays(-7) && p.Time.Date < monday).ToList().Count();
            visitor.Thismonth = Listvisitor().Where(p => p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count();
            // AddMonths(-1) also moves the year back, so from any January date lastMonth is
            // December of the previous year.
            var lastMonth = DateTime.Now.AddMonths(-1);
            visitor.Lastmonth = Listvisitor().Where(p => p.Time.Month == lastMonth.Month && p.Time.Year == lastMonth.Year).ToList().Count();
            return View(visitor);
        }

        /// <summary>
        /// Each visitor is reduced to Id and Time, and a null Time becomes the current moment, so
        /// such rows count toward today, this week and this month.
        /// </summary>
        public List<VisitorModel> Listvisitor()
        {
            var listvisitor = unitOfWork.VisitorRepository.GetVisitors()
                .Select(p => new VisitorModel
                {
                    Id = p.Id,
                    Time = p.Time ?? DateTime.Now
                }).ToList();
            return listvisitor;
        }

        /// <summary>
        /// Fills a label for the current weekday and the day-of-month numbers of this week's Monday
        /// and Sunday, both found by offsetting today's Day. Only the Monday case sets
        /// FirstDaythisMonth.
        /// </summary>
        public TimeNowModel getTimeNow()
        {
            TimeNowModel time = new TimeNowModel();
            time.Day = DateTime.Now.ToString("dd-MM-yyyy");
            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    time.DayOfWeek = "Thứ 2";
                    time.FirstDaythisWeek = DateTime.Now.Day;
                    time.LastDaythisWeek = DateTime.Now.Day + 6;
                    time.FirstDaythisMonth = 1;
                    break;

                case DayOfWeek.Tuesday:
                    time.DayOfWeek = "Thứ 3";
                    time.FirstDaythisWeek = DateTime.Now.Day - 1;
                    time.LastDaythisWeek = DateTime.Now.Day + 5;

                    break;

                case DayOfWeek.Wednesday:
                    time.DayOfWeek = "Thứ 4";
                    time.FirstDaythisWeek = DateTime.Now.Day - 2;
                    time.LastDaythisWeek = DateTime.Now.Day + 4;

                    break;

                case DayOfWeek.Thursday:
                    time.DayOfWeek = "Thứ 5";
                    time.FirstDaythisWeek = DateTime.Now.Day - 3;
                    time.LastDaythisWeek = DateTime.Now.Day + 3;
                    break;

                case DayOfWeek.Friday:
                    time.DayOfWeek = "Thứ sáu";
                    time.FirstDaythisWeek = DateTime.Now.Day - 4;
                    time.LastDaythisWeek = DateTime.Now.Day + 2;
                    break;

                case DayOfWeek.Saturday:
                    time.DayOfWeek = "Thứ 7";
                    time.FirstDaythisWeek = DateTime.Now.Day - 5;
                    time.LastDaythisWeek = DateTime.Now.Day + 1;
                    break;

                // Sunday ends the week here, so Monday is six days back and LastDaythisWeek is
                // today.
                case DayOfWeek.Sunday:
                    time.DayOfWeek = "Chủ nhật";
                    time.FirstDaythisWeek = DateTime.Now.Day - 6;
                    time.LastDaythisWeek = DateTime.Now.Day;
                    break;
            }
            return time;
        }
    }
}
