using System;

namespace MireTec.Models
{
    /// <summary>
    /// A visit (Id, Time) or the visit counts of the counter block.
    /// </summary>
    public class VisitorModel
    {
        /// <summary>
        /// Id and Time describe one visit, and the rest are counts. An instance filled for one use
        /// leaves the other group at 0 or DateTime.MinValue.
        /// </summary>
        private Int32 _Id;
        private DateTime _Time;
        /// <summary>
        /// Every count is Int32 and starts at 0. Nothing here keeps Today within Thisweek or
        /// Thismonth within Total.
        /// </summary>
        private Int32 _Online;
        private Int32 _Total;
        private Int32 _Today;
        private Int32 _Yesterday;
        private Int32 _Thisweek;
        private Int32 _Lastweek;
        private Int32 _Thismonth;
        private Int32 _Lastmonth;

        public Int32 Id {
            get { return _Id; }
            set { _Id = value; }
        }
        public DateTime Time {
            get { return _Time; }
            set { _Time = value; }
        }
        public Int32 Online {
            get { return _Online; }
            set { _Online = value; }
        }
        public Int32 Total {
            get { return _Total; }
            set { _Total = value; }
        }
        public Int32 Today {
            get { return _Today; }
            set { _Today = value; }
        }
        public Int32 Yesterday {
            get { return _Yesterday; }
            set { _Yesterday = value; }
        }
        public Int32 Thisweek {
            get { return _Thisweek; }
            set { _Thisweek = value; }
        }
        public Int32 Lastweek {
            get { return _Lastweek; }
            set { _Lastweek = value; }
        }
        public Int32 Thismonth {
            get { return _Thismonth; }
            set { _Thismonth = value; }
        }
        public Int32 Lastmonth {
            get { return _Lastmonth; }
            set { _Lastmonth = value; }
        }
    }
}
