/*
 * Typed sequence of JToken values that also offers an object-keyed indexer returning a JToken
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Linq {

	public interface IJEnumerable<T> : IEnumerable, IEnumerable<T> where T : JToken {
		IJEnumerable<JToken> this[object key] { get; }
	}
}
