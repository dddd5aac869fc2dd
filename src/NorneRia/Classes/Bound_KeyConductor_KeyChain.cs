/*
 * Maps the placement of a key chain in a key conductor, with its own identity ID; only the key
 * conductor side has an association, and KCEntity's SetRef and SetKey keep it in step with
 * KeyConductor_ID.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// A key chain placed in a key conductor; Slot is its position there (null: bound without
	/// one). The LiveView columns hold the last pick (3) or return (4) seen by the registration
	/// manager.
	/// </summary>
	[Table(Name="dbo.Bound_KeyConductor_KeyChain")]
	public class Bound_KeyConductor_KeyChain : KCEntity
	{
		private int _ID;

		private int _KeyConductor_ID;

		private int _KeyChain_ID;

		private Nullable<int> _Slot;

		private Nullable<DateTime> _LiveView_DateTime;

		private Nullable<byte> _LiveView_Status;

		private Nullable<int> _LiveView_UserID;

		private EntityRef<KeyConductor> _KeyConductor;

		/// <summary>
		/// The database assigns ID, and AutoSync.OnInsert copies it back into the object once the
		/// insert is submitted.
		/// </summary>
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
			// Throws once KeyConductor is loaded or assigned and the value differs, so moving the
			// chain to another conductor goes through the KeyConductor property.
			set { this.SetKey(ref this._KeyConductor_ID, value, this._KeyConductor, "KeyConductor_ID"); }
		}

		[Column(Storage="_KeyChain_ID", DbType="Int NOT NULL")]
		public int KeyChain_ID
		{
			get { return this._KeyChain_ID; }
			// A plain column; this class holds no key chain reference to keep in step with it.
			set { this.Set(ref this._KeyChain_ID, value, "KeyChain_ID"); }
		}

		[Column(Storage="_Slot", DbType="Int")]
		public Nullable<int> Slot
		{
			get { return this._Slot; }
			set { this.Set(ref this._Slot, value, "Slot"); }
		}

		[Column(Storage="_LiveView_DateTime", DbType="DateTime")]
		public Nullable<DateTime> LiveView_DateTime
		{
			get { return this._LiveView_DateTime; }
			set { this.Set(ref this._LiveView_DateTime, value, "LiveView_DateTime"); }
		}

		[Column(Storage="_LiveView_Status", DbType="TinyInt")]
		public Nullable<byte> LiveView_Status
		{
			get { return this._LiveView_Status; }
			set { this.Set(ref this._LiveView_Status, value, "LiveView_Status"); }
		}

		[Column(Storage="_LiveView_UserID", DbType="Int")]
		public Nullable<int> LiveView_UserID
		{
			get { return this._LiveView_UserID; }
			set { this.Set(ref this._LiveView_UserID, value, "LiveView_UserID"); }
		}

		[Association(Name="KeyConductor_Bound_KeyConductor_KeyChain", Storage="_KeyConductor", ThisKey="KeyConductor_ID", OtherKey="ID", IsForeignKey=true)]
		public KeyConductor KeyConductor
		{
			get { return this._KeyConductor.Entity; }
			// Moves this row from the old conductor's Bound_KeyConductor_KeyChains set to the new
			// one's, then writes the new ID, or 0 when the conductor is set to null.
			set { this.SetRef(ref this._KeyConductor, value, p => p.Bound_KeyConductor_KeyChains, p => this._KeyConductor_ID = p == null ? 0 : p.ID, "KeyConductor"); }
		}
	}
}
