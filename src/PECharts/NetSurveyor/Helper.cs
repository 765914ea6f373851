namespace PECharts.NetSurveyor
{
    using System.Collections;
    using GridCtrl;

    public class Helper
    {
        /// <summary>
        /// Adds each BssidInfo to the checked or the unchecked list by the check box of its row;
        /// row i of the list holds aoBssidInfos[i].
        /// </summary>
        public static void CheckedBssidInfosToSsidList(
            ArrayList aoBssidInfos,
            ref ArrayList aoUncheckedSsids,
            ref ArrayList aoCheckedSsids,
            GlacialList gl)
        {
            for (int i = 0; i < aoBssidInfos.Count; ++i)
            {
                if (gl.Items[i].Checked)
                    aoCheckedSsids.Add(aoBssidInfos[i]);
                else
                    aoUncheckedSsids.Add(aoBssidInfos[i]);
            }
        }
    }
}
