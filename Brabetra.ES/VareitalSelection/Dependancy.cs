/*
 * XmlElement subclass adding no members; only this assembly can construct it.
 */
using System.Xml;

namespace Brabetra.ES.VareitalSelection {
	public class Dependancy : XmlElement {
        internal Dependancy(string prefix, string lname, string nsuri, XmlDocument doc) : base (prefix, lname, nsuri, doc)  {}
	}
}
