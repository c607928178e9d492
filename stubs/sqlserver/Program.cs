// SQL Server stand-in: Microsoft SQL Server can't be had on these machines, so this small TDS 7.4
// server takes the place of it for the site. It answers Mono's System.Data.SqlClient over TCP
// (PRELOGIN without TLS, LOGIN7, SQL batches and sp_executesql calls) and hands the T-SQL that
// src/dataaccess/DA.cs sends on to SQLite (TSql.cs translates it).
// Usage: sqlserver <datafile> <schema.sql> [port]; a new data file gets the schema's tables.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: sqlserver <datafile> <schema.sql> [port]");
                return 2;
            }
            bool isNew = !File.Exists(args[0]);
            var db = new SqliteConnection("Data Source=" + args[0]);
            db.Open();
            var sql = new TSql(db);
            if (isNew)
                sql.RunSchema(File.ReadAllText(args[1]));

            int port = args.Length > 2 ? int.Parse(args[2]) : 1433;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("sqlserver stand-in listening on 127.0.0.1:" + port + ", data in " + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Tds(client.GetStream(), sql).Serve(client)) { IsBackground = true }.Start();
            }
        }
    }
}
