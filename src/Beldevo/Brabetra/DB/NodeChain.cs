/*
 * Maps one row of dbo.NodeChain, a link that records one Node as Parent and another as Child. The
 * Parent and Child key columns pair with the Node_Parent and Node_Child references. Their setters
 * keep the linked Node's NodeChain_Children or NodeChain_Parents set in step and copy its ID into
 * the key. After a reference is loaded or assigned, setting the matching key directly throws. The
 * notification methods work as in Node.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.NodeChain")]
	public class NodeChain : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private int _ID;
		
		private int _Parent;
		
		private int _Child;
		
		/// <summary>
		/// Both references start neither loaded nor assigned, so their first assignment always runs
		/// the setter body.
		/// </summary>
		private EntityRef<Node> _Node_Child;
		
		private EntityRef<Node> _Node_Parent;

        public NodeChain()
        {
            this._Node_Child = default(EntityRef<Node>);
            this._Node_Parent = default(EntityRef<Node>);
        }

        /// <summary>
        /// Identity key produced by the database and read back after insert.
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
        /// No UpdateCheck is given, so Parent and Child keep the default and take part in the
        /// concurrency check when a link row is updated, unlike Node's columns.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parent", DbType="Int NOT NULL")]
		public int Parent
		{
			get
			{
				return this._Parent;
			}
			set
			{
				if ((this._Parent != value))
				{
					// Once Node_Parent is loaded or assigned, that reference owns the key, and
					// changing Parent directly throws.
					if (this._Node_Parent.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Parent = value;
					this.SendPropertyChanged("Parent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Child", DbType="Int NOT NULL")]
		public int Child
		{
			get
			{
				return this._Child;
			}
			set
			{
				if ((this._Child != value))
				{
					if (this._Node_Child.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Child = value;
					this.SendPropertyChanged("Child");
				}
			}
		}

        /// <summary>
        /// With DeleteOnNull, setting Node_Child to null deletes the link on submit, and Node's
        /// detach_NodeChain_Parents does exactly that.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Node_NodeChain", Storage="_Node_Child", ThisKey="Child", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public Node Node_Child
        {
            get
            {
                return this._Node_Child.Entity;
            }
            set
            {
                Node previousValue = this._Node_Child.Entity;
                if (((previousValue != value) 
                            || (this._Node_Child.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before Remove so that a callback from the old
                        // node's set that nulls it again sees no change and stops.
                        this._Node_Child.Entity = null;
                        previousValue.NodeChain_Parents.Remove(this);
                    }
                    this._Node_Child.Entity = value;
                    if ((value != null))
                    {
                        value.NodeChain_Parents.Add(this);
                        // Copies the child node's ID: a node with ID 12 gives Child 12, and a node
                        // not yet inserted gives 0.
                        this._Child = value.ID;
                    }
                    else
                    {
                        this._Child = default(int);
                    }
                    this.SendPropertyChanged("Node_Child");
                }
            }
        }
        
        /// <summary>
        /// Without DeleteOnNull, clearing Node_Parent keeps the link and only resets Parent to 0.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Node_NodeChain1", Storage="_Node_Parent", ThisKey="Parent", OtherKey="ID", IsForeignKey=true)]
        public Node Node_Parent
        {
            get
            {
                return this._Node_Parent.Entity;
            }
            set
            {
                Node previousValue = this._Node_Parent.Entity;
                if (((previousValue != value) 
                            || (this._Node_Parent.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Node_Parent.Entity = null;
                        previousValue.NodeChain_Children.Remove(this);
                    }
                    this._Node_Parent.Entity = value;
                    if ((value != null))
                    {
                        // Adding to NodeChain_Children fires Node's attach callback, which sets
                        // Node_Parent to this same node. That call finds the reference already
                        // assigned and equal, so it changes nothing.
                        value.NodeChain_Children.Add(this);
                        this._Parent = value.ID;
                    }
                    else
                    {
                        this._Parent = default(int);
                    }
                    this.SendPropertyChanged("Node_Parent");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared changing-args instance with an empty name, as in Node.
        /// </summary>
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
    }
}
#pragma warning restore 1591
