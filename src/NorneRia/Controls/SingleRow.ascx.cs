/*
 * Shows one labelled row of twelve SingleSlot controls declared in the markup. Callers reach a
 * slot by its position instead of by field name, and Text reads and writes the row label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NorneRia.Controls
{
    public class SingleRow : System.Web.UI.UserControl
    {
        protected Panel Panel1;
        protected Label lblRowID;
        protected SingleSlot slot1;
        protected SingleSlot slot2;
        protected SingleSlot slot3;
        protected SingleSlot slot4;
        protected SingleSlot slot5;
        protected SingleSlot slot6;
        protected SingleSlot slot7;
        protected SingleSlot slot8;
        protected SingleSlot slot9;
        protected SingleSlot slot10;
        protected SingleSlot slot11;
        protected SingleSlot slot12;

        /// <summary>
        /// Holds no value of its own; it reads and writes the Text of lblRowID.
        /// </summary>
        public string Text
        {
            get
            {
                return lblRowID.Text;
            }
            set
            {
                lblRowID.Text = value;
            }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Positions are 1-based: 1 returns slot1 and 12 returns slot12. Zero, negative numbers and
        /// anything above 12 return null, so callers must check the result before use.
        /// </summary>
        public SingleSlot GetSlot(int position)
        {

            switch (position)
            {
                case 1:
                    return slot1;
                case 2:
                    return slot2;
                case 3:
                    return slot3;
                case 4:
                    return slot4;
                case 5:
                    return slot5;
                case 6:
                    return slot6;
                case 7:
                    return slot7;
                case 8:
                    return slot8;
                case 9:
                    return slot9;
                case 10:
                    return slot10;
                case 11:
                    return slot11;
                case 12:
                    return slot12;
                default:
                    return null;
            }
        }

    }
}
