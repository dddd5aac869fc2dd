/*
 * Maps the rows that link a user to a site, keyed by both IDs together; unlike the group link,
 * both halves of the key have a reference, each kept in step through KCEntity.
 */
namespace NorneRia.Classes
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;

	/// <summary>
	/// Binds a user to a site; the pair is the key.
	/// </summary>
	[Table(Name="dbo.Bound_Site_User")]
	public class Bound_Site_User : KCEntity
	{
		private int _User_ID;

		private int _Site_ID;

		private EntityRef<User> _User;

		private EntityRef<Site> _Site;

		[Column(Storage="_User_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int User_ID
		{
			get { return this._User_ID; }
			// Both key setters throw once their reference is loaded or assigned, so a link is
			// repointed through User or Site.
			set { this.SetKey(ref this._User_ID, value, this._User, "User_ID"); }
		}

		[Column(Storage="_Site_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Site_ID
		{
			get { return this._Site_ID; }
			set { this.SetKey(ref this._Site_ID, value, this._Site, "Site_ID"); }
		}

		[Association(Name="User_Bound_Site_User", Storage="_User", ThisKey="User_ID", OtherKey="ID", IsForeignKey=true)]
		public User User
		{
			get { return this._User.Entity; }
			set { this.SetRef(ref this._User, value, p => p.Bound_Site_Users, p => this._User_ID = p == null ? 0 : p.ID, "User"); }
		}

		[Association(Name="Site_Bound_Site_User", Storage="_Site", ThisKey="Site_ID", OtherKey="ID", IsForeignKey=true)]
		public Site Site
		{
			get { return this._Site.Entity; }
			// Adds this row to the new site's Bound_Site_Users and writes the site's ID, or 0 for
			// null.
			set { this.SetRef(ref this._Site, value, p => p.Bound_Site_Users, p => this._Site_ID = p == null ? 0 : p.ID, "Site"); }
		}
	}
}
