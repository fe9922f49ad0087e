/*
 * Runs a remoting round trip inside one process: handlers that read and write strings under the
 * current user's hive are attached to a server object. The object is published over TCP and then
 * called through a client proxy, which stores args[2] as value args[1] of key args[0] and prints
 * what it reads back.
 */
using Microsoft.Win32;

using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace Lorvolin.Bus.Asx.Logic.RegistryRemoteObject.Example
{
	public class Program
	{
		public static void Main(string[] args)
		{
			RegistryRemoteObject server = new RegistryRemoteObject();
			server.GetStringRegistryRemote += (keyName, valueName) =>
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
				{
					return (string)key.GetValue(valueName);
				}
			};
			server.SetStringRegistryRemote += (keyName, valueName, value) =>
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
				{
					key.SetValue(valueName, value);
				}
			};
			ChannelServices.RegisterChannel(new TcpChannel(8085), false);
			RemotingServices.Marshal(server, "RegistryRemoteObject");

			// The port and object name in this URL must match the channel registered above and the
			// name passed to Marshal.
			RegistryRemoteObject proxy = (RegistryRemoteObject)Activator.GetObject(typeof(RegistryRemoteObject), "tcp://localhost:8085/RegistryRemoteObject");
			proxy.SetStringRegistry(args[0], args[1], args[2]);
			Console.WriteLine(proxy.GetStringRegistry(args[0], args[1]));
		}
	}
}
