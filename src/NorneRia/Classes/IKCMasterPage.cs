using System.Linq;

namespace NorneRia.Classes
{
    /// <summary>
    /// The values a master page hands its pages and controls.
    /// </summary>
    public interface IKCMasterPage
    {
        KCDataDataContext Database { get; set; }
        DBSettings DatabaseSettings { get; set; }
        User CurrentUser { get; set; }
        Role CurrentUserRole { get; set; }
    }

    internal static class KCMasterPageContext
    {
        /// <summary>
        /// Fills the master's values in its Init, before the content page's Page_Load reads them:
        /// the logged-in user and role, or a new unsaved user with the default role for nobody.
        /// </summary>
        internal static void Fill(IKCMasterPage master)
        {
            master.Database = WebHelpers.CreateDataContext();
            master.DatabaseSettings = new DBSettings(master.Database);
            int userId = LoginSession.Current.UserId;
            master.CurrentUser = master.Database.Users.Where(u => u.ID == userId && userId != 0).FirstOrDefault() ?? new User();
            master.CurrentUserRole = master.Database.Roles.Where(r => r.ID == master.CurrentUser.RoleID).FirstOrDefault()
                ?? master.Database.Roles.Where(r => r.IsDefaultRole).FirstOrDefault();
        }
    }
}
