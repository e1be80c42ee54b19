// Stand-in for the SimpleSQL plug-in's SimpleSQLManager: one SQLite database file under the
// persistent data folder (workingName), reached through Mono.Data.Sqlite. Values go in as "?"
// parameters; a query's rows come back as objects whose public properties and fields are filled
// from the columns of the same name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
	public class SimpleSQLManager : MonoBehaviour
	{
		/// <summary>The database file's name in Application.persistentDataPath.</summary>
		public string workingName = "";

		SqliteConnection connection;

		SqliteConnection Connection
		{
			get
			{
				if (connection == null)
				{
					connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, workingName));
					connection.Open();
				}
				return connection;
			}
		}

		SqliteCommand Command(string query, object[] args)
		{
			var command = new SqliteCommand(query, Connection);
			foreach (var arg in args ?? new object[0])
				command.Parameters.Add(new SqliteParameter { Value = arg ?? DBNull.Value });
			return command;
		}

		/// <summary>Runs a statement; the number of rows it changed.</summary>
		public int Execute(string query, params object[] args)
		{
			using (var command = Command(query, args)) return command.ExecuteNonQuery();
		}

		/// <summary>Runs a query; one T a row.</summary>
		public List<T> Query<T>(string query, params object[] args) where T : new()
		{
			var rows = new List<T>();
			using (var command = Command(query, args))
			using (var reader = command.ExecuteReader())
				while (reader.Read())
				{
					object row = new T();
					for (int i = 0; i < reader.FieldCount; i++)
						if (!reader.IsDBNull(i)) Fill(row, reader.GetName(i), reader.GetValue(i));
					rows.Add((T)row);
				}
			return rows;
		}

		static void Fill(object row, string column, object value)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
			var property = row.GetType().GetProperty(column, flags);
			if (property != null && property.GetSetMethod() != null)
				property.SetValue(row, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
			var field = property == null ? row.GetType().GetField(column, flags) : null;
			if (field != null)
				field.SetValue(row, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
		}

		/// <summary>Closes the database file; the next call opens it again.</summary>
		public void Close()
		{
			if (connection == null) return;
			connection.Dispose();
			connection = null;
		}

		void OnApplicationQuit()
		{
			Close();
		}
	}
}
