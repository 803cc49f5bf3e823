/*
 * Contracts for resolving a type's JsonContract, for reading and writing member values on a target
 * object, and for building objects from argument arrays.
 */
using System;

namespace Newtonsoft.Json.Serialization {

	public interface IContractResolver {
		JsonContract ResolveContract(Type type);
	}

	internal interface IMetadataTypeAttribute {
		Type MetadataClassType { get; }
	}

	public interface IValueProvider {
		void SetValue(object target, object value);
		object GetValue(object target);
	}

	public delegate object ObjectConstructor<T>(params object[] args);
}
