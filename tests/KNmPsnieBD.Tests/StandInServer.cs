[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace KNmPsnieBD.Tests {
	
	
	/// <summary>
	/// Runs the built stand-in server under mono on a free loopback port, with the user ana:secret.
	/// </summary>
	public sealed class StandInServer : System.IDisposable {
		
		public readonly string BaseAddress = "net.tcp://localhost:" + StandInServer.FreePort() + "/";
		
		public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();
		
		private System.Diagnostics.Process process;
		
		public StandInServer() {
			this.Start();
		}
		
		public static int FreePort() {
			System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int port = ((System.Net.IPEndPoint)(listener.LocalEndpoint)).Port;
			listener.Stop();
			return port;
		}
		
		public KNmPsnieBD.KNmPsnie Bridge(bool login) {
			KNmPsnieBD.KNmPsnie bridge = new KNmPsnieBD.KNmPsnie();
			bridge.Set_Appserver(this.BaseAddress, "KNmPsnie");
			object dataOut;
			string error;
			if ((login && (bridge.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error) != 0))) {
				throw new System.InvalidOperationException(error);
			}
			return bridge;
		}
		
		public void Start() {
			string configuration = new System.IO.DirectoryInfo(System.AppContext.BaseDirectory).Parent.Name;
			string exe = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.AppContext.BaseDirectory, "../../../../../stubs/PsnieServer/bin", configuration, "net48/PsnieServer.exe"));
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("mono", exe + " " + this.BaseAddress + "KNmPsnie ana:secret");
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			lock (this.Log) {
				this.Log.Clear();
			}
			this.process = System.Diagnostics.Process.Start(info);
			this.process.OutputDataReceived += (sender, e) => {
				lock (this.Log) {
					if ((e.Data != null)) {
						this.Log.Add(e.Data);
					}
				}
			};
			this.process.BeginOutputReadLine();
			if (!this.Logged("listening on ")) {
				throw new System.InvalidOperationException("the stand-in server did not start: " + exe);
			}
		}
		
		/// <summary>
		/// Waits up to 30 seconds for a line that starts with the given text: the server's output
		/// arrives on another thread.
		/// </summary>
		public bool Logged(string line) {
			System.DateTime deadline = System.DateTime.Now.AddSeconds(30);
			while (((System.DateTime.Now < deadline) && !this.process.HasExited)) {
				lock (this.Log) {
					if (this.Log.Exists((logged) => logged.StartsWith(line))) {
						return true;
					}
				}
				System.Threading.Thread.Sleep(50);
			}
			return false;
		}
		
		public void Stop() {
			this.process.Kill();
			this.process.WaitForExit();
		}
		
		public void Dispose() {
			this.Stop();
		}
	}
	
	/// <summary>
	/// Passes loopback connections on to a server's port, putting the server's port in place of
	/// its own in what the client sends, as the server takes only messages sent to its address.
	/// While Held is set it drops the server's replies, so a call runs on the server and then times
	/// out on the client. Both ports are ephemeral ones, so they have the same number of digits.
	/// </summary>
	public sealed class Relay {
		
		public readonly string BaseAddress;
		
		public volatile bool Held;
		
		private byte[] ownPort;
		
		private byte[] serverPort;
		
		public Relay(string serverAddress) {
			int port = new System.Uri(serverAddress).Port;
			System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int own = ((System.Net.IPEndPoint)(listener.LocalEndpoint)).Port;
			this.BaseAddress = "net.tcp://localhost:" + own + "/";
			this.ownPort = System.Text.Encoding.ASCII.GetBytes(":" + own + "/");
			this.serverPort = System.Text.Encoding.ASCII.GetBytes(":" + port + "/");
			System.Threading.Tasks.Task.Run(() => {
				while (true) {
					System.Net.Sockets.NetworkStream client = listener.AcceptTcpClient().GetStream();
					System.Net.Sockets.NetworkStream server = new System.Net.Sockets.TcpClient("localhost", port).GetStream();
					System.Threading.Tasks.Task.Run(() => this.Pump(client, server, false));
					System.Threading.Tasks.Task.Run(() => this.Pump(server, client, true));
				}
			});
		}
		
		private void Pump(System.Net.Sockets.NetworkStream from, System.Net.Sockets.NetworkStream to, bool replies) {
			byte[] buffer = new byte[65536];
			int read;
			while (((read = from.Read(buffer, 0, buffer.Length)) > 0)) {
				if (replies) {
					if (!this.Held) {
						to.Write(buffer, 0, read);
					}
					continue;
				}
				for (int i = 0; ((i + this.ownPort.Length) <= read); i++) {
					if (System.MemoryExtensions.SequenceEqual(new System.ReadOnlySpan<byte>(buffer, i, this.ownPort.Length), this.ownPort)) {
						this.serverPort.CopyTo(buffer, i);
					}
				}
				to.Write(buffer, 0, read);
			}
		}
	}
}
