-- Sample data for starting the program against the SQL Server stand-in.
-- The user logs in with phone number +15550100100 and password bim-demo-2026 (stored as its SHA-256).
INSERT INTO dbo.Customer (Name, DefaultBimCircleId) VALUES ('Sample Customer', 1);
INSERT INTO dbo.BimCircle (Name, CustomerId, PlanId, IsActive, BimCircleGUID) VALUES ('Sample Circle', 1, 1, 1, '33333333-3333-3333-3333-333333333333');
INSERT INTO dbo.AppUser (PasswordHash, IsActive, CustomerId, PhoneNumber, DisplayName, PartyGUID)
VALUES ('58D01A9327CAEF0E1211B75DB45122C9CC5A2EB676337DD2E10F7231AE8D8DDF', 1, 1, '+15550100100', 'Sample User', '22222222-2222-2222-2222-222222222222');
INSERT INTO dbo.Project (ProjectGUID, ProjectOriginId, ProjectTypeId, ProjectStatusId, Name, Number, BimCircleId)
VALUES ('11111111-1111-1111-1111-111111111111', 1, 1, 1, 'Sample Project', 'P-001', 1);
