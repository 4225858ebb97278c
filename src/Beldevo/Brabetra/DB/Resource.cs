#pragma warning disable 1591

namespace Beldevo.Brabetra.DB
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;
    using System.Xml.Linq;
    using System;

    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Resources")]
    public class Resource : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ID;

        private string _Name;

        private byte _Type;

        private int _NodeID;

        private int _JobID;

        private int _Inx;

        private int _Status;

        private System.Nullable<long> _UpdateStamp;

        private string _DisplayInfo;

        private XElement _Tag;

        private EntitySet<Depend> _Depend_Parents;

        private EntitySet<Depend> _Depend_Children;

        private EntitySet<NodeResIn> _NodeResIns;

        private EntitySet<StoreResource> _StoreResources;

        private EntityRef<Node> _Node;

        public Resource()
        {
            this._Depend_Parents = new EntitySet<Depend>(new Action<Depend>(this.attach_Depend_Parents), new Action<Depend>(this.detach_Depend_Parents));
            this._Depend_Children = new EntitySet<Depend>(new Action<Depend>(this.attach_Depend_Children), new Action<Depend>(this.detach_Depend_Children));
            this._NodeResIns = new EntitySet<NodeResIn>(new Action<NodeResIn>(this.attach_NodeResIns), new Action<NodeResIn>(this.detach_NodeResIns));
            this._StoreResources = new EntitySet<StoreResource>(new Action<StoreResource>(this.attach_StoreResources), new Action<StoreResource>(this.detach_StoreResources));
            this._Node = default(EntityRef<Node>);
        }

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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Name", DbType = "NVarChar(512) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if ((this._Name != value))
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Type", DbType = "TinyInt NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public byte Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                if ((this._Type != value))
                {
                    this.SendPropertyChanging();
                    this._Type = value;
                    this.SendPropertyChanged("Type");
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
                    this.SendPropertyChanging();
                    this._JobID = value;
                    this.SendPropertyChanged("JobID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Inx", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Status", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UpdateStamp", DbType = "BigInt", UpdateCheck = UpdateCheck.Never)]
        public System.Nullable<long> UpdateStamp
        {
            get
            {
                return this._UpdateStamp;
            }
            set
            {
                if ((this._UpdateStamp != value))
                {
                    this.SendPropertyChanging();
                    this._UpdateStamp = value;
                    this.SendPropertyChanged("UpdateStamp");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DisplayInfo", DbType = "NVarChar(1024)", UpdateCheck = UpdateCheck.Never)]
        public string DisplayInfo
        {
            get
            {
                return this._DisplayInfo;
            }
            set
            {
                if ((this._DisplayInfo != value))
                {
                    this.SendPropertyChanging();
                    this._DisplayInfo = value;
                    this.SendPropertyChanged("DisplayInfo");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Tag", DbType = "Xml", UpdateCheck = UpdateCheck.Never)]
        public XElement Tag
        {
            get
            {
                return this._Tag;
            }
            set
            {
                if ((this._Tag != value))
                {
                    this.SendPropertyChanging();
                    this._Tag = value;
                    this.SendPropertyChanged("Tag");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Resource_Depend", Storage = "_Depend_Parents", ThisKey = "ID", OtherKey = "Destination")]
        public EntitySet<Depend> Depend_Parents
        {
            get
            {
                return this._Depend_Parents;
            }
            set
            {
                this._Depend_Parents.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Resource_Depend1", Storage = "_Depend_Children", ThisKey = "ID", OtherKey = "Source")]
        public EntitySet<Depend> Depend_Children
        {
            get
            {
                return this._Depend_Children;
            }
            set
            {
                this._Depend_Children.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Resource_NodeResIn", Storage = "_NodeResIns", ThisKey = "ID", OtherKey = "ResID")]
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

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Resource_StoreResource", Storage = "_StoreResources", ThisKey = "ID", OtherKey = "ResID")]
        public EntitySet<StoreResource> StoreResources
        {
            get
            {
                return this._StoreResources;
            }
            set
            {
                this._StoreResources.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Node_Resource", Storage = "_Node", ThisKey = "NodeID", OtherKey = "ID", IsForeignKey = true)]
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
                        this._Node.Entity = null;
                        previousValue.Resources.Remove(this);
                    }
                    this._Node.Entity = value;
                    if ((value != null))
                    {
                        value.Resources.Add(this);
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

        private void attach_Depend_Parents(Depend entity)
        {
            this.SendPropertyChanging();
            entity.Resource_Child = this;
        }

        private void detach_Depend_Parents(Depend entity)
        {
            this.SendPropertyChanging();
            entity.Resource_Child = null;
        }

        private void attach_Depend_Children(Depend entity)
        {
            this.SendPropertyChanging();
            entity.Resource_Parent = this;
        }

        private void detach_Depend_Children(Depend entity)
        {
            this.SendPropertyChanging();
            entity.Resource_Parent = null;
        }

        private void attach_NodeResIns(NodeResIn entity)
        {
            this.SendPropertyChanging();
            entity.Resource = this;
        }

        private void detach_NodeResIns(NodeResIn entity)
        {
            this.SendPropertyChanging();
            entity.Resource = null;
        }

        private void attach_StoreResources(StoreResource entity)
        {
            this.SendPropertyChanging();
            entity.Resource = this;
        }

        private void detach_StoreResources(StoreResource entity)
        {
            this.SendPropertyChanging();
            entity.Resource = null;
        }

        public DateTime? LastUpdate
        {
            get { return UpdateStamp.HasValue ? DateTime.FromBinary(UpdateStamp.Value) : null; }
            set { UpdateStamp = value.HasValue ? value.Value.ToBinary() : null; }
        }
    }
}
#pragma warning restore 1591
