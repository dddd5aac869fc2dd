// Small replacement for the DayPilot scheduler control (DayPilot.Web.Ui), which the package registry does not
// serve. Only what the site uses: DayPilotScheduler renders a plain table (a row per resource, a column per
// time cell, bound events as blocks) and raises EventClick / TimeRangeSelected (one cell) on postback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Events;

namespace DayPilot.Web.Ui.Enums
{
    public enum EventClickHandling { Disabled, PostBack }
    public enum TimeRangeSelectedHandling { Disabled, PostBack }
}

namespace DayPilot.Web.Ui.Events
{
    public class EventClickEventArgs : EventArgs
    {
        public EventClickEventArgs(string id) { Id = id; }
        public string Id { get; private set; }
    }

    public class TimeRangeSelectedEventArgs : EventArgs
    {
        public TimeRangeSelectedEventArgs(DateTime start, DateTime end, string resource) { Start = start; End = end; Resource = resource; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public string Resource { get; private set; }
    }

    public delegate void EventClickEventHandler(object sender, EventClickEventArgs e);
    public delegate void TimeRangeSelectedEventHandler(object sender, TimeRangeSelectedEventArgs e);
}

namespace DayPilot.Web.Ui
{
    public class Resource
    {
        public Resource() { }
        public Resource(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ResourceCollection : List<Resource> { }

    [ParseChildren(true), PersistChildren(false)]
    public class DayPilotScheduler : WebControl, IPostBackEventHandler
    {
        readonly ResourceCollection resources = new ResourceCollection();

        public DayPilotScheduler() : base(HtmlTextWriterTag.Table) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ResourceCollection Resources { get { return resources; } }

        public object DataSource { get; set; }
        public string DataIdField { get { return Get("DataIdField"); } set { ViewState["DataIdField"] = value; } }
        public string DataTextField { get { return Get("DataTextField"); } set { ViewState["DataTextField"] = value; } }
        public string DataStartField { get { return Get("DataStartField"); } set { ViewState["DataStartField"] = value; } }
        public string DataEndField { get { return Get("DataEndField"); } set { ViewState["DataEndField"] = value; } }
        public string DataResourceField { get { return Get("DataResourceField"); } set { ViewState["DataResourceField"] = value; } }
        public DateTime StartDate { get { return (DateTime)(ViewState["StartDate"] ?? DateTime.Today); } set { ViewState["StartDate"] = value; } }
        public int Days { get { return (int)(ViewState["Days"] ?? 1); } set { ViewState["Days"] = value; } }
        /// <summary>Minutes per time cell.</summary>
        public int CellDuration { get { return (int)(ViewState["CellDuration"] ?? 60); } set { ViewState["CellDuration"] = value; } }
        public EventClickHandling EventClickHandling { get { return (EventClickHandling)(ViewState["ECH"] ?? EventClickHandling.PostBack); } set { ViewState["ECH"] = value; } }
        public TimeRangeSelectedHandling TimeRangeSelectedHandling { get { return (TimeRangeSelectedHandling)(ViewState["TRSH"] ?? TimeRangeSelectedHandling.PostBack); } set { ViewState["TRSH"] = value; } }

        public event EventClickEventHandler EventClick;
        public event TimeRangeSelectedEventHandler TimeRangeSelected;

        string Get(string key) { return (string)ViewState[key] ?? ""; }

        int Duration { get { return CellDuration > 0 ? CellDuration : 60; } }

        // The bound events, kept in ViewState as id, text, resource, start ticks, end ticks.
        string[] Bound { get { return (string[])ViewState["E"] ?? new string[0]; } }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            IEnumerable items = DataSource is IListSource ? ((IListSource)DataSource).GetList() : DataSource as IEnumerable;
            List<string> ev = new List<string>();
            if (items != null)
                foreach (object o in items)
                {
                    ev.Add(Field(o, DataIdField));
                    ev.Add(Field(o, DataTextField));
                    ev.Add(Field(o, DataResourceField));
                    ev.Add(Convert.ToDateTime(DataBinder.GetPropertyValue(o, DataStartField)).Ticks.ToString(CultureInfo.InvariantCulture));
                    ev.Add(Convert.ToDateTime(DataBinder.GetPropertyValue(o, DataEndField)).Ticks.ToString(CultureInfo.InvariantCulture));
                }
            ViewState["E"] = ev.ToArray();
        }

        static string Field(object o, string name)
        {
            return name == "" ? "" : Convert.ToString(DataBinder.GetPropertyValue(o, name), CultureInfo.InvariantCulture);
        }

        protected override object SaveViewState()
        {
            string[] r = new string[resources.Count * 2];
            for (int i = 0; i < resources.Count; i++) { r[2 * i] = resources[i].Name; r[2 * i + 1] = resources[i].Value; }
            ViewState["R"] = r;
            return base.SaveViewState();
        }

        protected override void LoadViewState(object state)
        {
            base.LoadViewState(state);
            string[] r = ViewState["R"] as string[];
            if (r == null) return;
            resources.Clear();
            for (int i = 0; i + 1 < r.Length; i += 2) resources.Add(new Resource(r[i], r[i + 1]));
        }

        public void RaisePostBackEvent(string arg)
        {
            Page.ClientScript.ValidateEvent(UniqueID, arg);
            if (arg.StartsWith("E:") && EventClick != null)
                EventClick(this, new EventClickEventArgs(arg.Substring(2)));
            else if (arg.StartsWith("T:") && TimeRangeSelected != null)
            {
                string[] p = arg.Split(new[] { ':' }, 3);
                // Unlike the real scheduler, where the user can drag over several cells, a
                // selection here is always one cell. With CellDuration 60, cell index 2 gives
                // Start two hours after StartDate and End one hour after that.
                DateTime start = StartDate.AddMinutes(int.Parse(p[1]) * Duration);
                TimeRangeSelected(this, new TimeRangeSelectedEventArgs(start, start.AddMinutes(Duration), p[2]));
            }
        }

        string Click(string arg)
        {
            return " onclick=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, arg, true)) + "\"";
        }

        protected override void AddAttributesToRender(HtmlTextWriter w)
        {
            w.AddStyleAttribute("border-collapse", "collapse");
            base.AddAttributesToRender(w);
        }

        /// <summary>
        /// Writes the whole scheduler as a server-side HTML table with postback links, whereas
        /// DayPilot draws its scheduler in the browser with its own script.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter w)
        {
            const string cellStyle = "border:1px solid #ccc;padding:2px;min-width:2.5em;";
            int dur = Duration, n = Math.Max(1, Days * 1440 / dur);
            DateTime from = StartDate;
            w.Write("<tr><th></th>");
            for (int c = 0; c < n; c++)
            {
                DateTime t = from.AddMinutes(c * dur);
                w.Write("<th style=\"" + cellStyle + "\">" + (Days > 1 && t.TimeOfDay == TimeSpan.Zero ? t.ToString("dd-MM ") : "") + t.ToString("HH:mm") + "</th>");
            }
            w.Write("</tr>");

            string[] ev = Bound;
            int[] span = new int[ev.Length / 5];
            foreach (Resource r in resources)
            {
                // Each lane is a table row: 0 = free cell, k + 1 = event k starts here, -1 = covered by an event.
                List<int[]> lanes = new List<int[]>();
                for (int k = 0; k < span.Length; k++)
                {
                    if (ev[5 * k + 2] != r.Value) continue;
                    double a0 = (new DateTime(long.Parse(ev[5 * k + 3])) - from).TotalMinutes / dur;
                    double b0 = (new DateTime(long.Parse(ev[5 * k + 4])) - from).TotalMinutes / dur;
                    if (b0 <= 0 || a0 >= n) continue;
                    int a = Math.Max(0, (int)Math.Floor(a0)), b = Math.Min(n - 1, Math.Max(a, (int)Math.Ceiling(b0) - 1));
                    int[] lane = lanes.Find(l => Array.FindIndex(l, a, b - a + 1, v => v != 0) < 0);
                    if (lane == null) lanes.Add(lane = new int[n]);
                    lane[a] = k + 1;
                    for (int c = a + 1; c <= b; c++) lane[c] = -1;
                    span[k] = b - a + 1;
                }
                if (lanes.Count == 0) lanes.Add(new int[n]);
                for (int l = 0; l < lanes.Count; l++)
                {
                    w.Write("<tr>");
                    if (l == 0)
                        w.Write("<th rowspan=\"" + lanes.Count + "\" style=\"" + cellStyle + "text-align:left\">" + HttpUtility.HtmlEncode(r.Name) + "</th>");
                    for (int c = 0; c < n; c++)
                    {
                        int v = lanes[l][c];
                        if (v == 0)
                            w.Write("<td style=\"" + cellStyle + "\"" + (TimeRangeSelectedHandling == TimeRangeSelectedHandling.PostBack
                                ? Click("T:" + c + ":" + r.Value) + " title=\"" + from.AddMinutes(c * dur).ToString("HH:mm") + "\"" : "") + "></td>");
                        else if (v > 0)
                            w.Write("<td colspan=\"" + span[v - 1] + "\" style=\"" + cellStyle + "\"><div style=\"background:#bcd;padding:2px\"" +
                                (EventClickHandling == EventClickHandling.PostBack ? Click("E:" + ev[5 * (v - 1)]) : "") + ">" +
                                HttpUtility.HtmlEncode(ev[5 * (v - 1) + 1]) + "</div></td>");
                    }
                    w.Write("</tr>");
                }
            }
        }
    }
}
