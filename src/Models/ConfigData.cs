using System;

namespace MireTec.Models
{
    /// <summary>
    /// Mail settings. No constructor fills them from Config rows, so callers set each property.
    /// </summary>
    public class ConfigData
    {
        private String _EmailSite;
        private String _EmailSend;
        private String _EmailPassword;
        private String _Server;
        private String _Logo;

        public String EmailSite {
            get { return _EmailSite; }
            set { _EmailSite = value; }
        }
        public String EmailSend {
            get { return _EmailSend; }
            set { _EmailSend = value; }
        }
        public String EmailPassword {
            get { return _EmailPassword; }
            set { _EmailPassword = value; }
        }
        public String Server {
            get { return _Server; }
            set { _Server = value; }
        }
        public String Logo {
            get { return _Logo; }
            set { _Logo = value; }
        }
    }
}
