/*
 * Maps a row of dbo.MailQueue to LINQ to SQL: sender, recipient lists, subject and body, whether
 * the body is HTML, and the Queued flag with its time. It has no associations, so each row stands
 * alone.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// A mail waiting to be sent; MailQueueWriter adds one per message, with the addresses joined
	/// by ";".
	/// </summary>
	[Table(Name="dbo.MailQueue")]
	public class MailQueue : KCEntity
	{
		private int _ID;

		private string _MailFrom;

		private string _MailTo;

		private string _MailCC;

		private string _MailBCC;

		private string _MailSubject;

		private string _MailBody;

		private bool _MailBodyIsHTML;

		private bool _Queued;

		private DateTime _QueuedOn;

		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get { return this._ID; }
			set { this.Set(ref this._ID, value, "ID"); }
		}

		/// <summary>
		/// SQL Server keeps at most 255 characters in MailFrom and MailSubject.
		/// </summary>
		[Column(Storage="_MailFrom", DbType="NVarChar(255)")]
		public string MailFrom
		{
			get { return this._MailFrom; }
			set { this.Set(ref this._MailFrom, value, "MailFrom"); }
		}

		/// <summary>
		/// The recipient lists are NText, so any number of joined addresses fit. UpdateCheck.Never
		/// keeps these columns, and MailBody, out of the concurrency check because SQL Server
		/// cannot compare ntext.
		/// </summary>
		[Column(Storage="_MailTo", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string MailTo
		{
			get { return this._MailTo; }
			set { this.Set(ref this._MailTo, value, "MailTo"); }
		}

		[Column(Storage="_MailCC", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string MailCC
		{
			get { return this._MailCC; }
			set { this.Set(ref this._MailCC, value, "MailCC"); }
		}

		[Column(Storage="_MailBCC", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string MailBCC
		{
			get { return this._MailBCC; }
			set { this.Set(ref this._MailBCC, value, "MailBCC"); }
		}

		[Column(Storage="_MailSubject", DbType="NVarChar(255)")]
		public string MailSubject
		{
			get { return this._MailSubject; }
			set { this.Set(ref this._MailSubject, value, "MailSubject"); }
		}

		[Column(Storage="_MailBody", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string MailBody
		{
			get { return this._MailBody; }
			set { this.Set(ref this._MailBody, value, "MailBody"); }
		}

		[Column(Storage="_MailBodyIsHTML", DbType="Bit NOT NULL")]
		public bool MailBodyIsHTML
		{
			get { return this._MailBodyIsHTML; }
			set { this.Set(ref this._MailBodyIsHTML, value, "MailBodyIsHTML"); }
		}

		/// <summary>
		/// Queued and MailBodyIsHTML are NOT NULL bits held as plain bool, so a new row stores
		/// false unless they are set.
		/// </summary>
		[Column(Storage="_Queued", DbType="Bit NOT NULL")]
		public bool Queued
		{
			get { return this._Queued; }
			set { this.Set(ref this._Queued, value, "Queued"); }
		}

		/// <summary>
		/// Must be set before insert: the default DateTime, year 1, lies below the 1753 minimum of
		/// SQL Server datetime, so LINQ to SQL fails on it.
		/// </summary>
		[Column(Storage="_QueuedOn", DbType="DateTime NOT NULL")]
		public DateTime QueuedOn
		{
			get { return this._QueuedOn; }
			set { this.Set(ref this._QueuedOn, value, "QueuedOn"); }
		}
	}
}
