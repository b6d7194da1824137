/*
 * LINQ to SQL mapping for reading upgrade-member data. A data context exposes the
 * dbo.vwUpgradeMembers view as a queryable table and wraps the dbo.GetUpgradeMembers stored
 * procedure. Both return rows of the same three columns, Customer_Id, Total and Roles, through the
 * two row types below, and neither type raises change notifications.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Linq.Expressions;
using System;

namespace Albelio.Services.Fenmetor
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ELBEZO")]
	public class UpgradeMemberDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		public UpgradeMemberDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UpgradeMemberDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public UpgradeMemberDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public UpgradeMemberDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<vwUpgradeMember> vwUpgradeMembers
		{
			get
			{
				return this.GetTable<vwUpgradeMember>();
			}
		}
		
		/// <summary>
		/// ExecuteMethodCall is given this method's own MethodInfo so that LINQ to SQL can read the
		/// Function and Parameter attributes and call the procedure with privilege and vip in that
		/// order. A null argument is sent as SQL NULL. The returned ISingleResult can be enumerated
		/// only once.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.GetUpgradeMembers")]
		public ISingleResult<GetUpgradeMembersResult> GetUpgradeMembers([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> privilege, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> vip)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), privilege, vip);
			return ((ISingleResult<GetUpgradeMembersResult>)(result.ReturnValue));
		}
	}
	
	/// <summary>
	/// No column is marked as a primary key, so the context can query this view but cannot update
	/// or delete its rows.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.vwUpgradeMembers")]
	public class vwUpgradeMember
	{
		
		private int _Customer_Id;
		
		private System.Nullable<decimal> _Total;
		
		private string _Roles;

		public vwUpgradeMember() : base()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Customer_Id", DbType="Int NOT NULL")]
		public int Customer_Id
		{
			get
			{
				return this._Customer_Id;
			}
			set
			{
				if ((this._Customer_Id != value))
				{
					this._Customer_Id = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Total", DbType="Decimal(38,4)")]
		public System.Nullable<decimal> Total
		{
			get
			{
				return this._Total;
			}
			set
			{
                // Null and zero are kept apart: an old null and a new 0 share the default 0 but
                // differ in HasValue, so the assignment still happens.
                decimal? oldValue = this._Total;
                decimal? newValue = value;
                bool unchanged = (oldValue.GetValueOrDefault() == newValue.GetValueOrDefault()) && oldValue.HasValue == newValue.HasValue;

                if (!unchanged)
				{
					this._Total = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Roles", DbType="NVarChar(MAX)")]
		public string Roles
		{
			get
			{
				return this._Roles;
			}
			set
			{
				if ((this._Roles != value))
				{
					this._Roles = value;
				}
			}
		}
	}

    /// <summary>
    /// Rows from GetUpgradeMembers are mapped onto this type by column name, so Customer_Id, Total
    /// and Roles must match the procedure's result columns.
    /// </summary>
    public class GetUpgradeMembersResult
    {

        private int _Customer_Id;

        private System.Nullable<decimal> _Total;

        private string _Roles;

        public GetUpgradeMembersResult()
        {
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Customer_Id", DbType = "Int NOT NULL")]
        public int Customer_Id
        {
            get
            {
                return this._Customer_Id;
            }
            set
            {
                if ((this._Customer_Id != value))
                {
                    this._Customer_Id = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Total", DbType = "Decimal(38,4)")]
        public System.Nullable<decimal> Total
        {
            get
            {
                return this._Total;
            }
            set
            {
                decimal? oldValue = this._Total;
                decimal? newValue = value;
                // Uses the same null-aware comparison as the view's Total: 0.0000 replacing null
                // counts as a change, while 5 replacing 5 is skipped.
                bool unchanged = (oldValue.GetValueOrDefault() == newValue.GetValueOrDefault()) && oldValue.HasValue == newValue.HasValue;

                if (!unchanged)
                {
                    this._Total = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Roles", DbType = "NVarChar(MAX)")]
        public string Roles
        {
            get
            {
                return this._Roles;
            }
            set
            {
                if ((this._Roles != value))
                {
                    this._Roles = value;
                }
            }
        }
    }
}
