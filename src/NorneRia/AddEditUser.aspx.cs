/*
 * Fills the page's role and site lists from the master's data context, each ordered by Name.
 */
using System;
using System.Linq;
using System.Web.UI;
using NorneRia.Classes;

namespace NorneRia {

    public partial class AddEditUser : Page {

        protected void Page_Load(object sender, EventArgs e) {
            // Postbacks skip binding, so the lists and the items chosen in them are not reset.
            if (IsPostBack) return;
            KCDataDataContext db = ((IKCMasterPage)Master).Database;
            ddlRole.DataSource = db.Roles.OrderBy(r => r.Name).ToList();
            ddlRole.DataBind();
            BoundSiteIDs.DataSource = db.Sites.OrderBy(s => s.Name).ToList();
            BoundSiteIDs.DataBind();
        }
    }
}
