/*
 * Declares named permissions as an enum whose members take implicit integer values from 0 upward,
 * in declaration order.
 */
using System;
using System.Web;

namespace NorneRia.Classes
{
    #region RolePermission Enum

    public enum RolePermission
    {
        CanViewStatus,
        CanRemoteRelease,
        CanViewUsers,
        CanEditUsers,
        CanViewGroups,
        CanEditGroups,
        CanViewKeyCops,
        CanEditKeyCops,
        CanViewKeyConductors,
        CanEditKeyConductors,
        CanSyncKeyConductors,
        CanExecuteInventory,
        CanViewSites,
        CanEditSites,
        CanEditSettings,
        CanEditAlerts,
        CanEditReports,
        CanEditRoles,
        CanViewAllReservations,
        CanEditAllReservations,
        CanViewOwnReservations,
        CanEditOwnReservations,
        CanDelete,
        CanViewOwnProfile,
        CanEditOwnCredentials,
        CanEditOwnProfile,
        CanViewReports,
        CanEditConfig,
        /// <summary>
        /// Add new members after this one, because inserting or reordering shifts the value of
        /// every later member; for example, CanViewStatus is 0 and CanViewReservations is 28.
        /// </summary>
        CanViewReservations
    }

    #endregion
}
