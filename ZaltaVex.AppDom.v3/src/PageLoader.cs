/*
 * Keeps a registry of named page renderers and produces a page's content by calling its renderer
 * on every lookup.
 */
using System.Collections.Generic;

namespace ZaltaVex.AppDom.v3
{
    public class PageLoader
    {
        private Dictionary<string, PageRenderer> _pages = new Dictionary<string, PageRenderer>();

        public PageLoader()
		{
		}

        public object this[string name]
        {
            get
            {
                // An unknown name or a null renderer reads as null; a null name throws from
                // ContainsKey.
                if (!_pages.ContainsKey(name))
                    return null;

                PageRenderer renderer = _pages[name];
                if (renderer == null)
                    return null;

                return renderer();
            }
        }

        public void AddPage(string name, PageRenderer renderer)
        {
            // Dictionary.Add throws if the name is already registered.
            _pages.Add(name, renderer);
        }

        public void RemovePage(string name)
        {
            // Removing an unknown name does nothing.
            _pages.Remove(name);
        }
    }
}
