#pragma warning disable 1591

namespace Beldevo.Brabetra.DB
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Fonts")]
	public class DBFont : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private string _FontName;
		
		private string _FontType;

		private int _FontID;

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public DBFont()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FontID", AutoSync=AutoSync.Always, DbType="Int NOT NULL IDENTITY", IsDbGenerated=true)]
		public int FontID
		{
			get
			{
				return this._FontID;
			}
			set
			{
				if ((this._FontID != value))
				{
					this.SendPropertyChanging();
					this._FontID = value;
					this.SendPropertyChanged("FontID");
				}
			}
		}
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FontName", DbType="Char(128) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string FontName
		{
			get
			{
				return this._FontName;
			}
			set
			{
				if ((this._FontName != value))
				{
					this.SendPropertyChanging();
					this._FontName = value;
					this.SendPropertyChanged("FontName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FontType", DbType="Char(32) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string FontType
		{
			get
			{
				return this._FontType;
			}
			set
			{
				if ((this._FontType != value))
				{
					this.SendPropertyChanging();
					this._FontType = value;
					this.SendPropertyChanged("FontType");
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
	}
}
#pragma warning restore 1591
