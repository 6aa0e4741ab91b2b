/*
 * Lets COM clients create the class through its ProgId and call a session-based WCF service
 * through it, for both Midas IAppServer calls and the IKNmPsnie operations. It converts COM
 * variants such as DBNull and single values into the object[] payloads the contract expects.
 * Set_Appserver must run first to build the channel, and ProgramLogin stores its input so
 * InicializaServer can rebuild the channel and log in again. The contract requires sessions, so a
 * rebuilt channel starts a new session and the stored login is replayed on it. Several methods
 * answer a dropped connection by rebuilding and resending once; other failures become
 * COMExceptions, except in ProgramLogin, which returns 0. Dispose closes or aborts the channel.
 */
namespace KNmPsnieBD {
	using System;


	/// <summary>
	/// The fixed Guid serves as the class identity and the ProgId is the name COM clients create it
	/// by, so changing either breaks registered clients.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("3DCC7ADF-531C-4842-8D07-08A2B57D80A4")]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisibleAttribute(true)]
	[System.Runtime.InteropServices.ProgId("KNmPsnieBD.KNmPsnie")]
	public class KNmPsnie : KNmPsnieBD.IKNmPsnie, Midas.IAppServer, System.IDisposable {
		
		/// <summary>
		/// Channel to the service, null until Set_Appserver runs; a call made earlier throws a
		/// NullReferenceException that the final catch of that method turns into a COMException.
		/// </summary>
		private KNmPsnieBD.ServiceReference.IPsnieService com;
		
		/// <summary>
		/// Last payload passed to ProgramLogin, kept as given so InicializaServer can resend it;
		/// null before any login.
		/// </summary>
		private object g_data_in;
		
		/// <summary>
		/// Output of the replayed login; a boxed int here can only come from ProgramLogin's
		/// connection-failure branches, since the service returns an object[] or null.
		/// </summary>
		private object g_data_out;
		
		/// <summary>
		/// Error text of the replayed login, which InicializaServer uses as the COMException
		/// message.
		/// </summary>
		private string g_Txterror;
		
		/// <summary>
		/// Endpoint values kept by Set_Appserver so the channel can be rebuilt.
		/// </summary>
		private string g_baseAddress;
		
		private string g_serviceName;
		
		/// <summary>
		/// Spanish notice that the idle time was exceeded and the user must log in again; appended
		/// to the exception type name for timeouts and, in some methods, dropped connections.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		
		/// <summary>
		/// COM activation through the ProgId needs this public parameterless constructor; the
		/// channel itself is built later by Set_Appserver.
		/// </summary>
		public KNmPsnie() {
		}
		
		/// <summary>
		/// Rebuilds the channel from the stored endpoint values and replays the stored login. A
		/// login result of 1 becomes a COMException carrying the server's error text, and so does a
		/// login call that itself loses the connection (ProgramLogin then gives the output 0), as
		/// the retry that follows runs outside any try. Any other result is accepted.
		/// </summary>
		private void InicializaServer() {
			this.Set_Appserver(this.g_baseAddress, this.g_serviceName);
			if (((this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1) 
						|| (this.g_data_out is int))) {
				throw new System.Runtime.InteropServices.COMException(this.g_Txterror);
			}
		}
		
		/// <summary>
		/// The values are stored before the channel is built so that InicializaServer can rebuild
		/// it later. Each call aborts the current channel, which may be faulted, before replacing it.
		/// valueA is the server's base address and valueB the service's name under it.
		/// </summary>
		public void Set_Appserver(string valueA, string valueB) {
			this.g_baseAddress = valueA;
			this.g_serviceName = valueB;
			if ((this.com != null)) {
				((System.ServiceModel.IClientChannel)(this.com)).Abort();
			}
			KactusDiscovery.ServiceWrapper<KNmPsnieBD.ServiceReference.IPsnieService> wrapper = new KactusDiscovery.ServiceWrapper<KNmPsnieBD.ServiceReference.IPsnieService>(valueA, valueB);
			this.com = wrapper.Channel;
		}
		
