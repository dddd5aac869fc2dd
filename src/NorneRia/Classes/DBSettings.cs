/*
 * Reads every dbo.Setting row into a dictionary when built and answers named settings from that
 * snapshot; SetLastDatabaseChange is the one member that writes back, to the database and the
 * dictionary together. Rows that change later elsewhere are not seen by an existing instance.
 */
namespace NorneRia.Classes
{
	using System.Collections.Generic;
	using System.Data.Linq.Mapping;
	using System.Globalization;
	using System.Linq;
	using System;

	/// <summary>
	/// The settings kept as name/value rows in dbo.Setting, read once per instance. A name with
	/// no row reads as "".
	/// </summary>
	public class DBSettings
	{
		private const string LastDatabaseChangeName = "LastDatabaseChange";

		private KCDataDataContext database;

		private Dictionary<string, string> values;

		private SKGL_2053Validator.Validate license;

		public DBSettings(KCDataDataContext database)
		{
			this.database = database;
			// A null Value is stored as ""; Name is the table's key, so ToDictionary meets no
			// duplicates.
			this.values = database.GetTable<Setting>().ToDictionary(s => s.Name, s => s.Value ?? "");
		}

		public string Get(string name)
		{
			string value;
			return this.values.TryGetValue(name, out value) ? value : "";
		}

		public string LicenseKey { get { return this.Get("LicenseKey"); } }

		/// <summary>
		/// The licence read from LicenseKey; an empty key is not valid.
		/// </summary>
		public SKGL_2053Validator.Validate License
		{
			// Built on the first read and reused by this instance afterwards.
			get { return this.license ?? (this.license = new SKGL_2053Validator.Validate() { Key = this.LicenseKey }); }
		}

		public DateTime LastDatabaseChange
		{
			get
			{
				DateTime value;
				// A missing or unparsable value leaves DateTime.MinValue.
				DateTime.TryParse(this.Get(LastDatabaseChangeName), CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
				return value;
			}
		}

		/// <summary>
		/// Only the exact, case-sensitive text ENABLED counts as on; empty or any other text is
		/// off.
		/// </summary>
		public bool ReservationEnabled { get { return this.Get("ReservationEnabled") == "ENABLED"; } }

		public string ReservationMode { get { return this.Get("ReservationMode"); } }

		public string AlertDefaultMailTo { get { return this.Get("AlertDefaultMailTo"); } }

		public string MailServerFromAddress { get { return this.Get("MailServerFromAddress"); } }

		public bool RegMgrEnableUserSwitching { get { return this.Get("RegMgrEnableUserSwitching") == "ENABLED"; } }

		public void SetLastDatabaseChange()
		{
			// Written in a fixed invariant format so that LastDatabaseChange parses it back the
			// same way under any culture.
			string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
			// ExecuteCommand returns the number of rows affected; 0 means the row is missing, so
			// it is inserted instead.
			if (this.database.ExecuteCommand("UPDATE [dbo].[Setting] SET [Value] = {0} WHERE [Name] = {1}", now, LastDatabaseChangeName) == 0)
				this.database.ExecuteCommand("INSERT INTO [dbo].[Setting] ([Name], [Value]) VALUES ({0}, {1})", LastDatabaseChangeName, now);
			this.values[LastDatabaseChangeName] = now;
		}
	}

	[Table(Name="dbo.Setting")]
	public class Setting
	{
		[Column(DbType="NVarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string Name;

		[Column(DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string Value;
	}
}
