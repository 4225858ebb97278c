/*
 * Connects to the Elecroc database through LINQ to SQL. Table properties expose each mapped entity
 * type for queries and inserts, and methods wrap stored procedures. Each wrapper passes its own
 * MethodInfo to ExecuteMethodCall so that LINQ to SQL reads the procedure name and parameter types
 * from the attributes. Output values are then read back by parameter position and copied into the
 * ref arguments. All constructors without a MappingSource argument share one static
 * AttributeMappingSource built from the entity classes' attributes.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Reflection;
using System.Linq.Expressions;
using System.Diagnostics;

namespace Beldevo.Brabetra.DB
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="Elecroc")]
	public class ElecrocDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// Takes the connection string from the project settings, so changing the target database
		/// needs no code change.
		/// </summary>
		public ElecrocDataContext() : 
				base(global::Beldevo.Brabetra.DB.Properties.Settings.Default.ElecrocConnectionString, mappingSource)
		{
		}
		
		public ElecrocDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public ElecrocDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// A caller-supplied MappingSource replaces the attribute mapping for this context.
		/// </summary>
		public ElecrocDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public ElecrocDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// GetTable returns the context's table for Depend; rows added to it are written only when
		/// SubmitChanges is called.
		/// </summary>
		public System.Data.Linq.Table<Depend> Depends
		{
			get
			{
				return this.GetTable<Depend>();
			}
		}
		
		public System.Data.Linq.Table<Resource> Resources
		{
			get
			{
				return this.GetTable<Resource>();
			}
		}
		
		public System.Data.Linq.Table<Job> Jobs
		{
			get
			{
				return this.GetTable<Job>();
			}
		}
		
		public System.Data.Linq.Table<Node> Nodes
		{
			get
			{
				return this.GetTable<Node>();
			}
		}
		
		public System.Data.Linq.Table<NodeResIn> NodeResIns
		{
			get
			{
				return this.GetTable<NodeResIn>();
			}
		}
		
		public System.Data.Linq.Table<NodeChain> NodeChains
		{
			get
			{
				return this.GetTable<NodeChain>();
			}
		}
		
		public System.Data.Linq.Table<Oper> Opers
		{
			get
			{
				return this.GetTable<Oper>();
			}
		}
		
		public System.Data.Linq.Table<Process> Processes
		{
			get
			{
				return this.GetTable<Process>();
			}
		}
		
		public System.Data.Linq.Table<Account> Accounts
		{
			get
			{
				return this.GetTable<Account>();
			}
		}
		
		public System.Data.Linq.Table<DBFont> DBFonts
		{
			get
			{
				return this.GetTable<DBFont>();
			}
		}
		
		public System.Data.Linq.Table<Store> Stores
		{
			get
			{
				return this.GetTable<Store>();
			}
		}
		
		public System.Data.Linq.Table<StoreResource> StoreResources
		{
			get
			{
				return this.GetTable<StoreResource>();
			}
		}
		
		public System.Data.Linq.Table<JTP> JTPs
		{
			get
			{
				return this.GetTable<JTP>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ClearDB")]
		public int ClearDB([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nDays, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nProcID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			// GetCurrentMethod yields this wrapper, whose attributes name dbo.ClearDB and type
			// each argument, so the arguments must be passed in the same order as the parameters
			// are declared.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nDays, nProcID, nResult);
			// GetParameterValue indexes parameters from zero: 1 is nProcID and 2 is nResult, the
			// second and third parameters, and their values come from the procedure's output.
			nProcID = ((System.Nullable<int>)(result.GetParameterValue(1)));
			nResult = ((System.Nullable<int>)(result.GetParameterValue(2)));
			// ReturnValue is the procedure's integer return code, separate from the output
			// parameters.
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ReportOpInfo")]
		public int ReportOpInfo([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nJobID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nProcID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nJTPID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NChar(16)")] string strSubModule, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="TinyInt")] System.Nullable<byte> nQuality, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(256)")] string strDes)
		{
			// There are no ref parameters, so the return code is the only result read back.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nJobID, nProcID, nJTPID, strSubModule, nQuality, strDes);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ReportPrg")]
		public int ReportPrg([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nProcID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nOperID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nJTPID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NChar(64)")] string strPrg, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nProcID, nOperID, nJTPID, strPrg, nResult);
			// Index 4 is nResult, the fifth parameter.
			nResult = ((System.Nullable<int>)(result.GetParameterValue(4)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.AddFont")]
		public int AddFont([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nJTPID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NChar(4000)")] string strKV, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nJTPID, strKV, nResult);
			// Index 2 is nResult, the third parameter; strKV is sent as NChar(4000), which SQL
			// Server pads with spaces to a fixed length.
			nResult = ((System.Nullable<int>)(result.GetParameterValue(2)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.AddLackFont")]
		public int AddLackFont([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NChar(4000)")] string strKV, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), strKV, nResult);
			// Index 1 is nResult, the second parameter, after strKV.
			nResult = ((System.Nullable<int>)(result.GetParameterValue(1)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.DelFont")]
		public int DelFont([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nJTPID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NChar(4000)")] string strKV, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nJTPID, strKV, nResult);
			// Index 2 is nResult; DelFont takes the same parameters as AddFont in the same order.
			nResult = ((System.Nullable<int>)(result.GetParameterValue(2)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ResetFont")]
		public int ResetFont([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nResult);
			// nResult is the only parameter, so it is at index 0.
			nResult = ((System.Nullable<int>)(result.GetParameterValue(0)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.DelJobInfo")]
		public int DelJobInfo([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nJobID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nJobID, nResult);
			// Index 1 is nResult, which follows nJobID.
			nResult = ((System.Nullable<int>)(result.GetParameterValue(1)));
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.ModifyExistJTPID")]
		public int ModifyExistJTPID([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nJTPID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> nNewJTPID, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] ref System.Nullable<int> nResult)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), nJTPID, nNewJTPID, nResult);
			// Index 2 is nResult, which follows nJTPID and nNewJTPID.
			nResult = ((System.Nullable<int>)(result.GetParameterValue(2)));
			return ((int)(result.ReturnValue));
		}

		/// <summary>
		/// A static initializer runs before any instance constructor, so this field is ready when
		/// the constructors pass it to base even though it is declared last.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();
	}
}
