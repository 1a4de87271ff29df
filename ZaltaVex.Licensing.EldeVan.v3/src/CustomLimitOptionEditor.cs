/*
 * Shows the custom limits from Settings.EldeVan.CustomLimits in a grid through a collection
 * mapper. Only the Load column, which maps to ShowInGallery, can be edited. Adding and removing go
 * through the buttons, and each button handler remaps the whole collection afterwards so the grid
 * shows the new state.
 */
using System;
using Elrora.Shared;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    public partial class CustomLimitOptionEditor : OptionEditor
    {
        public CustomLimitOptionEditor()
        {
            InitializeComponent();

            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Options%20Form.html";
        }

        public override void LoadOptions()
        {
            this._customLimitCollection.MapCollection(Settings.EldeVan.CustomLimits);
        }

        public override void SaveOptions()
        {
          
        }

        public override void ValidateOptions(ErrorReporter reporter)
        {
          
        }

        /// <summary>
        /// Name, Type and Assembly (columns 1 to 3) can be selected but not edited, so Load is the
        /// only editable column. Grid-level add and delete are turned off, so rows change only
        /// through the buttons.
        /// </summary>
        private void _customLimitList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            e.Layout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;

            e.Layout.Bands[0].Columns[1].CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            e.Layout.Bands[0].Columns[2].CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            e.Layout.Bands[0].Columns[3].CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;

            e.Layout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            e.Layout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
        }

        private void _add_Click(object sender, EventArgs e)
        {
            LicenseComponent.Instance.RegisterCustomLimit(null);
            this._customLimitCollection.MapCollection(Settings.EldeVan.CustomLimits);
        }

        private void _remove_Click(object sender, EventArgs e)
        {
          if (this._customLimitList.ActiveRow == null)
            return;

          // GetRealObject turns the grid's wrapper object back into the CustomLimit it wraps, and
          // that object's Key identifies the entry to delete.
          Settings.EldeVan.CustomLimit limit = this._customLimitCollection.GetRealObject(this._customLimitList.ActiveRow.ListObject) as Settings.EldeVan.CustomLimit;

          Settings.EldeVan.CustomLimits.Delete(limit.Key);
      
          // The event is raised after the delete, so its handlers see the collection without the
          // removed limit.
          LicenseComponent.Instance.OnLimitsChanged(EventArgs.Empty);
          
          this._customLimitCollection.MapCollection(Settings.EldeVan.CustomLimits);
        }
    }
}
