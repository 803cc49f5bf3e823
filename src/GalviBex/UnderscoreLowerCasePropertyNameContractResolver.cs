/*
 * A Newtonsoft.Json contract resolver that sends every serialized property name through
 * ServiceUtils.PascalToUnderscoreCase, so the naming rule is kept in one place.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GalviBex {
	public class UnderscoreLowerCasePropertyNameContractResolver : DefaultContractResolver {
		public UnderscoreLowerCasePropertyNameContractResolver() : base() { }
		protected override string ResolvePropertyName(string propertyName) {
			return ServiceUtils.PascalToUnderscoreCase(propertyName);
		}
	}
}
