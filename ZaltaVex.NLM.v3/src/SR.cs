/*
 * Looks up named resource strings through one shared StaticResources instance, passing the
 * caller's arguments straight through.
 */
using System.Windows.Forms;

using Elrora.Shared;

namespace ZaltaVex.NLM.v3
{
    class SR
    {
        static StaticResources _sr = new StaticResources("ZaltaVex_NLM_v3");

        private SR() { }

        public static string GetString(string name, params object[] args)
        {
            return _sr.GetString(name, true, args);
        }
    }
}
