// 024's DataConnectionHierarchy, linked into this part, names IDbConnection without importing System.Data.
global using IDbConnection = System.Data.IDbConnection;
