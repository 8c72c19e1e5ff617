/*
 * Mutable holder for one menu entry, with each value kept in a private backing field behind a
 * plain get/set property. It can be built empty or copied from a DAL.Menu row. Nullable ParentId
 * and MenuType carry a missing value through as null. The non-nullable members fall back to 0,
 * false or DateTime.MinValue until they are set.
 */
using System;

namespace MireTec.Models
{
    public class ModuleMenuNode
    {
        private Int32 _MenuId;
        private String _Name;
        private String _Title;
        private String _Url;
        private String _Icon;
        private Int32? _ParentId;
        private Int32? _MenuType;
        private Int32 _ShowOrder;
        private Boolean _Enabled;
        private String _InnerHtml;
        private DateTime _DateCreate;
        private Int32 _CreateBy;
        private DateTime _DateUpdate;
        private Int32 _UpdateBy;

        public Int32 MenuId {
            get { return _MenuId; }
            set { _MenuId = value; }
        }
        public String Name {
            get { return _Name; }
            set { _Name = value; }
        }
        public String Title {
            get { return _Title; }
            set { _Title = value; }
        }
        public String Url {
            get { return _Url; }
            set { _Url = value; }
        }
        public String Icon {
            get { return _Icon; }
            set { _Icon = value; }
        }
        public Int32? ParentId {
            get { return _ParentId; }
            set { _ParentId = value; }
        }
        public Int32? MenuType {
            get { return _MenuType; }
            set { _MenuType = value; }
        }
        public Int32 ShowOrder {
            get { return _ShowOrder; }
            set { _ShowOrder = value; }
        }
        public Boolean Enabled {
            get { return _Enabled; }
            set { _Enabled = value; }
        }
        public String InnerHtml {
            get { return _InnerHtml; }
            set { _InnerHtml = value; }
        }
        public DateTime DateCreate {
            get { return _DateCreate; }
            set { _DateCreate = value; }
        }
        public Int32 CreateBy {
            get { return _CreateBy; }
            set { _CreateBy = value; }
        }
        public DateTime DateUpdate {
            get { return _DateUpdate; }
            set { _DateUpdate = value; }
        }
        public Int32 UpdateBy {
            get { return _UpdateBy; }
            set { _UpdateBy = value; }
        }
        public ModuleMenuNode() { }
        /// <summary>
        /// Copies only the identity and display columns from the row. ShowOrder, the create and
        /// update timestamps and the user ids stay at their defaults (0 and DateTime.MinValue), so
        /// they must be assigned separately where needed. Enabled is forced to false and InnerHtml
        /// to an empty string whatever the row holds, so a fresh node never starts enabled or with
        /// markup. A null m throws NullReferenceException on the first assignment.
        /// </summary>
        public ModuleMenuNode(DAL.Menu m) {
            this.MenuId = m.MenuId;
            this.Name = m.Name;
            this.Title = m.Title;
            this.Url = m.Url;
            this.Icon = m.Icon;
            this.ParentId = m.ParentId;
            this.MenuType = m.MenuType;
            this.Enabled = false;
            this.InnerHtml = String.Empty;
        }
    }
}
