// Stand-in for the DevExpress WinForms grid (not served here): GridControl is a DataGridView over
// its DataSource with a navigator whose add and delete buttons add and remove rows; GridView and
// GridColumn describe its columns. Only the members the reader form uses are here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public Utils.FormatInfo DisplayFormat { get; } = new Utils.FormatInfo();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class GridColumnCollection : List<GridColumn>
    {
        public void AddRange(GridColumn[] columns) => base.AddRange(columns);
    }

    public class GridView : BaseView
    {
        private GridControl _grid;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public int DetailHeight { get; set; }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public event InitNewRowEventHandler InitNewRow;

        public GridControl GridControl
        {
            get => _grid;
            set { _grid = value; _grid.MainView = this; }
        }

        public int FocusedRowHandle => _grid?.Table.CurrentCell?.RowIndex ?? -1;

        public void BestFitColumns() => _grid?.Table.AutoResizeColumns();

        /// <summary>
        /// The value of the column's field on the bound row, or null.
        /// </summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            if (_grid == null || rowHandle < 0 || rowHandle >= _grid.Table.Rows.Count)
                return null;
            var item = _grid.Table.Rows[rowHandle].DataBoundItem;
            return item?.GetType().GetProperty(column.FieldName)?.GetValue(item);
        }

        internal void RaiseInitNewRow(int row) => InitNewRow?.Invoke(this, new InitNewRowEventArgs(row));
    }
}

namespace DevExpress.XtraGrid
{
    public class GridLevelNode
    {
        public string RelationName { get; set; }
    }

    public class GridLevelNodeCollection : List<GridLevelNode>
    {
        public void AddRange(GridLevelNode[] nodes) => base.AddRange(nodes);
    }

    public class GridLevelTree
    {
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class NavigatorButton
    {
        internal ToolStripItem Item;
        private bool _visible = true;
        public bool Visible { get => _visible; set { _visible = value; if (Item != null) Item.Visible = value; } }
    }

    public class NavigatorButtons
    {
        public NavigatorButton Edit { get; } = new NavigatorButton();
        public NavigatorButton First { get; } = new NavigatorButton();
        public NavigatorButton Last { get; } = new NavigatorButton();
        public NavigatorButton Next { get; } = new NavigatorButton();
        public NavigatorButton NextPage { get; } = new NavigatorButton();
        public NavigatorButton Prev { get; } = new NavigatorButton();
        public NavigatorButton PrevPage { get; } = new NavigatorButton();
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class NavigatorAppearance
    {
        private readonly Control _owner;
        internal NavigatorAppearance(Control owner) { _owner = owner; }
        public Font Font { get => _owner.Font; set => _owner.Font = value; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class GridEmbeddedNavigator
    {
        internal readonly BindingNavigator Bar = new BindingNavigator(true) { Dock = DockStyle.Bottom };

        internal GridEmbeddedNavigator()
        {
            Appearance = new NavigatorAppearance(Bar);
            Buttons.First.Item = Bar.MoveFirstItem;
            Buttons.Last.Item = Bar.MoveLastItem;
            Buttons.Next.Item = Bar.MoveNextItem;
            Buttons.Prev.Item = Bar.MovePreviousItem;
        }

        public NavigatorAppearance Appearance { get; }
        public NavigatorButtons Buttons { get; } = new NavigatorButtons();
        public Padding Margin { get => Bar.Margin; set => Bar.Margin = value; }
        public string TextStringFormat { get; set; }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) => base.AddRange(items);
    }

    public class ViewCollection : List<BaseView>
    {
        public void AddRange(BaseView[] views) => base.AddRange(views);
    }

    /// <summary>
    /// A DataGridView over the DataSource, its columns taken from the main GridView, and the
    /// embedded navigator (add and delete) below it.
    /// </summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        internal readonly DataGridView Table = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private object _dataSource;

        public GridControl()
        {
            Controls.Add(Table);
            Controls.Add(EmbeddedNavigator.Bar);
            Table.DataError += (s, e) => e.ThrowException = false;
            // When a row leaves the list while its cell is edited, the grid ends that edit on the row
            // now at its index; the edit is dropped instead, so its text goes with the removed row.
            Table.CellValidating += (s, e) =>
            {
                if (Table.DataSource is BindingSource binding && Table.Rows.Count > binding.Count)
                {
                    e.Cancel = true;
                    Table.CancelEdit();
                }
            };
        }

        public GridEmbeddedNavigator EmbeddedNavigator { get; } = new GridEmbeddedNavigator();
        public GridLevelTree LevelTree { get; } = new GridLevelTree();
        public BaseView MainView { get; set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public bool UseEmbeddedNavigator { get => EmbeddedNavigator.Bar.Visible; set => EmbeddedNavigator.Bar.Visible = value; }

        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                var binding = value as BindingSource ?? new BindingSource { DataSource = value };
                binding.ListChanged += (s, e) =>
                {
                    if (e.ListChangedType == ListChangedType.ItemAdded)
                        (MainView as GridView)?.RaiseInitNewRow(e.NewIndex);
                };
                EmbeddedNavigator.Bar.BindingSource = binding;
                BuildColumns();
                Table.DataSource = binding;
            }
        }

        private void BuildColumns()
        {
            Table.Columns.Clear();
            if (!(MainView is GridView view))
                return;
            foreach (var column in view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
            {
                DataGridViewColumn cell;
                if (column.ColumnEdit is RepositoryItemComboBox combo)
                {
                    var comboColumn = new DataGridViewComboBoxColumn();
                    foreach (var item in combo.Items)
                        comboColumn.Items.Add(item);
                    cell = comboColumn;
                }
                else
                    cell = new DataGridViewTextBoxColumn();
                cell.Name = column.Name ?? column.FieldName;
                cell.HeaderText = column.Caption;
                cell.DataPropertyName = column.FieldName;
                if (column.Width > 0)
                    cell.Width = column.Width;
                Table.Columns.Add(cell);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
