#pragma warning disable 1591

namespace Beldevo.Brabetra.DB
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;
    using System;

    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.Jobs")]
    public class Job : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _JobID;

        private string _JobName;

        private int _brdStatus;

        private EntitySet<Node> _Nodes;

        public Job()
        {
            this._Nodes = new EntitySet<Node>(new Action<Node>(this.attach_Nodes), new Action<Node>(this.detach_Nodes));
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_JobID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_JobName", DbType = "NChar(128) NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string JobName
        {
            get
            {
                return this._JobName;
            }
            set
            {
                if ((this._JobName != value))
                {
                    this.SendPropertyChanging();
                    this._JobName = value;
                    this.SendPropertyChanged("JobName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_brdStatus", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
        public int brdStatus
        {
            get
            {
                return this._brdStatus;
            }
            set
            {
                if ((this._brdStatus != value))
                {
                    this.SendPropertyChanging();
                    this._brdStatus = value;
                    this.SendPropertyChanged("brdStatus");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "Job_Node", Storage = "_Nodes", ThisKey = "JobID", OtherKey = "JobID")]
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

        private void attach_Nodes(Node entity)
        {
            this.SendPropertyChanging();
            entity.Job = this;
        }

        private void detach_Nodes(Node entity)
        {
            this.SendPropertyChanging();
            entity.Job = null;
        }
    }
}
#pragma warning restore 1591
