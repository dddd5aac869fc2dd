/*
 * Maps a row of dbo.KeyChain to LINQ to SQL: an identity ID, text columns, an Enabled flag, an
 * image and an optional site. SiteID's setter passes _Site to SetKey, and Site's setter rewrites
 * SiteID through SetRef.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// A key chain ("SolviRio"): KeyNumber is its 12-digit barcode, KeyLabel its 3-digit label.
	/// </summary>
	[Table(Name="dbo.KeyChain")]
	public class KeyChain : KCEntity
	{
		private int _ID;

		private Nullable<int> _SiteID;

		private string _KeyLabel;

		private string _KeyNumber;

		private string _Description;

		private string _LongLabel;

		private string _LongDescription;

		private Nullable<bool> _Enabled;

		private Binary _Image;

		private EntityRef<Site> _Site;

		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get { return this._ID; }
			set { this.Set(ref this._ID, value, "ID"); }
		}

		/// <summary>
		/// Nullable, so a key chain may belong to no site, and Site then gives null.
		/// </summary>
		[Column(Storage="_SiteID", DbType="Int")]
		public Nullable<int> SiteID
		{
			get { return this._SiteID; }
			set { this.SetKey(ref this._SiteID, value, this._Site, "SiteID"); }
		}

		/// <summary>
		/// SQL Server holds at most 50 characters here; KeyNumber has the same bound.
		/// </summary>
		[Column(Storage="_KeyLabel", DbType="NVarChar(50)")]
		public string KeyLabel
		{
			get { return this._KeyLabel; }
			set { this.Set(ref this._KeyLabel, value, "KeyLabel"); }
		}

		[Column(Storage="_KeyNumber", DbType="NVarChar(50)")]
		public string KeyNumber
		{
			get { return this._KeyNumber; }
			set { this.Set(ref this._KeyNumber, value, "KeyNumber"); }
		}

		[Column(Storage="_Description", DbType="NVarChar(100)")]
		public string Description
		{
			get { return this._Description; }
			set { this.Set(ref this._Description, value, "Description"); }
		}

		[Column(Storage="_LongLabel", DbType="NVarChar(100)")]
		public string LongLabel
		{
			get { return this._LongLabel; }
			set { this.Set(ref this._LongLabel, value, "LongLabel"); }
		}

		/// <summary>
		/// NText has no length bound; UpdateCheck.Never keeps it out of the concurrency check, as
		/// SQL Server cannot compare ntext, and Image below does the same.
		/// </summary>
		[Column(Storage="_LongDescription", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string LongDescription
		{
			get { return this._LongDescription; }
			set { this.Set(ref this._LongDescription, value, "LongDescription"); }
		}

		/// <summary>
		/// A nullable bit: null is neither true nor false, so a test such as Enabled == true treats
		/// it like false.
		/// </summary>
		[Column(Storage="_Enabled", DbType="Bit")]
		public Nullable<bool> Enabled
		{
			get { return this._Enabled; }
			set { this.Set(ref this._Enabled, value, "Enabled"); }
		}

		[Column(Storage="_Image", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public Binary Image
		{
			get { return this._Image; }
			set { this.Set(ref this._Image, value, "Image"); }
		}

		[Association(Name="Site_KeyChain", Storage="_Site", ThisKey="SiteID", OtherKey="ID", IsForeignKey=true)]
		public Site Site
		{
			get { return this._Site.Entity; }
			// A site with ID 3 sets SiteID to 3; null sets it to null.
			set { this.SetRef(ref this._Site, value, p => p.KeyChains, p => this._SiteID = p == null ? (int?)null : p.ID, "Site"); }
		}
	}
}
