// Stand-in for the remote application server behind IPsnieService, which can't be had here. It
// runs under Mono and answers each operation from what it is sent, with per-session state and no
// database: `mono PsnieServer.exe <address> <user:password>...`.
namespace PsnieServer {
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
	using System.ServiceModel.Dispatcher;
	
	
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
	public class PsnieService : KNmPsnieBD.ServiceReference.IPsnieService {
		
		internal static Dictionary<string, string> Users = new Dictionary<string, string>();
		
		private string user;
		
		private string company = "";
		
		private Dictionary<string, List<string>> packets = new Dictionary<string, List<string>>();
		
		/// <summary>
		/// Logs the call and refuses it in a session that has not logged in.
		/// </summary>
		private void Enter(string call) {
			Console.WriteLine(call);
			if ((this.user == null)) {
				throw new FaultException("The session has not logged in: " + call);
			}
		}
		
		private List<string> Packets(string ProviderName) {
			if (!this.packets.ContainsKey(ProviderName)) {
				this.packets[ProviderName] = new List<string>();
			}
			return this.packets[ProviderName];
		}
		
		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
			string name = Convert.ToString(pDataIN[0]);
			Console.WriteLine("ProgramLogin " + name);
			pDataOUT = new object[0];
			string password;
			if ((name == "")) {
				pStError = "The user is empty";
				return 1;
			}
			if ((!Users.TryGetValue(name, out password) || (password != Convert.ToString(pDataIN[1])))) {
				pStError = "Wrong user or password for " + name;
				return 1;
			}
			this.user = name;
			pDataOUT = new object[] { name };
			pStError = "";
			return 0;
		}
		
		public int Generic(object[] pDataIN, out object[] pDataOUT) {
			this.Enter("Generic");
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}
		
		public DateTime BuscarFechaServidor() {
			this.Enter("BuscarFechaServidor");
			return DateTime.Now;
		}
		
		public void ActualizarSalidas(string pStCodProg) {
			this.Enter("ActualizarSalidas " + pStCodProg);
		}
		
		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
			this.Enter("BuscarPathProgramaArreglo");
			pDataOUT = new object[pArrPrograma.Length];
			for (int i = 0; (i < pArrPrograma.Length); i++) {
				pDataOUT[i] = System.IO.Path.Combine(pStParams, Convert.ToString(pArrPrograma[i]));
			}
		}
		
		public int GenerarRMT(object[] pDataIN) {
			this.Enter("GenerarRMT");
			return pDataIN.Length;
		}
		
		public void AsignaEmpresa(object[] pDataIN) {
			this.Enter("AsignaEmpresa");
			this.company = Convert.ToString(pDataIN[0]);
		}
		
		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
			this.Enter("EjecutarSQL");
			string statement = Convert.ToString(pDataIN[0]);
			pDataOUT = new object[0];
			if ((statement == "")) {
				pStError = "The statement is empty";
				return 1;
			}
			pDataOUT = new object[] { this.user, this.company, statement };
			pStError = "";
			return 0;
		}
		
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
			this.Enter("AS_ApplyUpdates " + ProviderName);
			this.Packets(ProviderName).Add(Convert.ToString(Delta));
			ErrorCount = 0;
			return null;
		}
		
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
			this.Enter("AS_Execute " + ProviderName);
			this.Packets(ProviderName).Add(CommandText);
		}
		
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
			this.Enter("AS_GetRecords " + ProviderName);
			List<string> records = this.Packets(ProviderName);
			if (((Count >= 0) && (Count < records.Count))) {
				records = records.GetRange(0, Count);
			}
			RecsOut = records.Count;
			return string.Join("\n", records);
		}
		
		public object AS_GetProviderNames() {
			this.Enter("AS_GetProviderNames");
			return string.Join(",", this.packets.Keys);
		}
		
		public object AS_DataRequest(string ProviderName, object[] Data) {
			this.Enter("AS_DataRequest " + ProviderName);
			return Data.Length;
		}
		
		public object AS_GetParams(string ProviderName, ref object OwnerData) {
			this.Enter("AS_GetParams " + ProviderName);
			return this.Packets(ProviderName).Count;
		}
		
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
			this.Enter("AS_RowRequest " + ProviderName);
			return Row;
		}
	}
	
	/// <summary>
	/// Mono's own fault reply has no RelatesTo header, so the .NET client can't match it and drops
	/// the session. This handler builds the fault with RelatesTo set to the request's MessageId.
	/// </summary>
	public class FaultBehavior : IServiceBehavior, IErrorHandler {
		
		public bool HandleError(Exception error) {
			return true;
		}
		
		public void ProvideFault(Exception error, MessageVersion version, ref Message fault) {
			fault = Message.CreateMessage(version, FaultCode.CreateSenderFaultCode(null), error.Message, "http://www.w3.org/2005/08/addressing/soap/fault");
			fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
		}
		
		public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) {
		}
		
		public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host) {
			foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers) {
				dispatcher.ErrorHandlers.Add(this);
			}
		}
		
		public void Validate(ServiceDescription description, ServiceHostBase host) {
		}
	}
	
	public static class Program {
		
		public static void Main(string[] args) {
			for (int i = 1; (i < args.Length); i++) {
				int colon = args[i].IndexOf(':');
				PsnieService.Users[args[i].Substring(0, colon)] = args[i].Substring((colon + 1));
			}
			ServiceHost host = new ServiceHost(typeof(PsnieService));
			host.AddServiceEndpoint(typeof(KNmPsnieBD.ServiceReference.IPsnieService), new NetTcpBinding(SecurityMode.None), args[0]);
			host.Description.Behaviors.Add(new FaultBehavior());
			host.Open();
			Console.WriteLine("listening on " + args[0]);
			Console.In.ReadToEnd();
			host.Close();
		}
	}
}
