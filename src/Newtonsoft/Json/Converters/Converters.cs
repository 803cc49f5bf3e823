/*
 * Internal XML declaration and element abstractions built on IXmlNode, plus the modes for
 * serializing date and time values.
 */
namespace Newtonsoft.Json.Converters {

	internal interface IXmlNode {
	}

	internal interface IXmlDeclaration : IXmlNode {
		string Version { get; }
		string Encoding { get; set; }
		string Standalone { get; set; }
	}

	internal interface IXmlElement : IXmlNode {
		void SetAttributeNode(IXmlNode attribute);
		string GetPrefixOfNamespace(string namespaceURI);
	}

	public enum JsonDateTimeSerializationMode {
		Local = 0,
		Utc = 1,
		Unspecified = 2,
		RoundtripKind = 3
	}
}
