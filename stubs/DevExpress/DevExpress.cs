// Compile-only stand-in for the DevExpress WPF controls (DevExpress is commercial and is not
// served here). It holds only the types and members that ReportDeployer's code and XAML use, mapped
// to the DevExpress XAML namespaces, with the simplest bodies and no behaviour. It is never run:
// a Windows build sets the DevExpressDir property to use the real DevExpress assemblies instead.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "DevExpress.Xpf.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Xpf.Docking")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/layoutcontrol", "DevExpress.Xpf.LayoutControl")]

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }

    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            // This stub shows no dialog and always returns None, unlike DevExpress, which shows a
            // modal box and returns the button that was pressed. So ReportServerModule.delete with
            // a confirmation never deletes here.
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            // Returns defaultResult without showing anything.
            return defaultResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBoxResult.None;
        }
    }

    public static class ThemeManager
    {
        public static string ApplicationThemeName { get; set; }
    }

    public class Theme
    {
        public string Name { get; set; }

        public static IList<Theme> Themes { get; } = new List<Theme>();
    }
}

namespace DevExpress.Xpf.Bars
{
    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : FrameworkContentElement
    {
        public object Content { get; set; }
        public bool IsVisible { get; set; }
        public event ItemClickEventHandler ItemClick;
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarButtonItemLink : FrameworkContentElement
    {
        public string BarItemName { get; set; }
    }

    public class BarManager : ContentControl
    {
        public Collection<BarItem> Items { get; } = new Collection<BarItem>();
    }
}

namespace DevExpress.Xpf.Ribbon
{
    using DevExpress.Xpf.Core;

    public class DXRibbonWindow : DXWindow
    {
    }

    public class RibbonPropertyChangedEventArgs : RoutedEventArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }

    public delegate void RibbonPropertyChangedEventHandler(object sender, RibbonPropertyChangedEventArgs e);

    [ContentProperty("Categories")]
    public class RibbonControl : Control
    {
        public Collection<RibbonDefaultPageCategory> Categories { get; } = new Collection<RibbonDefaultPageCategory>();
        public RibbonPage SelectedPage { get; set; }
        public event RibbonPropertyChangedEventHandler SelectedPageChanged;
    }

    [ContentProperty("Pages")]
    public class RibbonDefaultPageCategory : FrameworkContentElement
    {
        public Collection<RibbonPage> Pages { get; } = new Collection<RibbonPage>();
    }

    [ContentProperty("Groups")]
    public class RibbonPage : FrameworkContentElement
    {
        public string Caption { get; set; }
        public Collection<RibbonPageGroup> Groups { get; } = new Collection<RibbonPageGroup>();
    }

    [ContentProperty("ItemLinks")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        public string Caption { get; set; }
        public Collection<object> ItemLinks { get; } = new Collection<object>();
    }
}

namespace DevExpress.Xpf.Docking
{
    public class DockLayoutManager : ContentControl
    {
    }

    public class LayoutGroup : StackPanel
    {
    }

    public class LayoutPanel : ContentControl
    {
        public object Caption { get; set; }
        public bool AllowClose { get; set; }
        public bool ShowCaption { get; set; }
    }
}

namespace DevExpress.Xpf.LayoutControl
{
    public enum LayoutGroupView { Group, GroupBox, Tabs }

    public enum LayoutItemLabelPosition { Left, Top }

    public class LayoutGroup : StackPanel
    {
        public LayoutGroupView View { get; set; }
        public object Header { get; set; }
    }

    public class LayoutControl : LayoutGroup
    {
    }

    public class LayoutItem : ContentControl
    {
        public object Label { get; set; }
        public LayoutItemLabelPosition LabelPosition { get; set; }
    }
}

namespace DevExpress.Xpf.Editors
{
    public enum GlyphKind { None, Regular, Refresh }

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class BaseEdit : Control
    {
        public static readonly DependencyProperty BorderTemplateProperty =
            DependencyProperty.Register("BorderTemplate", typeof(ControlTemplate), typeof(BaseEdit));

        public ControlTemplate BorderTemplate
        {
            get { return (ControlTemplate)GetValue(BorderTemplateProperty); }
            set { SetValue(BorderTemplateProperty, value); }
        }

        /// <summary>
        /// A plain property in this stub: setting it raises no EditValueChanged and leaves Text
        /// unchanged. The DevExpress editor raises the event and updates its text.
        /// </summary>
        public object EditValue { get; set; }
        public string Text { get; set; }
        public string DisplayText { get; set; }
        public bool IsReadOnly { get; set; }
        public event EditValueChangedEventHandler EditValueChanged;
    }

