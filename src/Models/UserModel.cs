using System;

namespace MireTec.Models
{
    /// <summary>
    /// The signed-in staff user kept in Session["User"], and the login form's fields.
    /// </summary>
    public class UserModel
    {
        private Int32 _Id;
        private String _Username;
        /// <summary>
        /// The constructor copies Password with the other fields, so it travels wherever this
        /// object is kept.
        /// </summary>
        private String _Password;
        private String _FirstName;
        private String _LastName;
        private String _Email;
        /// <summary>
        /// RoleId and IsActive may be null. A null IsActive is neither true nor false, so test it
        /// with == true.
        /// </summary>
        private Int32? _RoleId;
        private Boolean? _IsActive;
        private String _LanguageAbbreviation;

        public Int32 Id {
            get { return _Id; }
            set { _Id = value; }
        }
        public String Username {
            get { return _Username; }
            set { _Username = value; }
        }
        public String Password {
            get { return _Password; }
            set { _Password = value; }
        }
        public String FirstName {
            get { return _FirstName; }
            set { _FirstName = value; }
        }
        public String LastName {
            get { return _LastName; }
            set { _LastName = value; }
        }
        public String Email {
            get { return _Email; }
            set { _Email = value; }
        }
        public Int32? RoleId {
            get { return _RoleId; }
            set { _RoleId = value; }
        }
        public Boolean? IsActive {
            get { return _IsActive; }
            set { _IsActive = value; }
        }
        public String LanguageAbbreviation {
            get { return _LanguageAbbreviation; }
            set { _LanguageAbbreviation = value; }
        }
        public UserModel() { }
        /// <summary>
        /// Copies field by field. user must not be null, or the first read throws
        /// NullReferenceException.
        /// </summary>
        public UserModel(DAL.User user) {
            this.Id = user.Id;
            this.Username = user.Username;
            this.Password = user.Password;
            this.FirstName = user.FirstName;
            this.LastName = user.LastName;
            this.Email = user.Email;
            this.RoleId = user.RoleId;
            this.IsActive = user.IsActive;
            this.LanguageAbbreviation = user.LanguageAbbreviation;
        }
    }
}
