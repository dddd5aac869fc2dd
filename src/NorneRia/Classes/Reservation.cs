/*
 * Maps a row of dbo.Reservation to LINQ to SQL: key conductor, key chain and user ids, a start and
 * end time, and remarks, plus DisplayValue for display. The ids are plain ints with no
 * association.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// A key chain of a key conductor reserved for a user from StartTime to EndTime.
	/// </summary>
	[Table(Name="dbo.Reservation")]
	public class Reservation : KCEntity
	{
		private int _ID;

		private int _KeyConductor_ID;

		private int _KeyChain_ID;

		private int _User_ID;

		private DateTime _StartTime;

		private DateTime _EndTime;

		private string _Remarks;

		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get { return this._ID; }
			set { this.Set(ref this._ID, value, "ID"); }
		}

		[Column(Storage="_KeyConductor_ID", DbType="Int NOT NULL")]
		public int KeyConductor_ID
		{
			get { return this._KeyConductor_ID; }
			set { this.Set(ref this._KeyConductor_ID, value, "KeyConductor_ID"); }
		}

		[Column(Storage="_KeyChain_ID", DbType="Int NOT NULL")]
		public int KeyChain_ID
		{
			get { return this._KeyChain_ID; }
			set { this.Set(ref this._KeyChain_ID, value, "KeyChain_ID"); }
		}

		[Column(Storage="_User_ID", DbType="Int NOT NULL")]
		public int User_ID
		{
			get { return this._User_ID; }
			set { this.Set(ref this._User_ID, value, "User_ID"); }
		}

		/// <summary>
		/// StartTime and EndTime are NOT NULL datetime, so both must be set before insert: the
		/// default DateTime, year 1, is below the 1753 minimum of SQL Server.
		/// </summary>
		[Column(Storage="_StartTime", DbType="DateTime NOT NULL")]
		public DateTime StartTime
		{
			get { return this._StartTime; }
			set { this.Set(ref this._StartTime, value, "StartTime"); }
		}

		[Column(Storage="_EndTime", DbType="DateTime NOT NULL")]
		public DateTime EndTime
		{
			get { return this._EndTime; }
			set { this.Set(ref this._EndTime, value, "EndTime"); }
		}

		/// <summary>
		/// At most 255 characters; null is allowed.
		/// </summary>
		[Column(Storage="_Remarks", DbType="NVarChar(255)")]
		public string Remarks
		{
			get { return this._Remarks; }
			set { this.Set(ref this._Remarks, value, "Remarks"); }
		}

		/// <summary>
		/// The scheduler's text for the reservation.
		/// </summary>
		public string DisplayValue
		{
			// Has no Column attribute, so LINQ to SQL neither stores nor loads it; it returns
			// Remarks as is, null included.
			get { return this._Remarks; }
		}
	}
}
