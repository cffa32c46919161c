using BimManager.Core.VM;
using BimManager.Core.UT;
using Dapper;
using System.Data.SqlClient;
using System;

namespace BimManager.Core.DB.Repository
{
	/// <summary>
	/// Repository for dbo.Customer. Each call opens and disposes its own connection, and SQL or
	/// other exceptions come back as a failed Result instead of being thrown.
	/// </summary>
	public class Rep_Customer
	{
		private readonly string _connectionString;

		public Rep_Customer() => _connectionString = AppSessionVM.Instance.ActiveConnectionString;

		public Result<Customer> Get( int customerId )
		{
			try
			{
				using var cn = new SqlConnection( _connectionString );
				var row = cn.QueryFirstOrDefault<Customer>(
					"SELECT * FROM dbo.Customer WHERE CustomerId = @customerId", new { customerId } );

				return row is null
					? Result<Customer>.Fail(RStatus.NotFound, "Customer not found.")
					: Result<Customer>.Success(row);
			}
			catch (SqlException ex)
			{
				return Result<Customer>.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result<Customer>.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}
	}
}
