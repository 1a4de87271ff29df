/*
 * Exposes the manager's resource strings and control localization as static calls on one shared
 * StaticResources instance, each passing true as the second argument; the private constructor
 * blocks instances.
 */
using System.Windows.Forms;

using Elrora.Shared;

namespace ZaltaVex.Manager
{
    class SR
    {
        static StaticResources _sr = new StaticResources("ZaltaVex_Manager");

        private SR() { }

        public static string GetString(string name, params object[] args)
        {
            return _sr.GetString(name, true, args);
        }
        public static void LocalizeObject(object root, bool includeChildren, params object[] args)
        {
            _sr.LocalizeObject(root, true, includeChildren, args);
        }
        public static void LocalizeControl(Control root, bool includeChildren, params object[] args)
        {
            _sr.LocalizeControl(root, true, includeChildren, args);
        }
    }
}
