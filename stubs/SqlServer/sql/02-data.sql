-- First data: a default role with no rights, the administrator role with every right, the
-- administrator (log in as admin / admin; a plain stored password is compared as it is) bound to
-- the one site, and the settings the code reads. No licence key: the licence check stays closed.
INSERT INTO dbo."Role" ("Name", "Description", "IsDefaultRole") VALUES ('User', 'Default role, no rights', 1);

INSERT INTO dbo."Role" ("Name", "Description", "IsDefaultRole",
    "CanViewStatus", "CanRemoteRelease", "CanViewUsers", "CanEditUsers", "CanViewGroups", "CanEditGroups",
    "CanViewKeyCops", "CanEditKeyCops", "CanViewKeyConductors", "CanEditKeyConductors", "CanSyncKeyConductors",
    "CanExecuteInventory", "CanViewSites", "CanEditSites", "CanEditSettings", "CanEditAlerts", "CanEditReports",
    "CanEditRoles", "CanViewAllReservations", "CanEditAllReservations", "CanViewOwnReservations",
    "CanEditOwnReservations", "CanDelete", "CanViewOwnProfile", "CanEditOwnCredentials", "CanEditOwnProfile",
    "CanViewReports")
VALUES ('Administrator', 'Every right', 0,
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);

INSERT INTO dbo."User" ("Username", "Password", "UserID", "Description", "Flags", "RoleID", "StartTime", "EndTime", "Enabled")
SELECT 'admin', 'admin', 1, 'Administrator', 127, "ID", 0, 23, 1 FROM dbo."Role" WHERE "Name" = 'Administrator';

INSERT INTO dbo."Site" ("Name") VALUES ('Main site');

INSERT INTO dbo."Bound_Site_User" ("User_ID", "Site_ID")
SELECT u."ID", s."ID" FROM dbo."User" u, dbo."Site" s WHERE u."Username" = 'admin' AND s."Name" = 'Main site';

INSERT INTO dbo."Setting" ("Name", "Value") VALUES
    ('LastDatabaseChange', to_char(localtimestamp, 'YYYY-MM-DD HH24:MI:SS.MS')),
    ('USE_ENCRYPT_PASSWORD', 'ENABLED'),
    ('USER_COMPLEXITY_REGEX', ''),
    ('USER_PASSWORD_EXPIRE_DAYS', '0'),
    ('USER_PINCODE_EXPIRE_DAYS', '0'),
    ('Inventory-Session-Time-Minutes', '30'),
    ('ReservationEnabled', 'ENABLED'),
    ('ReservationMode', 'ONLINE'),
    ('MailServerFromAddress', 'norneria@localhost'),
    ('AlertDefaultMailTo', 'admin@localhost'),
    ('RegMgrEnableUserSwitching', 'DISABLED'),
    ('RegMgrAutoPrintReport', 'DISABLED'),
    ('RegMgrSendReportByEmail', 'DISABLED');
