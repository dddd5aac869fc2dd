/*
 * Master page for the configuration pages. During Init it passes itself to
 * KCMasterPageContext.Fill, while the database context, settings, current user and role are plain
 * properties backed by fields, with no logic of their own, for other code to set and read.
 */
using NorneRia.Classes;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NorneRia
{
    public partial class ConfigPages : System.Web.UI.MasterPage, IKCMasterPage
    {
        protected void Page_Init(object sender, System.EventArgs e)
        {
            // Init runs before the Load stage of this master and its content page, so anything
            // Fill assigns is there by the time those Load handlers run.
            KCMasterPageContext.Fill(this);
        }

        private KCDataDataContext _Database;
        public KCDataDataContext Database
        {
            get
            {
                return _Database;
            }
            set
            {
                _Database = value;
            }
        }

        private DBSettings _DatabaseSettings;
        public DBSettings DatabaseSettings
        {
            get
            {
                return _DatabaseSettings;
            }
            set
            {
                _DatabaseSettings = value;
            }
        }

        private User _CurrentUser;
        public User CurrentUser
        {
            get
            {
                return _CurrentUser;
            }
            set
            {
                _CurrentUser = value;
            }
        }

        private Role _CurrentUserRole;
        public Role CurrentUserRole
        {
            get
            {
                return _CurrentUserRole;
            }
            set
            {
                _CurrentUserRole = value;
            }
        }
    }
}
