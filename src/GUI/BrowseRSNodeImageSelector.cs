/*
 * Chooses tree-list node icons: an opened folder for an expanded node with children, a closed
 * folder otherwise.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;

namespace ReportDeployer.GUI
{
    class BrowseRSNodeImageSelector : TreeListNodeImageSelector
    {
        public override ImageSource Select(TreeListRowData rowData)
        {
            BitmapImage imageSource = null;
            // Without a row no image is returned; an expanded node with no children still gets the
            // closed folder.
            if (rowData.Row != null)
            {
                imageSource = rowData.Node.IsExpanded &&
                              rowData.Node.HasChildren
                    ? TreeListNodeImages.OpenedFolderImage
                    : TreeListNodeImages.ClosedFolderImage;
            }
            return imageSource;
        }
    }
}
