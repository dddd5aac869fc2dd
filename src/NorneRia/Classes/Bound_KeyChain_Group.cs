namespace NorneRia.Classes
{
	using System.Data.Linq.Mapping;

	/// <summary>
	/// Binds a key chain to a group; the pair is the key.
	/// </summary>
	[Table(Name="dbo.Bound_KeyChain_Group")]
	public class Bound_KeyChain_Group : KCEntity
	{
		private int _KeyChain_ID;

		private int _Group_ID;

		[Column(Storage="_KeyChain_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int KeyChain_ID
		{
			get { return this._KeyChain_ID; }
			set { this.Set(ref this._KeyChain_ID, value, "KeyChain_ID"); }
		}

		[Column(Storage="_Group_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Group_ID
		{
			get { return this._Group_ID; }
			set { this.Set(ref this._Group_ID, value, "Group_ID"); }
		}
	}
}
