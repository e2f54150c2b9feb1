/*
 * Typed XmlElement for a Files element, adding nothing beyond its internal constructor.
 */
using System;
using System.Xml;

namespace Brabetra.ES.VareitalSelectionEditor
{
	/// <summary>
	/// Summary description for Files.
	/// </summary>
    public class Files : XmlElement
    {
        internal Files(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
	}
}
