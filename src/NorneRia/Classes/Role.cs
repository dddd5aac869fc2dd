/*
 * Maps one row of the dbo.Role table to an object for LINQ to SQL. The attributes on each property
 * name its column, SQL type and nullability, and the private fields hold the values. Each setter
 * returns early when the new value equals the old one; otherwise it raises PropertyChanging,
 * stores the value, then raises PropertyChanged with the property name, so a change tracker can
 * see the edit. The Users set links roles to users through RoleID, and its attach and detach
 * callbacks keep each user's Role reference in step with membership in the set. A nested class
 * holds permission name strings.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Reads and writes go to the table named in this attribute, not to one derived from the class
	/// name, so renaming the class leaves the mapping unchanged.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Role")]
	public class Role : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed on every PropertyChanging. A
		/// listener to that event learns only that some property of this role is about to change,
		/// not which one. Reusing the instance avoids an allocation on each set.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// LINQ to SQL reaches these backing fields through the Storage names in the column
		/// attributes, so renaming a field without updating its Storage string breaks the mapping.
		/// </summary>
		private int _ID;
		
		private string _Name;
		
		private string _Description;
		
		private bool _IsDefaultRole;
		
		private bool _CanViewStatus;
		
		private bool _CanRemoteRelease;
		
		private bool _CanViewUsers;
		
		private bool _CanEditUsers;
		
		private bool _CanViewGroups;
		
		private bool _CanEditGroups;
		
		private bool _CanViewKeyCops;
		
		private bool _CanEditKeyCops;
		
		private bool _CanViewKeyConductors;
		
		private bool _CanEditKeyConductors;
		
		private bool _CanSyncKeyConductors;
		
		private bool _CanExecuteInventory;
		
		private bool _CanViewSites;
		
		private bool _CanEditSites;
		
		private bool _CanEditSettings;
		
		private bool _CanEditAlerts;
		
		private bool _CanEditReports;
		
		private bool _CanEditRoles;
		
		private bool _CanViewAllReservations;
		
		private bool _CanEditAllReservations;
		
		private bool _CanViewOwnReservations;
		
		private bool _CanEditOwnReservations;
		
		private bool _CanDelete;
		
		private bool _CanViewOwnProfile;
		
		private bool _CanEditOwnCredentials;
		
		private bool _CanEditOwnProfile;
		
		private bool _CanViewReports;
		
		/// <summary>
		/// A byte covers 0 to 255, the same range as the TinyInt column, so any stored value fits
		/// without conversion.
		/// </summary>
		private byte _RoleLevel;

		/// <summary>
		/// Holds the users whose RoleID points to this role. It is created once in the constructor
		/// and never replaced, because the Users setter copies into it.
		/// </summary>
		private EntitySet<User> _Users;

		public Role()
		{
			// The two callbacks run when a user is added to or removed from the set, so they must
			// be wired here before any user can be attached.
			this._Users = new EntitySet<User>(new Action<User>(this.attach_Users), new Action<User>(this.detach_Users));
		}
		
		/// <summary>
		/// The database fills this identity column on insert, and AutoSync.OnInsert copies the new
		/// key back into _ID. A new role therefore reads 0 until it has been submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// An equal value returns without raising events, so assigning the same ID twice
				// marks nothing as changed.
				if ((this._ID != value))
				{
					// PropertyChanging is raised before the field is written, so a listener can
					// still see the old value.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// The setter accepts null and any length. The NOT NULL and 50-character limits exist only
		/// in the column definition.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// For strings, != compares text rather than references, so assigning an equal
				// string, or null over null, raises no events.
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		/// <summary>
		/// Optional column: neither CanBeNull=false nor NOT NULL is set, so null is a valid stored
		/// value here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		/// <summary>
		/// Bit NOT NULL maps to a plain bool. A new Role starts with false for this flag and for
		/// every permission flag below until a setter runs or a row is loaded.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsDefaultRole", DbType="Bit NOT NULL")]
		public bool IsDefaultRole
		{
			get
			{
				return this._IsDefaultRole;
			}
			set
			{
				if ((this._IsDefaultRole != value))
				{
					this.SendPropertyChanging();
					this._IsDefaultRole = value;
					this.SendPropertyChanged("IsDefaultRole");
				}
			}
		}
		
		/// <summary>
		/// Each Can... property from here on follows the same pattern on its own Bit column. The
		/// flag is only stored and reported; nothing in this class checks it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewStatus", DbType="Bit NOT NULL")]
		public bool CanViewStatus
		{
			get
			{
				return this._CanViewStatus;
			}
			set
			{
				if ((this._CanViewStatus != value))
				{
					this.SendPropertyChanging();
					this._CanViewStatus = value;
					this.SendPropertyChanged("CanViewStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanRemoteRelease", DbType="Bit NOT NULL")]
		public bool CanRemoteRelease
		{
			get
			{
				return this._CanRemoteRelease;
			}
			set
			{
				if ((this._CanRemoteRelease != value))
				{
					this.SendPropertyChanging();
					this._CanRemoteRelease = value;
					this.SendPropertyChanged("CanRemoteRelease");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewUsers", DbType="Bit NOT NULL")]
		public bool CanViewUsers
		{
			get
			{
				return this._CanViewUsers;
			}
			set
			{
				if ((this._CanViewUsers != value))
				{
					this.SendPropertyChanging();
					this._CanViewUsers = value;
					this.SendPropertyChanged("CanViewUsers");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditUsers", DbType="Bit NOT NULL")]
		public bool CanEditUsers
		{
			get
			{
				return this._CanEditUsers;
			}
			set
			{
				if ((this._CanEditUsers != value))
				{
					this.SendPropertyChanging();
					this._CanEditUsers = value;
					this.SendPropertyChanged("CanEditUsers");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewGroups", DbType="Bit NOT NULL")]
		public bool CanViewGroups
		{
			get
			{
				return this._CanViewGroups;
			}
			set
			{
				if ((this._CanViewGroups != value))
				{
					this.SendPropertyChanging();
					this._CanViewGroups = value;
					this.SendPropertyChanged("CanViewGroups");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditGroups", DbType="Bit NOT NULL")]
		public bool CanEditGroups
		{
			get
			{
				return this._CanEditGroups;
			}
			set
			{
				if ((this._CanEditGroups != value))
				{
					this.SendPropertyChanging();
					this._CanEditGroups = value;
					this.SendPropertyChanged("CanEditGroups");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewKeyCops", DbType="Bit NOT NULL")]
		public bool CanViewKeyCops
		{
			get
			{
				return this._CanViewKeyCops;
			}
			set
			{
				if ((this._CanViewKeyCops != value))
				{
					this.SendPropertyChanging();
					this._CanViewKeyCops = value;
					this.SendPropertyChanged("CanViewKeyCops");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditKeyCops", DbType="Bit NOT NULL")]
		public bool CanEditKeyCops
		{
			get
			{
				return this._CanEditKeyCops;
			}
			set
			{
				if ((this._CanEditKeyCops != value))
				{
					this.SendPropertyChanging();
					this._CanEditKeyCops = value;
					this.SendPropertyChanged("CanEditKeyCops");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewKeyConductors", DbType="Bit NOT NULL")]
		public bool CanViewKeyConductors
		{
			get
			{
				return this._CanViewKeyConductors;
			}
			set
			{
				if ((this._CanViewKeyConductors != value))
				{
					this.SendPropertyChanging();
					this._CanViewKeyConductors = value;
					this.SendPropertyChanged("CanViewKeyConductors");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditKeyConductors", DbType="Bit NOT NULL")]
		public bool CanEditKeyConductors
		{
			get
			{
				return this._CanEditKeyConductors;
			}
			set
			{
				if ((this._CanEditKeyConductors != value))
				{
					this.SendPropertyChanging();
					this._CanEditKeyConductors = value;
					this.SendPropertyChanged("CanEditKeyConductors");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanSyncKeyConductors", DbType="Bit NOT NULL")]
		public bool CanSyncKeyConductors
		{
			get
			{
				return this._CanSyncKeyConductors;
			}
			set
			{
				if ((this._CanSyncKeyConductors != value))
				{
					this.SendPropertyChanging();
					this._CanSyncKeyConductors = value;
					this.SendPropertyChanged("CanSyncKeyConductors");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanExecuteInventory", DbType="Bit NOT NULL")]
		public bool CanExecuteInventory
		{
			get
			{
				return this._CanExecuteInventory;
			}
			set
			{
				if ((this._CanExecuteInventory != value))
				{
					this.SendPropertyChanging();
					this._CanExecuteInventory = value;
					this.SendPropertyChanged("CanExecuteInventory");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewSites", DbType="Bit NOT NULL")]
		public bool CanViewSites
		{
			get
			{
				return this._CanViewSites;
			}
			set
			{
				if ((this._CanViewSites != value))
				{
					this.SendPropertyChanging();
					this._CanViewSites = value;
					this.SendPropertyChanged("CanViewSites");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditSites", DbType="Bit NOT NULL")]
		public bool CanEditSites
		{
			get
			{
				return this._CanEditSites;
			}
			set
			{
				if ((this._CanEditSites != value))
				{
					this.SendPropertyChanging();
					this._CanEditSites = value;
					this.SendPropertyChanged("CanEditSites");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditSettings", DbType="Bit NOT NULL")]
		public bool CanEditSettings
		{
			get
			{
				return this._CanEditSettings;
			}
			set
			{
				if ((this._CanEditSettings != value))
				{
					this.SendPropertyChanging();
					this._CanEditSettings = value;
					this.SendPropertyChanged("CanEditSettings");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditAlerts", DbType="Bit NOT NULL")]
		public bool CanEditAlerts
		{
			get
			{
				return this._CanEditAlerts;
			}
			set
			{
				if ((this._CanEditAlerts != value))
				{
					this.SendPropertyChanging();
					this._CanEditAlerts = value;
					this.SendPropertyChanged("CanEditAlerts");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditReports", DbType="Bit NOT NULL")]
		public bool CanEditReports
		{
			get
			{
				return this._CanEditReports;
			}
			set
			{
				if ((this._CanEditReports != value))
				{
					this.SendPropertyChanging();
					this._CanEditReports = value;
					this.SendPropertyChanged("CanEditReports");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditRoles", DbType="Bit NOT NULL")]
		public bool CanEditRoles
		{
			get
			{
				return this._CanEditRoles;
			}
			set
			{
				if ((this._CanEditRoles != value))
				{
					this.SendPropertyChanging();
					this._CanEditRoles = value;
					this.SendPropertyChanged("CanEditRoles");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewAllReservations", DbType="Bit NOT NULL")]
		public bool CanViewAllReservations
		{
			get
			{
				return this._CanViewAllReservations;
			}
			set
			{
				if ((this._CanViewAllReservations != value))
				{
					this.SendPropertyChanging();
					this._CanViewAllReservations = value;
					this.SendPropertyChanged("CanViewAllReservations");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditAllReservations", DbType="Bit NOT NULL")]
		public bool CanEditAllReservations
		{
			get
			{
				return this._CanEditAllReservations;
			}
			set
			{
				if ((this._CanEditAllReservations != value))
				{
					this.SendPropertyChanging();
					this._CanEditAllReservations = value;
					this.SendPropertyChanged("CanEditAllReservations");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewOwnReservations", DbType="Bit NOT NULL")]
		public bool CanViewOwnReservations
		{
			get
			{
				return this._CanViewOwnReservations;
			}
			set
			{
				if ((this._CanViewOwnReservations != value))
				{
					this.SendPropertyChanging();
					this._CanViewOwnReservations = value;
					this.SendPropertyChanged("CanViewOwnReservations");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditOwnReservations", DbType="Bit NOT NULL")]
		public bool CanEditOwnReservations
		{
			get
			{
				return this._CanEditOwnReservations;
			}
			set
			{
				if ((this._CanEditOwnReservations != value))
				{
					this.SendPropertyChanging();
					this._CanEditOwnReservations = value;
					this.SendPropertyChanged("CanEditOwnReservations");
				}
			}
		}
		
		/// <summary>
		/// A single delete flag, not split by area like the view and edit pairs above it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanDelete", DbType="Bit NOT NULL")]
		public bool CanDelete
		{
			get
			{
				return this._CanDelete;
			}
			set
			{
				if ((this._CanDelete != value))
				{
					this.SendPropertyChanging();
					this._CanDelete = value;
					this.SendPropertyChanged("CanDelete");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewOwnProfile", DbType="Bit NOT NULL")]
		public bool CanViewOwnProfile
		{
			get
			{
				return this._CanViewOwnProfile;
			}
			set
			{
				if ((this._CanViewOwnProfile != value))
				{
					this.SendPropertyChanging();
					this._CanViewOwnProfile = value;
					this.SendPropertyChanged("CanViewOwnProfile");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditOwnCredentials", DbType="Bit NOT NULL")]
		public bool CanEditOwnCredentials
		{
			get
			{
				return this._CanEditOwnCredentials;
			}
			set
			{
				if ((this._CanEditOwnCredentials != value))
				{
					this.SendPropertyChanging();
					this._CanEditOwnCredentials = value;
					this.SendPropertyChanged("CanEditOwnCredentials");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanEditOwnProfile", DbType="Bit NOT NULL")]
		public bool CanEditOwnProfile
		{
			get
			{
				return this._CanEditOwnProfile;
			}
			set
			{
				if ((this._CanEditOwnProfile != value))
				{
					this.SendPropertyChanging();
					this._CanEditOwnProfile = value;
					this.SendPropertyChanged("CanEditOwnProfile");
				}
			}
		}
		
		/// <summary>
		/// The column name matches this property, but Permission.CanViewReports below holds a
		/// different string, so the two are not interchangeable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CanViewReports", DbType="Bit NOT NULL")]
		public bool CanViewReports
		{
			get
			{
				return this._CanViewReports;
			}
			set
			{
				if ((this._CanViewReports != value))
				{
					this.SendPropertyChanging();
					this._CanViewReports = value;
					this.SendPropertyChanged("CanViewReports");
				}
			}
		}
		
		/// <summary>
		/// Compared with != like the other value types. No range beyond the byte type itself is
		/// enforced here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoleLevel", DbType="TinyInt NOT NULL")]
		public byte RoleLevel
		{
			get
			{
				return this._RoleLevel;
			}
			set
			{
				if ((this._RoleLevel != value))
				{
					this.SendPropertyChanging();
					this._RoleLevel = value;
					this.SendPropertyChanged("RoleLevel");
				}
			}
		}
		
		/// <summary>
		/// One-to-many link: this role's ID is matched against each user's RoleID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_User", Storage="_Users", ThisKey="ID", OtherKey="RoleID")]
		public EntitySet<User> Users
		{
			get
			{
				return this._Users;
			}
			set
			{
				// Assign copies the given users into the existing set instead of swapping the
				// reference, so the attach and detach callbacks wired in the constructor stay in
				// effect.
				this._Users.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Every setter and both user callbacks call this before anything changes. With no
		/// subscriber it does nothing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds new arguments on each call, so listeners receive the exact property name, unlike
		/// the shared empty arguments used for PropertyChanging.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a user enters Users. It first announces a change on this role, then points the
		/// user's Role at this role so both sides of the link agree.
		/// </summary>
		private void attach_Users(User entity)
		{
			this.SendPropertyChanging();
			entity.Role = this;
		}
		
		/// <summary>
		/// Mirror of attach_Users: when a user leaves the set, its Role is set to null.
		/// </summary>
		private void detach_Users(User entity)
		{
			this.SendPropertyChanging();
			entity.Role = null;
		}

		/// <summary>
		/// Permission names as MenuItem checks them.
		/// </summary>
		public static class Permission
		{
			/// <summary>
			/// These values are not the names of this class's properties. CanLicense, CanSetupAPIs
			/// and CanChangeReservationSettings share one string, so a string comparison on any of
			/// them gives the same result as on the others.
			/// </summary>
			public const string CanViewReports = "ReportsCanView";
			/// <summary>
			/// Uses the view form of the settings name, while the three constants below use the
			/// edit form.
			/// </summary>
			public const string CanViewConfig = "SettingsCanView";
			public const string CanLicense = "SettingsCanEdit";
			public const string CanSetupAPIs = "SettingsCanEdit";
			public const string CanChangeReservationSettings = "SettingsCanEdit";
		}
	}
}
