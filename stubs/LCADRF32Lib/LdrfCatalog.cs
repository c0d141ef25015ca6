// Stand-in for the LonMark resource-catalog COM library (LCADRF32Lib): the catalog of a Types
// folder is a plain text file in that folder that lists the resource folders added to it.
using System;
using System.Collections.Generic;
using System.IO;

namespace LCADRF32Lib
{
    public class LdrfCatalog
    {
        public const string CatalogFileName = "LdrfCatalog.txt";

        private class OpenedCatalog
        {
            public string File;
            public List<string> Dirs;
        }

        private static readonly Dictionary<int, OpenedCatalog> opened = new Dictionary<int, OpenedCatalog>();
        private static int lastId;

        public void OpenCatalog(string path, int flags, out int catalogId)
        {
            if (!Directory.Exists(path))
                throw new DirectoryNotFoundException("The resource catalog folder " + path + " does not exist.");
            var file = Path.Combine(path, CatalogFileName);
            var catalog = new OpenedCatalog { File = file, Dirs = new List<string>() };
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                    if (line.Trim().Length > 0)
                        catalog.Dirs.Add(line.Trim());
            lock (opened)
            {
                catalogId = ++lastId;
                opened[catalogId] = catalog;
            }
        }

        public void CatalogAddDir(int catalogId, string dir)
        {
            var catalog = Get(catalogId);
            if (catalog.Dirs.FindIndex(d => SameDir(d, dir)) < 0)
                catalog.Dirs.Add(dir);
        }

        public void CatalogRmvDir(int catalogId, string dir)
        {
            Get(catalogId).Dirs.RemoveAll(d => SameDir(d, dir));
        }

        public void CatalogRefresh(int catalogId)
        {
            var catalog = Get(catalogId);
            File.WriteAllLines(catalog.File, catalog.Dirs);
        }

        public void CloseCatalog(int catalogId)
        {
            CatalogRefresh(catalogId);
            lock (opened)
                opened.Remove(catalogId);
        }

        private static OpenedCatalog Get(int catalogId)
        {
            lock (opened)
            {
                if (!opened.TryGetValue(catalogId, out var catalog))
                    throw new InvalidOperationException("Resource catalog " + catalogId + " is not open.");
                return catalog;
            }
        }

        private static bool SameDir(string a, string b)
        {
            return string.Equals(a.TrimEnd('\\', '/'), b.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);
        }
    }
}
