// SQL Server stand-in: a stand-in for SQL Server used to run this program locally
// (TDS on 127.0.0.1, SQLite underneath). This file starts it: arguments, the database file, the listener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 1433;
            string dbPath = null;
            string initPath = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--db")
                {
                    dbPath = args[i + 1];
                }
                else if (args[i] == "--init")
                {
                    initPath = args[i + 1];
                }
            }
            if (dbPath == null)
            {
                Console.Error.WriteLine("usage: --port <port> --db <file> [--init <schema.sql>]");
                return 2;
            }
            dbPath = Path.GetFullPath(dbPath);
            if (!File.Exists(dbPath) || new FileInfo(dbPath).Length == 0)
            {
                if (initPath == null)
                {
                    Console.Error.WriteLine("new database file and no --init script: " + dbPath);
                    return 2;
                }
                try
                {
                    // The script is split at GO lines before it runs. SQL Server itself never
                    // receives GO, which its client tools treat as a batch separator.
                    Database.Create(dbPath, File.ReadAllText(initPath));
                }
                catch (Exception ex)
                {
                    File.Delete(dbPath);
                    File.Delete(dbPath + "-wal");
                    File.Delete(dbPath + "-shm");
                    Console.Error.WriteLine("schema failed: " + ex.Message);
                    return 1;
                }
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", database " + dbPath);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                Thread thread = new Thread(new TdsSession(client, dbPath).Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }

    public static class Database
    {
        // One connection per client: WAL, a busy timeout, and the datetime function the triggers call.
        public static SqliteConnection Open(string path)
        {
            SqliteConnectionStringBuilder b = new SqliteConnectionStringBuilder();
            b.DataSource = path;
            b.Pooling = false;
            b.DefaultTimeout = 30;
            SqliteConnection conn = new SqliteConnection(b.ToString());
            conn.Open();
            conn.CreateFunction<object, object>("tsql_datetime", TSql.ToIsoDate, true);
            // SQLite lets one writer at a time hold the whole database, so concurrent sessions
            // wait up to the busy timeout, unlike SQL Server's row locking.
            Execute(conn, "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=10000;");
            return conn;
        }

        public static void Create(string path, string script)
        {
            using (SqliteConnection conn = Open(path))
            {
                foreach (string batch in TSql.SchemaBatches(script))
                {
                    Execute(conn, batch);
                    AddDateTriggers(conn);
                }
            }
        }

        // Every datetime column gets triggers that rewrite the text written to it in ISO form.
        private static void AddDateTriggers(SqliteConnection conn)
        {
            List<string> tables = new List<string>();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%'";
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        tables.Add(r.GetString(0));
                    }
                }
            }
            foreach (string table in tables)
            {
                List<string> columns = new List<string>();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "PRAGMA table_info([" + table + "])";
                    using (SqliteDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            // Any declared type containing "date" gets the triggers, so a date
                            // column also stores a time part here, unlike SQL Server's date type.
                            if (r.GetString(2).ToLowerInvariant().Contains("date"))
                            {
                                columns.Add(r.GetString(1));
                            }
                        }
                    }
                }
                foreach (string col in columns)
                {
                    string set = " BEGIN UPDATE [" + table + "] SET [" + col + "]=tsql_datetime([" + col + "]) WHERE rowid=NEW.rowid; END;";
                    Execute(conn, "CREATE TRIGGER IF NOT EXISTS [" + table + "_" + col + "_ins] AFTER INSERT ON [" + table + "]" + set
                        + "CREATE TRIGGER IF NOT EXISTS [" + table + "_" + col + "_upd] AFTER UPDATE OF [" + col + "] ON [" + table + "]" + set);
                }
            }
        }

        public static void Execute(SqliteConnection conn, string sql)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
