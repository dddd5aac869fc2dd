using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NorneRia.Controls
{
    /// <summary>
    /// One slot of a SingleRow: a tick box, the key's label and its status, coloured by the key.
    /// A slot not filled in this request shows empty.
    /// </summary>
    public class SingleSlot : System.Web.UI.UserControl
    {
        protected Panel pnlSlot;
        protected CheckBox chkSlot;
        protected Label lblLabel;
        protected Label lblStatus;

        private SingleSlotStatus slotInfo;

        public bool IsChecked()
        {
            return chkSlot.Checked;
        }

        public SingleSlotStatus GetSlotInfo()
        {
            return slotInfo ?? new SingleSlotStatus();
        }

        public void SetSlotInfo(SingleSlotStatus info)
        {
            slotInfo = info;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            chkSlot.Visible = slotInfo != null;
            lblLabel.Text = slotInfo == null ? "" : slotInfo.position + " " + slotInfo.Label;
            lblStatus.Text = slotInfo == null ? "" : slotInfo.Status.ToString();
            pnlSlot.ToolTip = slotInfo == null ? "" : slotInfo.Description;
            if (slotInfo != null && slotInfo.Color != "") pnlSlot.Style["background-color"] = slotInfo.Color;
            else pnlSlot.Style.Remove("background-color");
        }
    }
}
