/*
 * Represents one row of the dbo.AlertFilter table as a LINQ to SQL entity, with one property per
 * column and the column types and nullability declared in the mapping attributes. Every setter
 * runs the same sequence: it returns at once when the new value equals the stored one; otherwise
 * it calls the property's Changing hook, raises PropertyChanging, stores the field, raises
 * PropertyChanged with the property name and calls the Changed hook. A DataContext tracking the
 * object listens to PropertyChanging to copy the original values before the first edit, and that
 * copy is how a later submit finds the changed columns. The partial hooks let another part of the
 * class add validation or reactions without editing the setters.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.Common;

namespace NorneRia.Classes
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.AlertFilter")]
	public partial class AlertFilter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One instance is shared by every AlertFilter and every property, and its empty name names
		/// no single property. The tracking DataContext only needs to know that some change is
		/// about to happen so it can snapshot the row, which saves an allocation per assignment.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Holds the identity key generated by the database. It stays 0 on a new object until an
		/// insert is submitted and the generated value is synced back.
		/// </summary>
		private int _ID;
		
		private string _Name;
		
		private bool _Enabled;
		
		/// <summary>
		/// Backs the Order property, whose column name has to be bracketed in SQL (see its
		/// mapping).
		/// </summary>
		private int _Order;
		
		private System.Nullable<int> _UserID;
		
		private System.Nullable<int> _KeyConductorID;
		
		private System.Nullable<int> _SolviRioID;
		
		private System.Nullable<byte> _KCEventType;
		
		/// <summary>
		/// TimeFrom and TimeTo map to TinyInt columns, so a non-null value is limited to 0 through
		/// 255 by the byte type.
		/// </summary>
		private System.Nullable<byte> _TimeFrom;
		
		private System.Nullable<byte> _TimeTo;
		
		private System.Nullable<byte> _ActiveFlag;
		
		private System.Nullable<bool> _InactiveUser;
		
		private System.Nullable<bool> _InactiveSolviRio;
		
		private string _MailSubject;
		
		private string _MailTo;
		
		private System.Nullable<bool> _MailToUser;
		
		private string _MailTemplate;
		
		/// <summary>
		/// AlertLevel is the only byte column declared NOT NULL, so a new object carries 0 here
		/// until it is set.
		/// </summary>
		private byte _AlertLevel;
		
		private System.Nullable<int> _GroupID;
		
		private string _ScriptEval;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// Partial method hooks. Another part of the class may give any of them a body. When none is
    /// given, the calls in the constructor and setters have no effect, and their arguments are not
    /// evaluated.
    /// </summary>
    partial void OnCreated();
    /// <summary>
    /// Each Changing hook receives the incoming value while the field still holds the old one.
    /// Throwing from it stops the assignment before any event is raised.
    /// </summary>
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnNameChanging(string value);
    partial void OnNameChanged();
    partial void OnEnabledChanging(bool value);
    partial void OnEnabledChanged();
    partial void OnOrderChanging(int value);
    partial void OnOrderChanged();
    partial void OnUserIDChanging(System.Nullable<int> value);
    partial void OnUserIDChanged();
    partial void OnKeyConductorIDChanging(System.Nullable<int> value);
    partial void OnKeyConductorIDChanged();
    partial void OnSolviRioIDChanging(System.Nullable<int> value);
    partial void OnSolviRioIDChanged();
    partial void OnKCEventTypeChanging(System.Nullable<byte> value);
    partial void OnKCEventTypeChanged();
    partial void OnTimeFromChanging(System.Nullable<byte> value);
    partial void OnTimeFromChanged();
    partial void OnTimeToChanging(System.Nullable<byte> value);
    partial void OnTimeToChanged();
    partial void OnActiveFlagChanging(System.Nullable<byte> value);
    partial void OnActiveFlagChanged();
    partial void OnInactiveUserChanging(System.Nullable<bool> value);
    partial void OnInactiveUserChanged();
    partial void OnInactiveSolviRioChanging(System.Nullable<bool> value);
    partial void OnInactiveSolviRioChanged();
    partial void OnMailSubjectChanging(string value);
    partial void OnMailSubjectChanged();
    partial void OnMailToChanging(string value);
    partial void OnMailToChanged();
    partial void OnMailToUserChanging(System.Nullable<bool> value);
    partial void OnMailToUserChanged();
    partial void OnMailTemplateChanging(string value);
    partial void OnMailTemplateChanged();
    partial void OnAlertLevelChanging(byte value);
    partial void OnAlertLevelChanged();
    partial void OnGroupIDChanging(System.Nullable<int> value);
    partial void OnGroupIDChanged();
    partial void OnScriptEvalChanging(string value);
    partial void OnScriptEvalChanged();
    #endregion
		
		/// <summary>
		/// Objects created directly and rows materialized by a LINQ to SQL query both go through
		/// this parameterless constructor, so OnCreated runs in both cases.
		/// </summary>
		public AlertFilter()
		{
			OnCreated();
		}
		
		/// <summary>
		/// Because the mapping names a Storage field, LINQ to SQL writes _ID directly when loading
		/// rows or syncing the identity after an insert (AutoSync.OnInsert). Those writes skip the
		/// setter, so they raise no events.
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
				// Assigning the current value again does nothing: no hooks, no events, and the
				// object is not marked as changed.
				if ((this._ID != value))
				{
					// The hook runs before SendPropertyChanging, so a hook that throws leaves both
					// the field and the change tracker untouched.
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		/// <summary>
		/// The setter does not check the NVarChar(50) length or the NOT NULL rule. Those limits
		/// only come into play when the row is sent to the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// The string != operator compares text, not references, so assigning an equal
				// string held in another instance raises no events.
				if ((this._Name != value))
				{
					this.OnNameChanging(value);
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit NOT NULL")]
		public bool Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				if ((this._Enabled != value))
				{
					this.OnEnabledChanging(value);
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
					this.OnEnabledChanged();
				}
			}
		}
		
		/// <summary>
		/// Order is a reserved word in SQL, so the mapping gives the column name in brackets while
		/// the property keeps the plain name.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Order]", Storage="_Order", DbType="Int NOT NULL")]
		public int Order
		{
			get
			{
				return this._Order;
			}
			set
			{
				if ((this._Order != value))
				{
					this.OnOrderChanging(value);
					this.SendPropertyChanging();
					this._Order = value;
					this.SendPropertyChanged("Order");
					this.OnOrderChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="Int")]
		public System.Nullable<int> UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				// The comparison on Nullable<int> is lifted: null to 5 counts as a change, and
				// null to null does not.
				if ((this._UserID != value))
				{
					this.OnUserIDChanging(value);
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
					this.OnUserIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KeyConductorID", DbType="Int")]
		public System.Nullable<int> KeyConductorID
		{
			get
			{
				return this._KeyConductorID;
			}
			set
			{
				if ((this._KeyConductorID != value))
				{
					this.OnKeyConductorIDChanging(value);
					this.SendPropertyChanging();
					this._KeyConductorID = value;
					this.SendPropertyChanged("KeyConductorID");
					this.OnKeyConductorIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SolviRioID", DbType="Int")]
		public System.Nullable<int> SolviRioID
		{
			get
			{
				return this._SolviRioID;
			}
			set
			{
				if ((this._SolviRioID != value))
				{
					this.OnSolviRioIDChanging(value);
					this.SendPropertyChanging();
					this._SolviRioID = value;
					this.SendPropertyChanged("SolviRioID");
					this.OnSolviRioIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KCEventType", DbType="TinyInt")]
		public System.Nullable<byte> KCEventType
		{
			get
			{
				return this._KCEventType;
			}
			set
			{
				// The same null-aware comparison applies to the Nullable<byte> and Nullable<bool>
				// columns that follow.
				if ((this._KCEventType != value))
				{
					this.OnKCEventTypeChanging(value);
					this.SendPropertyChanging();
					this._KCEventType = value;
					this.SendPropertyChanged("KCEventType");
					this.OnKCEventTypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeFrom", DbType="TinyInt")]
		public System.Nullable<byte> TimeFrom
		{
			get
			{
				return this._TimeFrom;
			}
			set
			{
				if ((this._TimeFrom != value))
				{
					this.OnTimeFromChanging(value);
					this.SendPropertyChanging();
					this._TimeFrom = value;
					this.SendPropertyChanged("TimeFrom");
					this.OnTimeFromChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeTo", DbType="TinyInt")]
		public System.Nullable<byte> TimeTo
		{
			get
			{
				return this._TimeTo;
			}
			set
			{
				if ((this._TimeTo != value))
				{
					this.OnTimeToChanging(value);
					this.SendPropertyChanging();
					this._TimeTo = value;
					this.SendPropertyChanged("TimeTo");
					this.OnTimeToChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActiveFlag", DbType="TinyInt")]
		public System.Nullable<byte> ActiveFlag
		{
			get
			{
				return this._ActiveFlag;
			}
			set
			{
				if ((this._ActiveFlag != value))
				{
					this.OnActiveFlagChanging(value);
					this.SendPropertyChanging();
					this._ActiveFlag = value;
					this.SendPropertyChanged("ActiveFlag");
					this.OnActiveFlagChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InactiveUser", DbType="Bit")]
		public System.Nullable<bool> InactiveUser
		{
			get
			{
				return this._InactiveUser;
			}
			set
			{
				if ((this._InactiveUser != value))
				{
					this.OnInactiveUserChanging(value);
					this.SendPropertyChanging();
					this._InactiveUser = value;
					this.SendPropertyChanged("InactiveUser");
					this.OnInactiveUserChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InactiveSolviRio", DbType="Bit")]
		public System.Nullable<bool> InactiveSolviRio
		{
			get
			{
				return this._InactiveSolviRio;
			}
			set
			{
				if ((this._InactiveSolviRio != value))
				{
					this.OnInactiveSolviRioChanging(value);
					this.SendPropertyChanging();
					this._InactiveSolviRio = value;
					this.SendPropertyChanged("InactiveSolviRio");
					this.OnInactiveSolviRioChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailSubject", DbType="NVarChar(150)")]
		public string MailSubject
		{
			get
			{
				return this._MailSubject;
			}
			set
			{
				if ((this._MailSubject != value))
				{
					this.OnMailSubjectChanging(value);
					this.SendPropertyChanging();
					this._MailSubject = value;
					this.SendPropertyChanged("MailSubject");
					this.OnMailSubjectChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailTo", DbType="NVarChar(150)")]
		public string MailTo
		{
			get
			{
				return this._MailTo;
			}
			set
			{
				if ((this._MailTo != value))
				{
					this.OnMailToChanging(value);
					this.SendPropertyChanging();
					this._MailTo = value;
					this.SendPropertyChanged("MailTo");
					this.OnMailToChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailToUser", DbType="Bit")]
		public System.Nullable<bool> MailToUser
		{
			get
			{
				return this._MailToUser;
			}
			set
			{
				if ((this._MailToUser != value))
				{
					this.OnMailToUserChanging(value);
					this.SendPropertyChanging();
					this._MailToUser = value;
					this.SendPropertyChanged("MailToUser");
					this.OnMailToUserChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps this NText column out of the optimistic concurrency check, so an
		/// update does not compare its original value with the stored one.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailTemplate", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string MailTemplate
		{
			get
			{
				return this._MailTemplate;
			}
			set
			{
				if ((this._MailTemplate != value))
				{
					this.OnMailTemplateChanging(value);
					this.SendPropertyChanging();
					this._MailTemplate = value;
					this.SendPropertyChanged("MailTemplate");
					this.OnMailTemplateChanged();
				}
			}
		}
		
		/// <summary>
		/// The value is a byte, so only 0 through 255 can be assigned, matching the TinyInt NOT
		/// NULL column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertLevel", DbType="TinyInt NOT NULL")]
		public byte AlertLevel
		{
			get
			{
				return this._AlertLevel;
			}
			set
			{
				if ((this._AlertLevel != value))
				{
					this.OnAlertLevelChanging(value);
					this.SendPropertyChanging();
					this._AlertLevel = value;
					this.SendPropertyChanged("AlertLevel");
					this.OnAlertLevelChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupID", DbType="Int")]
		public System.Nullable<int> GroupID
		{
			get
			{
				return this._GroupID;
			}
			set
			{
				if ((this._GroupID != value))
				{
					this.OnGroupIDChanging(value);
					this.SendPropertyChanging();
					this._GroupID = value;
					this.SendPropertyChanged("GroupID");
					this.OnGroupIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Like MailTemplate, this Text column is excluded from the concurrency check, so a row
		/// edited elsewhere is not detected through this column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScriptEval", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string ScriptEval
		{
			get
			{
				return this._ScriptEval;
			}
			set
			{
				if ((this._ScriptEval != value))
				{
					this.OnScriptEvalChanging(value);
					this.SendPropertyChanging();
					this._ScriptEval = value;
					this.SendPropertyChanged("ScriptEval");
					this.OnScriptEvalChanged();
				}
			}
		}
		
		/// <summary>
		/// The tracking DataContext subscribes here to learn that an original copy of the row is
		/// needed.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after the field is stored, carrying the property name, so data-bound listeners
		/// can refresh that one value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual so a derived class can change or extend how the pre-change notification is sent.
		/// With no subscribers it does nothing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new PropertyChangedEventArgs is built for each change, unlike the shared instance used
		/// for PropertyChanging, because each change names its property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
