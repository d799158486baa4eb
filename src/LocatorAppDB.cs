/*
 * Reads and writes the authentication and audit tables in PostgreSQL. Each adapter method hands
 * its SQL and values to Database.Run, which opens a new connection for every call from the
 * LocatorAppConnectionString setting. Run binds the values as @p0, @p1 and so on, then passes the
 * command to a callback that executes it and shapes the result. Rows read from authentication are
 * loaded into a typed DataTable whose rows expose username and identifiers as strings.
 */
using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace SelbeVel
{
    public class LocatorAppDB : DataSet
    {
        public class AuthenticationDataTable : TypedTableBase<AuthenticationRow>
        {
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AuthenticationRow(builder);
            }
        }

        /// <summary>
        /// The string casts in these properties throw InvalidCastException when the column holds
        /// DBNull.
        /// </summary>
        public class AuthenticationRow : DataRow
        {
            internal AuthenticationRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string username
            {
                get { return (string)this["username"]; }
            }

            public string identifiers
            {
                get { return (string)this["identifiers"]; }
            }
        }
    }
}

namespace SelbeVel.LocatorAppDBTableAdapters
{
    static class Database
    {
        public static T Run<T>(string sql, Func<NpgsqlCommand, T> run, params object[] values)
        {
            using (var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["LocatorAppConnectionString"].ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                // Position decides the placeholder: RegisterComputer's values (username,
                // identifiers, type) bind to @p0, @p1 and @p2 in that order.
                for (var i = 0; i < values.Length; i++)
                {
                    // A C# null is sent as SQL NULL, as NewLog does when the tests pass null ip
                    // and info.
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }
                connection.Open();
                return run(command);
            }
        }
    }

    public class AuthenticationTableAdapter
    {
        public LocatorAppDB.AuthenticationDataTable GetDataByType(string type)
        {
            return Database.Run("SELECT username, identifiers FROM authentication WHERE type = @p0", command =>
            {
                var table = new LocatorAppDB.AuthenticationDataTable();
                table.Load(command.ExecuteReader());
                return table;
            }, type);
        }

        public int RegisterComputer(string username, string identifiers, string type)
        {
            // With no column list, the values fill the table's columns in their declared order.
            return Database.Run("INSERT INTO authentication VALUES (@p0, @p1, @p2)", command => command.ExecuteNonQuery(), username, identifiers, type);
        }

        public object AuthenticateAdmin(string username, string pass)
        {
            // Returns the boxed match count as an int; 0 means the name and password match no
            // admin row.
            return Database.Run("SELECT COUNT(*)::int FROM authentication WHERE type = 'admin' AND username = @p0 AND identifiers = @p1", command => command.ExecuteScalar(), username, pass);
        }
    }

    public class AuditTableAdapter
    {
        public object InsertNewRecord(string srcPhone, string trgtPhone, string desc, DateTime date, string ip, string info, string app, string username)
        {
            // RETURNING id::numeric makes ExecuteScalar yield the generated id as a boxed decimal
            // rather than an affected-row count.
            return Database.Run("INSERT INTO audit VALUES (DEFAULT, @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7) RETURNING id::numeric", command => command.ExecuteScalar(), srcPhone, trgtPhone, desc, date, ip, info, app, username);
        }

        public int UpdateIpInfoById(string ip, string info, int id)
        {
            // Returns the number of rows changed, which is 0 when no audit row has that id.
            return Database.Run("UPDATE audit SET ip = @p0, info = @p1 WHERE id = @p2", command => command.ExecuteNonQuery(), ip, info, id);
        }
    }
}
