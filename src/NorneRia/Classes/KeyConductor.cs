/*
 * Maps one row of the dbo.KeyConductor table to an object that LINQ to SQL can load, track and
 * write back. Each mapped column has a private backing field and a public property. Each setter
 * raises PropertyChanging before the write and PropertyChanged after it, so a tracking context can
 * snapshot the old state. The object links to one Site through the SiteID column and to many
 * Bound_KeyConductor_KeyChain rows through their KeyConductor_ID. The Site setter and the
 * collection callbacks keep both ends of each link in step. Plain nullable fields use null for a
 * column with no value.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace NorneRia.Classes
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.KeyConductor")]
	public class KeyConductor : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance is passed for every PropertyChanging event, with an empty property
		/// name, so a handler can't tell which property is about to change; it can only tell that
		/// the object is about to become dirty.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _SiteID;
		
		private System.Nullable<byte> _Slots;
		
		private System.Nullable<byte> _InterfaceType;
		
		private System.Nullable<byte> _LoginMethod;
		
		private System.Nullable<byte> _TimeoutWarning;
		
		private System.Nullable<byte> _TimeoutRelease;
		
		private System.Nullable<byte> _TimeoutLogin;
		
		private string _BeepKey;
		
		private string _BeepTimeout;
		
		private string _BeepWarning;
		
		private System.Nullable<byte> _DateTimeFormat;
		
		private System.Nullable<byte> _DateTimeSync;
		
		private string _Name;
		
		private string _Description;
		
		private string _Location;
		
		private System.Nullable<bool> _Enabled;
		
		private string _KCID;
		
		private string _Hostname;
		
		private System.Nullable<int> _Hostport;
		
		private System.Nullable<byte> _DoorEnabled;
		
		private System.Nullable<byte> _PickOptions;
		
		private System.Nullable<byte> _ReturnOptions;
		
		private System.Nullable<byte> _ShowStandbyScreen;
		
		private System.Nullable<byte> _SolviRioSorting;
		
		private System.Nullable<byte> _LoginReader;
		
		private System.Nullable<System.DateTime> _LastLiveView;
		
		private System.Nullable<System.DateTime> _NextLiveView;
		
		private System.Nullable<System.DateTime> _LastLog;
		
		private System.Nullable<System.DateTime> _NextLog;
		
		private System.Nullable<System.DateTime> _LastSync;
		
		private System.Nullable<System.DateTime> _NextSync;
		
		/// <summary>
		/// Holds the child rows whose KeyConductor_ID equals this ID; the constructor wires it to
		/// the attach/detach callbacks below.
		/// </summary>
		private EntitySet<Bound_KeyConductor_KeyChain> _Bound_KeyConductor_KeyChains;
		
		/// <summary>
		/// Holds the parent Site; SiteID stores the same link as a raw key, and the two must agree.
		/// </summary>
		private EntityRef<Site> _Site;
		
		public KeyConductor()
		{
			// Adding a row to this set calls attach_Bound_KeyConductor_KeyChains and removing one
			// calls detach_…, so the child's KeyConductor reference follows collection edits.
			this._Bound_KeyConductor_KeyChains = new EntitySet<Bound_KeyConductor_KeyChain>(new Action<Bound_KeyConductor_KeyChain>(this.attach_Bound_KeyConductor_KeyChains), new Action<Bound_KeyConductor_KeyChain>(this.detach_Bound_KeyConductor_KeyChains));
			// A default EntityRef is neither loaded nor assigned, so HasLoadedOrAssignedValue is
			// false until Site is read from the database or set, which is what lets SiteID be
			// written freely on a new object.
			this._Site = default(EntityRef<Site>);
		}
		
		/// <summary>
		/// The database assigns the identity on insert and AutoSync.OnInsert copies it back into
		/// _ID after the insert, so a new object holds 0 until then.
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
				// The setter only raises events when the value really differs, so writing the same
				// ID again does not mark the object changed.
				if ((this._ID != value))
				{
					// PropertyChanging must fire before the field is overwritten so a listening
					// context can still capture the original value.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// The raw foreign key to Site; it can be null, meaning no site.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SiteID", DbType="Int")]
		public System.Nullable<int> SiteID
		{
			get
			{
				return this._SiteID;
			}
			set
			{
				if ((this._SiteID != value))
				{
					// Once the Site reference is loaded or assigned, changing the raw key would
					// leave the two out of step, so the setter throws; change Site instead, which
					// also updates _SiteID.
					if (this._Site.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SiteID = value;
					this.SendPropertyChanged("SiteID");
				}
			}
		}
		
		/// <summary>
		/// TinyInt maps to byte, so values are limited to 0–255. Nullable comparison treats null
		/// and 0 as different: going from null to 0 raises both events, while 5 to 5 raises none.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Slots", DbType="TinyInt")]
		public System.Nullable<byte> Slots
		{
			get
			{
				return this._Slots;
			}
			set
			{
				if ((this._Slots != value))
				{
					this.SendPropertyChanging();
					this._Slots = value;
					this.SendPropertyChanged("Slots");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InterfaceType", DbType="TinyInt")]
		public System.Nullable<byte> InterfaceType
		{
			get
			{
				return this._InterfaceType;
			}
			set
			{
				if ((this._InterfaceType != value))
				{
					this.SendPropertyChanging();
					this._InterfaceType = value;
					this.SendPropertyChanged("InterfaceType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoginMethod", DbType="TinyInt")]
		public System.Nullable<byte> LoginMethod
		{
			get
			{
				return this._LoginMethod;
			}
			set
			{
				if ((this._LoginMethod != value))
				{
					this.SendPropertyChanging();
					this._LoginMethod = value;
					this.SendPropertyChanged("LoginMethod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeoutWarning", DbType="TinyInt")]
		public System.Nullable<byte> TimeoutWarning
		{
			get
			{
				return this._TimeoutWarning;
			}
			set
			{
				if ((this._TimeoutWarning != value))
				{
					this.SendPropertyChanging();
					this._TimeoutWarning = value;
					this.SendPropertyChanged("TimeoutWarning");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeoutRelease", DbType="TinyInt")]
		public System.Nullable<byte> TimeoutRelease
		{
			get
			{
				return this._TimeoutRelease;
			}
			set
			{
				if ((this._TimeoutRelease != value))
				{
					this.SendPropertyChanging();
					this._TimeoutRelease = value;
					this.SendPropertyChanged("TimeoutRelease");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeoutLogin", DbType="TinyInt")]
		public System.Nullable<byte> TimeoutLogin
		{
			get
			{
				return this._TimeoutLogin;
			}
			set
			{
				if ((this._TimeoutLogin != value))
				{
					this.SendPropertyChanging();
					this._TimeoutLogin = value;
					this.SendPropertyChanged("TimeoutLogin");
				}
			}
		}
		
		/// <summary>
		/// NChar is fixed width, so SQL Server pads a shorter value with spaces; a value read back
		/// may then differ from the unpadded string that was set, and setting the unpadded form
		/// again counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BeepKey", DbType="NChar(2)")]
		public string BeepKey
		{
			get
			{
				return this._BeepKey;
			}
			set
			{
				if ((this._BeepKey != value))
				{
					this.SendPropertyChanging();
					this._BeepKey = value;
					this.SendPropertyChanged("BeepKey");
				}
			}
		}
		
		/// <summary>
		/// Fixed at four characters, with the same padding rule as BeepKey.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BeepTimeout", DbType="NChar(4)")]
		public string BeepTimeout
		{
			get
			{
				return this._BeepTimeout;
			}
			set
			{
				if ((this._BeepTimeout != value))
				{
					this.SendPropertyChanging();
					this._BeepTimeout = value;
					this.SendPropertyChanged("BeepTimeout");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BeepWarning", DbType="NChar(4)")]
		public string BeepWarning
		{
			get
			{
				return this._BeepWarning;
			}
			set
			{
				if ((this._BeepWarning != value))
				{
					this.SendPropertyChanging();
					this._BeepWarning = value;
					this.SendPropertyChanged("BeepWarning");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTimeFormat", DbType="TinyInt")]
		public System.Nullable<byte> DateTimeFormat
		{
			get
			{
				return this._DateTimeFormat;
			}
			set
			{
				if ((this._DateTimeFormat != value))
				{
					this.SendPropertyChanging();
					this._DateTimeFormat = value;
					this.SendPropertyChanged("DateTimeFormat");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTimeSync", DbType="TinyInt")]
		public System.Nullable<byte> DateTimeSync
		{
			get
			{
				return this._DateTimeSync;
			}
			set
			{
				if ((this._DateTimeSync != value))
				{
					this.SendPropertyChanging();
					this._DateTimeSync = value;
					this.SendPropertyChanged("DateTimeSync");
				}
			}
		}
		
		/// <summary>
		/// The 100-character limit is only enforced by the database when changes are submitted;
		/// this setter accepts any length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(100)")]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this NText column out of the optimistic concurrency check.
		/// Another writer's change to Description alone therefore won't cause a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NText", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="NVarChar(100)")]
		public string Location
		{
			get
			{
				return this._Location;
			}
			set
			{
				if ((this._Location != value))
				{
					this.SendPropertyChanging();
					this._Location = value;
					this.SendPropertyChanged("Location");
				}
			}
		}
		
		/// <summary>
		/// Three states: null, false and true are all distinct. Moving from null to false counts as
		/// a change.
		/// </summary>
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
		
		/// <summary>
		/// Fixed at twelve characters and padded like BeepKey.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KCID", DbType="NChar(12)")]
		public string KCID
		{
			get
			{
				return this._KCID;
			}
			set
			{
				if ((this._KCID != value))
				{
					this.SendPropertyChanging();
					this._KCID = value;
					this.SendPropertyChanged("KCID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Hostname", DbType="NVarChar(100)")]
		public string Hostname
		{
			get
			{
				return this._Hostname;
			}
			set
			{
				if ((this._Hostname != value))
				{
					this.SendPropertyChanging();
					this._Hostname = value;
					this.SendPropertyChanged("Hostname");
				}
			}
		}
		
		/// <summary>
		/// No range check is made here; any int, including negatives, is stored as given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Hostport", DbType="Int")]
		public System.Nullable<int> Hostport
		{
			get
			{
				return this._Hostport;
			}
			set
			{
				if ((this._Hostport != value))
				{
					this.SendPropertyChanging();
					this._Hostport = value;
					this.SendPropertyChanged("Hostport");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DoorEnabled", DbType="TinyInt")]
		public System.Nullable<byte> DoorEnabled
		{
			get
			{
				return this._DoorEnabled;
			}
			set
			{
				if ((this._DoorEnabled != value))
				{
					this.SendPropertyChanging();
					this._DoorEnabled = value;
					this.SendPropertyChanged("DoorEnabled");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PickOptions", DbType="TinyInt")]
		public System.Nullable<byte> PickOptions
		{
			get
			{
				return this._PickOptions;
			}
			set
			{
				if ((this._PickOptions != value))
				{
					this.SendPropertyChanging();
					this._PickOptions = value;
					this.SendPropertyChanged("PickOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReturnOptions", DbType="TinyInt")]
		public System.Nullable<byte> ReturnOptions
		{
			get
			{
				return this._ReturnOptions;
			}
			set
			{
				if ((this._ReturnOptions != value))
				{
					this.SendPropertyChanging();
					this._ReturnOptions = value;
					this.SendPropertyChanged("ReturnOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShowStandbyScreen", DbType="TinyInt")]
		public System.Nullable<byte> ShowStandbyScreen
		{
			get
			{
				return this._ShowStandbyScreen;
			}
			set
			{
				if ((this._ShowStandbyScreen != value))
				{
					this.SendPropertyChanging();
					this._ShowStandbyScreen = value;
					this.SendPropertyChanged("ShowStandbyScreen");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SolviRioSorting", DbType="TinyInt")]
		public System.Nullable<byte> SolviRioSorting
		{
			get
			{
				return this._SolviRioSorting;
			}
			set
			{
				if ((this._SolviRioSorting != value))
				{
					this.SendPropertyChanging();
					this._SolviRioSorting = value;
					this.SendPropertyChanged("SolviRioSorting");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LoginReader", DbType="TinyInt")]
		public System.Nullable<byte> LoginReader
		{
			get
			{
				return this._LoginReader;
			}
			set
			{
				if ((this._LoginReader != value))
				{
					this.SendPropertyChanging();
					this._LoginReader = value;
					this.SendPropertyChanged("LoginReader");
				}
			}
		}
		
		/// <summary>
		/// These six nullable DateTime columns share one pattern. The SQL DateTime type has a
		/// narrower range and coarser precision than System.DateTime, so a value may not come back
		/// from the database exactly as it was set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastLiveView", DbType="DateTime")]
		public System.Nullable<System.DateTime> LastLiveView
		{
			get
			{
				return this._LastLiveView;
			}
			set
			{
				if ((this._LastLiveView != value))
				{
					this.SendPropertyChanging();
					this._LastLiveView = value;
					this.SendPropertyChanged("LastLiveView");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NextLiveView", DbType="DateTime")]
		public System.Nullable<System.DateTime> NextLiveView
		{
			get
			{
				return this._NextLiveView;
			}
			set
			{
				if ((this._NextLiveView != value))
				{
					this.SendPropertyChanging();
					this._NextLiveView = value;
					this.SendPropertyChanged("NextLiveView");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastLog", DbType="DateTime")]
		public System.Nullable<System.DateTime> LastLog
		{
			get
			{
				return this._LastLog;
			}
			set
			{
				if ((this._LastLog != value))
				{
					this.SendPropertyChanging();
					this._LastLog = value;
					this.SendPropertyChanged("LastLog");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NextLog", DbType="DateTime")]
		public System.Nullable<System.DateTime> NextLog
		{
			get
			{
				return this._NextLog;
			}
			set
			{
				if ((this._NextLog != value))
				{
					this.SendPropertyChanging();
					this._NextLog = value;
					this.SendPropertyChanged("NextLog");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastSync", DbType="DateTime")]
		public System.Nullable<System.DateTime> LastSync
		{
			get
			{
				return this._LastSync;
			}
			set
			{
				if ((this._LastSync != value))
				{
					this.SendPropertyChanging();
					this._LastSync = value;
					this.SendPropertyChanged("LastSync");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NextSync", DbType="DateTime")]
		public System.Nullable<System.DateTime> NextSync
		{
			get
			{
				return this._NextSync;
			}
			set
			{
				if ((this._NextSync != value))
				{
					this.SendPropertyChanging();
					this._NextSync = value;
					this.SendPropertyChanged("NextSync");
				}
			}
		}
		
		/// <summary>
		/// Matches this ID against KeyConductor_ID on the child rows; this side is not the
		/// foreign-key owner.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="KeyConductor_Bound_KeyConductor_KeyChain", Storage="_Bound_KeyConductor_KeyChains", ThisKey="ID", OtherKey="KeyConductor_ID")]
		public EntitySet<Bound_KeyConductor_KeyChain> Bound_KeyConductor_KeyChains
		{
			get
			{
				return this._Bound_KeyConductor_KeyChains;
			}
			set
			{
				// Assign replaces the set's contents with the given items rather than swapping the
				// set instance, so the attach/detach callbacks still run for each row added or
				// removed.
				this._Bound_KeyConductor_KeyChains.Assign(value);
			}
		}
		
		/// <summary>
		/// This is the foreign-key side: ThisKey SiteID points at Site.ID, and setting the
		/// reference rewrites SiteID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Site_KeyConductor", Storage="_Site", ThisKey="SiteID", OtherKey="ID", IsForeignKey=true)]
		public Site Site
		{
			get
			{
				return this._Site.Entity;
			}
			set
			{
				Site previousValue = this._Site.Entity;
				// The second test lets the first assignment go through even when both old and new
				// are null, so an unloaded reference becomes assigned.
				if (((previousValue != value) 
							|| (this._Site.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Detaches from the old site's KeyConductors collection first. If that removal
					// calls back into this setter with null, the guard sees no change and returns,
					// because the reference is already cleared.
					if ((previousValue != null))
					{
						this._Site.Entity = null;
						previousValue.KeyConductors.Remove(this);
					}
					this._Site.Entity = value;
					if ((value != null))
					{
						// Adds this object to the new site's collection so that side of the link
						// matches. The key goes straight into _SiteID, because the SiteID setter
						// would throw now that the reference is assigned.
						value.KeyConductors.Add(this);
						this._SiteID = value.ID;
					}
					else
					{
						// Clearing the site also clears the raw key, so SiteID never points at a
						// site that is no longer referenced.
						this._SiteID = default(Nullable<int>);
					}
					// Only "Site" is reported, even though SiteID has changed as well; a listener
					// bound to SiteID gets no PropertyChanged for it here.
					this.SendPropertyChanged("Site");
				}
			}
		}
		
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			// Copies the handler to a local first, so a handler removed between the null test and
			// the call cannot cause a null reference.
			System.ComponentModel.PropertyChangingEventHandler h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChanged;
			if ((h != null))
			{
				// A fresh args object carries the name of the property that changed, unlike the
				// shared empty one used for PropertyChanging.
				h(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a row is added to Bound_KeyConductor_KeyChains and points the row back at this
		/// object. Only PropertyChanging is raised, to mark this object dirty.
		/// </summary>
		private void attach_Bound_KeyConductor_KeyChains(Bound_KeyConductor_KeyChain entity)
		{
			this.SendPropertyChanging();
			entity.KeyConductor = this;
		}
		
		/// <summary>
		/// Runs when a row leaves the collection and clears the row's reference to this object.
		/// </summary>
		private void detach_Bound_KeyConductor_KeyChains(Bound_KeyConductor_KeyChain entity)
		{
			this.SendPropertyChanging();
			entity.KeyConductor = null;
		}
	}
}
