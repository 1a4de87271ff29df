using System.Windows.Forms;

namespace Elrora.Shared.Wizards {
}
