// Stand-in for the KNOCKS Line control: a vertical line in its BackColor, LineThickness pixels wide.
namespace KNOCKS.WinControls.Misc
{
    using System.Windows.Forms;

    public class Line : Control
    {
        /// <summary>
        /// The width of the line; 0 hides it.
        /// </summary>
        public int LineThickness
        {
            get { return Width; }
            set { Width = value; }
        }
    }
}
