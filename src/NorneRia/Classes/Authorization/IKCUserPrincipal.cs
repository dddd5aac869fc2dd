/*
 * Adds a numeric user ID and a user name to IPrincipal.
 */
using System.Security.Principal;

namespace NorneRia.Classes.Authorization
{
    public interface IKCUserPrincipal : IPrincipal
    {
        #region Properties

        int UserID { get; }
        string UserName { get; }

        #endregion

    }
}
