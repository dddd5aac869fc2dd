/*
 * Maps a user row of the dbo.[User] table to an object that LINQ to SQL can query, track and save.
 * Each scalar property wraps a private Storage field. Its setter does nothing when the value is
 * unchanged. Otherwise it raises PropertyChanging before the write and PropertyChanged after it,
 * so a DataContext can record the old state before it is lost. Four EntitySet collections hold the
 * one-to-many associations keyed on ID, and their attach and detach callbacks keep each child's
 * back-reference pointing at this user. One EntityRef holds the Role, and the Role setter keeps
 * that reference, the role's Users collection and RoleID in step.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// The table name is bracketed because USER is a reserved word in T-SQL, and an unquoted name
	/// would not parse in the SQL this mapping produces.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.[User]")]
	public class User : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Holds the primary key; the database assigns it on insert and LINQ to SQL writes it back
		/// here, so a new unsaved user still reads 0.
		/// </summary>
		private int _ID;
		
		private string _Username;
		
		private string _Password;
		
		/// <summary>
		/// A separate nullable SmallInt column, not the key; it has no link to ID in this class.
		/// </summary>
		private System.Nullable<short> _UserID;
		
		private System.Nullable<short> _UserPin;
		
		private string _Description;
		
		private System.Nullable<byte> _Flags;
		
		/// <summary>
		/// Foreign key to Role.ID. The Role setter writes this field directly so the two cannot
		/// disagree; the RoleID setter refuses changes once the Role reference holds a value.
		/// </summary>
		private System.Nullable<int> _RoleID;
		
		private System.Nullable<byte> _StartTime;
		
		private System.Nullable<byte> _EndTime;
		
		private System.Nullable<bool> _Enabled;
		
		private System.Nullable<byte> _Gender;
		
		private System.Nullable<System.DateTime> _BeginContract;
		
		private System.Nullable<System.DateTime> _EndContract;
		
		private string _Phonenumber1;
		
		private string _Phonenumber2;
		
		private string _EMail1;
		
		private string _EMail2;
		
		private string _Address;
		
		private string _Postalcode;
		
		private string _City;
		
		private string _Country;
		
		private string _Language;
		
		private string _Title;
		
		private string _Firstname;
		
		private string _Middlename;
		
		private string _Lastname;
		
		/// <summary>
		/// Image column held as a LINQ Binary; null means no image stored.
		/// </summary>
		private System.Data.Linq.Binary _UserImage;
		
		private string _Swipecard;
		
		private System.Nullable<byte> _MaxPickAllowed;
		
		private System.Nullable<System.DateTime> _AddedOn;
		
		private System.Nullable<int> _AddedBy;
		
		private System.Nullable<System.DateTime> _ModifiedOn;
		
		private System.Nullable<int> _ModifiedBy;
		
		private System.Nullable<System.DateTime> _PasswordChangedOn;
		
		private System.Nullable<int> _PasswordChangedBy;
		
		private System.Nullable<System.DateTime> _LoginErrorOn;
		
		private System.Nullable<int> _LoginErrorCount;
		
		private System.Nullable<System.DateTime> _PasswordExpiresOn;
		
		private System.Nullable<System.DateTime> _PincodeExpiresOn;
		
		/// <summary>
		/// Children whose User_ID matches this ID; filled lazily by the DataContext or by adding
		/// items, which runs attach_Bound_Group_Users.
		/// </summary>
		private EntitySet<Bound_Group_User> _Bound_Group_Users;
		
		private EntitySet<Bound_Site_User> _Bound_Site_Users;
		
		/// <summary>
		/// _Keys and _Keys1 both hold Key rows but through different columns: _Keys matches
		/// Key.AddedBy and _Keys1 matches Key.ModifiedBy, so one Key can appear in the sets of two
		/// different users.
		/// </summary>
		private EntitySet<Key> _Keys;
		
		private EntitySet<Key> _Keys1;
		
		/// <summary>
		/// Single-valued side of the Role association; it reports HasLoadedOrAssignedValue as false
		/// until the role is loaded or assigned, and the RoleID setter checks that flag.
		/// </summary>
		private EntityRef<Role> _Role;
		
    /// <summary>
    /// Wires each collection to its attach and detach callbacks so that adding or removing a child
    /// also updates that child's reference back to this user.
    /// </summary>
    public User()
    {
      this._Bound_Group_Users = new EntitySet<Bound_Group_User>(new Action<Bound_Group_User>(this.attach_Bound_Group_Users), new Action<Bound_Group_User>(this.detach_Bound_Group_Users));
      this._Bound_Site_Users = new EntitySet<Bound_Site_User>(new Action<Bound_Site_User>(this.attach_Bound_Site_Users), new Action<Bound_Site_User>(this.detach_Bound_Site_Users));
      this._Keys = new EntitySet<Key>(new Action<Key>(this.attach_Keys), new Action<Key>(this.detach_Keys));
      this._Keys1 = new EntitySet<Key>(new Action<Key>(this.attach_Keys1), new Action<Key>(this.detach_Keys1));
      // Starts with no loaded or assigned role, which leaves RoleID free to be set directly on a
      // fresh object.
      this._Role = default(EntityRef<Role>);
    }
		
		/// <summary>
		/// AutoSync.OnInsert together with IsDbGenerated means the value sent on insert is ignored
		/// and the database value is read back after insert; the associations below use this ID as
		/// ThisKey.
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
				// Skipping equal values keeps the change tracker from marking the row dirty when
				// nothing changed, for example when a binding re-assigns the same number.
				if ((this._ID != value))
				{
					// Must run before the field changes so a listener snapshotting the object on
					// PropertyChanging sees the old value.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Username", DbType="NVarChar(100)")]
		public string Username
		{
			get
			{
				return this._Username;
			}
			set
			{
				// String != compares content, so assigning an equal string held in another
				// instance raises no events.
				if ((this._Username != value))
				{
					this.SendPropertyChanging();
					this._Username = value;
					this.SendPropertyChanged("Username");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Password", DbType="NVarChar(100)")]
		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				if ((this._Password != value))
				{
					this.SendPropertyChanging();
					this._Password = value;
					this.SendPropertyChanged("Password");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="SmallInt")]
		public System.Nullable<short> UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				// Lifted comparison on Nullable: null and 0 count as different, so changing null
				// to 0 raises both events.
				if ((this._UserID != value))
				{
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserPin", DbType="SmallInt")]
		public System.Nullable<short> UserPin
		{
			get
			{
				return this._UserPin;
			}
			set
			{
				if ((this._UserPin != value))
				{
					this.SendPropertyChanging();
					this._UserPin = value;
					this.SendPropertyChanged("UserPin");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(16)")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Flags", DbType="TinyInt")]
		public System.Nullable<byte> Flags
		{
			get
			{
				return this._Flags;
			}
			set
			{
				if ((this._Flags != value))
				{
					this.SendPropertyChanging();
					this._Flags = value;
					this.SendPropertyChanged("Flags");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoleID", DbType="Int")]
		public System.Nullable<int> RoleID
		{
			get
			{
				return this._RoleID;
			}
			set
			{
				// Only a real change reaches the guard. Example: after user.Role has been read and
				// loaded with ID 3, setting RoleID = 3 is a no-op, while setting RoleID = 5
				// throws.
				if ((this._RoleID != value))
				{
					// Once the Role reference is loaded or assigned, changing the key alone would
					// leave Role pointing at a different row than RoleID, so the change must go
					// through the Role property instead.
					if (this._Role.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RoleID = value;
					this.SendPropertyChanged("RoleID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartTime", DbType="TinyInt")]
		public System.Nullable<byte> StartTime
		{
			get
			{
				return this._StartTime;
			}
			set
			{
				if ((this._StartTime != value))
				{
					this.SendPropertyChanging();
					this._StartTime = value;
					this.SendPropertyChanged("StartTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EndTime", DbType="TinyInt")]
		public System.Nullable<byte> EndTime
		{
			get
			{
				return this._EndTime;
			}
			set
			{
				if ((this._EndTime != value))
				{
					this.SendPropertyChanging();
					this._EndTime = value;
					this.SendPropertyChanged("EndTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit")]
		public System.Nullable<bool> Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				if ((this._Enabled != value))
				{
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Gender", DbType="TinyInt")]
		public System.Nullable<byte> Gender
		{
			get
			{
				return this._Gender;
			}
			set
			{
				if ((this._Gender != value))
				{
					this.SendPropertyChanging();
					this._Gender = value;
					this.SendPropertyChanged("Gender");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BeginContract", DbType="DateTime")]
		public System.Nullable<System.DateTime> BeginContract
		{
			get
			{
				return this._BeginContract;
			}
			set
			{
				if ((this._BeginContract != value))
				{
					this.SendPropertyChanging();
					this._BeginContract = value;
					this.SendPropertyChanged("BeginContract");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EndContract", DbType="DateTime")]
		public System.Nullable<System.DateTime> EndContract
		{
			get
			{
				return this._EndContract;
			}
			set
			{
				if ((this._EndContract != value))
				{
					this.SendPropertyChanging();
					this._EndContract = value;
					this.SendPropertyChanged("EndContract");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Phonenumber1", DbType="NVarChar(16)")]
		public string Phonenumber1
		{
			get
			{
				return this._Phonenumber1;
			}
			set
			{
				if ((this._Phonenumber1 != value))
				{
					this.SendPropertyChanging();
					this._Phonenumber1 = value;
					this.SendPropertyChanged("Phonenumber1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Phonenumber2", DbType="NVarChar(16)")]
		public string Phonenumber2
		{
			get
			{
				return this._Phonenumber2;
			}
			set
			{
				if ((this._Phonenumber2 != value))
				{
					this.SendPropertyChanging();
					this._Phonenumber2 = value;
					this.SendPropertyChanged("Phonenumber2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EMail1", DbType="NVarChar(100)")]
		public string EMail1
		{
			get
			{
				return this._EMail1;
			}
			set
			{
				if ((this._EMail1 != value))
				{
					this.SendPropertyChanging();
					this._EMail1 = value;
					this.SendPropertyChanged("EMail1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EMail2", DbType="NVarChar(100)")]
		public string EMail2
		{
			get
			{
				return this._EMail2;
			}
			set
			{
				if ((this._EMail2 != value))
				{
					this.SendPropertyChanging();
					this._EMail2 = value;
					this.SendPropertyChanged("EMail2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(100)")]
		public string Address
		{
			get
			{
				return this._Address;
			}
			set
			{
				if ((this._Address != value))
				{
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Postalcode", DbType="NVarChar(100)")]
		public string Postalcode
		{
			get
			{
				return this._Postalcode;
			}
			set
			{
				if ((this._Postalcode != value))
				{
					this.SendPropertyChanging();
					this._Postalcode = value;
					this.SendPropertyChanged("Postalcode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_City", DbType="NVarChar(100)")]
		public string City
		{
			get
			{
				return this._City;
			}
			set
			{
				if ((this._City != value))
				{
					this.SendPropertyChanging();
					this._City = value;
					this.SendPropertyChanged("City");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Country", DbType="NVarChar(100)")]
		public string Country
		{
			get
			{
				return this._Country;
			}
			set
			{
				if ((this._Country != value))
				{
					this.SendPropertyChanging();
					this._Country = value;
					this.SendPropertyChanged("Country");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Language", DbType="NVarChar(100)")]
		public string Language
		{
			get
			{
				return this._Language;
			}
			set
			{
				if ((this._Language != value))
				{
					this.SendPropertyChanging();
					this._Language = value;
					this.SendPropertyChanged("Language");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="NVarChar(100)")]
		public string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				if ((this._Title != value))
				{
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Firstname", DbType="NVarChar(100)")]
		public string Firstname
		{
			get
			{
				return this._Firstname;
			}
			set
			{
				if ((this._Firstname != value))
				{
					this.SendPropertyChanging();
					this._Firstname = value;
					this.SendPropertyChanged("Firstname");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Middlename", DbType="NVarChar(100)")]
		public string Middlename
		{
			get
			{
				return this._Middlename;
			}
			set
			{
				if ((this._Middlename != value))
				{
					this.SendPropertyChanging();
					this._Middlename = value;
					this.SendPropertyChanged("Middlename");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Lastname", DbType="NVarChar(100)")]
		public string Lastname
		{
			get
			{
				return this._Lastname;
			}
			set
			{
				if ((this._Lastname != value))
				{
					this.SendPropertyChanging();
					this._Lastname = value;
					this.SendPropertyChanged("Lastname");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the optimistic-concurrency WHERE clause on
		/// update, so a concurrent change to the image does not by itself cause a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserImage", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary UserImage
		{
			get
			{
				return this._UserImage;
			}
			set
			{
				if ((this._UserImage != value))
				{
					this.SendPropertyChanging();
					this._UserImage = value;
					this.SendPropertyChanged("UserImage");
				}
			}
		}
		
		/// <summary>
		/// Nullable string limited to 64 characters by the column type; nothing here enforces that
		/// length before submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Swipecard", DbType="NVarChar(64)")]
		public string Swipecard
		{
			get
			{
				return this._Swipecard;
			}
			set
			{
				if ((this._Swipecard != value))
				{
					this.SendPropertyChanging();
					this._Swipecard = value;
					this.SendPropertyChanged("Swipecard");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaxPickAllowed", DbType="TinyInt")]
		public System.Nullable<byte> MaxPickAllowed
		{
			get
			{
				return this._MaxPickAllowed;
			}
			set
			{
				if ((this._MaxPickAllowed != value))
				{
					this.SendPropertyChanging();
					this._MaxPickAllowed = value;
					this.SendPropertyChanged("MaxPickAllowed");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AddedOn", DbType="DateTime")]
		public System.Nullable<System.DateTime> AddedOn
		{
			get
			{
				return this._AddedOn;
			}
			set
			{
				if ((this._AddedOn != value))
				{
					this.SendPropertyChanging();
					this._AddedOn = value;
					this.SendPropertyChanged("AddedOn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AddedBy", DbType="Int")]
		public System.Nullable<int> AddedBy
		{
			get
			{
				return this._AddedBy;
			}
			set
			{
				if ((this._AddedBy != value))
				{
					this.SendPropertyChanging();
					this._AddedBy = value;
					this.SendPropertyChanged("AddedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedOn", DbType="DateTime")]
		public System.Nullable<System.DateTime> ModifiedOn
		{
			get
			{
				return this._ModifiedOn;
			}
			set
			{
				if ((this._ModifiedOn != value))
				{
					this.SendPropertyChanging();
					this._ModifiedOn = value;
					this.SendPropertyChanged("ModifiedOn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedBy", DbType="Int")]
		public System.Nullable<int> ModifiedBy
		{
			get
			{
				return this._ModifiedBy;
			}
			set
			{
				if ((this._ModifiedBy != value))
				{
					this.SendPropertyChanging();
					this._ModifiedBy = value;
					this.SendPropertyChanged("ModifiedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PasswordChangedOn", DbType="DateTime")]
		public System.Nullable<System.DateTime> PasswordChangedOn
		{
			get
			{
				return this._PasswordChangedOn;
			}
			set
			{
				if ((this._PasswordChangedOn != value))
				{
					this.SendPropertyChanging();
					this._PasswordChangedOn = value;
					this.SendPropertyChanged("PasswordChangedOn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PasswordChangedBy", DbType="Int")]
		public System.Nullable<int> PasswordChangedBy
		{
			get
			{
				return this._PasswordChangedBy;
			}
			set
			{
				if ((this._PasswordChangedBy != value))
				{
					this.SendPropertyChanging();
					this._PasswordChangedBy = value;
					this.SendPropertyChanged("PasswordChangedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoginErrorOn", DbType="DateTime")]
		public System.Nullable<System.DateTime> LoginErrorOn
		{
			get
			{
				return this._LoginErrorOn;
			}
			set
			{
				if ((this._LoginErrorOn != value))
				{
					this.SendPropertyChanging();
					this._LoginErrorOn = value;
					this.SendPropertyChanged("LoginErrorOn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoginErrorCount", DbType="Int")]
		public System.Nullable<int> LoginErrorCount
		{
			get
			{
				return this._LoginErrorCount;
			}
			set
			{
				if ((this._LoginErrorCount != value))
				{
					this.SendPropertyChanging();
					this._LoginErrorCount = value;
					this.SendPropertyChanged("LoginErrorCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PasswordExpiresOn", DbType="DateTime")]
		public System.Nullable<System.DateTime> PasswordExpiresOn
		{
			get
			{
				return this._PasswordExpiresOn;
			}
			set
			{
				if ((this._PasswordExpiresOn != value))
				{
					this.SendPropertyChanging();
					this._PasswordExpiresOn = value;
					this.SendPropertyChanged("PasswordExpiresOn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PincodeExpiresOn", DbType="DateTime")]
		public System.Nullable<System.DateTime> PincodeExpiresOn
		{
			get
			{
				return this._PincodeExpiresOn;
			}
			set
			{
				if ((this._PincodeExpiresOn != value))
				{
					this.SendPropertyChanging();
					this._PincodeExpiresOn = value;
					this.SendPropertyChanged("PincodeExpiresOn");
				}
			}
		}
		
		/// <summary>
		/// Associates this user's ID with Bound_Group_User.User_ID; the setter calls Assign to copy
		/// the given items into the existing set instead of replacing the field, so the attach and
		/// detach callbacks still run.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Bound_Group_User", Storage="_Bound_Group_Users", ThisKey="ID", OtherKey="User_ID")]
		public EntitySet<Bound_Group_User> Bound_Group_Users
		{
			get
			{
				return this._Bound_Group_Users;
			}
			set
			{
				this._Bound_Group_Users.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Bound_Site_User", Storage="_Bound_Site_Users", ThisKey="ID", OtherKey="User_ID")]
		public EntitySet<Bound_Site_User> Bound_Site_Users
		{
			get
			{
				return this._Bound_Site_Users;
			}
			set
			{
				this._Bound_Site_Users.Assign(value);
			}
		}
		
		/// <summary>
		/// Keys whose AddedBy column equals this ID; attaching one sets Key.User.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Key", Storage="_Keys", ThisKey="ID", OtherKey="AddedBy")]
		public EntitySet<Key> Keys
		{
			get
			{
				return this._Keys;
			}
			set
			{
				this._Keys.Assign(value);
			}
		}
		
		/// <summary>
		/// Keys whose ModifiedBy column equals this ID; attaching one sets Key.User1 rather than
		/// Key.User, which is how the two Key sets stay apart.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Key1", Storage="_Keys1", ThisKey="ID", OtherKey="ModifiedBy")]
		public EntitySet<Key> Keys1
		{
			get
			{
				return this._Keys1;
			}
			set
			{
				this._Keys1.Assign(value);
			}
		}
		
		/// <summary>
		/// IsForeignKey marks this side as holding the key, so RoleID is what gets saved and Role
		/// is resolved from it.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_User", Storage="_Role", ThisKey="RoleID", OtherKey="ID", IsForeignKey=true)]
		public Role Role
		{
			get
			{
				return this._Role.Entity;
			}
			set
			{
				// Captures the old role so it can be detached after the reference is cleared.
				Role previousValue = this._Role.Entity;
				// Runs on a real change, and also when the reference was never loaded, so
				// assigning null to an unloaded user still marks it assigned and clears RoleID.
				if (((previousValue != value) 
							|| (this._Role.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before removing from the old role's Users means
						// any re-entrant assignment of Role during that removal finds null and
						// stops at the check above.
						this._Role.Entity = null;
						previousValue.Users.Remove(this);
					}
					this._Role.Entity = value;
					if ((value != null))
					{
						// Adds this user to the new role's Users and copies its key. _RoleID is
						// written directly because the RoleID setter would now throw, since _Role
						// holds an assigned value.
						value.Users.Add(this);
						this._RoleID = value.ID;
					}
					else
					{
						// With no role the foreign key becomes null rather than keeping the old
						// ID, so the saved row matches the reference.
						this._RoleID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Role");
				}
			}
		}
		
		/// <summary>
		/// Raised with an empty property name before any tracked field changes; used to detect that
		/// the object is about to become dirty.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after a change with the name of the property that changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Sends one shared args object with an empty name, so listeners learn only that something
		/// is changing, not what.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds a new args object on each call because each carries the name of the property that
		/// changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called when a Bound_Group_User joins this user's set. It raises PropertyChanging first,
		/// then points the child's User at this object so both sides agree.
		/// </summary>
		private void attach_Bound_Group_Users(Bound_Group_User entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		/// <summary>
		/// Called when a child leaves the set; clearing entity.User detaches it from this user.
		/// </summary>
		private void detach_Bound_Group_Users(Bound_Group_User entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		/// <summary>
		/// Same pattern as the group callbacks, for Bound_Site_User children.
		/// </summary>
		private void attach_Bound_Site_Users(Bound_Site_User entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		/// <summary>
		/// Clears the site child's back-reference when it is removed from Bound_Site_Users.
		/// </summary>
		private void detach_Bound_Site_Users(Bound_Site_User entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		/// <summary>
		/// Links a Key added to Keys through Key.User, the AddedBy side.
		/// </summary>
		private void attach_Keys(Key entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		/// <summary>
		/// Unlinks a Key removed from Keys by clearing Key.User.
		/// </summary>
		private void detach_Keys(Key entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		/// <summary>
		/// Links a Key added to Keys1 through Key.User1, the ModifiedBy side, not Key.User.
		/// </summary>
		private void attach_Keys1(Key entity)
		{
			this.SendPropertyChanging();
			entity.User1 = this;
		}
		
		/// <summary>
		/// Unlinks a Key removed from Keys1 by clearing Key.User1.
		/// </summary>
		private void detach_Keys1(Key entity)
		{
			this.SendPropertyChanging();
			entity.User1 = null;
		}
		
		/// <summary>
		/// A static initializer runs before any instance is built, so this shared args object
		/// already exists when SendPropertyChanging first uses it.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
#pragma warning restore 1591
