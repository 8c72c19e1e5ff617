using System;

namespace MireTec.Models
{
    /// <summary>
    /// A numeric result and a message; nothing here sets or checks either.
    /// </summary>
    public class JsonModel
    {
        private Int32 _result;
        private String _message;

        public Int32 result {
            get { return _result; }
            set { _result = value; }
        }
        public String message {
            get { return _message; }
            set { _message = value; }
        }
    }
}
