/*
 * A mutable form model in which each public property reads and writes its own private field, with
 * no checks, conversion or side effects. MVC model binding fills it from posted form values and
 * the view reads it back. Its fields match columns of Product (DomainName, Name, Age, the prices,
 * the texts and the flags) and of DomainWarehouse (the dates and Week), but nothing here copies
 * values between them.
 */
using System;

namespace MireTec.Areas.Admin.Models
{
    /// <summary>
    /// The admin form for a domain for sale, or with CheckCategory a list of names for the domain warehouse.
    /// </summary>
    public class DomainModel
    {
        private String _DomainName;
        private String _Name;
        /// <summary>
        /// Age, Price and AuctionPrice are not nullable, while the matching Product columns are.
        /// Copying a null column into this model needs a default such as 0.
        /// </summary>
        private Int32 _Age;
        private Double _Price;
        private Double _AuctionPrice;
        private String _Summary;
        private String _Description;
        /// <summary>
        /// On a new instance, CategoryType is 0 and every Boolean flag is false until binding sets
        /// them.
        /// </summary>
        private Int32 _CategoryType;
        private Boolean _CheckCategory;
        private Boolean _TopType;
        private Boolean _IsVip;
        private Boolean _IsHot;
        private Boolean _IsActive;
        /// <summary>
        /// RegisterDate, ExpiredDate and Week are nullable, like their DomainWarehouse columns, so
        /// a form that leaves them blank can keep them null.
        /// </summary>
        private DateTime? _RegisterDate;
        private DateTime? _ExpiredDate;
        private Int32? _Week;

        public String DomainName {
            get { return _DomainName; }
            set { _DomainName = value; }
        }
        public String Name {
            get { return _Name; }
            set { _Name = value; }
        }
        public Int32 Age {
            get { return _Age; }
            set { _Age = value; }
        }
        public Double Price {
            get { return _Price; }
            set { _Price = value; }
        }
        public Double AuctionPrice {
            get { return _AuctionPrice; }
            set { _AuctionPrice = value; }
        }
        public String Summary {
            get { return _Summary; }
            set { _Summary = value; }
        }
        public String Description {
            get { return _Description; }
            set { _Description = value; }
        }
        public Int32 CategoryType {
            get { return _CategoryType; }
            set { _CategoryType = value; }
        }
        public Boolean CheckCategory {
            get { return _CheckCategory; }
            set { _CheckCategory = value; }
        }
        public Boolean TopType {
            get { return _TopType; }
            set { _TopType = value; }
        }
        public Boolean IsVip {
            get { return _IsVip; }
            set { _IsVip = value; }
        }
        public Boolean IsHot {
            get { return _IsHot; }
            set { _IsHot = value; }
        }
        public Boolean IsActive {
            get { return _IsActive; }
            set { _IsActive = value; }
        }
        public DateTime? RegisterDate {
            get { return _RegisterDate; }
            set { _RegisterDate = value; }
        }
        public DateTime? ExpiredDate {
            get { return _ExpiredDate; }
            set { _ExpiredDate = value; }
        }
        public Int32? Week {
            get { return _Week; }
            set { _Week = value; }
        }
    }
}
