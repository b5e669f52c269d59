// Stand-in for the game's statistics server: the HTTP proxy that http_proxy names. Every request
// carries the full statistics address in its request line; that address is printed and answered
// with OK:VERSION:NAME (VERSION 1 means the game is up to date).
// Usage: dotnet run --project stubs/StatsServer -- PORT VERSION NAME
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
byte[] body = Encoding.UTF8.GetBytes("OK:" + args[1] + ":" + args[2]);

while (true)
{
	using TcpClient client = listener.AcceptTcpClient();
	NetworkStream stream = client.GetStream();
	StreamReader reader = new StreamReader(stream, Encoding.ASCII);
	// Request line: GET http://host/path?query HTTP/1.1
	string requestLine = reader.ReadLine();
	// A client that quits before sending its request leaves nothing to answer.
	if (requestLine == null) continue;
	while (!string.IsNullOrEmpty(reader.ReadLine())) { }
	Console.WriteLine(requestLine.Split(' ')[1]);
	byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
	stream.Write(head);
	stream.Write(body);
}
