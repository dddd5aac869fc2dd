/*
 * Maps the rows that link a user to a group, keyed by both IDs together; User_ID and the User
 * reference are kept in step through KCEntity, while Group_ID is a plain column with no reference.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;

	/// <summary>
	/// Binds a user to a group; the pair is the key.
	/// </summary>
	[Table(Name="dbo.Bound_Group_User")]
	public class Bound_Group_User : KCEntity
	{
		private int _User_ID;

		private int _Group_ID;

		private EntityRef<User> _User;

		[Column(Storage="_User_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int User_ID
		{
			get { return this._User_ID; }
			// Changing User_ID throws once User has been loaded or assigned, so the change goes
			// through User instead.
			set { this.SetKey(ref this._User_ID, value, this._User, "User_ID"); }
		}

		[Column(Storage="_Group_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Group_ID
		{
			get { return this._Group_ID; }
			set { this.Set(ref this._Group_ID, value, "Group_ID"); }
		}

		[Association(Name="User_Bound_Group_User", Storage="_User", ThisKey="User_ID", OtherKey="ID", IsForeignKey=true)]
		public User User
		{
			get { return this._User.Entity; }
			set { this.SetRef(ref this._User, value, p => p.Bound_Group_Users, p => this._User_ID = p == null ? 0 : p.ID, "User"); }
		}
	}
}
