/*
 * Chooses the tree-list node icon for each row: a file icon for Report rows and an open or closed
 * folder icon for every other non-null row.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using ReportDeployer.Entities;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ReportDeployer.GUI
{
    public class ReportsListImageSelector : TreeListNodeImageSelector
    {
        public override ImageSource Select(TreeListRowData rowData)
        {
            string type = null;
            // Any row that is not a Report, including a null row, is classed as a group here; null
            // rows are then caught by the check below.
            if (rowData.Row is Report)
            {
                type = "Report";
            }
            else
            {
                type = "ReportGroup";
            }

            // A null row gets no icon at all.
            if (rowData.Row == null)
            {
                return null;
            }
            else
                return GetImageByFileItemType(type, rowData.Node.IsExpanded, rowData.Node.HasChildren);
        }

        BitmapImage GetImageByFileItemType(string type, Boolean isExpanded, Boolean hasChildren)
        {
            BitmapImage image = null;
            switch (type)
            {
                case "Report":
                    image = TreeListNodeImages.FileImage;
                    break;
                case "ReportGroup":
                    // Both flags must be true for the open folder, so an expanded group with no
                    // children still shows the closed folder.
                    image = (isExpanded && hasChildren) ? TreeListNodeImages.OpenedFolderImage : TreeListNodeImages.ClosedFolderImage;
                    break;
            }
            return image;
        }
    }
}
