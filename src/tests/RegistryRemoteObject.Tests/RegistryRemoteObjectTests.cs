/*
 * Checks that each registry call made on a client proxy reaches the matching handler on a server
 * object, and that return values, out values and exceptions come back to the caller unchanged. The
 * static constructor publishes one server over TCP once per process, and every test talks to it
 * through the same proxy. Handlers a test attaches with += stay on that shared server after the
 * test ends, while handlers set with = replace whatever was attached before.
 */
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;

using Xunit;

namespace Lorvolin.Bus.Asx.Logic.RegistryRemoteObject.Tests
{
	public class RegistryRemoteObjectTests
	{
		static readonly RegistryRemoteObject server = new RegistryRemoteObject();
		static readonly RegistryRemoteObject proxy;

		/// <summary>
		/// Runs once before any test uses the fields, so the port 8086 channel is registered and
		/// the server marshaled a single time; the proxy URL repeats that port and the marshaled
		/// name.
		/// </summary>
		static RegistryRemoteObjectTests()
		{
			ChannelServices.RegisterChannel(new TcpChannel(8086), false);
			RemotingServices.Marshal(server, "RegistryRemoteObject");
			proxy = (RegistryRemoteObject)Activator.GetObject(typeof(RegistryRemoteObject), "tcp://localhost:8086/RegistryRemoteObject");
		}

		[Fact]
		public void StringAndIntSettingsComeBack()
		{
			Dictionary<string, object> store = new Dictionary<string, object>();
			// Entries are keyed by the key name and value name joined with no separator, so
			// ("Key", "Name") becomes "KeyName" and ("Key", "Port") becomes "KeyPort". Ints are
			// stored boxed and unboxed by the int cast.
			server.SetStringRegistryRemote += (keyName, valueName, value) => store[keyName + valueName] = value;
			server.GetStringRegistryRemote += (keyName, valueName) => (string)store[keyName + valueName];
			server.SetIntRegistryRemote += (keyName, valueName, value) => store[keyName + valueName] = value;
			server.GetIntRegistryRemote += (keyName, valueName) => (int)store[keyName + valueName];
			proxy.SetStringRegistry("Key", "Name", "Hello");
			proxy.SetIntRegistry("Key", "Port", 7);
			Assert.Equal("Hello", proxy.GetStringRegistry("Key", "Name"));
			Assert.Equal(7, proxy.GetIntRegistry("Key", "Port"));
		}

		[Fact]
		public void SaveAndReloadReachTheirHandlers()
		{
			string saved = null;
			bool reloaded = false;
			server.SaveRegistryRemote += keyName => saved = keyName;
			server.ReloadRegistryRemote += () => reloaded = true;
			proxy.SaveRegistry("Key");
			Assert.Equal("Key", saved);
			proxy.ReloadRegistry();
			Assert.True(reloaded);
		}

		[Fact]
		public void PluginsComeBackAndAreAddedAndDeleted()
		{
			List<string> calls = new List<string>();
			// A lambda with an out parameter must declare its parameter type explicitly. The
			// dictionary it builds is expected to arrive in the caller's out argument.
			server.GetPluginRegistryRemote += (out Dictionary<string, string> dicValue) =>
			{
				dicValue = new Dictionary<string, string> { { "Lorvolin", "Asx" } };
				return true;
			};
			server.SetPluginRegistryRemote += (vendor, name) => { calls.Add("set " + vendor + " " + name); return true; };
			server.DelPluginRegistryRemote += (vendor, name) => { calls.Add("del " + vendor + " " + name); return false; };
			Dictionary<string, string> plugins;
			Assert.True(proxy.GetPluginRegistry(out plugins));
			Assert.Equal("Asx", plugins["Lorvolin"]);
			Assert.True(proxy.SetPluginRegistry("Lorvolin", "Bus"));
			// The set handler returns true and the delete handler returns false, so each assertion
			// shows that handler's own result reached the caller.
			Assert.False(proxy.DelPluginRegistry("Lorvolin", "Bus"));
			Assert.Equal(new[] { "set Lorvolin Bus", "del Lorvolin Bus" }, calls);
		}

		[Fact]
		public void EnterpriseModeIsSetThenChecked()
		{
			bool enterprise = false;
			server.SetEnterpriseModeRegistryRemote = () => enterprise = true;
			server.CheckEnterpriseModeRegistryRemote = () => enterprise;
			// Checked before the set call, so this first check sees the initial false.
			Assert.False(proxy.CheckEnterpriseModeRegistry());
			Assert.True(proxy.SetEnterpriseModeRegistry());
			Assert.True(proxy.CheckEnterpriseModeRegistry());
		}

		[Fact]
		public void RegistryKeysAndValuesPassUnchanged()
		{
			List<string> calls = new List<string>();
			server.CreateRegistryKeyRemote = (regHive, subKeyName) => { calls.Add(string.Join(" ", regHive, subKeyName)); return true; };
			server.SetRegistryValueRemote = (regHive, subKeyName, valueName, valueKind, value) => { calls.Add(string.Join(" ", regHive, subKeyName, valueName, valueKind, value)); return false; };
			server.DelRegistryValueRemote = (regHive, subKeyName, valueName) => { calls.Add(string.Join(" ", regHive, subKeyName, valueName)); return true; };
			Assert.True(proxy.CreateRegistryKey(RegistryHive.LocalMachine, "Key"));
			Assert.False(proxy.SetRegistryValue(RegistryHive.CurrentUser, "Key", "Port", RegistryValueKind.DWord, 7));
			Assert.True(proxy.DelRegistryValue(RegistryHive.Users, "Key", "Port"));
			// string.Join writes the enum values by name and the boxed int as "7", so these
			// strings show that the hive, kind and value crossed the channel as given.
			Assert.Equal(new[] { "LocalMachine Key", "CurrentUser Key Port DWord 7", "Users Key Port" }, calls);
		}

		[Fact]
		public void UnattachedHandlerThrowsThroughProxy()
		{
			server.DelRegistryValueRemote = null;
			// With no handler attached, the test expects the server-side NullReferenceException to
			// be rethrown to the caller of the proxy.
			Assert.Throws<NullReferenceException>(() => proxy.DelRegistryValue(RegistryHive.CurrentUser, "Key", "Port"));
		}

		[Fact]
		public void LeaseIsEndless()
		{
			// In .NET remoting, an initial lease time of zero means the lease never expires, so
			// the published object is not disconnected between calls.
			ILease lease = (ILease)new RegistryRemoteObject().InitializeLifetimeService();
			Assert.Equal(TimeSpan.Zero, lease.InitialLeaseTime);
		}
	}
}
