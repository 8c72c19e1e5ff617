using System;
using System.Collections.Generic;
using System.Linq;

namespace MireTec.Models
{
    /// <summary>
    /// The logo, banner and menu colour rows of Config.
    /// </summary>
    public class ConfigModel
    {
        private String _Logo;
        private String _Banner;
        private String _ColorMenu;

        public String Logo {
            get { return _Logo; }
            set { _Logo = value; }
        }
        public String Banner {
            get { return _Banner; }
            set { _Banner = value; }
        }
        public String ColorMenu {
            get { return _ColorMenu; }
            set { _ColorMenu = value; }
        }
        /// <summary>
        /// Parameterless, so model binding can build it.
        /// </summary>
        public ConfigModel() { }
        /// <summary>
        /// Each value comes from the row whose Id matches exactly. A missing row leaves null, and a
        /// null list throws.
        /// </summary>
        public ConfigModel(IEnumerable<DAL.Config> configs) {
            this.Logo = configs.Where(c => c.Id == "Logo").Select(c => c.Value).FirstOrDefault();
            this.Banner = configs.Where(c => c.Id == "Banner").Select(c => c.Value).FirstOrDefault();
            this.ColorMenu = configs.Where(c => c.Id == "ColorMenu").Select(c => c.Value).FirstOrDefault();
        }
    }
}
