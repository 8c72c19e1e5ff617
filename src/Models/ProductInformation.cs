using System;

namespace MireTec.Models
{
    /// <summary>
    /// The fields that Admin/ProductController packs into Description, in order, joined by '|'.
    /// </summary>
    public class ProductInformation
    {
        private String _GiongLua;
        private String _VungTrong;
        private String _DoAm;
        private String _TiLeTam;
        private String _BaoBi;
        private String _TachMau;
        private String _Price;
        private String _DacTinh;

        public String GiongLua {
            get { return _GiongLua; }
            set { _GiongLua = value; }
        }
        public String VungTrong {
            get { return _VungTrong; }
            set { _VungTrong = value; }
        }
        public String DoAm {
            get { return _DoAm; }
            set { _DoAm = value; }
        }
        public String TiLeTam {
            get { return _TiLeTam; }
            set { _TiLeTam = value; }
        }
        public String BaoBi {
            get { return _BaoBi; }
            set { _BaoBi = value; }
        }
        public String TachMau {
            get { return _TachMau; }
            set { _TachMau = value; }
        }
        public String Price {
            get { return _Price; }
            set { _Price = value; }
        }
        public String DacTinh {
            get { return _DacTinh; }
            set { _DacTinh = value; }
        }
        public ProductInformation() { }
        /// <summary>
        /// Fields are read by position from a '|'-joined description. A null description counts as
        /// empty, and missing trailing parts become "", so "ST25|Sóc Trăng" gives GiongLua "ST25",
        /// VungTrong "Sóc Trăng" and "" for the other six. Parts after the eighth are ignored, and
        /// a value that contains '|' shifts every later field.
        /// </summary>
        public ProductInformation(String description) {
            var parts = (description ?? "").Split('|');
            Func<int, String> part = i => i < parts.Length ? parts[i] : "";
            this.GiongLua = part(0);
            this.VungTrong = part(1);
            this.DoAm = part(2);
            this.TiLeTam = part(3);
            this.BaoBi = part(4);
            this.TachMau = part(5);
            this.Price = part(6);
            this.DacTinh = part(7);
        }
    }
}
