/*
 * Maps rows of dbo.Event; every setter goes through KCEntity.Set, which raises the change events
 * only when the value differs. The class holds no references to other rows, so its IDs are plain
 * columns.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// An event logged by EventService (every type but key returns and removals).
	/// </summary>
	[Table(Name="dbo.Event")]
	public class Event : KCEntity
	{
		private int _ID;

		private DateTime _DateTime;

		/// <summary>
		/// A plain int column; no association ties it to a User row here.
		/// </summary>
		private int _UserID;

		private int _KeyConductorID;

		private int _SolviRioID;

		/// <summary>
		/// The event type is kept as its byte value, the same form LoadEventFilters compares
		/// filters with.
		/// </summary>
		private byte _KCEventType;

		private string _LogMessage;

		private int _InternalIndex;

		private byte _AlertLevel;

		/// <summary>
		/// An identity assigned by the database and read back on insert; leave it unset for new
		/// rows.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get { return this._ID; }
			set { this.Set(ref this._ID, value, "ID"); }
		}

		[Column(Storage="_DateTime", DbType="DateTime NOT NULL")]
		public DateTime DateTime
		{
			get { return this._DateTime; }
			set { this.Set(ref this._DateTime, value, "DateTime"); }
		}

		[Column(Storage="_UserID", DbType="Int NOT NULL")]
		public int UserID
		{
			get { return this._UserID; }
			set { this.Set(ref this._UserID, value, "UserID"); }
		}

		[Column(Storage="_KeyConductorID", DbType="Int NOT NULL")]
		public int KeyConductorID
		{
			get { return this._KeyConductorID; }
			set { this.Set(ref this._KeyConductorID, value, "KeyConductorID"); }
		}

		[Column(Storage="_SolviRioID", DbType="Int NOT NULL")]
		public int SolviRioID
		{
			get { return this._SolviRioID; }
			set { this.Set(ref this._SolviRioID, value, "SolviRioID"); }
		}

		[Column(Storage="_KCEventType", DbType="TinyInt NOT NULL")]
		public byte KCEventType
		{
			get { return this._KCEventType; }
			set { this.Set(ref this._KCEventType, value, "KCEventType"); }
		}

		/// <summary>
		/// Nullable, and at most 150 characters by its column type.
		/// </summary>
		[Column(Storage="_LogMessage", DbType="NVarChar(150)")]
		public string LogMessage
		{
			get { return this._LogMessage; }
			set { this.Set(ref this._LogMessage, value, "LogMessage"); }
		}

		[Column(Storage="_InternalIndex", DbType="Int NOT NULL")]
		public int InternalIndex
		{
			get { return this._InternalIndex; }
			set { this.Set(ref this._InternalIndex, value, "InternalIndex"); }
		}

		/// <summary>
		/// The column is not null, so a new row stores 0 unless a level is set.
		/// </summary>
		[Column(Storage="_AlertLevel", DbType="TinyInt NOT NULL")]
		public byte AlertLevel
		{
			get { return this._AlertLevel; }
			set { this.Set(ref this._AlertLevel, value, "AlertLevel"); }
		}
	}
}
