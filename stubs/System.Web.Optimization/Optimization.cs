// Stand-in for Microsoft's System.Web.Optimization bundling library, which is not
// served here. It keeps the bundles the site registers and renders one plain
// <script>/<link> tag per matching file; it does not combine or minify anything.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        private readonly List<string> _includes = new List<string>();

        public Bundle(string virtualPath)
        {
            if (string.IsNullOrEmpty(virtualPath)) throw new ArgumentNullException(nameof(virtualPath));
            Path = virtualPath;
        }

        public string Path { get; }

        /// <summary>
        /// Patterns are stored unchecked in this stub; the library's Include refuses paths that do
        /// not start with "~/".
        /// </summary>
        public virtual Bundle Include(params string[] virtualPaths)
        {
            if (virtualPaths == null) throw new ArgumentNullException(nameof(virtualPaths));
            _includes.AddRange(virtualPaths);
            return this;
        }

        /// <summary>The existing files matched by the included patterns, as app-relative virtual paths.</summary>
        public IEnumerable<string> EnumerateFiles()
        {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            return _includes.SelectMany(ResolvePattern).Where(seen.Add).ToList();
        }

        private static IEnumerable<string> ResolvePattern(string pattern)
        {
            int slash = pattern.LastIndexOf('/');
            string folder = slash >= 0 ? pattern.Substring(0, slash + 1) : "~/";
            string fileName = slash >= 0 ? pattern.Substring(slash + 1) : pattern;
            string physicalFolder = BundleTable.MapPath(folder);

            bool hasWildcard = fileName.Contains("*") || fileName.Contains("{version}");
            if (!hasWildcard)
                return File.Exists(System.IO.Path.Combine(physicalFolder, fileName)) ? new[] { pattern } : new string[0];
            if (!Directory.Exists(physicalFolder))
                return new string[0];

            string regex = "^" + Regex.Escape(fileName)
                .Replace(@"\{version}", @"\d+(?:\.\d+)*(?:-[0-9A-Za-z]+(?:\.[0-9A-Za-z]+)*)?")
                .Replace(@"\*", ".*") + "$";
            var matcher = new Regex(regex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            var names = Directory.GetFiles(physicalFolder)
                .Select(p => System.IO.Path.GetFileName(p))
                .Where(n => matcher.IsMatch(n))
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var nameSet = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);

            // Where both x.js and x.min.js match, keep only x.js.
            return names
                .Where(n => !IsMinifiedTwin(n, nameSet))
                .Select(n => folder + n);
        }

        private static bool IsMinifiedTwin(string name, HashSet<string> names)
        {
            string extension = System.IO.Path.GetExtension(name);
            string stem = System.IO.Path.GetFileNameWithoutExtension(name);
            if (!stem.EndsWith(".min", StringComparison.OrdinalIgnoreCase)) return false;
            return names.Contains(stem.Substring(0, stem.Length - 4) + extension);
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection
    {
        private readonly Dictionary<string, Bundle> _bundles = new Dictionary<string, Bundle>(StringComparer.OrdinalIgnoreCase);

        public void Add(Bundle bundle)
        {
            if (bundle == null) throw new ArgumentNullException(nameof(bundle));
            lock (_bundles) _bundles[bundle.Path] = bundle;
        }

        public Bundle GetBundleFor(string bundleVirtualPath)
        {
            if (bundleVirtualPath == null) return null;
            lock (_bundles) return _bundles.TryGetValue(bundleVirtualPath, out var bundle) ? bundle : null;
        }
    }

    public static class BundleTable
    {
        private static string _rootPath;

        public static BundleCollection Bundles { get; } = new BundleCollection();

        /// <summary>Physical folder that "~/" maps to; defaults to the hosted app root, else the app base directory.</summary>
        public static string RootPath
        {
            get { return _rootPath ?? (HostingEnvironment.IsHosted ? HostingEnvironment.MapPath("~/") : AppDomain.CurrentDomain.BaseDirectory); }
            set { _rootPath = value; }
        }

        internal static string MapPath(string virtualFolder)
        {
            string relative = virtualFolder.TrimStart('~').TrimStart('/');
            return System.IO.Path.Combine(RootPath, relative.Replace('/', System.IO.Path.DirectorySeparatorChar));
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render(paths, "<script src=\"{0}\"></script>");
        }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render(paths, "<link href=\"{0}\" rel=\"stylesheet\"/>");
        }
    }

    internal static class TagWriter
    {
        public static IHtmlString Render(string[] paths, string tagFormat)
        {
            var html = new StringBuilder();
            foreach (string path in paths ?? new string[0])
            {
                Bundle bundle = BundleTable.Bundles.GetBundleFor(path);
                IEnumerable<string> files = bundle != null ? bundle.EnumerateFiles() : new[] { path };
                foreach (string file in files)
                    html.AppendFormat(tagFormat, HttpUtility.HtmlAttributeEncode(ToUrl(file))).AppendLine();
            }
            return new HtmlString(html.ToString());
        }

        private static string ToUrl(string virtualPath)
        {
            if (!virtualPath.StartsWith("~/", StringComparison.Ordinal)) return virtualPath;
            return HttpRuntime.AppDomainAppVirtualPath != null
                ? VirtualPathUtility.ToAbsolute(virtualPath)
                : virtualPath.Substring(1);
        }
    }
}
