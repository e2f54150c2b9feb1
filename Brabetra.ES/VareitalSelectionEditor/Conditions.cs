/*
 * Typed XmlElement for a Conditions element, adding nothing beyond its internal constructor.
 */
using System;
using System.Xml;

namespace Brabetra.ES.VareitalSelectionEditor
{
	/// <summary>
	/// Summary description for Conditions.
	/// </summary>
    public class Conditions : XmlElement
    {
        internal Conditions(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
	}
}
