/*
 * Maps one row of dbo.Site, holding a key and a name, to an object for LINQ to SQL. It exposes
 * four one-to-many sets of rows whose site column points back to this site. Setters raise
 * PropertyChanging before and PropertyChanged after a real change. Each set's attach and detach
 * callbacks set or clear the child's Site reference, so the object graph matches set membership.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Site")]
	public class Site : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-name arguments, so listeners to PropertyChanging cannot tell which property
		/// is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Name;

		/// <summary>
		/// Joined on Site_ID, while the other three sets use SiteID. Each OtherKey name must match
		/// the child's own column name exactly.
		/// </summary>
		private EntitySet<Bound_Site_User> _Bound_Site_Users;
		
		private EntitySet<Group> _Groups;
		
		private EntitySet<KeyChain> _KeyChains;

		private EntitySet<KeyConductor> _KeyConductors;

		/// <summary>
		/// All four sets get their callbacks here, before any child can be added, so every add or
		/// remove updates the child's Site.
		/// </summary>
		public Site()
		{
			this._Bound_Site_Users = new EntitySet<Bound_Site_User>(new Action<Bound_Site_User>(this.attach_Bound_Site_Users), new Action<Bound_Site_User>(this.detach_Bound_Site_Users));
			this._Groups = new EntitySet<Group>(new Action<Group>(this.attach_Groups), new Action<Group>(this.detach_Groups));
			this._KeyChains = new EntitySet<KeyChain>(new Action<KeyChain>(this.attach_KeyChains), new Action<KeyChain>(this.detach_KeyChains));
			this._KeyConductors = new EntitySet<KeyConductor>(new Action<KeyConductor>(this.attach_KeyConductors), new Action<KeyConductor>(this.detach_KeyConductors));
		}
		
		/// <summary>
		/// Database-generated key copied back after insert. A new site holds 0 until submitted, and
		/// its children are matched against this key.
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
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// String != compares text, so assigning an equal name raises no events.
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Site_Bound_Site_User", Storage="_Bound_Site_Users", ThisKey="ID", OtherKey="Site_ID")]
		public EntitySet<Bound_Site_User> Bound_Site_Users
		{
			get
			{
				return this._Bound_Site_Users;
			}
			set
			{
				// Assign copies into the existing set, keeping the constructor's callbacks
				// attached.
				this._Bound_Site_Users.Assign(value);
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Site_Group", Storage="_Groups", ThisKey="ID", OtherKey="SiteID")]
		public EntitySet<Group> Groups
		{
			get
			{
				return this._Groups;
			}
			set
			{
				this._Groups.Assign(value);
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Site_KeyChain", Storage="_KeyChains", ThisKey="ID", OtherKey="SiteID")]
		public EntitySet<KeyChain> KeyChains
		{
			get
			{
				return this._KeyChains;
			}
			set
			{
				this._KeyChains.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Site_KeyConductor", Storage="_KeyConductors", ThisKey="ID", OtherKey="SiteID")]
		public EntitySet<KeyConductor> KeyConductors
		{
			get
			{
				return this._KeyConductors;
			}
			set
			{
				this._KeyConductors.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no one subscribes. It is called before every field write and every
		/// child attach or detach.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Each attach callback announces a change on this site, then points the child at it. The
		/// matching detach callback sets the child's Site to null.
		/// </summary>
		private void attach_Bound_Site_Users(Bound_Site_User entity)
		{
			this.SendPropertyChanging();
			entity.Site = this;
		}
		
		private void detach_Bound_Site_Users(Bound_Site_User entity)
		{
			this.SendPropertyChanging();
			entity.Site = null;
		}
		
		private void attach_Groups(Group entity)
		{
			this.SendPropertyChanging();
			entity.Site = this;
		}
		
		private void detach_Groups(Group entity)
		{
			this.SendPropertyChanging();
			entity.Site = null;
		}
		
		private void attach_KeyChains(KeyChain entity)
		{
			this.SendPropertyChanging();
			entity.Site = this;
		}
		
		private void detach_KeyChains(KeyChain entity)
		{
			this.SendPropertyChanging();
			entity.Site = null;
		}
		
		private void attach_KeyConductors(KeyConductor entity)
		{
			this.SendPropertyChanging();
			entity.Site = this;
		}
		
		/// <summary>
		/// Last of the four detach callbacks. Any new child set needs its own attach and detach
		/// pair plus constructor wiring like these.
		/// </summary>
		private void detach_KeyConductors(KeyConductor entity)
		{
			this.SendPropertyChanging();
			entity.Site = null;
		}
	}
}
