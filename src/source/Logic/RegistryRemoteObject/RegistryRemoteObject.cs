/*
 * Exposes registry operations through a MarshalByRefObject, passing each call on to code supplied
 * by the host. Every public method forwards its arguments unchanged to a handler and returns that
 * handler's result. The handler is an event or a public delegate field, which the host must fill
 * before any caller uses the method. No method checks for a missing handler, so calling one whose
 * handler was never set throws NullReferenceException. The lease override keeps the object from
 * expiring under the remoting lease manager.
 */
using Microsoft.Win32;

using System;
using System.Runtime.Remoting.Lifetime;
using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.Logic.RegistryRemoteObject
{
	public class RegistryRemoteObject : MarshalByRefObject
	{
		public override object InitializeLifetimeService()
		{
			ILease lease = (ILease)base.InitializeLifetimeService();
			// Lease properties can only be changed while the lease is still in its Initial state,
			// and setting them afterwards throws.
			if (lease.CurrentState == LeaseState.Initial)
			{
				// A zero initial lease time means the lease never expires, so remoting does not
				// disconnect this object on a timeout.
				lease.InitialLeaseTime = TimeSpan.Zero;
			}
			return lease;
		}

		public delegate string GetStringRegistryHandler(string keyName, string valueName);
		/// <summary>
		/// If several handlers subscribe, invoking the event runs each in order but returns only
		/// the last handler's value.
		/// </summary>
		public event GetStringRegistryHandler GetStringRegistryRemote;
		public string GetStringRegistry(string keyName, string valueName) { return GetStringRegistryRemote(keyName, valueName); }

		public delegate void SetStringRegistryHandler(string keyName, string valueName, string value);
		public event SetStringRegistryHandler SetStringRegistryRemote;
		/// <summary>
		/// A void event runs every subscribed handler in subscription order, and an exception from
		/// one stops the rest.
		/// </summary>
		public void SetStringRegistry(string keyName, string valueName, string value) { SetStringRegistryRemote(keyName, valueName, value); }

		public delegate int GetIntRegistryHandler(string keyName, string valueName);
		public event GetIntRegistryHandler GetIntRegistryRemote;
		public int GetIntRegistry(string keyName, string valueName) { return GetIntRegistryRemote(keyName, valueName); }

		public delegate void SetIntRegistryHandler(string keyName, string valueName, int value);
		public event SetIntRegistryHandler SetIntRegistryRemote;
		public void SetIntRegistry(string keyName, string valueName, int value) { SetIntRegistryRemote(keyName, valueName, value); }

		public delegate void SaveRegistryHandler(string keyName);
		public event SaveRegistryHandler SaveRegistryRemote;
		public void SaveRegistry(string keyName) { SaveRegistryRemote(keyName); }

		public delegate void ReloadRegistryHandler();
		public event ReloadRegistryHandler ReloadRegistryRemote;
		public void ReloadRegistry() { ReloadRegistryRemote(); }

		public delegate bool GetPluginRegistryHandler(out Dictionary<string, string> dicValue);
		public event GetPluginRegistryHandler GetPluginRegistryRemote;
		/// <summary>
		/// With several handlers, the caller receives the dictionary and result from the last
		/// handler to run.
		/// </summary>
		public bool GetPluginRegistry(out Dictionary<string, string> dicValue) { return GetPluginRegistryRemote(out dicValue); }

		public delegate bool SetPluginRegistryHandler(string vendor, string name);
		public event SetPluginRegistryHandler SetPluginRegistryRemote;
		public bool SetPluginRegistry(string vendor, string name) { return SetPluginRegistryRemote(vendor, name); }

		public delegate bool DelPluginRegistryHandler(string vendor, string name);
		public event DelPluginRegistryHandler DelPluginRegistryRemote;
		public bool DelPluginRegistry(string vendor, string name) { return DelPluginRegistryRemote(vendor, name); }

		public delegate bool SetEnterpriseModeRegistryHandler();
		/// <summary>
		/// From here on, handlers are public delegate fields rather than events. Assigning one with
		/// = replaces any earlier handler, and code outside the class can invoke or overwrite it
		/// directly.
		/// </summary>
		public SetEnterpriseModeRegistryHandler SetEnterpriseModeRegistryRemote;
		public bool SetEnterpriseModeRegistry() { return SetEnterpriseModeRegistryRemote(); }

		public delegate bool CheckEnterpriseModeRegistryHandler();
		public CheckEnterpriseModeRegistryHandler CheckEnterpriseModeRegistryRemote;
		public bool CheckEnterpriseModeRegistry() { return CheckEnterpriseModeRegistryRemote(); }

		public delegate bool CreateRegistryKeyHandler(RegistryHive regHive, string subKeyName);
		public CreateRegistryKeyHandler CreateRegistryKeyRemote;
		/// <summary>
		/// The hive and subkey path are passed through as given, and the handler decides what the
		/// bool result means.
		/// </summary>
		public bool CreateRegistryKey(RegistryHive regHive, string subKeyName) { return CreateRegistryKeyRemote(regHive, subKeyName); }

		public delegate bool SetRegistryValueHandler(RegistryHive regHive, string subKeyName, string valueName, RegistryValueKind valueKind, object value);
		public SetRegistryValueHandler SetRegistryValueRemote;
		public bool SetRegistryValue(RegistryHive regHive, string subKeyName, string valueName, RegistryValueKind valueKind, object value) { return SetRegistryValueRemote(regHive, subKeyName, valueName, valueKind, value); }

		public delegate bool DelRegistryValueHandler(RegistryHive regHive, string subKeyName, string valueName);
		public DelRegistryValueHandler DelRegistryValueRemote;
		public bool DelRegistryValue(RegistryHive regHive, string subKeyName, string valueName) { return DelRegistryValueRemote(regHive, subKeyName, valueName); }
	}

}
