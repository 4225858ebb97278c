/*
 * Maps three SQL Server tables, dbo.Oper, dbo.Process and dbo.Account, to LINQ to SQL entity
 * classes through Table, Column and Association attributes. Every column setter skips equal
 * values; otherwise it raises PropertyChanging, stores the field, then raises PropertyChanged with
 * the property name, which is how a DataContext learns that an entity needs updating. Oper and
 * Process are joined one-to-one on ProcessID, with Oper holding the foreign key, and Process also
 * refers to itself through ParentProcID to form a parent and child tree. The association setters
 * on the two sides call each other, so entity references and key fields stay in step whichever
 * side is assigned.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.ComponentModel;

namespace Beldevo.Brabetra.DB
{
	/// <summary>
	/// Entity for one dbo.Oper row; its ProcessID column is the foreign key of the one-to-one link
	/// to Process, and ID is its own database-assigned key.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Oper")]
	public class Oper : INotifyPropertyChanging, INotifyPropertyChanged
	{		
		/// <summary>
		/// One shared instance with an empty property name is reused by every change notification,
		/// so no allocation happens per change; listeners cannot tell from these args which
		/// property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _JobID;
		
		private int _ProcessID;
		
		private int _OperID;
		
		private int _JTPID;
		
		private System.DateTime _SubmitTime;
		
		private string _Progress;
		
		private byte _Status;
		
		private byte _Priority;
		
		private System.DateTime _UpdatePrioTime;
		
		private int _Reserved;
		
		private System.Nullable<System.DateTime> _OverTime;
		
		private int _ID;
		
		/// <summary>
		/// Lazily holds the Process this row points to; its HasLoadedOrAssignedValue flag decides
		/// whether ProcessID may still be set directly.
		/// </summary>
		private EntityRef<Process> _Process;

        public Oper()
		{
			// Starts the reference empty and unloaded, so the first assignment to Process always
			// passes the change guard in its setter.
			this._Process = default(EntityRef<Process>);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobID", DbType="Int NOT NULL")]
		public int JobID
		{
			get
			{
				return this._JobID;
			}
			set
			{
				// Assigning the value already held raises no events and leaves the entity
				// unchanged for change tracking; the same guard appears in every column setter
				// below.
				if ((this._JobID != value))
				{
					// Changing is raised before the field is written so that a tracking
					// DataContext can still see the old value.
					this.SendPropertyChanging();
					this._JobID = value;
					this.SendPropertyChanged("JobID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProcessID", DbType="Int NOT NULL")]
		public int ProcessID
		{
			get
			{
				return this._ProcessID;
			}
			set
			{
				if ((this._ProcessID != value))
				{
					// Once the Process reference has been loaded or assigned, the key must be
					// changed through the Process property instead, otherwise the key and the
					// referenced entity could disagree; so this throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._Process.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProcessID = value;
					this.SendPropertyChanged("ProcessID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperID", DbType="Int NOT NULL")]
		public int OperID
		{
			get
			{
				return this._OperID;
			}
			set
			{
				if ((this._OperID != value))
				{
					this.SendPropertyChanging();
					this._OperID = value;
					this.SendPropertyChanged("OperID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JTPID", DbType="Int NOT NULL")]
		public int JTPID
		{
			get
			{
				return this._JTPID;
			}
			set
			{
				if ((this._JTPID != value))
				{
					this.SendPropertyChanging();
					this._JTPID = value;
					this.SendPropertyChanged("JTPID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubmitTime", DbType="DateTime NOT NULL")]
		public System.DateTime SubmitTime
		{
			get
			{
				return this._SubmitTime;
			}
			set
			{
				if ((this._SubmitTime != value))
				{
					this.SendPropertyChanging();
					this._SubmitTime = value;
					this.SendPropertyChanged("SubmitTime");
				}
			}
		}
		
		/// <summary>
		/// Char(64) is fixed-length, so a stored value such as "50%" comes back padded with
		/// trailing spaces to 64 characters, and comparing it with the unpadded string sees a
		/// change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Progress", DbType="Char(64)")]
		public string Progress
		{
			get
			{
				return this._Progress;
			}
			set
			{
				if ((this._Progress != value))
				{
					this.SendPropertyChanging();
					this._Progress = value;
					this.SendPropertyChanged("Progress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="TinyInt NOT NULL")]
		public byte Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Priority", DbType="TinyInt NOT NULL")]
		public byte Priority
		{
			get
			{
				return this._Priority;
			}
			set
			{
				if ((this._Priority != value))
				{
					this.SendPropertyChanging();
					this._Priority = value;
					this.SendPropertyChanged("Priority");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdatePrioTime", DbType="DateTime NOT NULL")]
		public System.DateTime UpdatePrioTime
		{
			get
			{
				return this._UpdatePrioTime;
			}
			set
			{
				if ((this._UpdatePrioTime != value))
				{
					this.SendPropertyChanging();
					this._UpdatePrioTime = value;
					this.SendPropertyChanged("UpdatePrioTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reserved", DbType="Int NOT NULL")]
		public int Reserved
		{
			get
			{
				return this._Reserved;
			}
			set
			{
				if ((this._Reserved != value))
				{
					this.SendPropertyChanging();
					this._Reserved = value;
					this.SendPropertyChanged("Reserved");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OverTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> OverTime
		{
			get
			{
				return this._OverTime;
			}
			set
			{
				// Lifted comparison on the nullable: null against null counts as equal and raises
				// nothing, while null against any date counts as a change.
				if ((this._OverTime != value))
				{
					this.SendPropertyChanging();
					this._OverTime = value;
					this.SendPropertyChanged("OverTime");
				}
			}
		}
		
		/// <summary>
		/// Identity primary key: the database assigns it, and AutoSync.OnInsert reads the new value
		/// back into this field after an insert, so before insertion it is usually 0.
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
		/// Foreign-key side of the Process_Oper link: ProcessID here matches ProcessID on Process,
		/// and the matching Process.Oper property carries IsUnique, which makes the link
		/// one-to-one.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Process_Oper", Storage="_Process", ThisKey="ProcessID", OtherKey="ProcessID", IsForeignKey=true)]
		public Process Process
		{
			get
			{
				return this._Process.Entity;
			}
			set
			{
				Process previousValue = this._Process.Entity;
				// The second test lets the first assignment through even when the value is null,
				// so an unloaded reference becomes marked as assigned.
				if (((previousValue != value) 
							|| (this._Process.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The own reference is cleared before telling the old Process; when that
						// Process then sets its Oper to null and calls back into this setter, both
						// previous and new value are null and the reference counts as assigned, so
						// the guard stops the recursion.
						this._Process.Entity = null;
						previousValue.Oper = null;
					}
					this._Process.Entity = value;
					if ((value != null))
					{
						// The back-pointer is set after the own reference, so when Process.Oper
						// calls back into this setter it finds the same entity already stored and
						// does nothing.
						value.Oper = this;
						// The key is written to the field, bypassing the ProcessID setter and its
						// throw; it copies whatever key the Process holds now, e.g. 0 for a
						// Process whose identity has not been assigned yet.
						this._ProcessID = value.ProcessID;
					}
					else
					{
						// Detaching sets the key to 0, not to null, because the column is NOT
						// NULL.
						this._ProcessID = default(int);
					}
					this.SendPropertyChanged("Process");
				}
			}
		}
		
		/// <summary>
		/// Raised before any mapped property or association changes, always with the shared
		/// empty-name args.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can add its own work to every change notification; nothing is
        /// raised when no handler is attached.
        /// </summary>
        protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Creates new args on each call, unlike the changing event, because the changed property's
		/// name has to be passed along.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Entity for one dbo.Process row; it owns the identity ProcessID that Oper rows refer to, and
	/// through ParentProcID it can point at another Process as its parent.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Process")]
	public class Process : INotifyPropertyChanging, INotifyPropertyChanged
	{		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ProcessID;
		
		private int _JobID;
		
		private System.DateTime _SubmitTime;
		
		private System.Nullable<System.DateTime> _EndTime;
		
		private byte _Priority;
		
		private System.DateTime _UpdatePrioTime;
		
		private int _OpsCount;
		
		private byte _CancelTag;
		
		private byte _ErrorTag;
		
		private byte _FinishTag;
		
		private int _Reserved;
		
		private int _FromWhich;
		
		private System.Nullable<int> _ParentProcID;
		
		/// <summary>
		/// Non-foreign-key side of the one-to-one link; the key field lives on Oper, so this side
		/// stores only the entity.
		/// </summary>
		private EntityRef<Oper> _Oper;
		
		/// <summary>
		/// Child processes whose ParentProcID equals this ProcessID; the set is built with
		/// callbacks that keep each child's Parent in step when the set is edited.
		/// </summary>
		private EntitySet<Process> _Children;
		
		private EntityRef<Process> _Parent;

        public Process()
		{
			this._Oper = default(EntityRef<Oper>);
			// The attach and detach callbacks are wired in here, so adding to or removing from
			// Children also updates the child's Parent and ParentProcID.
			this._Children = new EntitySet<Process>(new Action<Process>(this.attach_Children), new Action<Process>(this.detach_Children));
			this._Parent = default(EntityRef<Process>);
		}

		/// <summary>
		/// Identity key assigned by the database and synced back on insert; Oper.ProcessID and
		/// children's ParentProcID copy this value when linked.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProcessID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ProcessID
		{
			get
			{
				return this._ProcessID;
			}
			set
			{
				if ((this._ProcessID != value))
				{
					this.SendPropertyChanging();
					this._ProcessID = value;
					this.SendPropertyChanged("ProcessID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobID", DbType="Int NOT NULL")]
		public int JobID
		{
			get
			{
				return this._JobID;
			}
			set
			{
				if ((this._JobID != value))
				{
					this.SendPropertyChanging();
					this._JobID = value;
					this.SendPropertyChanged("JobID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubmitTime", DbType="DateTime NOT NULL")]
		public System.DateTime SubmitTime
		{
			get
			{
				return this._SubmitTime;
			}
			set
			{
				if ((this._SubmitTime != value))
				{
					this.SendPropertyChanging();
					this._SubmitTime = value;
					this.SendPropertyChanged("SubmitTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EndTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> EndTime
		{
			get
			{
				return this._EndTime;
			}
			set
			{
				if ((this._EndTime != value))
				{
					this.SendPropertyChanging();
					this._EndTime = value;
					this.SendPropertyChanged("EndTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Priority", DbType="TinyInt NOT NULL")]
		public byte Priority
		{
			get
			{
				return this._Priority;
			}
			set
			{
				if ((this._Priority != value))
				{
					this.SendPropertyChanging();
					this._Priority = value;
					this.SendPropertyChanged("Priority");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdatePrioTime", DbType="DateTime NOT NULL")]
		public System.DateTime UpdatePrioTime
		{
			get
			{
				return this._UpdatePrioTime;
			}
			set
			{
				if ((this._UpdatePrioTime != value))
				{
					this.SendPropertyChanging();
					this._UpdatePrioTime = value;
					this.SendPropertyChanged("UpdatePrioTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OpsCount", DbType="Int NOT NULL")]
		public int OpsCount
		{
			get
			{
				return this._OpsCount;
			}
			set
			{
				if ((this._OpsCount != value))
				{
					this.SendPropertyChanging();
					this._OpsCount = value;
					this.SendPropertyChanged("OpsCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CancelTag", DbType="TinyInt NOT NULL")]
		public byte CancelTag
		{
			get
			{
				return this._CancelTag;
			}
			set
			{
				if ((this._CancelTag != value))
				{
					this.SendPropertyChanging();
					this._CancelTag = value;
					this.SendPropertyChanged("CancelTag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ErrorTag", DbType="TinyInt NOT NULL")]
		public byte ErrorTag
		{
			get
			{
				return this._ErrorTag;
			}
			set
			{
				if ((this._ErrorTag != value))
				{
					this.SendPropertyChanging();
					this._ErrorTag = value;
					this.SendPropertyChanged("ErrorTag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FinishTag", DbType="TinyInt NOT NULL")]
		public byte FinishTag
		{
			get
			{
				return this._FinishTag;
			}
			set
			{
				if ((this._FinishTag != value))
				{
					this.SendPropertyChanging();
					this._FinishTag = value;
					this.SendPropertyChanged("FinishTag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reserved", DbType="Int NOT NULL")]
		public int Reserved
		{
			get
			{
				return this._Reserved;
			}
			set
			{
				if ((this._Reserved != value))
				{
					this.SendPropertyChanging();
					this._Reserved = value;
					this.SendPropertyChanged("Reserved");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FromWhich", DbType="Int NOT NULL")]
		public int FromWhich
		{
			get
			{
				return this._FromWhich;
			}
			set
			{
				if ((this._FromWhich != value))
				{
					this.SendPropertyChanging();
					this._FromWhich = value;
					this.SendPropertyChanged("FromWhich");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentProcID", DbType="Int")]
		public System.Nullable<int> ParentProcID
		{
			get
			{
				return this._ParentProcID;
			}
			set
			{
				if ((this._ParentProcID != value))
				{
					// As on Oper.ProcessID, a parent reference that is already loaded or assigned
					// makes direct key edits throw; use Parent instead.
					if (this._Parent.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ParentProcID = value;
					this.SendPropertyChanged("ParentProcID");
				}
			}
		}
		
		/// <summary>
		/// Reverse side of Process_Oper with IsForeignKey false, so assigning here changes no key
		/// on this row; Oper.Process sets the key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Process_Oper", Storage="_Oper", ThisKey="ProcessID", OtherKey="ProcessID", IsUnique=true, IsForeignKey=false)]
		public Oper Oper
		{
			get
			{
				return this._Oper.Entity;
			}
			set
			{
				Oper previousValue = this._Oper.Entity;
				if (((previousValue != value) 
							|| (this._Oper.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared first for the same reason as in Oper.Process: the old Oper's
						// setter calls back here and must find nothing left to detach.
						this._Oper.Entity = null;
						previousValue.Process = null;
					}
					this._Oper.Entity = value;
					if ((value != null))
					{
						// Oper.Process then copies this ProcessID into the Oper and calls back
						// into this setter, where the guard sees the same entity and stops.
						value.Process = this;
					}
					this.SendPropertyChanged("Oper");
				}
			}
		}
		
		/// <summary>
		/// Self-referencing link: ThisKey ProcessID on the parent matches OtherKey ParentProcID on
		/// each child.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Process_Process", Storage="_Children", ThisKey="ProcessID", OtherKey="ParentProcID")]
		public EntitySet<Process> Children
		{
			get
			{
				return this._Children;
			}
			set
			{
                // Assign replaces the set's contents with the given items instead of swapping the
                // set object, so the attach and detach callbacks stay in force.
                this._Children.Assign(value);
            }
		}
		
		/// <summary>
		/// Foreign-key side of the self-reference; a null Parent marks a top-level process.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Process_Process", Storage="_Parent", ThisKey="ParentProcID", OtherKey="ProcessID", IsForeignKey=true)]
		public Process Parent
		{
			get
			{
				return this._Parent.Entity;
			}
			set
			{
				Process previousValue = this._Parent.Entity;
				if (((previousValue != value) 
							|| (this._Parent.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Parent.Entity = null;
						// Removing from the old parent's set runs that parent's detach callback,
						// which sets Parent to null again; the own reference was cleared just
						// before, so that nested call hits the guard and returns.
						previousValue.Children.Remove(this);
					}
					this._Parent.Entity = value;
					if ((value != null))
					{
						// Adding to the new parent's set runs attach_Children, which assigns
						// Parent to this same value again; the reference is already set, so the
						// guard stops there.
						value.Children.Add(this);
						this._ParentProcID = value.ProcessID;
					}
					else
					{
						// Unlike Oper, the key is nullable, so detaching sets it to null rather
						// than 0.
						this._ParentProcID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Parent");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Called by the Children set when a child is added; the parent raises PropertyChanging for
		/// itself, then the child's Parent setter copies this ProcessID into its ParentProcID.
		/// </summary>
		private void attach_Children(Process entity)
		{
			this.SendPropertyChanging();
			entity.Parent = this;
		}
		
		/// <summary>
		/// Called when a child is removed from Children; clearing Parent also sets the child's
		/// ParentProcID to null.
		/// </summary>
		private void detach_Children(Process entity)
		{
			this.SendPropertyChanging();
			entity.Parent = null;
		}
	}
	
	/// <summary>
	/// Entity for one dbo.Account row, with no associations; every non-key column has
	/// UpdateCheck.Never, so updates to an account do not compare its old column values and
	/// concurrent edits to those columns are not reported as conflicts.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Account")]
	public class Account : INotifyPropertyChanging, INotifyPropertyChanged
	{	
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _UserID;

        private string _UserName;

        private string _UserPassword;

        private string _UserRole;

        private string _UserComment;

        private System.DateTime _UserCreateTime;

        private System.Nullable<System.DateTime> _UserLastModifyTime;

        private byte _UserOnline;

        private string _UserPermission;

        public Account()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false tells the mapping to treat null as invalid for this NOT NULL column; the
		/// setter itself accepts null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserName", DbType="NVarChar(60) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string UserName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("UserName");
				}
			}
		}
		
		/// <summary>
		/// NChar(80) is fixed-length, so stored values shorter than 80 characters return padded
		/// with trailing spaces.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserPassword", DbType="NChar(80) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string UserPassword
		{
			get
			{
				return this._UserPassword;
			}
			set
			{
				if ((this._UserPassword != value))
				{
					this.SendPropertyChanging();
					this._UserPassword = value;
					this.SendPropertyChanged("UserPassword");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserRole", DbType="NVarChar(256) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string UserRole
		{
			get
			{
				return this._UserRole;
			}
			set
			{
				if ((this._UserRole != value))
				{
					this.SendPropertyChanging();
					this._UserRole = value;
					this.SendPropertyChanged("UserRole");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserComment", DbType="NVarChar(1024)", UpdateCheck=UpdateCheck.Never)]
		public string UserComment
		{
			get
			{
				return this._UserComment;
			}
			set
			{
				if ((this._UserComment != value))
				{
					this.SendPropertyChanging();
					this._UserComment = value;
					this.SendPropertyChanged("UserComment");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserCreateTime", DbType="DateTime NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime UserCreateTime
		{
			get
			{
				return this._UserCreateTime;
			}
			set
			{
				if ((this._UserCreateTime != value))
				{
					this.SendPropertyChanging();
					this._UserCreateTime = value;
					this.SendPropertyChanged("UserCreateTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserLastModifyTime", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> UserLastModifyTime
		{
			get
			{
				return this._UserLastModifyTime;
			}
			set
			{
				if ((this._UserLastModifyTime != value))
				{
					this.SendPropertyChanging();
					this._UserLastModifyTime = value;
					this.SendPropertyChanged("UserLastModifyTime");
				}
			}
		}
		
		/// <summary>
		/// Stored as TinyInt, so only 0 to 255 fit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserOnline", DbType="TinyInt NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public byte UserOnline
		{
			get
			{
				return this._UserOnline;
			}
			set
			{
				if ((this._UserOnline != value))
				{
					this.SendPropertyChanging();
					this._UserOnline = value;
					this.SendPropertyChanged("UserOnline");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserPermission", DbType="NVarChar(512)", UpdateCheck=UpdateCheck.Never)]
		public string UserPermission
		{
			get
			{
				return this._UserPermission;
			}
			set
			{
				if ((this._UserPermission != value))
				{
					this.SendPropertyChanging();
					this._UserPermission = value;
					this.SendPropertyChanged("UserPermission");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Same notification pattern as the other two classes; Account keeps its own copy, as none
		/// of the three shares a base type.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
