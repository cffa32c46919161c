/*
 * Checks the repository classes against the fixture's in-process SQL Server, which is loaded with
 * the shipped schema and the sample rows. Each repository comes from the fixture's Repository<T>,
 * which sets only its connection string, so a test picks its database by name. Every test names
 * its own database. That keeps the tests that update, delete or drop a table apart from the ones
 * that only read. Results are checked through the Ok, Status, Message and Value of what each call
 * returns.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using BimManager.Core.DB;
using BimManager.Core.DB.Repository;
using BimManager.Core.UT;
using Dapper;
using Xunit;

namespace BimManager.Tests
{
    /// <summary>
    /// Joining the "SqlServer" collection gives every test here the same SqlServerFixture, so one
    /// server serves them all, and xUnit runs them one at a time rather than in parallel.
    /// </summary>
    [Collection("SqlServer")]
    public class RepositoryTests
    {
        /// <summary>
        /// The seeded project, which belongs to BIM circle 1 only; the project tests rely on that
        /// membership.
        /// </summary>
        private static readonly Guid SampleProject = new("11111111-1111-1111-1111-111111111111");
        private readonly SqlServerFixture _db;

        /// <summary>
        /// xUnit injects the shared collection fixture here.
        /// </summary>
        public RepositoryTests(SqlServerFixture db) => _db = db;

        [Fact]
        public void LoginFindsTheActiveUserByPhoneAndPassword()
        {
            var users = _db.Repository<Rep_AppUser>("LoginDB");

            // The phone number is padded with spaces and still logs in, so Login trims it before
            // matching.
            var ok = users.Login(" +15550100100 ", "bim-demo-2026");
            var wrong = users.Login("+15550100100", "wrong");

            Assert.True(ok.Ok, ok.Message);
            Assert.Equal("Sample User", ok.Value.DisplayName);
            Assert.Equal(new Guid("22222222-2222-2222-2222-222222222222"), ok.Value.PartyGUID);
            // A wrong password comes back as NotFound with a generic message, not as a separate
            // status.
            Assert.Equal(RStatus.NotFound, wrong.Status);
            Assert.Equal("Invalid phone number or password.", wrong.Message);
        }

        [Fact]
        public void CustomerAndBimCircleAreFoundOrNotFound()
        {
            var customer = _db.Repository<Rep_Customer>("CustomerDB").Get(1);
            // The `!` only silences the nullable warning; `.Value` throws if the seeded customer
            // has no default circle.
            var circle = _db.Repository<Rep_BimCircle>("CustomerDB").Get(customer.Value.DefaultBimCircleId!.Value);

            Assert.Equal("Sample Customer", customer.Value.Name);
            Assert.True(circle.Value.IsActive);
            Assert.Equal("Sample Circle", circle.Value.Name);
            // Unknown ids give NotFound here, unlike Rep_Project.Get below.
            Assert.Equal(RStatus.NotFound, _db.Repository<Rep_Customer>("CustomerDB").Get(99).Status);
            Assert.Equal(RStatus.NotFound, _db.Repository<Rep_BimCircle>("CustomerDB").Get(99).Status);
        }

        [Fact]
        public void ProjectQueries()
        {
            var projects = _db.Repository<Rep_Project>("ProjectQueryDB");

            // For an unknown GUID, Rep_Project.Get reports Ok with a null Value instead of
            // NotFound.
            var missing = projects.Get(Guid.NewGuid());
            Assert.True(missing.Ok);
            Assert.Null(missing.Value);
            Assert.Equal("Sample Project", projects.Get(SampleProject).Value.Name);
            Assert.Equal(SampleProject, Assert.Single(projects.GetByBimCircle(1)).ProjectGUID);
            Assert.True(projects.Exists(SampleProject));
            Assert.False(projects.Exists(Guid.NewGuid()));
            // Name matching ignores case and is scoped to the circle; a blank name never matches.
            Assert.True(projects.NameExistsInCircle(1, "sample PROJECT"));
            Assert.False(projects.NameExistsInCircle(1, "  "));
            Assert.False(projects.NameExistsInCircle(2, "Sample Project"));
        }

        [Fact]
        public void ProjectUpdateStoresNormalizedValuesAndCustomData()
        {
            var projects = _db.Repository<Rep_Project>("ProjectUpdateDB");
            var central = Guid.NewGuid();
            var project = projects.Get(SampleProject).Value;
            // Update trims the padding, and the later lookup in upper case shows that case folding
            // also covers Ñ and Ú.
            project.Name = "  Torre Ñandú  ";
            // 60 characters go in and 50 come back, so the stored number is cut to 50.
            project.RevitProject_Number = new string('9', 60);
            project.RevitProject_Document_WorksharingCentralGUID = central;
            project.CustomData = "{\"phase\":2}";

            projects.Update(project);

            var stored = projects.Get(SampleProject).Value;
            Assert.Equal("Torre Ñandú", stored.Name);
            Assert.True(projects.NameExistsInCircle(1, "TORRE ÑANDÚ"));
            Assert.Equal(new string('9', 50), stored.RevitProject_Number);
            Assert.Equal("{\"phase\":2}", stored.CustomData);
            // Value is a collection of project GUIDs; it is empty for circle 2 because the lookup
            // is per circle.
            Assert.Equal(SampleProject, Assert.Single(projects.FindProjectInCircleWithSame_RevitProject_Document_WorksharingCentralGUID(1, central).Value));
            Assert.Empty(projects.FindProjectInCircleWithSame_RevitProject_Document_WorksharingCentralGUID(2, central).Value);
            Assert.True(projects.RevitProject_Document_WorksharingCentralGUID_ExistsInCircle(1, central).Value);
            Assert.False(projects.RevitProject_Document_WorksharingCentralGUID_ExistsInCircle(1, Guid.NewGuid()).Value);

            // Deleting last means the earlier assertions still see the project.
            projects.Delete(SampleProject);

            Assert.False(projects.Exists(SampleProject));
        }

        [Fact]
        public void DocumentLifecycle()
        {
            var documents = _db.Repository<Rep_Document>("DocumentDB");
            // DocumentGUID is left empty; Add writes the new key back onto this object.
            var doc = new Document { Name = "Plan", FileName = "plan.pdf", BimCircleId = 1, FileData = new byte[] { 1, 2, 3 }, CustomData = "{\"a\":1}" };

            var added = documents.Add(doc);

            Assert.True(added.Ok, added.Message);
            Assert.NotEqual(Guid.Empty, doc.DocumentGUID);
            var stored = documents.Get(doc.DocumentGUID).Value;
            Assert.NotNull(stored.CreatedDateUtc);
            Assert.Equal(new byte[] { 1, 2, 3 }, stored.FileData);
            Assert.Equal("{\"a\":1}", stored.CustomData);

            doc.Name = "Plan B";
            Assert.True(documents.Update(doc).Ok);
            Assert.Equal("Plan B", documents.Get(doc.DocumentGUID).Value.Name);
            // Single holds only while DocumentDB's seed has no other documents in circle 1.
            Assert.Single(documents.GetByBimCircle(1).Value);
            Assert.True(documents.Delete(doc.DocumentGUID).Ok);
        }

        [Fact]
        public void DocumentMissingRowsAndDatabaseErrors()
        {
            var documents = _db.Repository<Rep_Document>("DocumentErrorDB");
            // A GUID that was never added, so every lookup by it misses.
            var unknown = new Document { DocumentGUID = Guid.NewGuid(), BimCircleId = 1 };

            Assert.Equal(RStatus.NotFound, documents.Get(unknown.DocumentGUID).Status);
            var empty = documents.GetByBimCircle(7);
            Assert.True(empty.Ok);
            Assert.Empty(empty.Value);
            Assert.Equal(RStatus.NotFound, documents.Update(unknown).Status);
            Assert.Equal(RStatus.NotFound, documents.Delete(unknown.DocumentGUID).Status);

            // Dropping the table makes the next query fail in SQL; the repository reports DbError
            // instead of throwing.
            using (var cn = new SqlConnection(_db.ConnectionString("DocumentErrorDB")))
                cn.Execute("DROP TABLE dbo.Document");
            Assert.Equal(RStatus.DbError, documents.Get(unknown.DocumentGUID).Status);
        }

        [Fact]
        public void ConnectionChecks()
        {
            // Port 1 with a 2-second timeout, so the failed connect returns quickly.
            string closed = "Server=127.0.0.1,1;Initial Catalog=Nowhere;User ID=a;Password=b;Encrypt=False;Connect Timeout=2;";

            // TestDBConnection returns a readable message, while CheckConnectionString returns
            // only a bool.
            Assert.Contains("✔ Connected", _db.ConnectionString("BimCloudDB").TestDBConnection());
            Assert.Contains("✖ Connection failed", closed.TestDBConnection());
            Assert.True(_db.ConnectionString("BimCloudDB").CheckConnectionString());
            Assert.False(closed.CheckConnectionString());
        }
    }
}
