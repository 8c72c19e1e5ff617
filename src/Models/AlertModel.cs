using System;

namespace MireTec.Models
{
    /// <summary>
    /// JSON answer of an action called from a page script.
    /// </summary>
    public class AlertModel
    {
        private Boolean _result;
        private String _alert;
        private String _html;

        public Boolean result {
            get { return _result; }
            set { _result = value; }
        }
        public String alert {
            get { return _alert; }
            set { _alert = value; }
        }
        public String html {
            get { return _html; }
            set { _html = value; }
        }
    }
}
