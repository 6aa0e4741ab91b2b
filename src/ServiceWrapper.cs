namespace KactusDiscovery {
	using System;
	
	
	/// <summary>
	/// Builds a session channel to one service of the application server, at serviceName under
	/// baseAddress. Nothing is opened here: a server that is not there shows up on the first call.
	/// </summary>
	public class ServiceWrapper<T> {
		
		private T channel;
		
		public ServiceWrapper(string baseAddress, string serviceName) {
			System.ServiceModel.NetTcpBinding binding = new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None);
			System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(new System.Uri(new System.Uri(baseAddress), serviceName));
			this.channel = new System.ServiceModel.ChannelFactory<T>(binding, address).CreateChannel();
		}
		
		public T Channel {
			get {
				return this.channel;
			}
		}
	}
}
