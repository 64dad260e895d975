using System.Windows.Media;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The images shown and printed before parameters: a lock before a read-only one.
    /// </summary>
    public class CTV4ParameterImageProvider
    {
        /// <summary>
        /// the lock image, made on first use
        /// </summary>
        private ImageSource m_lockImage;

        /// <summary>
        /// The shared provider.
        /// </summary>
        public static CTV4ParameterImageProvider imgProvider { get; } = new CTV4ParameterImageProvider();

        /// <summary>
        /// The image of a parameter, null when it has none.
        /// </summary>
        public ImageSource getImage(ITreeItem a_item)
        {
            if ((a_item.treeItemFlags & TTreeItemFlags.TI_READ_ONLY) == 0)
            {
                return null;
            }
            if (m_lockImage == null)
            {
                DrawingImage l_image = new DrawingImage(new GeometryDrawing(Brushes.Gray, new Pen(Brushes.DimGray, 1),
                    Geometry.Parse("M2,7 H12 V14 H2 Z M4,7 V4 A3,3 0 0 1 10,4 V7")));
                l_image.Freeze();
                m_lockImage = l_image;
            }
            return m_lockImage;
        }
    }
}
