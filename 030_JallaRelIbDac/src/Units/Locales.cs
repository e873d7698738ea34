using System;
using System.Reflection;

namespace JallaRel.IbDac.Units
{
	/// <summary>Looks a message up by its resource key "Unit:Name": the constant Name of the unit class given.</summary>
	public static class Locales
	{
		public static string GetStr(Type Unit, string Key)
		{
			string name = Key.Substring(Key.LastIndexOf(':') + 1);
			return Unit.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string ?? name;
		}
	}

	/// <summary>The database parameter block item names, in the order of their codes (isc_dpb_&lt;name&gt; = index + 1).</summary>
	public static class DPBConstants
	{
		public static readonly string[] DPBConstantNames = {
			"cdd_pathname", "allocation", "journal", "page_size", "num_buffers", "buffer_length", "debug", "garbage_collect", "verify",
			"sweep", "enable_journal", "disable_journal", "dbkey_scope", "number_of_users", "trace", "no_garbage_collect", "damaged",
			"license", "sys_user_name", "encrypt_key", "activate_shadow", "sweep_interval", "delete_shadow", "force_write", "begin_log",
			"quit_log", "no_reserve", "user_name", "password", "password_enc", "sys_user_name_enc", "interp", "online_dump",
			"old_file_size", "old_num_files", "old_file", "old_start_page", "old_start_seqno", "old_start_file", "drop_walfile",
			"old_dump_id", "wal_backup_dir", "wal_chkptlen", "wal_numbufs", "wal_bufsize", "wal_grp_cmt_wait", "lc_messages", "lc_ctype",
			"cache_manager", "shutdown", "online", "shutdown_delay", "reserved", "overwrite", "sec_attach", "disable_wal",
			"connect_timeout", "dummy_packet_interval", "gbak_attach", "sql_role_name", "set_page_buffers", "working_directory",
			"sql_dialect", "set_db_readonly", "set_db_sql_dialect", "gfix_attach", "gstat_attach" };
	}
}
