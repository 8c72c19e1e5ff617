/*
 * Mutable copy of one domain record: identifier, name, type, registration and expiry dates, and
 * audit stamps. Every member except Id is nullable, so a column missing in the source stays null
 * instead of turning into 0 or DateTime.MinValue. The parameterless constructor leaves Id at 0 and
 * all other members null until they are assigned.
 */
using System;

namespace MireTec.Models
{
    public class OtherDomain
    {
        private Int32 _Id;
        private String _DomainName;
        private Int32? _Type;
        private DateTime? _RegisterDate;
        private DateTime? _ExpiredDate;
        private DateTime? _DateCreate;
        private Int32? _CreateBy;
        private DateTime? _DateUpdate;
        private Int32? _UpdateBy;

        public Int32 Id {
            get { return _Id; }
            set { _Id = value; }
        }
        public String DomainName {
            get { return _DomainName; }
            set { _DomainName = value; }
        }
        public Int32? Type {
            get { return _Type; }
            set { _Type = value; }
        }
        public DateTime? RegisterDate {
            get { return _RegisterDate; }
            set { _RegisterDate = value; }
        }
        public DateTime? ExpiredDate {
            get { return _ExpiredDate; }
            set { _ExpiredDate = value; }
        }
        public DateTime? DateCreate {
            get { return _DateCreate; }
            set { _DateCreate = value; }
        }
        public Int32? CreateBy {
            get { return _CreateBy; }
            set { _CreateBy = value; }
        }
        public DateTime? DateUpdate {
            get { return _DateUpdate; }
            set { _DateUpdate = value; }
        }
        public Int32? UpdateBy {
            get { return _UpdateBy; }
            set { _UpdateBy = value; }
        }

        public OtherDomain() { }
        /// <summary>
        /// Maps each column of the DAL.DomainWarehouse row one-to-one onto the property of the same
        /// name, so the copy mirrors the row exactly, nulls included. A null domain throws
        /// NullReferenceException on the first line.
        /// </summary>
        public OtherDomain(DAL.DomainWarehouse domain) {
            this.Id = domain.Id;
            this.DomainName = domain.DomainName;
            this.Type = domain.Type;
            this.RegisterDate = domain.RegisterDate;
            this.ExpiredDate = domain.ExpiredDate;
            this.DateCreate = domain.DateCreate;
            this.CreateBy = domain.CreateBy;
            this.DateUpdate = domain.DateUpdate;
            this.UpdateBy = domain.UpdateBy;
        }
    }
}
