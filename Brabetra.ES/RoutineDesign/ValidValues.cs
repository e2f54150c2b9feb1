/*
 * Typed XmlElement for a ValidValues element, adding nothing beyond its internal constructor.
 */
using System;
using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
	/// <summary>
	/// Summary description for ValidValues.
	/// </summary>
    public class ValidValues : XmlElement
    {
        internal ValidValues(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
	}
}
