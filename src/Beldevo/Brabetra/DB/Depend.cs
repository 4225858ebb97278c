/*
 * Maps one row of dbo.Depends as a LINQ to SQL entity that links two Resource rows: Source points
 * at the parent and Destination at the child. Each link can be set either as a raw key (Source,
 * Destination) or as an object (Resource_Parent, Resource_Child). The object setters keep the
 * Resource's Depend_Children or Depend_Parents collection and the matching key field in step.
 * Every setter raises PropertyChanging before and PropertyChanged after a real change, which is
 * how a DataContext tracks edits. SourceStamp wraps the stored bigint as a DateTime.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;

namespace Beldevo.Brabetra.DB
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Depends")]
	public class Depend : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is reused for every PropertyChanging
		/// event, so the event says only that something is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _Source;
		
		private int _Destination;
		
		private System.Nullable<long> _SourceStamp;
		
		private EntityRef<Resource> _Resource;
		
		private EntityRef<Resource> _Resource1;
		
		public Depend()
		{
			// default(EntityRef) is neither loaded nor assigned, so the key setters may still
			// change Source and Destination until an association is set or loaded.
			this._Resource = default(EntityRef<Resource>);
			this._Resource1 = default(EntityRef<Resource>);
		}
		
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
		/// UpdateCheck.Never keeps this column out of the optimistic concurrency check when an
		/// update is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Source", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int Source
		{
			get
			{
				return this._Source;
			}
			set
			{
				if ((this._Source != value))
				{
					// Once Resource_Parent is loaded or assigned, the key must change through that
					// association, so a direct key change throws instead of letting the key and
					// the entity disagree.
					if (this._Resource1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Source = value;
					this.SendPropertyChanged("Source");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Destination", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int Destination
		{
			get
			{
				return this._Destination;
			}
			set
			{
				if ((this._Destination != value))
				{
					if (this._Resource.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Destination = value;
					this.SendPropertyChanged("Destination");
				}
			}
		}
		
		/// <summary>
		/// The column is named SourceStamp but is exposed as SourceRefStamp, which leaves the name
		/// SourceStamp free for the DateTime wrapper at the end of the class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="SourceStamp", Storage="_SourceStamp", DbType="BigInt", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<long> SourceRefStamp
		{
			get
			{
				return this._SourceStamp;
			}
			set
			{
				if ((this._SourceStamp != value))
				{
					this.SendPropertyChanging();
					this._SourceStamp = value;
					this.SendPropertyChanged("SourceRefStamp");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull makes LINQ to SQL delete this Depend on SubmitChanges when Resource_Child
		/// is set to null.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Resource_Depend", Storage="_Resource", ThisKey="Destination", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Resource Resource_Child
		{
			get
			{
				return this._Resource.Entity;
			}
			set
			{
				Resource previousValue = this._Resource.Entity;
				// The HasLoadedOrAssignedValue test lets the first assignment run even when it
				// equals the current null entity, so the reference is then marked as assigned.
				if (((previousValue != value) 
							|| (this._Resource.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The old entity is cleared before it is removed from its collection, so
						// the reverse handler on that collection does not find this reference
						// still pointing at it.
						this._Resource.Entity = null;
						previousValue.Depend_Parents.Remove(this);
					}
					this._Resource.Entity = value;
					if ((value != null))
					{
						value.Depend_Parents.Add(this);
						// The key copies the Resource's ID at assignment time, for example ID 7
						// gives Destination 7; a null Resource resets the key to 0.
						this._Destination = value.ID;
					}
					else
					{
						this._Destination = default(int);
					}
					this.SendPropertyChanged("Resource_Child");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Resource_Depend1", Storage="_Resource1", ThisKey="Source", OtherKey="ID", IsForeignKey=true)]
		public Resource Resource_Parent
		{
			get
			{
				return this._Resource1.Entity;
			}
			set
			{
				Resource previousValue = this._Resource1.Entity;
				if (((previousValue != value) 
							|| (this._Resource1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Resource1.Entity = null;
						previousValue.Depend_Children.Remove(this);
					}
					this._Resource1.Entity = value;
					if ((value != null))
					{
						value.Depend_Children.Add(this);
						this._Source = value.ID;
					}
					else
					{
						this._Source = default(int);
					}
					this.SendPropertyChanged("Resource_Parent");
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
		/// ToBinary packs the ticks and DateTimeKind into one long, and FromBinary restores both;
		/// null maps to a null column and back.
		/// </summary>
		public DateTime? SourceStamp
		{
			get { return SourceRefStamp.HasValue ? DateTime.FromBinary(SourceRefStamp.Value) : null; }
			set { SourceRefStamp = value.HasValue ? value.Value.ToBinary() : null; }
		}
	}
}
