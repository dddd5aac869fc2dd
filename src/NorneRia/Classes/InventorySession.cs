/*
 * Maps one inventory run of a key conductor by a user, with a start time, an optional end time and
 * free remarks. It has no associations, so the conductor and the user are held as IDs beside
 * stored names.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// An inventory of a key conductor; it is open while EndTime lies ahead.
	/// </summary>
	[Table(Name="dbo.InventorySession")]
	public class InventorySession : KCEntity
	{
		private int _ID;

		private int _KeyConductorID;

		/// <summary>
		/// Stored text in this row, not read from the key conductor by this class; it keeps
		/// whatever was written.
		/// </summary>
		private string _KeyConductorName;

		private DateTime _StartTime;

		/// <summary>
		/// Nullable, so a row can be saved before its end is known.
		/// </summary>
		private Nullable<DateTime> _EndTime;

		private int _UserID;

		private string _UserName;

		/// <summary>
		/// Optional, and at most 255 characters by its column type.
		/// </summary>
		private string _Remarks;

		/// <summary>
		/// An identity from the database, copied back into the object on insert.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get { return this._ID; }
			set { this.Set(ref this._ID, value, "ID"); }
		}

		[Column(Storage="_KeyConductorID", DbType="Int NOT NULL")]
		public int KeyConductorID
		{
			get { return this._KeyConductorID; }
			set { this.Set(ref this._KeyConductorID, value, "KeyConductorID"); }
		}

		[Column(Storage="_KeyConductorName", DbType="NVarChar(100)")]
		public string KeyConductorName
		{
			get { return this._KeyConductorName; }
			set { this.Set(ref this._KeyConductorName, value, "KeyConductorName"); }
		}

		/// <summary>
		/// Not null, unlike EndTime.
		/// </summary>
		[Column(Storage="_StartTime", DbType="DateTime NOT NULL")]
		public DateTime StartTime
		{
			get { return this._StartTime; }
			set { this.Set(ref this._StartTime, value, "StartTime"); }
		}

		[Column(Storage="_EndTime", DbType="DateTime")]
		public Nullable<DateTime> EndTime
		{
			get { return this._EndTime; }
			set { this.Set(ref this._EndTime, value, "EndTime"); }
		}

		[Column(Storage="_UserID", DbType="Int NOT NULL")]
		public int UserID
		{
			get { return this._UserID; }
			set { this.Set(ref this._UserID, value, "UserID"); }
		}

		/// <summary>
		/// Like KeyConductorName, stored text kept beside UserID.
		/// </summary>
		[Column(Storage="_UserName", DbType="NVarChar(100)")]
		public string UserName
		{
			get { return this._UserName; }
			set { this.Set(ref this._UserName, value, "UserName"); }
		}

		[Column(Storage="_Remarks", DbType="NVarChar(255)")]
		public string Remarks
		{
			get { return this._Remarks; }
			set { this.Set(ref this._Remarks, value, "Remarks"); }
		}
	}
}
