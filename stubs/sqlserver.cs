// Stand-in for SQL Server: speaks enough of the TDS protocol for Mono's SqlClient on 127.0.0.1:1433 and runs
// each statement on one SQLite database, loaded from the schema file named as its argument. A failing statement
// closes the connection.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

class sqlserver {
    /// <summary>
    /// The database lives only in memory, so changes last until this process ends, unlike SQL
    /// Server, which keeps them on disk.
    /// </summary>
    static SqliteConnection db = new SqliteConnection("Data Source=:memory:");

    static void Main(string[] args) {
        db.Open();
        new SqliteCommand(File.ReadAllText(args[0]), db).ExecuteNonQuery();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
        listener.Start();
        while (true) {
            NetworkStream stream = listener.AcceptTcpClient().GetStream();
            new Thread(() => serve(stream)).Start();
        }
    }

    static void serve(NetworkStream stream) {
        BinaryReader reader = new BinaryReader(stream);
        try {
            while (true) {
                MemoryStream message = new MemoryStream(), reply = new MemoryStream();
                byte[] header;
                do {
                    header = reader.ReadBytes(8);
                    byte[] data = reader.ReadBytes((header[2] << 8 | header[3]) - 8);
                    message.Write(data, 0, data.Length);
                } while ((header[1] & 1) == 0);
                // All connections share one database, and this lock runs one statement at a time,
                // where SQL Server can run statements of different connections at once.
                lock (db) {
                    answer(header[0], message.ToArray(), new BinaryWriter(reply, Encoding.Unicode));
                }
                byte[] bytes = reply.ToArray();
                for (int at = 0, n; at < bytes.Length; at += n) {
                    n = Math.Min(4088, bytes.Length - at);
                    stream.Write(new byte[] { 4, (byte)(at + n == bytes.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 }, 0, 8);
                    stream.Write(bytes, at, n);
                }
            }
        } catch (Exception) {
            stream.Close();
        }
    }

    static void answer(int type, byte[] data, BinaryWriter w) {
        if (type == 0x12) {
            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 2 });
            return;
        }
        if (type == 0x10) {
            w.Write(new byte[] { 0xAD, 16, 0, 1, 0x74, 0, 0, 4, 3, 83, 0, 81, 0, 76, 0, 10, 0, 0, 0 });
            w.Write(new byte[] { 0xE3, 8, 0, 7, 5, 9, 4, 0xD0, 0, 0x34, 0 });
            done(w, 0);
            return;
        }
        int at = BitConverter.ToInt32(data, 0);
        string sql = type == 1 ? Encoding.Unicode.GetString(data, at, data.Length - at) : null;
        SqliteCommand cmd = new SqliteCommand(db);
        for (at += 6; type == 3 && at < data.Length; ) {
            string name = Encoding.Unicode.GetString(data, at + 1, 2 * data[at]);
            at += 2 * data[at] + 10;
            int length = BitConverter.ToUInt16(data, at);
            string value = length == 0xFFFF ? null : Encoding.Unicode.GetString(data, at + 2, length);
            at += length == 0xFFFF ? 2 : 2 + length;
            if (sql == null) sql = value;
            else if (name != "@params") cmd.Parameters.AddWithValue(name, value);
        }
        cmd.CommandText = sql;
        execute(w, cmd.ExecuteReader());
    }

    static void execute(BinaryWriter w, SqliteDataReader reader) {
        int rows = 0, fields = reader.FieldCount;
        if (fields > 0) {
            w.Write((byte)0x81);
            w.Write((short)fields);
            for (int i = 0; i < fields; i++) {
                w.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0x40, 0x1F, 9, 4, 0xD0, 0, 0x34, (byte)reader.GetName(i).Length });
                w.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
            }
        }
        for (; fields > 0 && reader.Read(); rows++) {
            w.Write((byte)0xD1);
            for (int i = 0; i < fields; i++) {
                // Each value is sent as its text via Convert.ToString, whatever its column type,
                // whereas SQL Server sends each value in its column's own type.
                byte[] value = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i)));
                w.Write((ushort)(reader.IsDBNull(i) ? 0xFFFF : value.Length));
                w.Write(value);
            }
        }
        reader.Close();
        done(w, fields > 0 ? rows : reader.RecordsAffected);
    }

    static void done(BinaryWriter w, long rows) {
        w.Write(new byte[] { 0xFD, 0x10, 0, 0, 0 });
        w.Write(rows);
    }
}
