using System;
using LogicNP.CryptoLicensing;
using Npgsql;

namespace App
{
	/// <summary>
	/// Keeps the generated license codes, with the customer's company and notes, in the table
	/// licenses of a PostgreSQL database. The connection string is the setting (environment
	/// variable) APP_PRIMARY_DB.
	/// </summary>
	internal class PrimaryDBWorker : DBWorker
	{
		internal string ConnectionString;

		public PrimaryDBWorker() : this("APP_PRIMARY_DB")
		{
		}

		protected PrimaryDBWorker(string setting)
		{
			ConnectionString = Environment.GetEnvironmentVariable(setting);
		}

		private NpgsqlCommand Command(NpgsqlConnection connection, string sql)
		{
			connection.Open();
			return new NpgsqlCommand(sql, connection);
		}

		/// <summary>
		/// True when the database can be reached and holds the table (ErrorMessages.TestConnectionPrompt).
		/// </summary>
		internal bool IsDatabaseInitialized()
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
			using (NpgsqlCommand command = Command(connection, "SELECT to_regclass('licenses') IS NOT NULL"))
				return (bool)command.ExecuteScalar();
		}

		internal void InitializeDatabase()
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
			using (NpgsqlCommand command = Command(connection, "CREATE TABLE IF NOT EXISTS licenses (id serial PRIMARY KEY, code text NOT NULL, company text, notes text, created timestamptz NOT NULL DEFAULT now())"))
				command.ExecuteNonQuery();
		}

		internal void AddLicense(string code, string company, string notes)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
			using (NpgsqlCommand command = Command(connection, "INSERT INTO licenses (code, company, notes) VALUES (@code, @company, @notes)"))
			{
				command.Parameters.AddWithValue("code", code);
				command.Parameters.AddWithValue("company", (object)company ?? DBNull.Value);
				command.Parameters.AddWithValue("notes", (object)notes ?? DBNull.Value);
				command.ExecuteNonQuery();
			}
		}
	}

	/// <summary>
	/// The same work on a second database, whose connection string is the setting APP_SECONDARY_DB.
	/// </summary>
	internal class SecondaryDBWorker : PrimaryDBWorker
	{
		public SecondaryDBWorker() : base("APP_SECONDARY_DB")
		{
		}
	}
}
