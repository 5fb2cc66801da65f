using System;
using System.Windows.Media.Imaging;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Icons of the report and folder trees, shipped as resources of the program.
    /// </summary>
    public static class TreeListNodeImages
    {
        public static BitmapImage FileImage { get; } = loadImage("File.png");
        public static BitmapImage OpenedFolderImage { get; } = loadImage("OpenedFolder.png");
        public static BitmapImage ClosedFolderImage { get; } = loadImage("ClosedFolder.png");

        private static BitmapImage loadImage(string fileName)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Resources/" + fileName));
        }
    }
}
