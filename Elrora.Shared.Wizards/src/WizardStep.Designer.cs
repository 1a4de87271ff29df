using System.Windows.Forms;

namespace Elrora.Shared.Wizards {
  public partial class WizardStep : UserControl {
  }
}
