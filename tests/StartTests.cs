/*
 * Shows the Start form and checks its initial label, that a mouse click opens the game form and
 * hides the Start form, and that a text message from a WebSocket server reaches its label. For the
 * last check, a raw TcpListener listens at the ServerAddress app setting and answers the WebSocket
 * handshake by hand.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace WindowsFormsApp1.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartWindowOpens()
        {
            using (var start = new Start())
            {
                start.Show();
                Assert.True(start.Visible);
                Assert.Equal("Form2", start.Text);
                Assert.Equal("label1", Forms.Get<Label>(start, "label1").Text);
            }
        }

        [Fact]
        public void ClickOpensTheGameAndHidesTheStartWindow()
        {
            using (var start = new Start())
            {
                start.Show();
                Forms.Call(start, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                // Single throws unless exactly one game form is visible, so hidden forms left by
                // other tests do not count.
                var game = Application.OpenForms.OfType<twoplayer>().Single(f => f.Visible);
                Assert.Equal("着陸ゲーム", game.Text);
                Assert.False(start.Visible);
                game.Close();
            }
        }

        // Answers the WebSocket handshake and sends one text frame. Each connection is served, as a
        // start window of an earlier test may still be connecting.
        static void SendReady(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            string line, key = null;
            // Reads request headers up to the blank line that ends them.
            while ((line = reader.ReadLine()) != "")
            {
                if (line.StartsWith("Sec-WebSocket-Key:")) key = line.Substring(18).Trim();
            }
            // The WebSocket standard requires this value: Base64 of the SHA-1 of the key plus the
            // fixed GUID. The client rejects the handshake without it.
            var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(response, 0, response.Length);
            // 0x81 marks a final text frame, and 5 is the payload length with no mask, as frames
            // sent by a server carry none.
            stream.Write(new byte[] { 0x81, 5, (byte)'r', (byte)'e', (byte)'a', (byte)'d', (byte)'y' }, 0, 7);
        }

        [Fact]
        public void TextMessageFromTheServerShowsInTheLabel()
        {
            var address = new Uri(ConfigurationManager.AppSettings["ServerAddress"]);
            // IPAddress.Parse needs the configured host to be an IP literal, not a name.
            var listener = new TcpListener(IPAddress.Parse(address.Host), address.Port);
            listener.Start();
            // This accept loop never ends by itself. Stop in the finally block makes
            // AcceptTcpClient throw, which ends it.
            Task.Run(() => { while (true) { var client = listener.AcceptTcpClient(); Task.Run(() => SendReady(client)); } });
            try
            {
                using (var start = new Start())
                {
                    start.Show();
                    var label = Forms.Get<Label>(start, "label1");
                    // Messages are pumped until the label changes or ten seconds pass. A timeout
                    // then shows up as a failed assert.
                    Forms.PumpUntil(() => label.Text == "ready");
                    Assert.Equal("ready", label.Text);
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
