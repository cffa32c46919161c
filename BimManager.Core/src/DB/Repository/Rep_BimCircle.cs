using BimManager.Core.VM;
using BimManager.Core.UT;
using Dapper;
using System.Data.SqlClient;
using System;

namespace BimManager.Core.DB.Repository
{
	/// <summary>
	/// Repository for dbo.BimCircle. Each call opens and disposes its own connection, and SQL or
	/// other exceptions come back as a failed Result instead of being thrown.
	/// </summary>
	public class Rep_BimCircle
	{
		private readonly string _connectionString;

		public Rep_BimCircle() => _connectionString = AppSessionVM.Instance.ActiveConnectionString;

		public Result<BimCircle> Get( int bimCircleId )
		{
			try
			{
				using var cn = new SqlConnection( _connectionString );
				var row = cn.QueryFirstOrDefault<BimCircle>(
					"SELECT * FROM dbo.BimCircle WHERE BimCircleId = @bimCircleId", new { bimCircleId } );

				return row is null
					? Result<BimCircle>.Fail(RStatus.NotFound, "BimCircle not found.")
					: Result<BimCircle>.Success(row);
			}
			catch (SqlException ex)
			{
				return Result<BimCircle>.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result<BimCircle>.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}
	}
}
