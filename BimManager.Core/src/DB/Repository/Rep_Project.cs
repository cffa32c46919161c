/*
 * Reads and writes rows of dbo.Project with Dapper, opening a new SqlConnection for each call from
 * the connection string captured at construction. Most lookups filter by BimCircleId plus one
 * value: either a name compared without regard to case, or one of four Revit GUID columns. The
 * Find methods go through GetProjectGuidsByColumn, which accepts only listed column names before
 * putting one into the SQL. Exists and the ExistsInCircle methods go through ExecuteScalarBool.
 * Update normalizes the project and then writes it with explicitly built parameters. No method
 * here catches exceptions, so database errors reach the caller.
 */
using Dapper;
using System.Data.SqlClient;
using BimManager.Core.UT;
using BimManager.Core.VM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BimManager.Core.DB.Repository
{
	public class Rep_Project
	{
		private readonly string _connectionString;

		/// <summary>
		/// This runs once, before the first use of the class, and registers the
		/// ViExtendedProperties mapping for Project before any query builds a Project.
		/// </summary>
		static Rep_Project() => DapperDB_Utils.MapViExtendedPropertiesToCustomData(typeof(Project));

        #region Strings SQL

        /// <summary>
        /// The 24 parameter names in this text match those added by BuildDynamicParams, so that
        /// method's output can bind to it.
        /// </summary>
        public static string sqlAddProject
        {
            get
            {
                return @"
    INSERT INTO dbo.Project (
        ProjectGUID,
        ProjectOriginId,
        ProjectTypeId,
        ProjectStatusId,
        Name,
        Number,
        BimCircleId,
        BuildingName,
        ClientName,
        RevitProject_Document_CreationGUID,
        RevitProject_NumberOfSaves,
        RevitProject_CreationTimeUtc,
        RevitProject_LastWriteTimeUtc,
        RevitProject_BuildingName,
        RevitProject_ClientName,
        RevitProject_Name,
        RevitProject_Number,
        RevitProject_ForgeCreationTimeUtc,
        RevitProject_ForgeLastWriteTimeUtc,
        RevitProject_Document_WorksharingCentralGUID,
        RevitProject_Document_ProjectInformation_Document_CreationGUID,
        RevitProject_Document_ProjectInformation_VersionGuid,
        ViExtendedProperties,
        SourceIdentificationKeys
    )
    VALUES (
        @ProjectGUID,
        @ProjectOriginId,
        @ProjectTypeId,
        @ProjectStatusId,
        @Name,
        @Number,
        @BimCircleId,
        @BuildingName,
        @ClientName,
        @RevitProject_Document_CreationGUID,
        @RevitProject_NumberOfSaves,
        @RevitProject_CreationTimeUtc,
        @RevitProject_LastWriteTimeUtc,
        @RevitProject_BuildingName,
        @RevitProject_ClientName,
        @RevitProject_Name,
        @RevitProject_Number,
        @RevitProject_ForgeCreationTimeUtc,
        @RevitProject_ForgeLastWriteTimeUtc,
        @RevitProject_Document_WorksharingCentralGUID,
        @RevitProject_Document_ProjectInformation_Document_CreationGUID,
        @RevitProject_Document_ProjectInformation_VersionGuid,
        @ViExtendedProperties,
        @SourceIdentificationKeys
    );";
            }
        }

        #endregion
        public Rep_Project() => _connectionString = AppSessionVM.Instance.ActiveConnectionString;

		/// <summary>
		/// The affected row count is discarded, so deleting a GUID that has no row completes
		/// silently.
		/// </summary>
		public void Delete(Guid projectGuid)
		{
			using var cn = new SqlConnection(_connectionString);
			const string sql = "DELETE FROM dbo.Project WHERE ProjectGUID = @pg";
			cn.Execute(sql, new { pg = projectGuid });
		}

		/// <summary>
		/// SELECT 1 returns 1 for a match and no row otherwise, which ExecuteScalarBool turns into
		/// true or false.
		/// </summary>
		public bool Exists(Guid projectGuid) =>
			ExecuteScalarBool("SELECT 1 FROM dbo.Project WHERE ProjectGUID = @pg", new { pg = projectGuid });

		/// <summary>
		/// Each of the four Find methods passes one of the column names that
		/// GetProjectGuidsByColumn allows.
		/// </summary>
		public Result<List<Guid>> FindProjectInCircleWithSame_RevitProject_Document_CreationGUID(
			int bimCircleId, Guid value)
			=> GetProjectGuidsByColumn(bimCircleId, value, "RevitProject_Document_CreationGUID");

		public Result<List<Guid>> FindProjectInCircleWithSame_RevitProject_Document_ProjectInformation_Document_CreationGUID(
			int bimCircleId, Guid value)
			=> GetProjectGuidsByColumn(bimCircleId, value, "RevitProject_Document_ProjectInformation_Document_CreationGUID");

		public Result<List<Guid>> FindProjectInCircleWithSame_RevitProject_Document_ProjectInformation_VersionGuid(
			int bimCircleId, Guid value)
			=> GetProjectGuidsByColumn(bimCircleId, value, "RevitProject_Document_ProjectInformation_VersionGuid");

		public Result<List<Guid>> FindProjectInCircleWithSame_RevitProject_Document_WorksharingCentralGUID(
			int bimCircleId, Guid value)
			=> GetProjectGuidsByColumn(bimCircleId, value, "RevitProject_Document_WorksharingCentralGUID");

		public Result<Project> Get(Guid projectGuid)
		{
			using var cn = new SqlConnection(_connectionString);
			// QueryFirstOrDefault yields null when no project has this GUID, and no NotFound
			// status is set here.
			return cn.QueryFirstOrDefault<Project>("SELECT * FROM dbo.Project WHERE ProjectGUID = @pg", new { pg = projectGuid });
		}


		public List<Project> GetByBimCircle(int bimCircleId)
		{
			using var cn = new SqlConnection(_connectionString);
			// A circle with no projects returns an empty list.
			return cn.Query<Project>("SELECT * FROM dbo.Project WHERE BimCircleId = @bc", new { bc = bimCircleId }).ToList();
		}

		public bool NameExistsInCircle(int bimCircleId, string name)
		{
			// A null, empty or whitespace-only name returns false without running a query.
			if (string.IsNullOrWhiteSpace(name)) return false;
			using var cn = new SqlConnection(_connectionString);
			// Both sides are lowercased, so "Tower A" matches a stored "tower a".
			var sql = @"SELECT 1
			                     FROM dbo.Project
			                     WHERE BimCircleId = @bc AND LOWER(Name) = LOWER(@n)";
			// When several rows match, the scalar is still 1 from the first row, so duplicate
			// names return true.
			return cn.ExecuteScalar<int?>(sql, new { bc = bimCircleId, n = name }) == 1;
		}

		/// <summary>
		/// These ExistsInCircle methods report only whether a row matches, while the Find methods
		/// return the matching ProjectGUIDs.
		/// </summary>
		public Result<bool> RevitProject_Document_ProjectInformation_Document_CreationGUID_ExistsInCircle(
			int bimCircleId, Guid guid) =>
			ExecuteScalarBool("SELECT 1 FROM dbo.Project\r\n\t\t                                   WHERE BimCircleId = @bc AND RevitProject_Document_ProjectInformation_Document_CreationGUID = @g",
				new { bc = bimCircleId, g = guid });

		public Result<bool> RevitProject_Document_ProjectInformation_VersionGuid_ExistsInCircle(
			int bimCircleId, Guid guid) =>
			ExecuteScalarBool("SELECT 1 FROM dbo.Project\r\n\t\t                                   WHERE BimCircleId = @bc AND RevitProject_Document_ProjectInformation_VersionGuid = @g",
				new { bc = bimCircleId, g = guid });

		public Result<bool> RevitProject_Document_WorksharingCentralGUID_ExistsInCircle(
			int bimCircleId, Guid guid) =>
			ExecuteScalarBool("SELECT 1 FROM dbo.Project\r\n\t\t                                   WHERE BimCircleId = @bc AND RevitProject_Document_WorksharingCentralGUID = @g",
				new { bc = bimCircleId, g = guid });

		public void Update(Project p)
		{
			// The parameter is replaced by the normalized result, so the values written are those
			// returned by Normalize_Table.Normalize, which may differ from what the caller passed.
			p = Normalize_Table.Normalize(p);
			using var cn = new SqlConnection(_connectionString);
			// ProjectGUID only selects the row to update. A GUID with no matching row updates
			// nothing and raises no error, because the row count is not checked.
			const string sql = @"
    UPDATE dbo.Project
    SET
        ProjectOriginId    = @ProjectOriginId,
        ProjectTypeId      = @ProjectTypeId,
        ProjectStatusId    = @ProjectStatusId,
        Name               = @Name,
        Number             = @Number,
        BimCircleId        = @BimCircleId,
        BuildingName       = @BuildingName,
        ClientName         = @ClientName,
        RevitProject_Document_CreationGUID = @RevitProject_Document_CreationGUID,
        RevitProject_NumberOfSaves         = @RevitProject_NumberOfSaves,
        RevitProject_CreationTimeUtc       = @RevitProject_CreationTimeUtc,
        RevitProject_LastWriteTimeUtc      = @RevitProject_LastWriteTimeUtc,
        RevitProject_BuildingName          = @RevitProject_BuildingName,
        RevitProject_ClientName            = @RevitProject_ClientName,
        RevitProject_Name                  = @RevitProject_Name,
        RevitProject_Number                = @RevitProject_Number,
        RevitProject_ForgeCreationTimeUtc  = @RevitProject_ForgeCreationTimeUtc,
        RevitProject_ForgeLastWriteTimeUtc = @RevitProject_ForgeLastWriteTimeUtc,
        RevitProject_Document_WorksharingCentralGUID                  = @RevitProject_Document_WorksharingCentralGUID,
        RevitProject_Document_ProjectInformation_Document_CreationGUID = @RevitProject_Document_ProjectInformation_Document_CreationGUID,
        RevitProject_Document_ProjectInformation_VersionGuid           = @RevitProject_Document_ProjectInformation_VersionGuid,
        ViExtendedProperties = @ViExtendedProperties,
        SourceIdentificationKeys = @SourceIdentificationKeys
    WHERE ProjectGUID = @ProjectGUID;
    ";
			cn.Execute(sql, BuildDynamicParams(p));
		}

		private DynamicParameters BuildDynamicParams(Project p)
		{
			var param = new DynamicParameters();
			param.Add("@ProjectGUID", p.ProjectGUID);
			param.Add("@ProjectOriginId", p.ProjectOriginId);
			param.Add("@ProjectTypeId", p.ProjectTypeId);
			param.Add("@ProjectStatusId", p.ProjectStatusId);
			param.Add("@Name", p.Name);
			param.Add("@Number", p.Number);
			param.Add("@BimCircleId", p.BimCircleId);
			param.Add("@BuildingName", p.BuildingName);
			param.Add("@ClientName", p.ClientName);
			param.Add("@RevitProject_Document_CreationGUID", p.RevitProject_Document_CreationGUID);
			param.Add("@RevitProject_NumberOfSaves", p.RevitProject_NumberOfSaves);
			param.Add("@RevitProject_CreationTimeUtc", p.RevitProject_CreationTimeUtc);
			param.Add("@RevitProject_LastWriteTimeUtc", p.RevitProject_LastWriteTimeUtc);
			param.Add("@RevitProject_BuildingName", p.RevitProject_BuildingName);
			param.Add("@RevitProject_ClientName", p.RevitProject_ClientName);
			param.Add("@RevitProject_Name", p.RevitProject_Name);
			param.Add("@RevitProject_Number", p.RevitProject_Number);
			param.Add("@RevitProject_ForgeCreationTimeUtc", p.RevitProject_ForgeCreationTimeUtc);
			param.Add("@RevitProject_ForgeLastWriteTimeUtc", p.RevitProject_ForgeLastWriteTimeUtc);
			param.Add("@RevitProject_Document_WorksharingCentralGUID", p.RevitProject_Document_WorksharingCentralGUID);
			param.Add("@RevitProject_Document_ProjectInformation_Document_CreationGUID", p.RevitProject_Document_ProjectInformation_Document_CreationGUID);
			param.Add("@RevitProject_Document_ProjectInformation_VersionGuid", p.RevitProject_Document_ProjectInformation_VersionGuid);
			param.Add("@SourceIdentificationKeys", p.SourceIdentificationKeys);
			param.Add("@ViExtendedProperties", p.CustomData);
			return param;
		}

		private bool ExecuteScalarBool(string sql, object param)
		{
			using var cn = new SqlConnection(_connectionString);
			// ExecuteScalar<int?> returns null when the query yields no row, so comparing with 1
			// gives false for no match and true for a SELECT 1 hit.
			return cn.ExecuteScalar<int?>(sql, param) == 1;
		}

		private Result<List<Guid>> GetProjectGuidsByColumn(
			int bimCircleId,
			Guid value,
			string columnName)
		{
			// The resulting name is put directly into the SQL text, so only the listed keys are
			// accepted; any other key throws ArgumentException before a connection opens. The four
			// GUID column names pass through unchanged, and one further key is translated to the
			// ProjectGUID column.
			string safe = columnName switch
			{
				nameof(Project.RevitProject_Document_CreationGUID) => columnName,
				nameof(Project.RevitProject_Document_WorksharingCentralGUID) => columnName,
				nameof(Project.RevitProject_Document_ProjectInformation_Document_CreationGUID) => columnName,
				nameof(Project.RevitProject_Document_ProjectInformation_VersionGuid) => columnName,

				"GarranoProjectGuidᴷ" => nameof(Project.ProjectGUID),
				_ => throw new ArgumentException("Coluna não permitida", nameof(columnName))
			};

			using var cn = new SqlConnection(_connectionString);
			// Only the column name is interpolated into the text; the circle id and the GUID are
			// still passed as the @bc and @g parameters.
			string sql = $@"
SELECT ProjectGUID
FROM   dbo.Project
WHERE  BimCircleId = @bc AND {safe} = @g;";

			// Returns every matching ProjectGUID in the circle, or an empty list when none match.
			return cn.Query<Guid>(sql, new { bc = bimCircleId, g = value }).ToList();
		}
	}
}
