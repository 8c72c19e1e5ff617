using System;
using System.Collections.Generic;

namespace MireTec.Models
{
    /// <summary>
    /// One page of a listing: the items, the page count and the filters that produced it.
    /// </summary>
    public class PageModel
    {
        private Int32 _totalPage;
        private Int32 _pageIndex;
        /// <summary>
        /// catid and type are nullable, so a listing can leave a filter unset as null, while
        /// totalPage and pageIndex start at 0.
        /// </summary>
        private Int32? _catid;
        private Int32? _type;
        private String _firstChar;
        private String _keyword;
        private DAL.Category _category;
        /// <summary>
        /// products holds a built list. productI and NewI take any sequence, which may be
        /// enumerated again each time a view reads it.
        /// </summary>
        private List<DAL.Product> _products;
        private IEnumerable<DAL.Product> _productI;
        private IEnumerable<DAL.News> _NewI;
        private DAL.NewsCategory _NewsCategoty;

        /// <summary>
        /// Nothing here keeps pageIndex within totalPage or above zero.
        /// </summary>
        public Int32 totalPage {
            get { return _totalPage; }
            set { _totalPage = value; }
        }
        public Int32 pageIndex {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }
        public Int32? catid {
            get { return _catid; }
            set { _catid = value; }
        }
        public Int32? type {
            get { return _type; }
            set { _type = value; }
        }
        public String firstChar {
            get { return _firstChar; }
            set { _firstChar = value; }
        }
        public String keyword {
            get { return _keyword; }
            set { _keyword = value; }
        }
        public DAL.Category category {
            get { return _category; }
            set { _category = value; }
        }
        public List<DAL.Product> products {
            get { return _products; }
            set { _products = value; }
        }
        public IEnumerable<DAL.Product> productI {
            get { return _productI; }
            set { _productI = value; }
        }
        public IEnumerable<DAL.News> NewI {
            get { return _NewI; }
            set { _NewI = value; }
        }
        public DAL.NewsCategory NewsCategoty {
            get { return _NewsCategoty; }
            set { _NewsCategoty = value; }
        }
    }
}
