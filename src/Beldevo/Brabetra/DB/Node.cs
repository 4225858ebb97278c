/*
 * Maps one row of the dbo.Nodes table for LINQ to SQL, exposing its columns as properties and its
 * relations as entity sets and entity references. Every scalar setter follows the same order:
 * return if the value is unchanged, call SendPropertyChanging, store the field, then call
 * SendPropertyChanged with the property name. The constructor gives the four EntitySet fields
 * callbacks that point each added or removed child back at this node. The Job and JTP setters
 * update the parent's Nodes collection and copy its key into JobID or JtpID. Once a parent
 * reference has been loaded or assigned, its key column can no longer be set directly.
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
    using System.Xml.Linq;
    using System;

    /// <summary>
    /// Both notification interfaces are how a DataContext learns of edits, through the events
    /// raised by SendPropertyChanging and SendPropertyChanged.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Nodes")]
    public class Node : INotifyPropertyChanging, INotifyPropertyChanged
    {

        private int _ID;

        private int _JobID;

        private int _NodeID;

        private string _Alias;

        private System.Nullable<int> _JtpID;

        private int _NodeType;

        private string _BBox;

        private int _Status;

        private XElement _Tag;

        /// <summary>
        /// These sets hold child rows that point at this node. The constructor creates each one
        /// with attach and detach callbacks, so they are never null.
        /// </summary>
        private EntitySet<Resource> _Resources;

        private EntitySet<NodeResIn> _NodeResIns;

        private EntitySet<NodeChain> _NodeChain_Parents;

        private EntitySet<NodeChain> _NodeChain_Children;

        /// <summary>
        /// A default EntityRef is neither loaded nor assigned. The Job and JTP setters and the
        /// JobID and JtpID setters test that through HasLoadedOrAssignedValue.
        /// </summary>
        private EntityRef<Job> _Job;

        private EntityRef<JTP> _JTP;

        /// <summary>
        /// Each EntitySet is wired to its attach and detach methods. Without them, adding a child
        /// to a set would leave the child's own reference and key unset.
        /// </summary>
        public Node()
        {
            this._Resources = new EntitySet<Resource>(new Action<Resource>(this.attach_Resources), new Action<Resource>(this.detach_Resources));
            this._NodeResIns = new EntitySet<NodeResIn>(new Action<NodeResIn>(this.attach_NodeResIns), new Action<NodeResIn>(this.detach_NodeResIns));
            this._NodeChain_Parents = new EntitySet<NodeChain>(new Action<NodeChain>(this.attach_NodeChain_Parents), new Action<NodeChain>(this.detach_NodeChain_Parents));
            this._NodeChain_Children = new EntitySet<NodeChain>(new Action<NodeChain>(this.attach_NodeChain_Children), new Action<NodeChain>(this.detach_NodeChain_Children));
            this._Job = default(EntityRef<Job>);
            this._JTP = default(EntityRef<JTP>);
        }

        /// <summary>
        /// IsDbGenerated means the insert supplies this identity key, and AutoSync.OnInsert reads
        /// it back. A new Node therefore holds 0 until it is inserted.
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
                // Equal values return early, so assigning the current value raises no
                // notifications.
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never keeps this column out of the optimistic concurrency check, as on every
        /// other non-key column of this class.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_JobID", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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
                    // Once Job is loaded or assigned, the key must change through Job. For
                    // example, after node.Job = someJob, setting JobID to a different number
                    // throws.
                    if (this._Job.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._JobID = value;
                    this.SendPropertyChanged("JobID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_NodeID", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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
                    this.SendPropertyChanging();
                    this._NodeID = value;
                    this.SendPropertyChanged("NodeID");
                }
            }
        }
        
        /// <summary>
        /// CanBeNull=false describes the NOT NULL column, but the setter itself still accepts null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Alias", DbType="NVarChar(150) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        public string Alias
        {
            get
            {
                return this._Alias;
            }
            set
            {
                if ((this._Alias != value))
                {
                    this.SendPropertyChanging();
                    this._Alias = value;
                    this.SendPropertyChanged("Alias");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JtpID", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        public System.Nullable<int> JtpID
        {
            get
            {
                return this._JtpID;
            }
            set
            {
                // Nullable comparison treats null and null as equal, so clearing an already null
                // JtpID raises nothing.
                if ((this._JtpID != value))
                {
                    if (this._JTP.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._JtpID = value;
                    this.SendPropertyChanged("JtpID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NodeType", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int NodeType
        {
            get
            {
                return this._NodeType;
            }
            set
            {
                if ((this._NodeType != value))
                {
                    this.SendPropertyChanging();
                    this._NodeType = value;
                    this.SendPropertyChanged("NodeType");
                }
            }
        }
        
        /// <summary>
        /// In a fixed-width NChar(30) column, values shorter than 30 characters come back padded
        /// with trailing spaces, so a value read back may differ from what was written.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BBox", DbType="NChar(30) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        public string BBox
        {
            get
            {
                return this._BBox;
            }
            set
            {
                if ((this._BBox != value))
                {
                    this.SendPropertyChanging();
                    this._BBox = value;
                    this.SendPropertyChanged("BBox");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        public int Status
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tag", DbType="Xml", UpdateCheck=UpdateCheck.Never)]
        public XElement Tag
        {
            get
            {
                return this._Tag;
            }
            set
            {
                // XElement has no == overload, so this compares references. A new element with
                // equal content still counts as a change, and editing the held element in place
                // raises no notification.
                if ((this._Tag != value))
                {
                    this.SendPropertyChanging();
                    this._Tag = value;
                    this.SendPropertyChanged("Tag");
                }
            }
        }

        /// <summary>
        /// Holds the Resources whose NodeID equals this node's ID. The setter replaces the contents
        /// through Assign, which runs the detach and attach callbacks for removed and added rows.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Node_Resource", Storage="_Resources", ThisKey="ID", OtherKey="NodeID")]
        public EntitySet<Resource> Resources
        {
            get
            {
                return this._Resources;
            }
            set
            {
                this._Resources.Assign(value);
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Node_NodeResIn", Storage="_NodeResIns", ThisKey="ID", OtherKey="NodeID")]
        public EntitySet<NodeResIn> NodeResIns
        {
            get
            {
                return this._NodeResIns;
            }
            set
            {
                this._NodeResIns.Assign(value);
            }
        }

        /// <summary>
        /// Named from the child side, this holds the NodeChain rows whose Child column is this
        /// node's ID, that is, links to this node's parents.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Node_NodeChain", Storage="_NodeChain_Parents", ThisKey="ID", OtherKey="Child")]
        public EntitySet<NodeChain> NodeChain_Parents
        {
            get
            {
                return this._NodeChain_Parents;
            }
            set
            {
                this._NodeChain_Parents.Assign(value);
            }
        }
        
        /// <summary>
        /// Holds the rows whose Parent column is this node's ID, that is, links to this node's
        /// children.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Node_NodeChain1", Storage="_NodeChain_Children", ThisKey="ID", OtherKey="Parent")]
        public EntitySet<NodeChain> NodeChain_Children
        {
            get
            {
                return this._NodeChain_Children;
            }
            set
            {
                this._NodeChain_Children.Assign(value);
            }
        }

        /// <summary>
        /// With DeleteOnNull, setting Job to null marks this Node for deletion on submit. The
        /// CASCADE rule describes the database side.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Job_Node", Storage="_Job", ThisKey="JobID", OtherKey="JobID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public Job Job
        {
            get
            {
                return this._Job.Entity;
            }
            set
            {
                Job previousValue = this._Job.Entity;
                // The body also runs when the reference was never loaded or assigned, so a first
                // assignment is recorded even when it equals the current null.
                if (((previousValue != value) 
                            || (this._Job.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before Remove so that a collection callback
                        // that sets Job to null again finds no change and does not recurse.
                        this._Job.Entity = null;
                        previousValue.Nodes.Remove(this);
                    }
                    // The value is stored before Add for the same reason: a callback that sets Job
                    // to this value finds it already there.
                    this._Job.Entity = value;
                    if ((value != null))
                    {
                        value.Nodes.Add(this);
                        // The key is written straight to the field, bypassing the JobID setter,
                        // which would throw now that the reference is assigned. A Job with JobID 7
                        // leaves JobID at 7.
                        this._JobID = value.JobID;
                    }
                    else
                    {
                        this._JobID = default(int);
                    }
                    this.SendPropertyChanged("Job");
                }
            }
        }
        
        /// <summary>
        /// Unlike Job, this association has no DeleteOnNull. Clearing JTP only sets JtpID to null.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="JTP_Node", Storage="_JTP", ThisKey="JtpID", OtherKey="JTPID", IsForeignKey=true, DeleteRule="SET NULL")]
        public JTP JTP
        {
            get
            {
                return this._JTP.Entity;
            }
            set
            {
                JTP previousValue = this._JTP.Entity;
                if (((previousValue != value) 
                            || (this._JTP.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._JTP.Entity = null;
                        previousValue.Nodes.Remove(this);
                    }
                    this._JTP.Entity = value;
                    if ((value != null))
                    {
                        value.Nodes.Add(this);
                        this._JtpID = value.JTPID;
                    }
                    else
                    {
                        this._JtpID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("JTP");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// One static instance with an empty property name is shared by every changing
        /// notification, so listeners cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        #region 属性访问方法
        /// <summary>
        /// 发送属性正在更改通知
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // Copying the delegate to a local keeps a handler that is removed between the null
            // check and the call from causing a NullReferenceException.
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
        /// The Resources set calls this when a Resource is added. It notifies first, then points
        /// the Resource's Node at this node.
        /// </summary>
        private void attach_Resources(Resource entity)
        {
            this.SendPropertyChanging();
            entity.Node = this;
        }
        
        private void attach_NodeResIns(NodeResIn entity)
        {
            this.SendPropertyChanging();
            entity.Node = this;
        }

        /// <summary>
        /// A link added to NodeChain_Parents has this node as its child, so it sets Node_Child.
        /// That setter also copies this node's ID into the link's Child column.
        /// </summary>
        private void attach_NodeChain_Parents(NodeChain entity)
        {
            this.SendPropertyChanging();
            entity.Node_Child = this;
        }
        
        /// <summary>
        /// In the mirror case, a link in NodeChain_Children gets this node as Node_Parent and its
        /// ID as Parent.
        /// </summary>
        private void attach_NodeChain_Children(NodeChain entity)
        {
            this.SendPropertyChanging();
            entity.Node_Parent = this;
        }

        private void detach_Resources(Resource entity)
        {
            this.SendPropertyChanging();
            entity.Node = null;
        }

        /// <summary>
        /// For a NodeResIn, clearing Node also resets its NodeID to 0.
        /// </summary>
        private void detach_NodeResIns(NodeResIn entity)
        {
            this.SendPropertyChanging();
            entity.Node = null;
        }

        /// <summary>
        /// Clearing Node_Child on a removed link marks that link for deletion on submit, because
        /// that association is DeleteOnNull.
        /// </summary>
        private void detach_NodeChain_Parents(NodeChain entity)
        {
            this.SendPropertyChanging();
            entity.Node_Child = null;
        }

        /// <summary>
        /// Clearing Node_Parent only resets the link's Parent to 0, because that association has no
        /// DeleteOnNull.
        /// </summary>
        private void detach_NodeChain_Children(NodeChain entity)
        {
            this.SendPropertyChanging();
            entity.Node_Parent = null;
        }
    }
}
#pragma warning restore 1591
