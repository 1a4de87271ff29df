#if WINFORMS
using System;
using System.Text;
using System.Windows.Forms;

namespace Elrora.Shared {
  internal class SR {
    private SR() { }

    static StaticResources _sr = new StaticResources("Elrora.Shared.v2");

    public static String GetString(String name, params Object[] args) {
      return _sr.GetString(name, true, args);
    }
    public static void LocalizeObject(Object root, Boolean includeChildren, params Object[] args) {
      _sr.LocalizeObject(root, true, includeChildren, args);
    }

    public static void LocalizeControl(Control root, Boolean includeChildren, params Object[] args) {
      _sr.LocalizeControl(root, true, includeChildren, args);
    }
  }
}
#endif
