/*
 * Lets the user pick a Reporting Services folder from a tree built out of slash-separated folder
 * paths. The constructor passes each path to addNode, which merges it under a single root node, so
 * paths that share a prefix share nodes. Each node holds a TNData with its display name and a
 * backslash-joined path. On OK the focused node's path is kept and later read through
 * getSelectedPath.
 */
namespace ReportDeployer.GUI
{
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Grid;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Shapes;

    /// <summary>
    /// Interaction logic for BrowseRSDialogBox.xaml
    /// </summary>
    public partial class BrowseRSDialogBox : DXWindow
    {
        private string selectedPath;

        public BrowseRSDialogBox(List<string> folders)
        {
            this.InitializeComponent();
            // The root stands for the top folder, so both its name and its path are a single
            // backslash.
            TreeListNode node = new TreeListNode() { Content = new TNData("\\", "\\") };
            foreach (var row in folders)
            {
                this.addNode(node, row);
            }

            treeListView.Nodes.Add(node);
            node.IsExpanded = true;
            treeListView.FocusedNode = node;
        }

        private void addNode(TreeListNode parentNode, string nodeData)
        {
            // A path such as "/Sales/Q1" splits into "", "Sales" and "Q1"; the empty first piece
            // comes from the leading slash, which is why the loop starts at 1.
            string[] nodeNames = nodeData.Split('/');
            for (int i = 1; i < nodeNames.Count(); i++)
            {
                string nodeName = nodeNames[i];
                bool isFound = false;
                // Goes down one level by reusing an existing child with the same name, so
                // "/Sales/Q1" and "/Sales/Q2" end up under one "Sales" node.
                foreach(TreeListNode node in parentNode.Nodes)
                {
                    if (((TNData)node.Content).Name == nodeName)
                    {
                        parentNode = node;
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    string nodePath = "";
                    // Rebuilds the new node's path from all segments up to this one and skips
                    // empty ones: for "/Sales/Q1" at i = 2 this gives "\Sales\Q1".
                    for(int j = 1; j <= i; j++)
                    {
                        if (nodeNames[j] != "")
                        {
                            nodePath = string.Format("{0}\\{1}", nodePath, nodeNames[j]);
                        }
                    }
                    TreeListNode node = new TreeListNode() { Content = new TNData(nodeName, nodePath) };
                    parentNode.Nodes.Add(node);
                    parentNode = node;
                }
                
            }
        }

        private void buttonOK_click(object sender, RoutedEventArgs e)
        {
            TNData focusedRow = (TNData)treeListView.FocusedRow;
            // With no focused node, selectedPath stays null, yet the dialog still closes with a
            // true result.
            if(focusedRow != null)
            {
                this.selectedPath = focusedRow.Path;
            }
            this.DialogResult = true;
        }

        public string getSelectedPath()
        {
            return this.selectedPath;
        }

        private class TNData
        {
            public string Name { get; set; }
            public string Path { get; set; }
            public TNData(string Name, string Path)
            {
                this.Name = Name;
                this.Path = Path;
            }
        }
    }
}
