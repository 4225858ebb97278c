#pragma warning disable 1591

namespace Beldevo.Brabetra.DB
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.JTPs")]
	public class JTP : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private int _JTPID;
		
		private string _JTPName;
		
		private byte _JTPType;
		
		private string _JTPVersion;
		
		private string _MachineName;
		
		private System.Guid _WorkCLSID;
		
		private System.Guid _SetUpCLSID;
		
		private byte _JTPStatus;
		
		private string _ErrDes;
		
		private string _XMLName;
		
		private string _XMLLoc;
		
		private int _Reserved;
		
		private string _UnitDes;
		
		private string _Users;
		
		private System.Nullable<int> _usebalance;
		
		private System.Nullable<int> _BalanceID;
		
		private EntitySet<Node> _Nodes;

		#region 扩展属性
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        #endregion
        
        #region 构造函数
        public JTP()
		{
			this._Nodes = new EntitySet<Node>(new Action<Node>(this.attach_Nodes), new Action<Node>(this.detach_Nodes));
		}

        #endregion

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JTPID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JTPName", DbType="NChar(128) NOT NULL", CanBeNull=false)]
		public string JTPName
		{
			get
			{
				return this._JTPName;
			}
			set
			{
				if ((this._JTPName != value))
				{
					this.SendPropertyChanging();
					this._JTPName = value;
					this.SendPropertyChanged("JTPName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JTPType", DbType="TinyInt NOT NULL")]
		public byte JTPType
		{
			get
			{
				return this._JTPType;
			}
			set
			{
				if ((this._JTPType != value))
				{
					this.SendPropertyChanging();
					this._JTPType = value;
					this.SendPropertyChanged("JTPType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JTPVersion", DbType="NChar(64) NOT NULL", CanBeNull=false)]
		public string JTPVersion
		{
			get
			{
				return this._JTPVersion;
			}
			set
			{
				if ((this._JTPVersion != value))
				{
					this.SendPropertyChanging();
					this._JTPVersion = value;
					this.SendPropertyChanged("JTPVersion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MachineName", DbType="NChar(128) NOT NULL", CanBeNull=false)]
		public string MachineName
		{
			get
			{
				return this._MachineName;
			}
			set
			{
				if ((this._MachineName != value))
				{
					this.SendPropertyChanging();
					this._MachineName = value;
					this.SendPropertyChanged("MachineName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WorkCLSID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid WorkCLSID
		{
			get
			{
				return this._WorkCLSID;
			}
			set
			{
				if ((this._WorkCLSID != value))
				{
					this.SendPropertyChanging();
					this._WorkCLSID = value;
					this.SendPropertyChanged("WorkCLSID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SetUpCLSID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid SetUpCLSID
		{
			get
			{
				return this._SetUpCLSID;
			}
			set
			{
				if ((this._SetUpCLSID != value))
				{
					this.SendPropertyChanging();
					this._SetUpCLSID = value;
					this.SendPropertyChanged("SetUpCLSID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JTPStatus", DbType="TinyInt NOT NULL")]
		public byte JTPStatus
		{
			get
			{
				return this._JTPStatus;
			}
			set
			{
				if ((this._JTPStatus != value))
				{
					this.SendPropertyChanging();
					this._JTPStatus = value;
					this.SendPropertyChanged("JTPStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ErrDes", DbType="NChar(1024)")]
		public string ErrDes
		{
			get
			{
				return this._ErrDes;
			}
			set
			{
				if ((this._ErrDes != value))
				{
					this.SendPropertyChanging();
					this._ErrDes = value;
					this.SendPropertyChanged("ErrDes");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_XMLName", DbType="NChar(128) NOT NULL", CanBeNull=false)]
		public string XMLName
		{
			get
			{
				return this._XMLName;
			}
			set
			{
				if ((this._XMLName != value))
				{
					this.SendPropertyChanging();
					this._XMLName = value;
					this.SendPropertyChanged("XMLName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_XMLLoc", DbType="NChar(256) NOT NULL", CanBeNull=false)]
		public string XMLLoc
		{
			get
			{
				return this._XMLLoc;
			}
			set
			{
				if ((this._XMLLoc != value))
				{
					this.SendPropertyChanging();
					this._XMLLoc = value;
					this.SendPropertyChanged("XMLLoc");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitDes", DbType="NChar(1024)")]
		public string UnitDes
		{
			get
			{
				return this._UnitDes;
			}
			set
			{
				if ((this._UnitDes != value))
				{
					this.SendPropertyChanging();
					this._UnitDes = value;
					this.SendPropertyChanged("UnitDes");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Users", DbType="NChar(1024)")]
		public string Users
		{
			get
			{
				return this._Users;
			}
			set
			{
				if ((this._Users != value))
				{
					this.SendPropertyChanging();
					this._Users = value;
					this.SendPropertyChanged("Users");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_usebalance", DbType="Int")]
		public System.Nullable<int> usebalance
		{
			get
			{
				return this._usebalance;
			}
			set
			{
				if ((this._usebalance != value))
				{
					this.SendPropertyChanging();
					this._usebalance = value;
					this.SendPropertyChanged("usebalance");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BalanceID", DbType="Int")]
		public System.Nullable<int> BalanceID
		{
			get
			{
				return this._BalanceID;
			}
			set
			{
				if ((this._BalanceID != value))
				{
					this.SendPropertyChanging();
					this._BalanceID = value;
					this.SendPropertyChanged("BalanceID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="JTP_Node", Storage="_Nodes", ThisKey="JTPID", OtherKey="JtpID")]
		public EntitySet<Node> Nodes
		{
			get
			{
				return this._Nodes;
			}
			set
			{
				this._Nodes.Assign(value);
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

		public void attach_Nodes(Node entity)
		{
			this.SendPropertyChanging();
			entity.JTP = this;
		}
		
		public void detach_Nodes(Node entity)
		{
			this.SendPropertyChanging();
            entity.JTP = null;
		}

        #endregion
    }
}
#pragma warning restore 1591
