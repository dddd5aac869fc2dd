/*
 * Maps a row of the SQL Server table [Key] to LINQ to SQL; the name is bracketed because KEY is a
 * reserved word. Each nullable key column's setter hands its EntityRef to SetKey. Each reference's
 * setter hands SetRef a lambda that rewrites that key field. Two references lead to User: User
 * through AddedBy, User1 through ModifiedBy.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// A key of a maker (KeyMft), with the users who added (User) and last changed (User1) it.
	/// </summary>
	[Table(Name="dbo.[Key]")]
	public class Key : KCEntity
	{
		private int _ID;

		private Nullable<int> _KeyMft_ID;

		private Binary _Image;

		private Nullable<int> _AddedBy;

		private Nullable<int> _ModifiedBy;

		private EntityRef<KeyMft> _KeyMft;

		private EntityRef<User> _User;

		private EntityRef<User> _User1;

		/// <summary>
		/// SQL Server assigns the identity, and AutoSync.OnInsert makes LINQ to SQL copy it back
		/// here once the row is inserted.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get { return this._ID; }
			set { this.Set(ref this._ID, value, "ID"); }
		}

		[Column(Storage="_KeyMft_ID", DbType="Int")]
		public Nullable<int> KeyMft_ID
		{
			get { return this._KeyMft_ID; }
			set { this.SetKey(ref this._KeyMft_ID, value, this._KeyMft, "KeyMft_ID"); }
		}

		/// <summary>
		/// UpdateCheck.Never leaves the image out of the concurrency check, as SQL Server cannot
		/// compare image values.
		/// </summary>
		[Column(Storage="_Image", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public Binary Image
		{
			get { return this._Image; }
			set { this.Set(ref this._Image, value, "Image"); }
		}

		[Column(Storage="_AddedBy", DbType="Int")]
		public Nullable<int> AddedBy
		{
			get { return this._AddedBy; }
			set { this.SetKey(ref this._AddedBy, value, this._User, "AddedBy"); }
		}

		[Column(Storage="_ModifiedBy", DbType="Int")]
		public Nullable<int> ModifiedBy
		{
			get { return this._ModifiedBy; }
			set { this.SetKey(ref this._ModifiedBy, value, this._User1, "ModifiedBy"); }
		}

		[Association(Name="KeyMft_Key", Storage="_KeyMft", ThisKey="KeyMft_ID", OtherKey="ID", IsForeignKey=true)]
		public KeyMft KeyMft
		{
			get { return this._KeyMft.Entity; }
			// Picking a maker with ID 7 sets KeyMft_ID to 7; null clears it to null.
			set { this.SetRef(ref this._KeyMft, value, p => p.Keys, p => this._KeyMft_ID = p == null ? (int?)null : p.ID, "KeyMft"); }
		}

		[Association(Name="User_Key", Storage="_User", ThisKey="AddedBy", OtherKey="ID", IsForeignKey=true)]
		public User User
		{
			get { return this._User.Entity; }
			set { this.SetRef(ref this._User, value, p => p.Keys, p => this._AddedBy = p == null ? (int?)null : p.ID, "User"); }
		}

		[Association(Name="User_Key1", Storage="_User1", ThisKey="ModifiedBy", OtherKey="ID", IsForeignKey=true)]
		public User User1
		{
			get { return this._User1.Entity; }
			set { this.SetRef(ref this._User1, value, p => p.Keys1, p => this._ModifiedBy = p == null ? (int?)null : p.ID, "User1"); }
		}
	}
}
