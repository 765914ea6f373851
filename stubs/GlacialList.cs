// Stand-in for the GlacialList grid control: a ListView with check boxes, one row an item.
namespace GridCtrl
{
    using System.Windows.Forms;

    public class GlacialList : ListView
    {
        public GlacialList()
        {
            CheckBoxes = true;
            View = View.Details;
        }
    }
}
