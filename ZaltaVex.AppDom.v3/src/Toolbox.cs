/*
 * Collects static helpers that give Infragistics grids and trees a common look. A grid layout is
 * read once from an embedded XML resource, given the validation-error image and cached in a static
 * field. The grid overload of ApplyDefaultSettings copies from that cached layout, so every grid
 * shares one source. The tree overload derives its selection styling from the system highlight
 * colour, and AddDeleteColumn builds a fixed-width button column on a layout's first band.
 */
using Elrora.Shared;
using Infragistics.Win.UltraWinTree;
using System.Drawing;
using Infragistics.Win.UltraWinGrid;
using System.IO;
using ZaltaVex.AppDom.v3.Properties;
using System.Windows.Forms;
using Infragistics.Win;

namespace ZaltaVex.AppDom.v3
{
    public sealed class Toolbox
    {
        #region Constructors

        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private Toolbox()
        {}

        #endregion

        private static UltraGridLayout _defaultLayout;

        public static UltraGridLayout DefaultLayout
        {
            get
            {
                // Loaded on first access only; the same instance serves every later caller, so a
                // change made to it affects all grids loaded afterwards.
                if (_defaultLayout == null)
                {
                    _defaultLayout = new UltraGridLayout();
                    using (Stream stream = typeof(Toolbox).Assembly.GetManifestResourceStream("ZaltaVex.AppDom.v3.Resources.DefaultGridLayout.lyt"))
                    {
                        _defaultLayout.LoadFromXml(stream);
                    }

                    _defaultLayout.Override.DataErrorCellAppearance.Image = Resources.ValidationError;
                    _defaultLayout.Override.DataErrorRowAppearance.Image = Resources.ValidationError;
                    _defaultLayout.Override.DataErrorRowSelectorAppearance.Image = Resources.ValidationError;
                }
                
                return _defaultLayout;
            }
        }

        public static void ApplyDefaultSettings(UltraGrid grid)
        {
            // Loads the Override category from the default layout, with the Reset flag also
            // passed, rather than the whole layout.
            grid.DisplayLayout.Load(DefaultLayout, PropertyCategories.Override | PropertyCategories.Reset);
            // Edits are committed when the active row changes or the grid loses focus.
            grid.UpdateMode = UpdateMode.OnRowChangeOrLostFocus;
            grid.DisplayLayout.Appearance.BackColor = Color.FromKnownColor(KnownColor.Window);
        }

        public static void ApplyDefaultSettings(UltraTree tree)
        {
            if (tree == null)
                return;

            Color selectionColor = SystemColors.Highlight;

            // Alpha values of 10, 48 and 80 out of 255 give a faint vertical gradient with a
            // stronger border, all in the system highlight hue.
            tree.Override.SelectedNodeAppearance.BackColor = Color.FromArgb(10, selectionColor);
            tree.Override.SelectedNodeAppearance.BackColor2 = Color.FromArgb(48, selectionColor);
            tree.Override.SelectedNodeAppearance.BorderColor = Color.FromArgb(80, selectionColor);
            tree.Override.SelectedNodeAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            tree.Override.SelectedNodeAppearance.ForeColor = SystemColors.WindowText;
            tree.Override.SelectedNodeAppearance.BorderAlpha = Alpha.UseAlphaLevel;
            tree.Override.BorderStyleNode = UIElementBorderStyle.Solid;
            // Unselected nodes keep a transparent border, so only the selected node shows one.
            tree.Override.NodeAppearance.BorderAlpha = Alpha.Transparent;
        }

        public static UltraGridColumn AddDeleteColumn(UltraGridLayout layout, bool addImage, string key, int index)
        {
            UltraGridBand root = layout.Bands[0];
            if (key == null)
                key = "Delete";

            // An index of -1 appends the column at the end; any other value inserts it at that
            // position in the first band.
            UltraGridColumn column = index == -1 ? root.Columns.Add(key, "") : root.Columns.Insert(index, key);

            column.Header.Caption = "";
            column.LockedWidth = true;
            // Equal minimum and maximum widths plus LockedWidth hold the column at 24 pixels.
            column.MinWidth = column.MaxWidth = 24;
            column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            column.CellAppearance.ImageHAlign = HAlign.Center;
            column.CellAppearance.ImageVAlign = VAlign.Middle;
            column.CellButtonAppearance.ImageHAlign = HAlign.Center;
            column.CellButtonAppearance.ImageVAlign = VAlign.Middle;
            column.CellActivation = Activation.NoEdit;

            if (addImage)
            {
                column.CellAppearance.Image = Icons.GetIconAt(CommonIconIndex.Delete);
                column.CellButtonAppearance.Image = Icons.GetIconAt(CommonIconIndex.Delete);
            }

            return column;
        }

        public static UltraGridColumn AddDeleteColumn(UltraGridLayout layout, bool addImage)
        {
            // Appends a column with the default key "Delete".
            return AddDeleteColumn(layout, addImage, null, -1);
        }
    }
}
