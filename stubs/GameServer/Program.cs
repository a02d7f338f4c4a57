// A stand-in for the game server, which can't be had here. It listens at the address given as
// its argument (the ServerAddress setting of src/App.config), accepts one WebSocket connection
// and sends each line typed on standard input: a line that starts with "bin:" as a binary
// message of the rest of the line, any other line as a text message. When the input ends, it
// closes the connection and exits.
using System.Net;
using System.Net.WebSockets;
using System.Text;

var listener = new HttpListener();
listener.Prefixes.Add(args[0].Replace("ws://", "http://"));
listener.Start();
Console.Error.WriteLine("Listening at " + args[0]);
var socket = (await (await listener.GetContextAsync()).AcceptWebSocketAsync(null)).WebSocket;
Console.Error.WriteLine("Connected");
string? line;
while ((line = Console.ReadLine()) != null)
{
    var binary = line.StartsWith("bin:");
    var bytes = Encoding.UTF8.GetBytes(binary ? line.Substring(4) : line);
    await socket.SendAsync(bytes, binary ? WebSocketMessageType.Binary : WebSocketMessageType.Text, true, CancellationToken.None);
}
await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
