/*
 * Fills a drop-down from a fixed list of culture names at init and preselects the one matching the
 * page's UI culture. Page_Load takes the data context and current user from the master page. When
 * the selection changes, the handler saves the choice on a logged-in user's record and in session,
 * sets the page cultures and redirects to the same path so the page reloads in the new language.
 * NativeCulture only capitalises the first letter of the native name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;
using System.Globalization;
using NorneRia.Classes;
using NLog;

namespace NorneRia.Controls
{
    public partial class LanguageSelector : System.Web.UI.UserControl
    {
        static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each entry is passed to the CultureInfo constructor, so each must be a culture name it
        /// accepts.
        /// </summary>
        internal static string[] languageCodes = new string[] {
            EncodedStringTable.GetEntry(23237), EncodedStringTable.GetEntry(23247), EncodedStringTable.GetEntry(23217), EncodedStringTable.GetEntry(23227), EncodedStringTable.GetEntry(23229)
        };

        internal class NativeCulture : System.Globalization.CultureInfo
        {
            public NativeCulture(string name) : base(name)
            {

            }
            /// <summary>
            /// Capitalises only the first character, so "deutsch" becomes "Deutsch" and a
            /// one-character name is fully uppercased; null or empty names are returned unchanged,
            /// and any exception falls back to the base name.
            /// </summary>
            public override string NativeName
            {
                get
                {
                    string rt;
                    try
                    {
                        var native = base.NativeName;
                        if (String.IsNullOrEmpty(native)) rt = native;
                        else rt = native.Length==1 ? native.ToUpper(): char.ToUpper(native[0]) + native.Substring(1);
                    }
                    catch (Exception ) { rt = base.NativeName; }
                    return rt;
                }
            }
        }
        KCDataDataContext db;
        DBSettings dbs;
        User user;
        Role role;
        protected void Page_Init(object sender, EventArgs e)
        {
            // clean the items
            ddlLang.Items.Clear();
            foreach (var l in languageCodes)
            {
                // The item text uses DisplayName, not the capitalised NativeName.
                NativeCulture culture = new NativeCulture(l);
                var li = new ListItem();
                li.Text = culture.DisplayName;

                li.Value = culture.Name;
                ddlLang.Items.Add(li);

                // Clearing every item before selecting this one keeps a single selection, since a
                // DropDownList allows only one selected item.
                if (culture.DisplayName == Page.UICulture || culture.Name == Page.UICulture)
                {
                    foreach (ListItem item in ddlLang.Items) item.Selected = false;
                    li.Selected = true;
                }

            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The cast throws if the page's master does not implement IKCMasterPage.
            IKCMasterPage master = (IKCMasterPage)Page.Master;
            db = master.Database;
            dbs = master.DatabaseSettings;
            user = master.CurrentUser;
            role = master.CurrentUserRole;
        }

        protected void ddlLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            CultureInfo culture = null;

            // ensure we have a specific
            // culture for the currency and short date formatting to work
            CultureInfo ci = CultureInfo.GetCultureInfo(ddlLang.SelectedItem.Value);  // start with what we have
            // A neutral name such as "fr" is replaced by the first specific culture whose parent
            // is "fr", taken in the order GetCultures returns them.
            if (ci.IsNeutralCulture)
            {
                foreach (CultureInfo specific in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                    if (specific.Parent.Name == ci.Name)
                    {
                        culture = specific;
                        break;
                    }
            }
            else
                culture = ci;
            // Only a user with a positive ID is saved to the database; others keep the choice in
            // session only.
            if (user!=null && user.ID>0)
            {
                user.Language = ddlLang.SelectedItem.Value;

                // update data
                db.SubmitChanges();
            }

            // keep these to keep your changes after reload
            Session.Add(EncodedStringTable.GetEntry(25597), culture.Name);
            // The specific culture drives number and date formatting, while the selected name
            // drives UI resources.
            Session.Add(EncodedStringTable.GetEntry(25579), ci.Name);
            Page.Culture = culture.Name;
            Page.UICulture = ci.Name;
            
            // Passing false stops Redirect from aborting the thread; CompleteRequest then skips
            // the remaining pipeline steps.
            Response.Redirect(Request.Url.AbsolutePath, false);
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
