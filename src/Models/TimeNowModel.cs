using System;

namespace MireTec.Models
{
    /// <summary>
    /// Day and DayOfWeek are strings, while the week and month bounds are Int32. The class fills
    /// none of them itself, so unset ones stay null or 0.
    /// </summary>
    public class TimeNowModel
    {
        private String _Day;
        private String _DayOfWeek;
        private Int32 _FirstDaythisWeek;
        private Int32 _LastDaythisWeek;
        private Int32 _FirstDaythisMonth;

        public String Day {
            get { return _Day; }
            set { _Day = value; }
        }
        public String DayOfWeek {
            get { return _DayOfWeek; }
            set { _DayOfWeek = value; }
        }
        public Int32 FirstDaythisWeek {
            get { return _FirstDaythisWeek; }
            set { _FirstDaythisWeek = value; }
        }
        public Int32 LastDaythisWeek {
            get { return _LastDaythisWeek; }
            set { _LastDaythisWeek = value; }
        }
        public Int32 FirstDaythisMonth {
            get { return _FirstDaythisMonth; }
            set { _FirstDaythisMonth = value; }
        }
    }
}
