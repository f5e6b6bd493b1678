/*
 * Connection failure that records the IP and port it was trying to reach, along with the
 * underlying exception.
 */
using System;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpConnectionException : Exception
	{
		public string Ip { get; }
		public int Port { get; }
		
		public WftnpConnectionException(string ip, int port, string message, Exception innerException)
			: base(message, innerException)
		{
			Ip = ip;
			Port = port;
		}
	}
}
