/*
 * Maps the dbo.KeyMft table for LINQ to SQL, with a database-generated ID, a required description
 * and the set of Key rows whose KeyMft_ID matches. Setters raise change events so a context can
 * track edits, and the Keys callbacks keep each Key's KeyMft reference in step with the
 * collection.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.ComponentModel;
namespace NorneRia.Classes
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.KeyMft")]
	public class KeyMft : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every PropertyChanging event, so the property name is always empty.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Description;
		
		private EntitySet<Key> _Keys;
		
		public KeyMft()
		{
			// Adding or removing a Key through this set sets or clears that Key's KeyMft via
			// attach_Keys and detach_Keys.
			this._Keys = new EntitySet<Key>(new Action<Key>(this.attach_Keys), new Action<Key>(this.detach_Keys));
		}
		
		/// <summary>
		/// Filled from the database identity after insert; 0 until then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the column as required, so a null value fails when changes are
		/// submitted; at most 50 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="KeyMft_Key", Storage="_Keys", ThisKey="ID", OtherKey="KeyMft_ID")]
		public EntitySet<Key> Keys
		{
			get
			{
				return this._Keys;
			}
			set
			{
				// Assign replaces the contents, and the callbacks run for each Key added or
				// removed.
				this._Keys.Assign(value);
			}
		}
		
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			System.ComponentModel.PropertyChangingEventHandler h = this.PropertyChanging;
			if ((h != null))
			{
				h(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChanged;
			if ((h != null))
			{
				h(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Links the added Key back to this object and marks this object dirty.
		/// </summary>
		private void attach_Keys(Key entity)
		{
			this.SendPropertyChanging();
			entity.KeyMft = this;
		}
		
		/// <summary>
		/// Clears the removed Key's link to this object.
		/// </summary>
		private void detach_Keys(Key entity)
		{
			this.SendPropertyChanging();
			entity.KeyMft = null;
		}
	}
}
