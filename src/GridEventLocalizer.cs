/*
 * Replaces the event type in a GridView cell with a localized description while the row is being
 * bound. LocalizeEventTypeCells is called from a RowDataBound handler. For a data row, it finds
 * the first bound column whose data field equals the given name and parses that cell's text as a
 * KCEnums.KCEventTypeLog value. It then overwrites the cell with the result of Localizer.ml_string
 * for that value, or with an "Unknown error" text when no case matches. Because the cell is
 * replaced during binding, anything that reads the cell text later, such as the Excel export, sees
 * the translated words rather than the number.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using NorneRia.Classes;
using MultiLang;


/// <summary>
/// Static and stateless; all work is done on the row passed in, so any page's grid can use it.
/// </summary>
internal static class GridEventLocalizer
{

    //************************************************************
    // Replaces event type numbers in the event type column with readable, localized text
    // to be used in a grid row data bound event
    internal static void LocalizeEventTypeCells(GridView gridEvents, GridViewRowEventArgs e, string eventColumnName = "KCEventType")
    {
        // Any exception is swallowed and the row keeps its raw text.
        try
        {
            // Header, footer, pager and other non-data rows pass through untouched.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // look for the first column holding the event type
                for (int i = 0; i < gridEvents.Columns.Count; i++)
                {
                    // A row with one cell or fewer, such as an empty-data row, is left unchanged.
                    // Template and button fields have no data field and are passed over.
                    if (e.Row.Cells.Count > 1 && (gridEvents.Columns[i] as BoundField)?.DataField == eventColumnName)
                    {
                        // An empty cell keeps its empty text, yet the column still counts as
                        // found, and the method returns below.
                        if (e.Row.Cells[i].Text.Length > 0)
                        {
                            // check this event type number
                            KCEnums.KCEventTypeLog elType = KCEnums.KCEventTypeLog.EVENT_MAX_VALUE;                                    
                            // TryParse accepts a member name, matched case-sensitively, or a
                            // number. Numeric text yields the member with that value, and a number
                            // that no member uses still parses and reaches the default case.
                            Enum.TryParse<KCEnums.KCEventTypeLog>(e.Row.Cells[i].Text, out elType);
                            // Each case passes a text number and an English text to
                            // Localizer.ml_string and writes the result over the cell, so the
                            // original number is no longer readable from the cell.
                            switch (elType)
                            {
                                // Apart from OK, the cases from here through Get Events use text
                                // numbers 321 to 344 in order, and later cases continue the run;
                                // two exceptions are marked below.
                                case KCEnums.KCEventTypeLog.EVENT_OK_ACK:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(193, "OK");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_ERROR_NAK:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(321, "Error");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_USER_LOGON:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(322, "User logon");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_USER_LOGOFF:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(323, "User logoff");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_DOOR_OPENED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(324, "Door opened");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_DOOR_CLOSED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(325, "Door closed");
                                        break;
                                    }
                                // Example: a cell holding the numeric value of EVENT_KEY_RELEASED
                                // ends up with the lookup result for number 326, whose English
                                // text is Key released.
                                case KCEnums.KCEventTypeLog.EVENT_KEY_RELEASED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(326, "Key released");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_KEY_RETURNED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(327, "Key returned");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_KEY_UNKNOWN:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(328, "Unknown key");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_KEY_REQ_DENIED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(329, "Request denied");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_KEY_NOT_PICKED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(330, "Key not picked");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_KEY_REMOVED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(331, "Key removed");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_LOGIN_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(332, "Login error");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_AUTO_LOGOFF:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(333, "Auto logoff");
                                        break;
                                    }
                                // Door open with no valid user has its own text, separate from the
                                // plain door-opened case above.
                                case KCEnums.KCEventTypeLog.EVENT_DOOR_OPEN_NO_VALID_USER:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(334, "Door open - no valid user");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_SETTINGS_APPLIED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(335, "Settings applied");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_NETWORK_NO_CONNECTION:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(336, "Network issue: no connection");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_NETWORK_SERVER_UNREACHABLE:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(337, "Network issue: server unreachable");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_NETWORK_OTHER_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(338, "Network issue: other error");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_USB_READ_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(339, "USB : Read error");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_USB_WRITE_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(340, "USB : write error");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_BARCODE_READER_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(341, "barcode reader : error");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_uCONTROLLER_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(342, "Key pad : microcontroller error");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_INTERNAL_BOARD_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(343, "intenal board error ");
                                        break;
                                    }
                                // From here, each branch still uses one text number per member,
                                // continuing the run through 354 at the 19-inch board error.
                                case KCEnums.KCEventTypeLog.EVENT_GET_EVENTS:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(344, "Get Events");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_GET_REGISTER:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(345, "Get Register");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_PUT_USERS:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(346, "New users");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_PUT_KEYS:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(347, "New keys");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_PUT_CONFIG:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(348, "New configuration");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_REQUEST_DATE_TIME:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(349, "Request Date&Time");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_SET_DATE_TIME:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(350, "Set Date&Time");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_DO_LOGON:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(351, "Log on");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_DO_DOOR_OPEN:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(352, "Open door");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_DO_GET_KEY:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(353, "Release key");
                                        break;
                                    }
                                case KCEnums.KCEventTypeLog.EVENT_19_INCH_BOARD_ERROR:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(354, "Turtle minus error");
                                        break;
                                    }
                                // This case falls outside the run and uses text number 283.
                                case KCEnums.KCEventTypeLog.EVENT_REMOTE_RELEASE:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(283, "Remote release request");
                                        break;
                                    }
                                // The last named case, with text number 1963; any member not
                                // listed in the switch goes to the default branch.
                                case KCEnums.KCEventTypeLog.NOT_ALL_KEYS_RETURNED:
                                    {
                                        e.Row.Cells[i].Text = Localizer.ml_string(1963, "Not all keys returned");
                                        break;
                                    }
                                default:
                                    {
                                        // The raw cell text fills the {0} placeholder, so an
                                        // unlisted value such as 99 becomes "Unknown error: 99"
                                        // when the English text is used.
                                        e.Row.Cells[i].Text = string.Format(Localizer.ml_string(355, "Unknown error: {0}"), e.Row.Cells[i].Text);
                                        break;
                                    }
                            }
                        }
                        // Returns after the first matching column, even when its cell was empty,
                        // so a second column bound to the same field keeps its raw text.
                        return;
                    }
                }
            }
        }
        catch (Exception)
        {
        } // LocalizeEventTypeCells
    }



}
