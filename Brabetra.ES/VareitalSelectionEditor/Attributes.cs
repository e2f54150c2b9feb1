/*
 * XmlElement subclass with no own members, constructible only within this assembly.
 */
using System.Xml;

namespace Brabetra.ES.VareitalSelectionEditor {
	public class Attributes : XmlElement {
        internal Attributes(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
	}
}