		/// <summary>
		/// A null result is returned as DBNull.Value, which COM interop passes to the client as
		/// VT_NULL instead of an empty variant. FaultException derives from CommunicationException,
		/// so it must be caught first; server faults keep their own message and are never retried.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
			try {
				object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if ((result == null)) {
					return System.DBNull.Value;
				}
				return result;
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException) {
				// Rebuilds the channel, logs in again and resends once; if InicializaServer or the
				// resend fails, sibling catch clauses do not see that exception and it reaches the
				// caller unwrapped.
				this.InicializaServer();
				object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if ((result == null)) {
					return System.DBNull.Value;
				}
				return result;
			}
			catch (System.TimeoutException e) {
				// The text is the exception's full type name followed directly by the notice, with
				// no separator.
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) {
			// Null command text is sent as an empty string, and a DBNull Params becomes "" and
			// then the one-element array {""} below.
			if ((CommandText == null)) {
				CommandText = "";
			}
			if ((Params is System.DBNull)) {
				Params = "";
			}
			object[] p_Params;
			// Anything that is not an array, such as a single value, is wrapped as p_Params[0].
			if ((Params is object[])) {
				p_Params = ((object[])(Params));
			}
			else {
				p_Params = new object[1];
				p_Params[0] = Params;
			}
			try {
				object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
				// On every success path the caller's Params comes back as ""; whatever the service
				// wrote into p_Params is not copied back.
				Params = "";
				return result;
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException) {
				this.InicializaServer();
				object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
				Params = "";
				return result;
			}
			catch (System.TimeoutException) {
				// Unlike the other AS_ methods, a timeout here is also retried once after logging
				// in again, resending the same p_Params.
				this.InicializaServer();
				object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
				Params = "";
				return result;
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_DataRequest(string ProviderName, object Data) {
			// Declared outside the try so the retry after a dropped connection resends the same
			// array. DBNull becomes {""}; any other non-array input fails the cast and is reported
			// by the last catch with its type name.
			object[] pData = null;
			try {
				if ((Data is System.DBNull)) {
					pData = new object[1];
					pData[0] = "";
				}
				else {
					pData = ((object[])(Data));
				}
				return this.com.AS_DataRequest(ProviderName, pData);
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException) {
				this.InicializaServer();
				return this.com.AS_DataRequest(ProviderName, pData);
			}
			catch (System.TimeoutException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_GetProviderNames() {
			try {
				return this.com.AS_GetProviderNames();
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException) {
				this.InicializaServer();
				return this.com.AS_GetProviderNames();
			}
			catch (System.TimeoutException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_GetParams(string ProviderName, ref object OwnerData) {
			try {
				return this.com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException) {
				this.InicializaServer();
				return this.com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.TimeoutException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
			try {
				return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException) {
				this.InicializaServer();
				return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.TimeoutException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		/// <summary>
		/// Unlike the other AS_ methods, a dropped connection is not retried here; it becomes a
		/// COMException with the channel's own message instead of the notice.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
			try {
				this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.TimeoutException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		/// <summary>
		/// Stores the payload before anything else so InicializaServer can replay this login later.
		/// A dropped connection or timeout does not throw: the result is 0, the output the boxed
		/// int 0 and the error the exception text, which InicializaServer detects. Non-array input
		/// fails the cast and becomes a COMException.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {
			try {
				this.g_data_in = p_data_in;
				object[] pDataIN = ((object[])(p_data_in));
				object[] pDataOUT;
				int result = this.com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
				p_data_out = pDataOUT;
				return result;
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e) {
				// The boxed int marks a failed connection for InicializaServer, which checks the
				// output's type.
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (System.TimeoutException e) {
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
		}
		
		/// <summary>
		/// DBNull input is sent as {""}. Neither a dropped connection nor a timeout is retried;
		/// both become a COMException with the type name and the notice.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT) {
			object[] p_DataIN;
			try {
				if ((pDataIN is System.DBNull)) {
					p_DataIN = new object[1];
					p_DataIN[0] = "";
				}
				else {
					p_DataIN = ((object[])(pDataIN));
				}
				object[] p_DataOUT;
				int result = this.com.Generic(p_DataIN, out p_DataOUT);
				pDataOUT = p_DataOUT;
				return result;
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.TimeoutException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
			}
		}
		
		/// <summary>
		/// This and the four methods after it never retry: a fault keeps its own message, while a
		/// dropped connection or timeout gives the type name, two spaces and the notice. Where an
		/// argument is cast to object[], a non-array value ends in the last catch as an
		/// InvalidCastException.
		/// </summary>
		public System.DateTime BuscarFechaServidor() {
			try {
				return this.com.BuscarFechaServidor();
			}
			catch (System.ServiceModel.FaultException Fault2) {
				throw new System.Runtime.InteropServices.COMException(Fault2.Message);
			}
			catch (System.ServiceModel.CommunicationException Com2) {
				throw new System.Runtime.InteropServices.COMException(Com2.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException Tim2) {
				throw new System.Runtime.InteropServices.COMException(Tim2.GetType().FullName + "  " + Message);
			}
			catch (System.Exception Exc2) {
				throw new System.Runtime.InteropServices.COMException(Exc2.GetType().FullName + "  " + Exc2.Message);
			}
		}
		
		public void ActualizarSalidas(string pStCodProg) {
			try {
				this.com.ActualizarSalidas(pStCodProg);
			}
			catch (System.ServiceModel.FaultException Fault2) {
				throw new System.Runtime.InteropServices.COMException(Fault2.Message);
			}
			catch (System.ServiceModel.CommunicationException Com2) {
				throw new System.Runtime.InteropServices.COMException(Com2.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException Tim2) {
				throw new System.Runtime.InteropServices.COMException(Tim2.GetType().FullName + "  " + Message);
			}
			catch (System.Exception Exc2) {
				throw new System.Runtime.InteropServices.COMException(Exc2.GetType().FullName + "  " + Exc2.Message);
			}
		}
		
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
			try {
				object[] arrPath;
				this.com.BuscarPathProgramaArreglo(((object[])(pArrPrograma)), pStParams, pStTipUsua, pStCodUsua, out arrPath);
				pDataOUT = arrPath;
			}
			catch (System.ServiceModel.FaultException Fault2) {
				throw new System.Runtime.InteropServices.COMException(Fault2.Message);
			}
			catch (System.ServiceModel.CommunicationException Com2) {
				throw new System.Runtime.InteropServices.COMException(Com2.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException Tim2) {
				throw new System.Runtime.InteropServices.COMException(Tim2.GetType().FullName + "  " + Message);
			}
			catch (System.Exception Exc2) {
				throw new System.Runtime.InteropServices.COMException(Exc2.GetType().FullName + "  " + Exc2.Message);
			}
		}
		
		public int GenerarRMT(object pDataIN) {
			try {
				return this.com.GenerarRMT(((object[])(pDataIN)));
			}
			catch (System.ServiceModel.FaultException Fault2) {
				throw new System.Runtime.InteropServices.COMException(Fault2.Message);
			}
			catch (System.ServiceModel.CommunicationException Com2) {
				throw new System.Runtime.InteropServices.COMException(Com2.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException Tim2) {
				throw new System.Runtime.InteropServices.COMException(Tim2.GetType().FullName + "  " + Message);
			}
			catch (System.Exception Exc2) {
				throw new System.Runtime.InteropServices.COMException(Exc2.GetType().FullName + "  " + Exc2.Message);
			}
		}
		
		public void AsignaEmpresa(object pDataIN) {
			try {
				this.com.AsignaEmpresa(((object[])(pDataIN)));
			}
			catch (System.ServiceModel.FaultException Fault2) {
				throw new System.Runtime.InteropServices.COMException(Fault2.Message);
			}
			catch (System.ServiceModel.CommunicationException Com2) {
				throw new System.Runtime.InteropServices.COMException(Com2.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException Tim2) {
				throw new System.Runtime.InteropServices.COMException(Tim2.GetType().FullName + "  " + Message);
			}
			catch (System.Exception Exc2) {
				throw new System.Runtime.InteropServices.COMException(Exc2.GetType().FullName + "  " + Exc2.Message);
			}
		}
		
		/// <summary>
		/// The payload is cast again on retry. After a dropped connection, the statement is sent a
		/// second time once the session has been logged in again. A timeout is not retried, since
		/// the server may already have run the statement.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
			try {
				object[] p_DataIN;
				object[] p_DataOUT;
				int result;
				p_DataIN = ((object[])(pDataIN));
				result = this.com.EjecutarSQL(p_DataIN, out p_DataOUT, out pStError);
				pDataOUT = p_DataOUT;
				return result;
			}
			catch (System.ServiceModel.FaultException e) {
				throw new System.Runtime.InteropServices.COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException) {
				this.InicializaServer();
				object[] p_DataIN;
				object[] p_DataOUT;
				int result;
				p_DataIN = ((object[])(pDataIN));
				result = this.com.EjecutarSQL(p_DataIN, out p_DataOUT, out pStError);
				pDataOUT = p_DataOUT;
				return result;
			}
			catch (System.TimeoutException e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
			}
			catch (System.Exception e) {
				throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
			}
		}
		
		private void OnChannelFaulted(object sender, System.EventArgs e) {
		}
		
		/// <summary>
		/// A faulted WCF channel throws on Close, so it is aborted instead; if Set_Appserver never
		/// ran there is no channel to release.
		/// </summary>
		public void Dispose() {
			if ((this.com != null)) {
				if ((((System.ServiceModel.IClientChannel)(this.com)).State == System.ServiceModel.CommunicationState.Faulted)) {
					((System.ServiceModel.IClientChannel)(this.com)).Abort();
				}
				else {
					((System.ServiceModel.IClientChannel)(this.com)).Close();
				}
			}
		}
	}
}
