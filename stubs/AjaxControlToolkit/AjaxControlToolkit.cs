// Small replacement for AjaxControlToolkit, which the package registry does not serve.
// Only the extenders the site declares: ModalPopupExtender (Show/Hide), TextBoxWatermarkExtender and
// CalendarExtender, each doing its plain job on the server-rendered page with a little inline script.
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public abstract class ExtenderBase : Control
    {
        public string TargetControlID
        {
            get { return (string)ViewState["TargetControlID"] ?? ""; }
            set { ViewState["TargetControlID"] = value; }
        }

        // Looks the id up in this control's naming container, then in the ones above it.
        protected Control Find(string id)
        {
            for (Control c = NamingContainer; c != null; c = c.NamingContainer)
            {
                Control found = c.FindControl(id);
                if (found != null) return found;
                if (c is Page) break;
            }
            throw new InvalidOperationException(GetType().Name + " '" + ID + "': no control '" + id + "'.");
        }

        protected static AttributeCollection Attributes(Control c)
        {
            if (c is WebControl) return ((WebControl)c).Attributes;
            if (c is HtmlControl) return ((HtmlControl)c).Attributes;
            throw new InvalidOperationException("Control '" + c.ID + "' takes no attributes.");
        }

        protected static CssStyleCollection Style(Control c)
        {
            if (c is WebControl) return ((WebControl)c).Style;
            if (c is HtmlControl) return ((HtmlControl)c).Style;
            throw new InvalidOperationException("Control '" + c.ID + "' takes no style.");
        }

        // Prepends a script to the control's onclick, once.
        protected static void OnClick(Control c, string script)
        {
            AttributeCollection a = Attributes(c);
            string old = a["onclick"] ?? "";
            if (!old.StartsWith(script)) a["onclick"] = script + old;
        }

        // Registers a script so that it also runs after a partial (UpdatePanel) postback.
        protected void Script(string key, string script, bool startup)
        {
            if (ScriptManager.GetCurrent(Page) == null)
            {
                if (startup) Page.ClientScript.RegisterStartupScript(GetType(), key, script, true);
                else Page.ClientScript.RegisterClientScriptBlock(GetType(), key, script, true);
            }
            else if (startup) ScriptManager.RegisterStartupScript(Page, GetType(), key, script, true);
            else ScriptManager.RegisterClientScriptBlock(Page, GetType(), key, script, true);
        }
    }

    // Shows the PopupControlID control as a centred box over a backdrop. The state lives in ViewState and in
    // a hidden field the client updates, so Show()/Hide() and client opening/closing both last across postbacks.
    public class ModalPopupExtender : ExtenderBase, IPostBackDataHandler
    {
        const string Js = "function __mpeSet(id,p,s){var b=document.getElementById(id+'_bg'),q=document.getElementById(p)," +
            "h=document.getElementById(id);if(b)b.style.display=s?'block':'none';if(q)q.style.display=s?'block':'none';" +
            "if(h)h.value=s?'1':'0';return false;}";

        public string PopupControlID { get { return Get("PopupControlID"); } set { ViewState["PopupControlID"] = value; } }
        public string BackgroundCssClass { get { return Get("BackgroundCssClass"); } set { ViewState["BackgroundCssClass"] = value; } }
        public string CancelControlID { get { return Get("CancelControlID"); } set { ViewState["CancelControlID"] = value; } }
        public string OkControlID { get { return Get("OkControlID"); } set { ViewState["OkControlID"] = value; } }
        public bool DropShadow { get { return ViewState["DropShadow"] is bool && (bool)ViewState["DropShadow"]; } set { ViewState["DropShadow"] = value; } }

        bool Shown { get { return ViewState["Shown"] is bool && (bool)ViewState["Shown"]; } set { ViewState["Shown"] = value; } }

        string Get(string key) { return (string)ViewState[key] ?? ""; }

        public void Show() { Shown = true; }
        public void Hide() { Shown = false; }

        bool IPostBackDataHandler.LoadPostData(string key, System.Collections.Specialized.NameValueCollection values)
        {
            string v = values[key];
            if (v == "1" || v == "0") Shown = v == "1";
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        string Call(bool show) { return "__mpeSet('" + ClientID + "','" + Find(PopupControlID).ClientID + "'," + (show ? "1" : "0") + ")"; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control popup = Find(PopupControlID);
            CssStyleCollection s = Style(popup);
            s["display"] = Shown ? "block" : "none";
            s["position"] = "fixed";
            s["left"] = "50%";
            s["top"] = "50%";
            s["transform"] = "translate(-50%,-50%)";
            s["z-index"] = "10001";
            if (DropShadow) s["box-shadow"] = "4px 4px 8px rgba(0,0,0,.5)";
            if (TargetControlID != "") OnClick(Find(TargetControlID), "return " + Call(true) + ";");
            if (CancelControlID != "") OnClick(Find(CancelControlID), "return " + Call(false) + ";");
            if (OkControlID != "") OnClick(Find(OkControlID), "return " + Call(false) + ";");
            Script("mpe", Js, false);
            // After a partial postback the popup may lie outside the panels that were redrawn.
            ScriptManager sm = ScriptManager.GetCurrent(Page);
            if (sm != null && sm.IsInAsyncPostBack)
                Script("mpe" + ClientID, Call(Shown) + ";", true);
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<input type=\"hidden\" id=\"" + ClientID + "\" name=\"" + UniqueID + "\" value=\"" + (Shown ? "1" : "0") + "\" />");
            w.Write("<div id=\"" + ClientID + "_bg\"" + (BackgroundCssClass != "" ? " class=\"" + BackgroundCssClass + "\"" : "") +
                " style=\"position:fixed;left:0;top:0;width:100%;height:100%;z-index:10000;" +
                (BackgroundCssClass != "" ? "" : "background:rgba(0,0,0,.4);") + "display:" + (Shown ? "block" : "none") + "\"></div>");
        }
    }

    // The target box shows WatermarkText as its placeholder and carries WatermarkCssClass while it is empty.
    public class TextBoxWatermarkExtender : ExtenderBase
    {
        public string WatermarkText { get { return (string)ViewState["WatermarkText"] ?? ""; } set { ViewState["WatermarkText"] = value; } }
        public string WatermarkCssClass { get { return (string)ViewState["WatermarkCssClass"] ?? ""; } set { ViewState["WatermarkCssClass"] = value; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = Find(TargetControlID);
            Attributes(target)["placeholder"] = WatermarkText;
            string cls = WatermarkCssClass;
            TextBox box = target as TextBox;
            if (cls == "" || box == null) return;
            string rest = (" " + box.CssClass + " ").Replace(" " + cls + " ", " ").Trim();
            box.CssClass = box.Text == "" ? (rest + " " + cls).Trim() : rest;
            box.Attributes["oninput"] = "this.classList.toggle('" + cls + "',!this.value)";
        }
    }

    // The target box keeps its text; Format is its placeholder, and clicking it opens the browser's date
    // picker, whose choice is written into the box in Format (yyyy, MM, dd) and raises the box's change event.
    public class CalendarExtender : ExtenderBase
    {
        public string Format { get { return (string)ViewState["Format"] ?? "yyyy-MM-dd"; } set { ViewState["Format"] = value; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control target = Find(TargetControlID);
            AttributeCollection a = Attributes(target);
            a["placeholder"] = Format;
            OnClick(target, "try{document.getElementById('" + ClientID + "').showPicker()}catch(x){}");
        }

        protected override void Render(HtmlTextWriter w)
        {
            string box = Find(TargetControlID).ClientID;
            w.Write("<input type=\"date\" tabindex=\"-1\" id=\"" + ClientID + "\" style=\"position:absolute;opacity:0;width:0;height:0;border:0;padding:0\"" +
                " onchange=\"var p=this.value.split('-'),t=document.getElementById('" + box + "');if(p.length==3){t.value='" +
                Format.Replace("'", "") + "'.replace('yyyy',p[0]).replace('MM',p[1]).replace('dd',p[2]);t.dispatchEvent(new Event('change'));}\" />");
        }
    }
}
