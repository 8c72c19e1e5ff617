/*
 * Carries a count as preformatted text and a list of key strings; both stay null until assigned,
 * since neither constructor nor initializer sets them.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace MireTec.Models
{
    public class OnlineUsersModel
    {
        private String _OnlineUsersCount;
        private List<String> _AllCacheKeys;

        public String OnlineUsersCount {
            get { return _OnlineUsersCount; }
            set { _OnlineUsersCount = value; }
        }
        public List<String> AllCacheKeys {
            get { return _AllCacheKeys; }
            set { _AllCacheKeys = value; }
        }
    }
}
