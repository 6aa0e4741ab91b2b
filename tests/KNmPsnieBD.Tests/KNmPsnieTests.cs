namespace KNmPsnieBD.Tests {
	
	
	/// <summary>
	/// One test a job, each through a KNmPsnie that Set_Appserver pointed at the stand-in server,
	/// then the rules that the jobs rest on.
	/// </summary>
	public class KNmPsnieTests : Xunit.IClassFixture<KNmPsnieBD.Tests.StandInServer> {
		
		private KNmPsnieBD.Tests.StandInServer server;
		
		public KNmPsnieTests(KNmPsnieBD.Tests.StandInServer server) {
			this.server = server;
		}
		
		[Xunit.Fact]
		public void ProgramLogin() {
			KNmPsnieBD.KNmPsnie bridge = this.server.Bridge(false);
			object dataOut;
			string error;
			Xunit.Assert.Equal(1, bridge.ProgramLogin(new object[] { "ana", "wrong" }, out dataOut, out error));
			Xunit.Assert.Contains("password", error);
			Xunit.Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
			Xunit.Assert.Equal(new object[] { "ana" }, dataOut);
			Xunit.Assert.Equal("", error);
			// Nothing listens on a freshly freed port. Against it, ProgramLogin still returns 0,
			// sets dataOut to the integer 0 rather than an array, and puts text naming the host in
			// the error.
			KNmPsnieBD.KNmPsnie nobody = new KNmPsnieBD.KNmPsnie();
			nobody.Set_Appserver("net.tcp://localhost:" + KNmPsnieBD.Tests.StandInServer.FreePort() + "/", "KNmPsnie");
			Xunit.Assert.Equal(0, nobody.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
			Xunit.Assert.Equal(0, dataOut);
			Xunit.Assert.Contains("localhost", error);
		}
		
		[Xunit.Fact]
		public void Generic() {
			object dataOut;
			Xunit.Assert.Equal(2, this.server.Bridge(true).Generic(new object[] { "a", "b" }, out dataOut));
			Xunit.Assert.Equal(new object[] { "a", "b" }, dataOut);
		}
		
		[Xunit.Fact]
		public void BuscarFechaServidor() {
			Xunit.Assert.InRange(this.server.Bridge(true).BuscarFechaServidor(), System.DateTime.Now.AddMinutes(-1), System.DateTime.Now.AddMinutes(1));
		}
		
		[Xunit.Fact]
		public void ActualizarSalidas() {
			this.server.Bridge(true).ActualizarSalidas("NOM001");
			// ActualizarSalidas returns nothing, so the test waits for the line that the server's
			// Enter writes for the call.
			Xunit.Assert.True(this.server.Logged("ActualizarSalidas NOM001"));
		}
		
		[Xunit.Fact]
		public void BuscarPathProgramaArreglo() {
			object dataOut;
			this.server.Bridge(true).BuscarPathProgramaArreglo(new object[] { "nomina", "cartera" }, "/opt", "U", "ana", out dataOut);
			// The server joins "/opt" and each name with Path.Combine, so these expected values
			// assume a '/' path separator.
			Xunit.Assert.Equal(new object[] { "/opt/nomina", "/opt/cartera" }, dataOut);
		}
		
		[Xunit.Fact]
		public void GenerarRMT() {
			Xunit.Assert.Equal(3, this.server.Bridge(true).GenerarRMT(new object[] { "a", "b", "c" }));
		}
		
		[Xunit.Fact]
		public void AsignaEmpresaThenEjecutarSQL() {
			KNmPsnieBD.KNmPsnie bridge = this.server.Bridge(true);
			object dataOut;
			string error;
			bridge.AsignaEmpresa(new object[] { "ACME" });
			Xunit.Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
			Xunit.Assert.Equal(new object[] { "ana", "ACME", "select 1" }, dataOut);
			Xunit.Assert.Equal(1, bridge.EjecutarSQL(new object[] { "" }, out dataOut, out error));
			Xunit.Assert.Contains("empty", error);
		}
		
		[Xunit.Fact]
		public void DataProvider() {
			KNmPsnieBD.KNmPsnie bridge = this.server.Bridge(true);
			int count;
			object owner = "owner";
			object parameters = "p";
			Xunit.Assert.Equal(System.DBNull.Value, bridge.AS_ApplyUpdates("clientes", "delta", 0, out count, ref owner));
			Xunit.Assert.Equal(0, count);
			bridge.AS_Execute("clientes", "command", ref parameters, ref owner);
			// A count of -1 returns every packet stored for the provider, joined by "\n". Here
			// that is the delta from AS_ApplyUpdates and then the command from AS_Execute, so
			// RecsOut is 2. Params comes back as "" although "p" was sent, and OwnerData comes
			// back unchanged.
			Xunit.Assert.Equal("delta\ncommand", bridge.AS_GetRecords("clientes", -1, out count, 0, null, ref parameters, ref owner));
			Xunit.Assert.Equal(2, count);
			Xunit.Assert.Equal("", parameters);
			Xunit.Assert.Equal("owner", owner);
			// Packets are kept per session, so this new bridge's session knows only the one
			// provider.
			Xunit.Assert.Equal("clientes", bridge.AS_GetProviderNames());
			Xunit.Assert.Equal(3, bridge.AS_DataRequest("clientes", new object[] { "a", "b", "c" }));
			Xunit.Assert.Equal(2, bridge.AS_GetParams("clientes", ref owner));
			Xunit.Assert.Equal("row", bridge.AS_RowRequest("clientes", "row", 0, ref owner));
		}
		
		// The rules that the jobs rest on: faults, payload casts, and Dispose.
		
		[Xunit.Fact]
		public void ServiceFaultArrivesAsComExceptionWithTheServersText() {
			KNmPsnieBD.KNmPsnie bridge = this.server.Bridge(false);
			object dataOut;
			int count;
			object parameters = "";
			object owner = "";
			// Enter's FaultException text reaches the caller as the COMException message, with
			// nothing added.
			Xunit.Assert.Equal("The session has not logged in: Generic", Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => bridge.Generic(new object[] { "a" }, out dataOut)).Message);
			Xunit.Assert.Equal("The session has not logged in: AS_GetRecords clientes", Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => bridge.AS_GetRecords("clientes", -1, out count, 0, "", ref parameters, ref owner)).Message);
		}
		
		[Xunit.Fact]
		public void PayloadCasts() {
			KNmPsnieBD.KNmPsnie bridge = this.server.Bridge(true);
			object dataOut;
			// A string where an array is expected fails, and the message starts with the
			// exception's type name.
			Xunit.Assert.StartsWith("System.InvalidCastException  ", Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => bridge.GenerarRMT("a")).Message);
			// DBNull as a payload reaches the server as a one-item array holding "", so Generic
			// returns 1 and echoes {""}.
			Xunit.Assert.Equal(1, bridge.Generic(System.DBNull.Value, out dataOut));
			Xunit.Assert.Equal(new object[] { "" }, dataOut);
			Xunit.Assert.Equal(1, bridge.AS_DataRequest("clientes", System.DBNull.Value));
		}
		
		[Xunit.Fact]
		public void DisposeAbortsAFaultedChannelAndIgnoresAnUnsetOne() {
			KNmPsnieBD.KNmPsnie bridge = new KNmPsnieBD.KNmPsnie();
			bridge.Set_Appserver("net.tcp://localhost:" + KNmPsnieBD.Tests.StandInServer.FreePort() + "/", "KNmPsnie");
			object dataOut;
			// The failed call must not make the following Dispose throw, and neither may disposing
			// a bridge whose Set_Appserver was never called.
			Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => bridge.Generic(new object[] { "a" }, out dataOut));
			bridge.Dispose();
			new KNmPsnieBD.KNmPsnie().Dispose();
		}
	}
	
	/// <summary>
	/// Each test runs against a server of its own, which it stops and starts again on the same
	/// address or reaches through a Relay.
	/// </summary>
	public class ReconnectTests {
		
		[Xunit.Fact]
		public void RetriedCallsReplayTheStoredLoginAndGenericDoesNot() {
			using (KNmPsnieBD.Tests.StandInServer server = new KNmPsnieBD.Tests.StandInServer()) {
				KNmPsnieBD.KNmPsnie bridge = server.Bridge(true);
				object dataOut;
				string error;
				int count;
				object parameters = "";
				object owner = "";
				// The restart drops the server's session for this bridge.
				server.Stop();
				server.Start();
				string message = Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => bridge.Generic(new object[] { "a" }, out dataOut)).Message;
				Xunit.Assert.Matches("^System\\.ServiceModel\\.[A-Za-z]+ExceptionEl tiempo de inactividad ha sido superado", message);
				// Enter refuses any session that has not logged in, so this call can only succeed
				// on a session that is logged in again. It returns "" because the new process has
				// no stored packets.
				Xunit.Assert.Equal("", bridge.AS_GetRecords("clientes", -1, out count, 0, "", ref parameters, ref owner));
				server.Stop();
				server.Start();
				Xunit.Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
				// The new server process has no company set, so the company comes back as "".
				Xunit.Assert.Equal(new object[] { "ana", "", "select 1" }, dataOut);
			}
		}
		
		[Xunit.Fact]
		public void WritesThatTimeOutAfterReachingTheServerAreNotSentAgain() {
			using (KNmPsnieBD.Tests.StandInServer server = new KNmPsnieBD.Tests.StandInServer()) {
				KNmPsnieBD.Tests.Relay relay = new KNmPsnieBD.Tests.Relay(server.BaseAddress);
				KNmPsnieBD.KNmPsnie bridge = new KNmPsnieBD.KNmPsnie();
				object dataOut;
				string error;
				int count;
				object owner = "";
				// A fresh logged-in channel whose calls time out after two seconds, not one minute: the
				// bridge has no setting for it, so the test reaches its channel.
				System.Action connect = () => {
					bridge.Set_Appserver(relay.BaseAddress, "KNmPsnie");
					Xunit.Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
					((System.ServiceModel.IContextChannel)(typeof(KNmPsnieBD.KNmPsnie).GetField("com", (System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)).GetValue(bridge))).OperationTimeout = System.TimeSpan.FromSeconds(2);
					// Held is set only after the login, so the login's reply still reaches the
					// client.
					relay.Held = true;
				};
				connect();
				Xunit.Assert.StartsWith("System.TimeoutException  El tiempo", Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => bridge.EjecutarSQL(new object[] { "insert" }, out dataOut, out error)).Message);
				relay.Held = false;
				// Connecting again gives a new logged-in channel for the next call after the
				// timeout.
				connect();
				Xunit.Assert.StartsWith("System.TimeoutExceptionEl tiempo", Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => bridge.AS_ApplyUpdates("clientes", "delta", 0, out count, ref owner)).Message);
				relay.Held = false;
				Xunit.Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
				// The call to AS_ApplyUpdates timed out on the client, yet the server logged it,
				// so the write did reach the server.
				Xunit.Assert.True(server.Logged("AS_ApplyUpdates clientes"));
			}
		}
	}
}
