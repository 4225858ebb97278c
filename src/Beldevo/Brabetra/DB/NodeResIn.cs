/*
 * Maps one row of dbo.NodeResIn, which ties a Node to a Resource and stores an Inx value and an
 * optional stamp. The NodeID and ResID keys pair with the Node and Resource references. Their
 * setters keep the Node's and Resource's NodeResIns sets in step and copy the key, and once a
 * reference is loaded or assigned, setting its key directly throws. The stamp is stored as a
 * nullable BigInt through ResRefStamp, and ResStamp converts it to and from a nullable DateTime.
 */
#pragma warning disable 1591

namespace Beldevo.Brabetra.DB
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.NodeResIn")]
	public class NodeResIn : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private int _ID;

		private int _NodeID;
		
		private int _ResID;
		
		private int _Inx;
		
		/// <summary>
		/// Raw stamp as stored, where null means no stamp.
		/// </summary>
		private System.Nullable<long> _ResStamp;
		
		private EntityRef<Node> _Node;
		
		private EntityRef<Resource> _Resource;

        public NodeResIn()
        {
            this._Node = default(EntityRef<Node>);
            this._Resource = default(EntityRef<Resource>);
        }

        /// <summary>
        /// Identity key read back after insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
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
        /// Once Node is loaded or assigned, this key must change through Node, or the setter
        /// throws.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NodeID", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int NodeID
		{
			get
			{
				return this._NodeID;
			}
			set
			{
				if ((this._NodeID != value))
				{
					if (this._Node.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._NodeID = value;
					this.SendPropertyChanged("NodeID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResID", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int ResID
		{
			get
			{
				return this._ResID;
			}
			set
			{
				if ((this._ResID != value))
				{
					if (this._Resource.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ResID = value;
					this.SendPropertyChanged("ResID");
				}
			}
		}

		/// <summary>
		/// Stored as given: nothing in this class checks its range or uniqueness.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Inx", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public int Inx
		{
			get
			{
				return this._Inx;
			}
			set
			{
				if ((this._Inx != value))
				{
					this.SendPropertyChanging();
					this._Inx = value;
					this.SendPropertyChanged("Inx");
				}
			}
		}

		/// <summary>
		/// Maps the ResStamp column under the property name ResRefStamp and notifies with that
		/// name. ResStamp below is the DateTime view of the same value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="ResStamp", Storage="_ResStamp", DbType="BigInt", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<long> ResRefStamp
		{
			get
			{
				return this._ResStamp;
			}
			set
			{
				if ((this._ResStamp != value))
				{
					this.SendPropertyChanging();
					this._ResStamp = value;
					this.SendPropertyChanged("ResRefStamp");
				}
			}
		}

        /// <summary>
        /// Without DeleteOnNull, setting Node to null, as Node's detach_NodeResIns does, keeps the
        /// row and resets NodeID to 0.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Node_NodeResIn", Storage="_Node", ThisKey="NodeID", OtherKey="ID", IsForeignKey=true)]
        public Node Node
        {
            get
            {
                return this._Node.Entity;
            }
            set
            {
                Node previousValue = this._Node.Entity;
                if (((previousValue != value) 
                            || (this._Node.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before Remove so that a detach callback that
                        // sets Node back to null finds nothing to change.
                        this._Node.Entity = null;
                        previousValue.NodeResIns.Remove(this);
                    }
                    this._Node.Entity = value;
                    if ((value != null))
                    {
                        value.NodeResIns.Add(this);
                        // Copies the node's ID. A Node not yet inserted still has ID 0, so NodeID
                        // stays 0 until then.
                        this._NodeID = value.ID;
                    }
                    else
                    {
                        this._NodeID = default(int);
                    }
                    this.SendPropertyChanged("Node");
                }
            }
        }

		/// <summary>
		/// With DeleteOnNull, setting Resource to null marks this row for deletion on submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Resource_NodeResIn", Storage="_Resource", ThisKey="ResID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public Resource Resource
        {
            get
            {
                return this._Resource.Entity;
            }
            set
            {
                Resource previousValue = this._Resource.Entity;
                if (((previousValue != value) 
                            || (this._Resource.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Resource.Entity = null;
                        previousValue.NodeResIns.Remove(this);
                    }
                    this._Resource.Entity = value;
                    if ((value != null))
                    {
                        value.NodeResIns.Add(this);
                        // Writes the resource's ID to the field directly, bypassing the ResID
                        // setter, which would now throw.
                        this._ResID = value.ID;
                    }
                    else
                    {
                        this._ResID = default(int);
                    }
                    this.SendPropertyChanged("Resource");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        #region 属性访问方法
        /// <summary>
        /// 发送属性正在更改通知
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            PropertyChangingEventHandler handler = this.PropertyChanging;
            if ((handler != null))
            {
                handler(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// 发送属性已经更改通知
        /// </summary>
        /// <param name="propertyName">属性名</param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler != null))
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        /// <summary>
        /// Has no ColumnAttribute, so it is not a column of its own. It reads and writes through
        /// ResRefStamp, which raises the notifications under the name ResRefStamp.
        /// </summary>
        public DateTime? ResStamp
        {
            get
            {
                // FromBinary restores both the ticks and the Kind that ToBinary packed into the
                // long. A null column gives null.
                if (ResRefStamp.HasValue)
                    return DateTime.FromBinary(ResRefStamp.Value);
                else
                    return null;
            }
            set
            {
                // The value is encoded with ToBinary, and null clears the column. Local times are
                // stored relative to UTC, so reading them back yields local time for the current
                // time zone.
                if (value.HasValue)
                {
                    ResRefStamp = value.Value.ToBinary();
                }
                else
                    ResRefStamp = null;
            }
        }
    }
}
#pragma warning restore 1591
