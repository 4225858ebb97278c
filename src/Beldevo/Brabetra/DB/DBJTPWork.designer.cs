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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Store")]
	public class Store : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private int _StoreID;
		
		private int _JobID;
		
		private string _Path;
		
		private string _Name;
		
		private string _Creator;
		
		private System.DateTime _CreateTime;
		
		private string _Description;
		
		private byte _Index;
		
		private EntitySet<StoreResource> _StoreResources;

		#region 扩展属性
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		#endregion
    
        
        #region 构造函数
        public Store()
		{
			this._StoreResources = new EntitySet<StoreResource>(new Action<StoreResource>(this.attach_StoreResources), new Action<StoreResource>(this.detach_StoreResources));
		}
        #endregion
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int StoreID
		{
			get
			{
				return this._StoreID;
			}
			set
			{
				if ((this._StoreID != value))
				{
					this.SendPropertyChanging();
					this._StoreID = value;
					this.SendPropertyChanged("StoreID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Path", DbType="NVarChar(256) NOT NULL", CanBeNull=false)]
		public string Path
		{
			get
			{
				return this._Path;
			}
			set
			{
				if ((this._Path != value))
				{
					this.SendPropertyChanging();
					this._Path = value;
					this.SendPropertyChanged("Path");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(256) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Creator", DbType="NVarChar(256) NOT NULL", CanBeNull=false)]
		public string Creator
		{
			get
			{
				return this._Creator;
			}
			set
			{
				if ((this._Creator != value))
				{
					this.SendPropertyChanging();
					this._Creator = value;
					this.SendPropertyChanged("Creator");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreateTime", DbType="DateTime NOT NULL")]
		public System.DateTime CreateTime
		{
			get
			{
				return this._CreateTime;
			}
			set
			{
				if ((this._CreateTime != value))
				{
					this.SendPropertyChanging();
					this._CreateTime = value;
					this.SendPropertyChanged("CreateTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(1024)")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Index]", Storage="_Index", DbType="TinyInt NOT NULL")]
		public byte Index
		{
			get
			{
				return this._Index;
			}
			set
			{
				if ((this._Index != value))
				{
					this.SendPropertyChanging();
					this._Index = value;
					this.SendPropertyChanged("Index");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Store_StoreResource", Storage="_StoreResources", ThisKey="StoreID", OtherKey="StoreID")]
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

        #region 属性改变事件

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
        #endregion
        #region 关联类型状态改变的回调方法

        private void attach_StoreResources(StoreResource entity)
		{
			this.SendPropertyChanging();
			entity.Store = this;
		}
		
		private void detach_StoreResources(StoreResource entity)
		{
			this.SendPropertyChanging();
			entity.Store = null;
		}

        #endregion
    }
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.StoreResource")]
	public class StoreResource : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private int _StoreResourceID;
		
		private int _JobID;
		
		private int _StoreID;
		
		private int _ResID;
		
		private string _StoredUser;
		
		private System.DateTime _StoredTime;
		
		private short _StoredCount;
		
		private EntityRef<Resource> _Resource;
		
		private EntityRef<Store> _Store;

		#region 扩展属性
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		#endregion
    
        #region 构造函数
        public StoreResource()
		{
			this._Resource = default(EntityRef<Resource>);
			this._Store = default(EntityRef<Store>);
		}
        #endregion
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreResourceID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int StoreResourceID
		{
			get
			{
				return this._StoreResourceID;
			}
			set
			{
				if ((this._StoreResourceID != value))
				{
					this.SendPropertyChanging();
					this._StoreResourceID = value;
					this.SendPropertyChanged("StoreResourceID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreID", DbType="Int NOT NULL")]
		public int StoreID
		{
			get
			{
				return this._StoreID;
			}
			set
			{
				if ((this._StoreID != value))
				{
					if (this._Store.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StoreID = value;
					this.SendPropertyChanged("StoreID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResID", DbType="Int NOT NULL")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoredUser", DbType="NVarChar(256) NOT NULL", CanBeNull=false)]
		public string StoredUser
		{
			get
			{
				return this._StoredUser;
			}
			set
			{
				if ((this._StoredUser != value))
				{
					this.SendPropertyChanging();
					this._StoredUser = value;
					this.SendPropertyChanged("StoredUser");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoredTime", DbType="DateTime NOT NULL")]
		public System.DateTime StoredTime
		{
			get
			{
				return this._StoredTime;
			}
			set
			{
				if ((this._StoredTime != value))
				{
					this.SendPropertyChanging();
					this._StoredTime = value;
					this.SendPropertyChanged("StoredTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoredCount", DbType="SmallInt NOT NULL")]
		public short StoredCount
		{
			get
			{
				return this._StoredCount;
			}
			set
			{
				if ((this._StoredCount != value))
				{
					this.SendPropertyChanging();
					this._StoredCount = value;
					this.SendPropertyChanged("StoredCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Resource_StoreResource", Storage="_Resource", ThisKey="ResID", OtherKey="ID", IsForeignKey=true)]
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
						previousValue.StoreResources.Remove(this);
					}
					this._Resource.Entity = value;
					if ((value != null))
					{
						value.StoreResources.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Store_StoreResource", Storage="_Store", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
		public Store Store
		{
			get
			{
				return this._Store.Entity;
			}
			set
			{
				Store previousValue = this._Store.Entity;
				if (((previousValue != value) 
							|| (this._Store.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Store.Entity = null;
						previousValue.StoreResources.Remove(this);
					}
					this._Store.Entity = value;
					if ((value != null))
					{
						value.StoreResources.Add(this);
						this._StoreID = value.StoreID;
					}
					else
					{
						this._StoreID = default(int);
					}
					this.SendPropertyChanged("Store");
				}
			}
		}

        #region 属性改变事件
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
        #endregion
    }
}
#pragma warning restore 1591
