using System;

namespace MireTec.Models
{
    /// <summary>
    /// A mail to send through the SMTP server Host, signed in as EmailFrom.
    /// </summary>
    public class EmailModel
    {
        private String _EmailFrom;
        private String _PasswordEmailFrom;
        private String _EmailTo;
        private String _EmailSubject;
        private String _EmailBody;
        /// <summary>
        /// Only a server name. Nothing here carries a port or SSL choice, so whatever sends the
        /// mail decides those.
        /// </summary>
        private String _Host;

        public String EmailFrom {
            get { return _EmailFrom; }
            set { _EmailFrom = value; }
        }
        public String PasswordEmailFrom {
            get { return _PasswordEmailFrom; }
            set { _PasswordEmailFrom = value; }
        }
        public String EmailTo {
            get { return _EmailTo; }
            set { _EmailTo = value; }
        }
        public String EmailSubject {
            get { return _EmailSubject; }
            set { _EmailSubject = value; }
        }
        public String EmailBody {
            get { return _EmailBody; }
            set { _EmailBody = value; }
        }
        public String Host {
            get { return _Host; }
            set { _Host = value; }
        }
    }
}
