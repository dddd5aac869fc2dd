/*
 * Maps groups, each tied to at most one site; SiteID and the Site reference stay in step through
 * KCEntity's SetKey and SetRef.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// A group of users and key chains, bound through Bound_Group_User and Bound_KeyChain_Group.
	/// </summary>
	[Table(Name="dbo.[Group]")]
	public class Group : KCEntity
	{
		private int _ID;

		private string _Name;

		private Nullable<int> _SiteID;

		private EntityRef<Site> _Site;

		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get { return this._ID; }
			set { this.Set(ref this._ID, value, "ID"); }
		}

		/// <summary>
		/// Required, and at most 50 characters by its column type.
		/// </summary>
		[Column(Storage="_Name", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get { return this._Name; }
			set { this.Set(ref this._Name, value, "Name"); }
		}

		[Column(Storage="_SiteID", DbType="Int")]
		public Nullable<int> SiteID
		{
			get { return this._SiteID; }
			// Null means no site; a change throws once Site is loaded or assigned.
			set { this.SetKey(ref this._SiteID, value, this._Site, "SiteID"); }
		}

		[Association(Name="Site_Group", Storage="_Site", ThisKey="SiteID", OtherKey="ID", IsForeignKey=true)]
		public Site Site
		{
			get { return this._Site.Entity; }
			// Because the key is nullable, clearing Site writes null rather than 0; setting a site
			// adds this group to that site's Groups.
			set { this.SetRef(ref this._Site, value, p => p.Groups, p => this._SiteID = p == null ? (int?)null : p.ID, "Site"); }
		}
	}
}
