/*
 * Wraps a Cause element and exposes its Reason and ArabicReason attributes as properties. Getters
 * return an empty string when the attribute is absent, and setters add or overwrite it. The
 * internal constructor keeps creation inside this assembly.
 */
using System;
using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
	/// <summary>
	/// Summary description for Cause.
	/// </summary>
    public class Cause : XmlElement
    {
        #region properties

        public string Reason
        {
            get
            {
                return GetAttribute("Reason");
            }
            set
            {
                SetAttribute("Reason", value);
            }
        }
        public string Arabic_Reason
        {
            get
            {
                return GetAttribute("ArabicReason");
            }
            set
            {
                SetAttribute("ArabicReason", value);
            }
        }

        #endregion properties

        internal Cause(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
	}
}
