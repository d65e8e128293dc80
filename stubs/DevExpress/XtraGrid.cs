// stand-in for DevExpress XtraGrid (GridControl, GridView, GridColumn); not the real library
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>Shows the rows of DataSource in the visible columns of its GridView (a virtual DataGridView inside).</summary>
    public class GridControl : Control, ISupportInitialize
    {
        /// <summary>
        /// The grid is always read-only; OptionsBehavior is kept but never read, unlike DevExpress,
        /// where a GridView stays editable unless those options turn editing off.
        /// </summary>
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, VirtualMode = true, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        private BaseView mainView;
        private object dataSource;
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public GridControl()
        {
            Controls.Add(grid);
            grid.CellValueNeeded += (s, e) =>
            {
                var view = mainView as GridView;
                if (view != null) e.Value = view.GetRowCellText(e.RowIndex, view.VisibleColumns[e.ColumnIndex]);
            };
        }

        public BaseView MainView { get { return mainView; } set { mainView = value; if (value != null) value.GridControl = this; RefreshDataSource(); } }
        public object DataSource { get { return dataSource; } set { dataSource = value; RefreshDataSource(); } }

        /// <summary>Rebuilds the shown columns and row count from the main view and the data source.</summary>
        public void RefreshDataSource()
        {
            var view = mainView as GridView;
            if (view == null) return;
            view.LoadRows(dataSource);
            grid.RowCount = 0;
            grid.Columns.Clear();
            foreach (var c in view.VisibleColumns) grid.Columns.Add(c.Name ?? c.FieldName, c.Caption);
            // With no visible columns no rows are shown; DevExpress instead creates columns from
            // the data source when the view has none.
            grid.RowCount = grid.Columns.Count > 0 ? view.RowCount : 0;
            grid.Invalidate();
        }

        public void BeginInit() { }
        public void EndInit() { RefreshDataSource(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component
    {
        public virtual GridControl GridControl { get; set; }
        public string Name { get; set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Changing this on a column already in the view does not refresh the grid here, unlike
        /// DevExpress, which updates the shown columns at once.
        /// </summary>
        public bool Visible { get; set; }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        internal Action Changed;
        protected override void InsertItem(int index, GridColumn item) { base.InsertItem(index, item); Changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsBehavior { public DevExpress.Utils.DefaultBoolean AllowAddRows { get; set; } public DevExpress.Utils.DefaultBoolean AllowDeleteRows { get; set; } public bool Editable { get; set; } public bool ReadOnly { get; set; } }
    public class GridOptionsFind { public bool SearchInPreview { get; set; } }
    public class GridOptionsSelection { public bool MultiSelect { get; set; } }
    public class GridOptionsView { public bool ShowFooter { get; set; } public bool ShowGroupPanel { get; set; } }

    public class GridView : BaseView, ISupportInitialize
    {
        private List<object> rows = new List<object>();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public GridView() { Columns.Changed = () => GridControl?.RefreshDataSource(); }

        public List<GridColumn> VisibleColumns { get { return Columns.Where(c => c.Visible).ToList(); } }
        public int RowCount { get { return rows.Count; } }

        internal void LoadRows(object dataSource)
        {
            var table = dataSource as DataTable;
            var list = table != null ? table.DefaultView : dataSource as IEnumerable;
            // Rows are copied once, so later changes to the source appear only after
            // RefreshDataSource; DevExpress follows a DataTable's or binding list's change
            // notifications itself.
            rows = list == null ? new List<object>() : list.Cast<object>().ToList();
        }

        /// <summary>Text of one cell: the FieldName column of a DataTable row, or the property or field of that name of a list item.</summary>
        public string GetRowCellText(int rowHandle, GridColumn column)
        {
            object row = rows[rowHandle], value = null;
            var drv = row as DataRowView;
            if (drv != null) value = drv.Row.Table.Columns.Contains(column.FieldName) ? drv[column.FieldName] : null;
            else if (row != null)
            {
                var t = row.GetType();
                var p = t.GetProperty(column.FieldName);
                var f = p == null ? t.GetField(column.FieldName) : null;
                value = p != null ? p.GetValue(row, null) : f?.GetValue(row);
            }
            // Values are shown by ToString alone; DevExpress applies the column's display format.
            return value == null || value is DBNull ? "" : value.ToString();
        }

        /// <summary>Writes the visible columns' captions and cell texts to an .xls file (a new sheet every 65535 rows, the .xls limit).</summary>
        public void ExportToXls(string filePath)
        {
            var cols = VisibleColumns;
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = null;
            for (int i = 0; i == 0 || i < rows.Count; i++)
            {
                int r = i % 65535;
                if (r == 0)
                {
                    sheet = book.CreateSheet("Sheet" + (i / 65535 + 1));
                    var head = sheet.CreateRow(0);
                    for (int c = 0; c < cols.Count; c++) head.CreateCell(c).SetCellValue(cols[c].Caption ?? "");
                }
                if (i >= rows.Count) break;
                var row = sheet.CreateRow(r + 1);
                for (int c = 0; c < cols.Count; c++) row.CreateCell(c).SetCellValue(GetRowCellText(i, cols[c]));
            }
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write)) book.Write(fs);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
