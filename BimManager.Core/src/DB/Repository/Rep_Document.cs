/*
 * Reads and writes rows of dbo.Document through Dapper, opening a new SqlConnection from the
 * session's active connection string on each call. Each public method wraps its work in try/catch
 * and returns a Result: a SqlException becomes DbError, any other exception becomes
 * UnexpectedError, and a missing row becomes NotFound. Add and Update both use BuildParams, so the
 * document's CustomData is stored in the ViExtendedProperties column.
 */
using BimManager.Core.VM;
using BimManager.Core.UT;
using Dapper;
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BimManager.Core.DB.Repository
{
	public class Rep_Document
	{
		private readonly string _connectionString;

		/// <summary>
		/// A static constructor runs once, before the first instance is created. This registers the
		/// ViExtendedProperties mapping for Document before any query here builds a Document.
		/// </summary>
		static Rep_Document() => DapperDB_Utils.MapViExtendedPropertiesToCustomData(typeof(Document));

		public Rep_Document() => _connectionString = AppSessionVM.Instance.ActiveConnectionString;

		/// <summary>Insere um novo registro Document.</summary>
		public Result<Document> Add( Document d )
		{
			try
			{
				// An empty GUID means no key was assigned, so a new one is generated and written
				// into d. The Success(d) that is returned therefore carries the stored key.
				if ( d.DocumentGUID == Guid.Empty )
					d.DocumentGUID = Guid.NewGuid();

				// CreatedDateUtc is set by the server through SYSUTCDATETIME. The returned d does
				// not receive that value.
				const string sql = @"
INSERT INTO dbo.Document
    ( DocumentGUID, Name, FileName, BimCircleId, FileData,
      VersionNumber, VersionNote, IsCurrentVersion,
      DocumentStatusId, DocumentTypeId, DisciplineId,
      CreatedDateUtc, MimeType, ViExtendedProperties )
VALUES
    ( @DocumentGUID, @Name, @FileName, @BimCircleId, @FileData,
      @VersionNumber, @VersionNote, @IsCurrentVersion,
      @DocumentStatusId, @DocumentTypeId, @DisciplineId,
      SYSUTCDATETIME(), @MimeType, @ViExtendedProperties );";

				using var cn = new SqlConnection( _connectionString );
				cn.Execute( sql, BuildParams( d ) );

				return Result<Document>.Success(d);
			}
			catch (SqlException ex)
			{
				return Result<Document>.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result<Document>.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}

		/// <summary>The document's values, with CustomData under the column name ViExtendedProperties.</summary>
		private static DynamicParameters BuildParams( Document d )
		{
			// The DynamicParameters built from d bind its properties by name. The extra entry
			// binds CustomData to the ViExtendedProperties column.
			var param = new DynamicParameters( d );
			param.Add( "@ViExtendedProperties", d.CustomData );
			return param;
		}

		/// <summary>Remove um documento pelo GUID.</summary>
		public Result Delete( Guid id )
		{
			try
			{
				using var cn = new SqlConnection( _connectionString );
				var rows = cn.Execute( "DELETE FROM dbo.Document WHERE DocumentGUID = @id", new { id } );
				// Execute returns the number of affected rows, so deleting the same id a second
				// time gives zero rows and NotFound.
				return rows != 0
					? Result.Success()
					: Result.Fail(RStatus.NotFound, "Document not found or already deleted.");
			}
			catch (SqlException ex)
			{
				return Result.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}

		/// <summary>Busca um documento pelo GUID.</summary>
		public Result<Document> Get( Guid id )
		{
			try
			{
				using var cn = new SqlConnection( _connectionString );
				// QueryFirstOrDefault yields null when no row matches, and the ternary turns that
				// null into NotFound.
				var doc = cn.QueryFirstOrDefault<Document>(
					"SELECT * FROM dbo.Document WHERE DocumentGUID = @id", new { id } );

				return doc is null
					? Result<Document>.Fail(RStatus.NotFound, "Document not found.")
					: Result<Document>.Success(doc);
			}
			catch (SqlException ex)
			{
				return Result<Document>.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result<Document>.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}

		/// <summary>Obtém todos os documentos vinculados a um círculo BIM.</summary>
		public Result<IList<Document>> GetByBimCircle( int circleId )
		{
			try
			{
				using var cn = new SqlConnection( _connectionString );
				// An unknown circle id returns Success with an empty list, not NotFound.
				var list = cn.Query<Document>(
					"SELECT * FROM dbo.Document WHERE BimCircleId = @circleId",
					new { circleId } ).ToList();

				return Result<IList<Document>>.Success(list);
			}
			catch (SqlException ex)
			{
				return Result<IList<Document>>.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result<IList<Document>>.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}

		/// <summary>Atualiza todos os campos de um documento existente.</summary>
		public Result Update( Document d )
		{
			try
			{
				// DocumentGUID appears only in the WHERE clause, so the key never changes here.
				// CreatedDateUtc is left as it is, and ModifiedDateUtc is set by the server.
				const string sql = @"
UPDATE dbo.Document
   SET Name             = @Name,
       FileName         = @FileName,
       BimCircleId      = @BimCircleId,
       FileData         = @FileData,
       VersionNumber    = @VersionNumber,
       VersionNote      = @VersionNote,
       IsCurrentVersion = @IsCurrentVersion,
       DocumentStatusId = @DocumentStatusId,
       DocumentTypeId   = @DocumentTypeId,
       DisciplineId     = @DisciplineId,
       ModifiedDateUtc  = SYSUTCDATETIME(),
       MimeType         = @MimeType,
       ViExtendedProperties = @ViExtendedProperties
 WHERE DocumentGUID = @DocumentGUID;";

				using var cn = new SqlConnection( _connectionString );
				var rows = cn.Execute( sql, BuildParams( d ) );

				// Any non-zero row count is Success, and zero means no row had that DocumentGUID.
				return rows switch
				{
					0 => Result.Fail(RStatus.NotFound, "Document not found."),
					_ => Result.Success()
				};
			}
			catch (SqlException ex)
			{
				return Result.Fail(RStatus.DbError, ex.Message);
			}
			catch (Exception ex)
			{
				return Result.Fail(RStatus.UnexpectedError, ex.Message);
			}
		}
	}
}
