// Stand-in for SQL Server, which can't be had here: answers the part of its protocol (TDS) that
// Mono's SqlClient uses on localhost:1433 (prelogin, login, SQL batches) and runs each batch on
// an in-memory SQLite database loaded from the SQL file named by the first argument.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

var db = new SqliteConnection("Data Source=:memory:");
db.Open();
using (var load = db.CreateCommand())
{
	load.CommandText = File.ReadAllText(args[0]);
	load.ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
while (true)
{
	var client = listener.AcceptTcpClient();
	new Thread(() => Serve(client)).Start();
}

void Serve(TcpClient client)
{
	using var stream = client.GetStream();
	try
	{
		while (true)
		{
			var (type, body) = ReadMessage(stream);
			if (type == 0x12)
				Send(stream, PreLogin());
			else if (type == 0x10)
				Send(stream, [.. LoginAck(), .. Done(0, 0, 0)]);
			else if (type == 0x01)
				lock (db)
					Send(stream, RunBatch(Encoding.Unicode.GetString(body, BitConverter.ToInt32(body, 0), body.Length - BitConverter.ToInt32(body, 0))));
		}
	}
	catch (IOException) { }
}

// A message is one or more packets, each with an 8-byte header; status bit 0x01 marks the last.
(byte, byte[]) ReadMessage(NetworkStream stream)
{
	var body = new List<byte>();
	var header = new byte[8];
	while (true)
	{
		stream.ReadExactly(header);
		var data = new byte[(header[2] << 8 | header[3]) - 8];
		stream.ReadExactly(data);
		body.AddRange(data);
		if ((header[1] & 0x01) != 0)
			return (header[0], body.ToArray());
	}
}

void Send(NetworkStream stream, byte[] message)
{
	int offset = 0, id = 1;
	do
	{
		int size = Math.Min(4096 - 8, message.Length - offset);
		byte status = (byte)(offset + size == message.Length ? 1 : 0);
		stream.Write([0x04, status, (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, (byte)id++, 0]);
		stream.Write(message, offset, size);
		offset += size;
	} while (offset < message.Length);
}

// Options VERSION, ENCRYPTION (0x02: not supported, so no TLS), INSTOPT, THREADID, MARS.
byte[] PreLogin()
{
	byte[][] values = [[15, 0, 0x07, 0xD0, 0, 0], [0x02], [0x00], [], [0x00]];
	var head = new List<byte>();
	var data = new List<byte>();
	int offset = values.Length * 5 + 1;
	for (int i = 0; i < values.Length; i++)
	{
		head.AddRange([(byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length]);
		data.AddRange(values[i]);
		offset += values[i].Length;
	}
	return [.. head, 0xFF, .. data];
}

byte[] LoginAck()
{
	var name = Encoding.Unicode.GetBytes("SQL Server");
	var token = new List<byte> { 1, 0x74, 0x00, 0x00, 0x04, (byte)(name.Length / 2) };
	token.AddRange(name);
	token.AddRange([15, 0, 0x07, 0xD0]);
	return [0xAD, .. BitConverter.GetBytes((ushort)token.Count), .. token];
}

byte[] Done(ushort status, ushort command, long rows) =>
	[0xFD, .. BitConverter.GetBytes(status), .. BitConverter.GetBytes(command), .. BitConverter.GetBytes(rows)];

// Every column is sent nullable: int and smallint as INTN (0x26) of 4 or 2 bytes, anything else
// as NVARCHAR (0xE7) of its declared length.
byte[] RunBatch(string sql)
{
	using var command = db.CreateCommand();
	command.CommandText = sql;
	using var reader = command.ExecuteReader();
	if (reader.FieldCount == 0)
		return Done(0, 0, 0);
	var message = new List<byte> { 0x81 };
	message.AddRange(BitConverter.GetBytes((ushort)reader.FieldCount));
	var sizes = new int[reader.FieldCount];
	for (int i = 0; i < reader.FieldCount; i++)
	{
		string type = reader.GetDataTypeName(i).ToLowerInvariant();
		sizes[i] = type.StartsWith("smallint") ? 2 : type.StartsWith("int") ? 4 : 0;
		message.AddRange([0, 0, 0, 0, 0x01, 0x00]);
		if (sizes[i] > 0)
			message.AddRange([0x26, (byte)sizes[i]]);
		else
		{
			int open = type.IndexOf('(');
			int length = open < 0 ? 4000 : int.Parse(type[(open + 1)..type.IndexOf(')')]);
			message.Add(0xE7);
			message.AddRange(BitConverter.GetBytes((ushort)(length * 2)));
			message.AddRange([0x09, 0x04, 0xD0, 0x00, 0x34]);
		}
		message.Add((byte)reader.GetName(i).Length);
		message.AddRange(Encoding.Unicode.GetBytes(reader.GetName(i)));
	}
	long rows = 0;
	for (; reader.Read(); rows++)
	{
		message.Add(0xD1);
		for (int i = 0; i < reader.FieldCount; i++)
		{
			if (reader.IsDBNull(i))
				message.AddRange(sizes[i] > 0 ? [0x00] : [0xFF, 0xFF]);
			else if (sizes[i] == 2)
				message.AddRange([2, .. BitConverter.GetBytes(reader.GetInt16(i))]);
			else if (sizes[i] == 4)
				message.AddRange([4, .. BitConverter.GetBytes(reader.GetInt32(i))]);
			else
			{
				var text = Encoding.Unicode.GetBytes(reader.GetString(i));
				message.AddRange([.. BitConverter.GetBytes((ushort)text.Length), .. text]);
			}
		}
	}
	message.AddRange(Done(0x0010, 0x00C1, rows));
	return message.ToArray();
}
