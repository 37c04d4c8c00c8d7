using System;
using System.Data;
using System.IO;

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// Copies files into and out of a binary column of one row, through whatever connection
	/// (SQL Server or SQL Server Compact) the caller has open.
	/// </summary>
	internal static class SqlBinaryDataManagerLocal
	{
		/// <summary>
		/// Writes the whole of a file into a binary column of the row with the given key.
		/// </summary>
		/// <param name="localFile">The file to store.</param>
		/// <param name="connection">An open connection.</param>
		/// <param name="transaction">The transaction to write in, or null.</param>
		/// <param name="table">The table holding the row.</param>
		/// <param name="column">The binary column to write.</param>
		/// <param name="keyColumn">The key column that picks the row.</param>
		/// <param name="quotedKeyValue">The key value as an SQL literal, e.g. 'guid'.</param>
		public static void StoreFile(string localFile, IDbConnection connection, IDbTransaction transaction, string table, string column, string keyColumn, string quotedKeyValue)
		{
			IDbCommand command = CreateCommand("UPDATE " + table + " SET " + column + " = @data WHERE " + keyColumn + " = @key", connection, transaction, quotedKeyValue);
			AddParameter(command, "@data", File.ReadAllBytes(localFile));
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Writes the contents of a binary column of the row with the given key to a file; an
		/// empty column gives an empty file.
		/// </summary>
		/// <param name="localFile">The file to write.</param>
		/// <param name="connection">An open connection.</param>
		/// <param name="transaction">The transaction to read in, or null.</param>
		/// <param name="table">The table holding the row.</param>
		/// <param name="column">The binary column to read.</param>
		/// <param name="keyColumn">The key column that picks the row.</param>
		/// <param name="quotedKeyValue">The key value as an SQL literal, e.g. 'guid'.</param>
		public static void FetchFile(string localFile, IDbConnection connection, IDbTransaction transaction, string table, string column, string keyColumn, string quotedKeyValue)
		{
			IDbCommand command = CreateCommand("SELECT " + column + " FROM " + table + " WHERE " + keyColumn + " = @key", connection, transaction, quotedKeyValue);
			byte[] data = command.ExecuteScalar() as byte[];
			File.WriteAllBytes(localFile, data == null ? new byte[0] : data);
		}

		/// <summary>
		/// Creates the command with the key, taken out of its SQL quotes, as parameter @key.
		/// </summary>
		private static IDbCommand CreateCommand(string sql, IDbConnection connection, IDbTransaction transaction, string quotedKeyValue)
		{
			IDbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			command.Transaction = transaction;
			AddParameter(command, "@key", quotedKeyValue.Substring(1, quotedKeyValue.Length - 2).Replace("''", "'"));
			return command;
		}

		private static void AddParameter(IDbCommand command, string name, object value)
		{
			IDbDataParameter parameter = command.CreateParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			command.Parameters.Add(parameter);
		}
	}
}
