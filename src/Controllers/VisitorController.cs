/*
 * Builds the visitor counter block: online users from application state, plus counts of recorded
 * visits for all time, today, yesterday, this and last week, and this and last month. Each count
 * calls Listvisitor again, which reads all visitor rows into a new list, and then filters that
 * list in memory by date. Weeks run Monday to Sunday, with this week's Monday derived from
 * getTimeNow's day-of-month offset for the current weekday.
 */
using MireTec.Common;
using MireTec.DAL;
using MireTec.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MireTec.Controllers
{
    public class VisitorController : BaseController
    {
        // GET: Visitor
        public ActionResult Block()
        {
            VisitorModel visitor = new VisitorModel();
            // The online_visitor application value must already be set and hold an integer string,
            // or this line throws.
            visitor.Online = int.Parse(HttpContext.Application["online_visitor"].ToString());
            visitor.Total = Listvisitor().Count;
            // Matching day, month and year is the same as matching today's date.
            visitor.Today = Listvisitor().Where(p => p.Time.Day == DateTime.Now.Day && p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count;
            visitor.Yesterday = Listvisitor().Where(p => p.Time.Date == DateTime.Now.Date.AddDays(-1)).ToList().Count;
            // The week runs from its Monday to Sunday by date, so it may start in the previous
            // month. For example, Wednesday the 2nd starts on the last day of the previous month.
            var monday = DateTime.Today.AddDays(getTimeNow().FirstDaythisWeek - DateTime.Today.Day);
            // Both ends are inclusive, so this week covers Monday through the following Sunday,
            // including days not yet reached.
            visitor.Thisweek = Listvisitor().Where(p => p.Time.Date >= monday && p.Time.Date <= monday.AddDays(6)).ToList().Count;
            // Last week is the seven days before this week's Monday.
            visitor.Lastweek = Listvisitor().Where(p => p.Time.Date >= monday.AddDays(-7) && p.Time.Date < monday).ToList().Count;
            visitor.Thismonth = Listvisitor().Where(p => p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count;
            // AddMonths(-1) carries the year back, so in January last month is December of the
            // previous year.
            visitor.Lastmonth = Listvisitor().Where(p => p.Time.Month == DateTime.Now.AddMonths(-1).Month && p.Time.Year == DateTime.Now.AddMonths(-1).Year).ToList().Count;
            return View(visitor);
        }
        //Lấy toàn bộ danh sách truy cập
        public List<VisitorModel> Listvisitor()
        {
            List<VisitorModel> listvis = (from p in unitOfWork.VisitorRepository.GetVisitors() 
                                          select new VisitorModel
                                          {
                                              Id = p.Id,
                                              Time = p.Time == null ? DateTime.Now : (DateTime)p.Time
                                          }).ToList();
            return listvis;
        }
        /// <summary>
        /// Returns today's date as dd-MM-yyyy, a Vietnamese weekday name, and the day numbers of
        /// this week's Monday and Sunday.
        /// </summary>
        public TimeNowModel getTimeNow()
        {
            TimeNowModel timeNow = new TimeNowModel();
            timeNow.Day = DateTime.Now.ToString("dd-MM-yyyy");
            // The week bounds are plain day-of-month numbers, so they can be below 1 or above the
            // month's length. For example, Sunday the 3rd gives 3 - 6 = -3 as its Monday, and
            // Block turns that into a date by adding -3 - 3 = -6 days to today.
            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    timeNow.DayOfWeek = "Thứ 2";
                    timeNow.FirstDaythisWeek = DateTime.Now.Day;
                    timeNow.LastDaythisWeek = DateTime.Now.Day + 6;
                    timeNow.FirstDaythisMonth = 1;
                    break;
                case DayOfWeek.Tuesday:
                    timeNow.DayOfWeek = "Thứ 3";
                    timeNow.FirstDaythisWeek = DateTime.Now.Day-1;
                    timeNow.LastDaythisWeek = DateTime.Now.Day + 5;
                    break;
                case DayOfWeek.Wednesday:
                    timeNow.DayOfWeek = "Thứ 4";
                    timeNow.FirstDaythisWeek = DateTime.Now.Day - 2;
                    timeNow.LastDaythisWeek = DateTime.Now.Day + 4;
                    break;
                case DayOfWeek.Thursday:
                    timeNow.DayOfWeek = "Thứ 5";
                    timeNow.FirstDaythisWeek = DateTime.Now.Day - 3;
                    timeNow.LastDaythisWeek = DateTime.Now.Day + 3;
                    break;
                case DayOfWeek.Friday:
                    timeNow.DayOfWeek = "Thứ sáu";
                    timeNow.FirstDaythisWeek = DateTime.Now.Day - 4;
                    timeNow.LastDaythisWeek = DateTime.Now.Day + 2;
                    break;
                case DayOfWeek.Saturday:
                    timeNow.DayOfWeek = "Thứ 7";
                    timeNow.FirstDaythisWeek = DateTime.Now.Day - 5;
                    timeNow.LastDaythisWeek = DateTime.Now.Day + 1;
                    break;
                case DayOfWeek.Sunday:
                    timeNow.DayOfWeek = "Chủ nhật";
                    timeNow.FirstDaythisWeek = DateTime.Now.Day - 6;
                    timeNow.LastDaythisWeek = DateTime.Now.Day;
                    break;
                default:
                    break;
            }

            return timeNow;
        }
    }
}
