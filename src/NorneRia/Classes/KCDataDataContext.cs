namespace NorneRia.Classes
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;

	/// <summary>
	/// LINQ to SQL context over the dbo tables; the entities map themselves through attributes.
	/// </summary>
	public class KCDataDataContext : DataContext
	{
		private static MappingSource mappingSource = new AttributeMappingSource();

		public KCDataDataContext(string connection) : base(connection, mappingSource)
		{
		}

		public Table<User> Users { get { return this.GetTable<User>(); } }
		public Table<Role> Roles { get { return this.GetTable<Role>(); } }
		public Table<Site> Sites { get { return this.GetTable<Site>(); } }
		public Table<KeyConductor> KeyConductors { get { return this.GetTable<KeyConductor>(); } }
		public Table<KeyChain> KeyChains { get { return this.GetTable<KeyChain>(); } }
		public Table<Key> Keys { get { return this.GetTable<Key>(); } }
		public Table<KeyMft> KeyMfts { get { return this.GetTable<KeyMft>(); } }
		public Table<Group> Groups { get { return this.GetTable<Group>(); } }
		public Table<Bound_Site_User> Bound_Site_Users { get { return this.GetTable<Bound_Site_User>(); } }
		public Table<Bound_Group_User> Bound_Group_Users { get { return this.GetTable<Bound_Group_User>(); } }
		public Table<Bound_KeyChain_Group> Bound_KeyChain_Groups { get { return this.GetTable<Bound_KeyChain_Group>(); } }
		public Table<Bound_KeyConductor_KeyChain> Bound_KeyConductor_KeyChains { get { return this.GetTable<Bound_KeyConductor_KeyChain>(); } }
		public Table<Event> Events { get { return this.GetTable<Event>(); } }
		public Table<Registration> Registrations { get { return this.GetTable<Registration>(); } }
		public Table<MailQueue> MailQueues { get { return this.GetTable<MailQueue>(); } }
		public Table<InventorySession> InventorySessions { get { return this.GetTable<InventorySession>(); } }
		public Table<Reservation> Reservations { get { return this.GetTable<Reservation>(); } }
		public Table<AlertFilter> AlertFilters { get { return this.GetTable<AlertFilter>(); } }
	}

	/// <summary>
	/// The change notification that User.cs and Role.cs write out per class, shared by the entities
	/// added beside them.
	/// </summary>
	public abstract class KCEntity : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected void Set<T>(ref T field, T value, string propertyName)
		{
			if (!EqualityComparer<T>.Default.Equals(field, value))
			{
				this.PropertyChanging?.Invoke(this, emptyChangingEventArgs);
				field = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Sets the parent of a foreign-key association: moves this row from the old parent's set
		/// to the new one's, then writes the key through setKey (null clears it).
		/// </summary>
		protected void SetRef<P, C>(ref EntityRef<P> reference, P value, Func<P, EntitySet<C>> children, Action<P> setKey, string propertyName) where P : class where C : class
		{
			P previousValue = reference.Entity;
			if (previousValue != value || !reference.HasLoadedOrAssignedValue)
			{
				this.PropertyChanging?.Invoke(this, emptyChangingEventArgs);
				if (previousValue != null)
				{
					reference.Entity = null;
					children(previousValue).Remove(this as C);
				}
				reference.Entity = value;
				if (value != null)
					children(value).Add(this as C);
				setKey(value);
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Sets a foreign-key column; like User.RoleID it refuses once its reference is loaded.
		/// </summary>
		protected void SetKey<T, P>(ref T field, T value, EntityRef<P> reference, string propertyName) where P : class
		{
			if (!EqualityComparer<T>.Default.Equals(field, value) && reference.HasLoadedOrAssignedValue)
				throw new ForeignKeyReferenceAlreadyHasValueException();
			this.Set(ref field, value, propertyName);
		}
	}
}
