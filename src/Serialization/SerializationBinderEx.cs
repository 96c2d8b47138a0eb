/*
 * Serialization binder base that subclasses extend to register a type under a name.
 */
using System;
using System.Runtime.Serialization;

namespace PellaRa.BridaRa.Reports.Serialization
{
	public abstract class SerializationBinderEx : SerializationBinder
	{
		public abstract void RegistryType(Type type, string name);
	}
}
