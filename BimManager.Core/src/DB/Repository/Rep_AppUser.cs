using BimManager.Core.VM;
using BimManager.Core.UT;
using Dapper;
using System.Data.SqlClient;
using System;
using System.Security.Cryptography;
using System.Text;

namespace BimManager.Core.DB.Repository
{
	/// <summary>
	/// Repository for dbo.AppUser. Each call opens and disposes its own connection, and SQL or
	/// other exceptions come back as a failed Result instead of being thrown.
	/// </summary>
	public class Rep_AppUser
	{
		private readonly string _connectionString;

		public Rep_AppUser() => _connectionString = AppSessionVM.Instance.ActiveConnectionString;

		/// <summary>
		/// Finds the active user with this phone number whose PasswordHash is the upper-case hex
		/// SHA-256 of the UTF-8 password.
		/// </summary>
		public Result<AppUser> Login( string phoneNumber, string password )
		{
			try
			{
				string hash = Convert.ToHexString( SHA256.HashData( Encoding.UTF8.GetBytes( password ) ) );

				using var cn = new SqlConnection( _connectionString );
				var user = cn.QueryFirstOrDefault<AppUser>(
					"SELECT * FROM dbo.AppUser WHERE PhoneNumber = @phone AND PasswordHash = @hash AND IsActive = 1",
					new { phone = phoneNumber.Trim(), hash } );

				return user is null
					? Result<AppUser>.Fail(RStatus.NotFound, "Invalid phone number or password.")
					: Result<AppUser>.Success(user);
			}
			catch (SqlException ex)
			{
				return Result<AppUser>.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result<AppUser>.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}
	}
}
