// SQL Server stand-in: not SQL Server. It speaks the part of TDS 7.4 that Mono's System.Data.SqlClient uses here
// and hands each statement to SQLite (Mono.Data.Sqlite), translating only the T-SQL that SQLite lacks.
// Usage: mono SqlServer.exe PORT DATABASE_FILE SCHEMA_FILE (the database is made from the schema when it is missing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

class SqlServer
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch = new DateTime(1900, 1, 1);
    static string connString;

    static void Main(string[] args)
    {
        bool fresh = !File.Exists(args[1]);
        connString = "Data Source=" + args[1];
        if (fresh)
            using (SqliteConnection db = new SqliteConnection(connString))
            {
                db.Open();
                new SqliteCommand(Translate(File.ReadAllText(args[2])), db).ExecuteNonQuery();
            }
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1," + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    // T-SQL that SQLite lacks: "select top N ...", @@IDENTITY and a schema's identity columns and N'' literals.
    static string Translate(string sql)
    {
        // Only a statement that begins with select top N is rewritten, to SQLite's limit.
        // Everything else runs as SQLite SQL, so T-SQL that SQL Server accepts but SQLite does not
        // fails here.
        sql = Regex.Replace(sql, @"^\s*select\s+top\s+(\d+)\s+(.*)$", "select $2 limit $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        sql = sql.Replace("@@IDENTITY", "last_insert_rowid()");
        sql = Regex.Replace(sql, @"int\s+identity\(1,1\)\s+primary key", "integer primary key autoincrement", RegexOptions.IgnoreCase);
        return Regex.Replace(sql, @"\bN'", "'");
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (SqliteConnection db = new SqliteConnection(connString))
        {
            NetworkStream stream = client.GetStream();
            db.Open();
            try
            {
                while (true)
                {
                    int type;
                    byte[] msg = ReadMessage(stream, out type);
                    if (msg == null) return;
                    MemoryStream reply = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(reply);
                    if (type == 0x12)
                        w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2 });
                    else if (type == 0x10)
                    {
                        string name = "Stand-in";
                        w.Write((byte)0xAD); w.Write((short)(10 + 2 * name.Length)); w.Write((byte)1);
                        w.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(w, name); w.Write(new byte[] { 14, 0, 0, 0 });
                        w.Write(new byte[] { 0xE3, 8, 0, 7, 5 }); w.Write(Collation); w.Write((byte)0);
                        Done(w, 0, 0, 0);
                    }
                    else if (type == 0x01)
                    {
                        int headers = BitConverter.ToInt32(msg, 0);
                        Execute(db, Encoding.Unicode.GetString(msg, headers, msg.Length - headers), null, w);
                    }
                    else if (type == 0x03)
                        Rpc(db, msg, w);
                    else
                        Done(w, 0, 0, 0);
                    WriteMessage(stream, reply.ToArray());
                }
            }
            catch (IOException) { }
        }
    }

    static byte[] ReadMessage(Stream s, out int type)
    {
        MemoryStream payload = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        do
        {
            if (!ReadFull(s, header, 8)) return null;
            type = header[0];
            byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadFull(s, body, body.Length)) return null;
            payload.Write(body, 0, body.Length);
        } while ((header[1] & 0x01) == 0);
        return payload.ToArray();
    }

    static bool ReadFull(Stream s, byte[] buf, int count)
    {
        for (int read = 0, n; read < count; read += n)
            if ((n = s.Read(buf, read, count - read)) <= 0) return false;
        return true;
    }

    static void WriteMessage(Stream s, byte[] data)
    {
        int offset = 0;
        do
        {
            int len = Math.Min(4088, data.Length - offset);
            bool last = offset + len == data.Length;
            s.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, 1, 0 }, 0, 8);
            s.Write(data, offset, len);
            offset += len;
        } while (offset < data.Length);
    }

    // sp_executesql: the statement, its declarations, then the named parameters.
    static void Rpc(SqliteConnection db, byte[] msg, BinaryWriter w)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(msg));
        r.ReadBytes(r.ReadInt32() - 4);
        r.ReadBytes(6);
        List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(2 * r.ReadByte()));
            r.ReadByte();
            args.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
        }
        // Every RPC is treated as sp_executesql. The named procedure is skipped, and the first two
        // arguments are taken as the statement and its declarations, whereas SQL Server runs
        // whatever procedure is called.
        Execute(db, (string)args[0].Value, args.GetRange(2, args.Count - 2), w);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0xE7)
        {
            ushort max = r.ReadUInt16();
            r.ReadBytes(5);
            if (max != 0xFFFF)
            {
                ushort len = r.ReadUInt16();
                return len == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(len));
            }
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            MemoryStream text = new MemoryStream();
            for (int chunk; (chunk = r.ReadInt32()) != 0; )
                text.Write(r.ReadBytes(chunk), 0, chunk);
            return Encoding.Unicode.GetString(text.ToArray());
        }
        r.ReadByte();
        int size = r.ReadByte();
        if (size == 0) return null;
        if (type == 0x6F)
            return Epoch.AddDays(r.ReadInt32()).AddMilliseconds(Math.Round(r.ReadUInt32() * 10 / 3.0)).ToString("yyyy-MM-dd HH:mm:ss.fff");
        if (type == 0x26)
            return size == 8 ? r.ReadInt64() : size == 4 ? r.ReadInt32() : size == 2 ? r.ReadInt16() : (long)r.ReadByte();
        // Only nvarchar, intN and datetimeN parameters are read. Any other type throws
        // NotSupportedException, which Serve does not catch, where SQL Server takes every type.
        throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
    }

    static void Execute(SqliteConnection db, string sql, List<KeyValuePair<string, object>> args, BinaryWriter w)
    {
        try
        {
            SqliteCommand cmd = new SqliteCommand(Translate(sql), db);
            if (args != null)
                foreach (KeyValuePair<string, object> arg in args)
                    cmd.Parameters.AddWithValue(arg.Key, arg.Value ?? DBNull.Value);
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                if (reader.FieldCount == 0)
                {
                    Done(w, 0x10, 0, reader.RecordsAffected < 0 ? 0 : reader.RecordsAffected);
                    return;
                }
                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                        row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
                char[] kinds = new char[reader.FieldCount];
                w.Write((byte)0x81); w.Write((short)kinds.Length);
                for (int i = 0; i < kinds.Length; i++)
                {
                    string declared = reader.GetDataTypeName(i).ToLowerInvariant();
                    object sample = rows.Count > 0 ? rows[0][i] : null;
                    // Column types are guessed from the declared type and the first row: integers
                    // always go out as 4-byte int, dates as datetime and all else as
                    // nvarchar(max). SQL Server instead reports each column's own type, such as
                    // bit or bigint.
                    kinds[i] = declared.Contains("date") || sample is DateTime ? 'd'
                        : declared.Contains("int") || sample is long ? 'i' : 's';
                    w.Write(0); w.Write((short)1);
                    if (kinds[i] == 'i') w.Write(new byte[] { 0x26, 4 });
                    else if (kinds[i] == 'd') w.Write(new byte[] { 0x6F, 8 });
                    else { w.Write(new byte[] { 0xE7, 0xFF, 0xFF }); w.Write(Collation); }
                    BVarChar(w, reader.GetName(i));
                }
                foreach (object[] row in rows)
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < row.Length; i++)
                        WriteValue(w, kinds[i], row[i]);
                }
                Done(w, 0x10, 0xC1, rows.Count);
            }
        }
        catch (Exception e)
        {
            byte[] text = Encoding.Unicode.GetBytes(e.Message);
            w.Write((byte)0xAA); w.Write((short)(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4));
            // Every failure is reported as error number 50000 at severity 16 with SQLite's
            // message, not with SQL Server's own error numbers and text.
            w.Write(50000); w.Write((byte)1); w.Write((byte)16);
            w.Write((short)(text.Length / 2)); w.Write(text); w.Write((byte)0); w.Write((byte)0); w.Write(1);
            Done(w, 0x02, 0, 0);
        }
    }

    static void WriteValue(BinaryWriter w, char kind, object value)
    {
        if (kind == 'i')
        {
            if (value == null) w.Write((byte)0);
            else { w.Write((byte)4); w.Write(Convert.ToInt32(value)); }
        }
        else if (kind == 'd')
        {
            if (value == null) { w.Write((byte)0); return; }
            DateTime t = Convert.ToDateTime(value);
            w.Write((byte)8); w.Write((t.Date - Epoch).Days);
            w.Write((uint)Math.Min(25919999, Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3)));
        }
        else if (value == null)
            w.Write(ulong.MaxValue);
        else
        {
            byte[] text = Encoding.Unicode.GetBytes(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff") : value.ToString());
            w.Write((long)text.Length);
            if (text.Length > 0) { w.Write(text.Length); w.Write(text); }
            w.Write(0);
        }
    }

    static void BVarChar(BinaryWriter w, string s)
    {
        w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s));
    }

    static void Done(BinaryWriter w, int status, int command, long count)
    {
        w.Write((byte)0xFD); w.Write((short)status); w.Write((short)command); w.Write(count);
    }
}