    public class TextEdit : BaseEdit
    {
    }

    public class PasswordBoxEdit : BaseEdit
    {
    }

    public class CheckEdit : BaseEdit
    {
        public bool? IsChecked { get; set; }
        public object Content { get; set; }
    }

    public class ButtonInfo : FrameworkContentElement
    {
        public GlyphKind GlyphKind { get; set; }
        public event RoutedEventHandler Click;
    }

    public class ButtonEdit : TextEdit
    {
        public bool AllowDefaultButton { get; set; }
        public Collection<ButtonInfo> Buttons { get; } = new Collection<ButtonInfo>();
    }

    public class ComboBoxEdit : ButtonEdit
    {
        public bool IsTextEditable { get; set; }
        public Collection<object> Items { get; } = new Collection<object>();
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListRowData
    {
        public object Row { get; set; }
        public DevExpress.Xpf.Grid.TreeListNode Node { get; set; }
    }
}

namespace DevExpress.Xpf.Grid
{
    using DevExpress.Utils;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Grid.TreeList;

    public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }

    public enum GridViewNavigationStyle { Row, Cell, None }

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class ColumnBase : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
    }

    public class GridColumn : ColumnBase
    {
    }

    public class TreeListColumn : ColumnBase
    {
    }

    public class DataControlBase : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataViewBase View { get; set; }
        /// <summary>
        /// A plain property here; setting it raises no SelectedItemChanged, unlike DevExpress.
        /// </summary>
        public object SelectedItem { get; set; }
        /// <summary>
        /// Stays 0 unless it is set, whereas DevExpress counts the visible rows.
        /// </summary>
        public int VisibleRowCount { get; set; }
        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public object GetFocusedRow()
        {
            // Always null in this stub, unlike DevExpress, which returns the data object of the
            // focused row.
            return null;
        }
    }

    public class DataViewBase : Control
    {
        public bool AllowEditing { get; set; }
        public bool AutoWidth { get; set; }
        public DataControlBase DataControl { get; set; }
    }

    public class GridCellMenuInfo
    {
        public object Row { get; set; }
    }

    public class GridPopupMenu
    {
        public object MenuInfo { get; set; }
    }

    public class GridControl : DataControlBase
    {
        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
        public Collection<GridColumn> Columns { get; } = new Collection<GridColumn>();
        public TableView TableView { get; set; }

        public void SetCellValue(int rowHandle, GridColumn column, object value)
        {
        }

        public int FindRowByValue(GridColumn column, object value)
        {
            // Always -1; this stub performs no search.
            return -1;
        }
    }

    public class TableView : DataViewBase
    {
        public bool ShowGroupPanel { get; set; }
        public GridViewNavigationStyle NavigationStyle { get; set; }
        public Collection<BarItem> RowCellMenuCustomizations { get; } = new Collection<BarItem>();
        public GridPopupMenu GridMenu { get; set; }
        public int FocusedRowHandle { get; set; }
        public GridControl Grid { get; set; }

        public void DeleteRow(int rowHandle)
        {
        }

        public void MoveLastRow()
        {
        }
    }

    public class TreeListNode
    {
        public object Content { get; set; }
        public Collection<TreeListNode> Nodes { get; } = new Collection<TreeListNode>();
        public bool IsExpanded { get; set; }
        public bool? IsChecked { get; set; }
        public DefaultBoolean IsExpandButtonVisible { get; set; }
        public bool HasChildren { get; set; }
    }

    public abstract class TreeListNodeImageSelector
    {
        public abstract ImageSource Select(TreeListRowData rowData);
    }

    public class TreeListView : DataViewBase
    {
        public Collection<TreeListNode> Nodes { get; } = new Collection<TreeListNode>();
        public TreeListNode FocusedNode { get; set; }
        public object FocusedRow { get; set; }
        public bool ShowNodeImages { get; set; }
        public TreeListNodeImageSelector NodeImageSelector { get; set; }

        public void DeleteNode(TreeListNode node)
        {
        }
    }

    public class TreeListControl : DataControlBase
    {
        public Collection<TreeListColumn> Columns { get; } = new Collection<TreeListColumn>();
    }
}
