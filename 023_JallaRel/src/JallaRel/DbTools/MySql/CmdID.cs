/*
 * Named integer command IDs held as constants in a sealed class; the values are distinct and fall
 * in separate blocks: 6–18, 24–25, 48–52, 64 and 256–258.
 */
namespace JallaRel.DbTools.MySql
{
	internal sealed class CmdID
	{
		public const int NewSql = 6;
		public const int NewQuery = 7;
		public const int NewObject = 8;
		public const int AddConnection = 12;
		public const int Export = 16;
		public const int Import = 17;
		public const int GenerateDdl = 18;
		public const int SecurityManager = 24;
		public const int SessionManager = 25;
		public const int NewDatabase = 48;
		public const int Maintenance = 49;
		public const int Flush = 50;
		public const int Health = 51;
		public const int Services = 52;
		public const int DeployDE = 64;
		public const int Help = 256;
		public const int About = 257;
		public const int Feedback = 258;
	}
}
