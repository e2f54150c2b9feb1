/*
 * Wraps a ValidValue element, exposing an English and an Arabic value stored in its ENValue and
 * ARValue attributes. Getters return an empty string when the attribute is absent, and setters add
 * or replace it. The internal constructor keeps creation inside this assembly.
 */
using System;
using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
	/// <summary>
	/// Summary description for ValidValue.
	/// </summary>
    public class ValidValue : XmlElement
    {
        #region properties

        public string ENValue
        {
            get
            {
                return GetAttribute("ENValue");
            }
            set
            {
                SetAttribute("ENValue", value);
            }
        }
        public string ARValue
        {
            get
            {
                return GetAttribute("ARValue");
            }
            set
            {
                SetAttribute("ARValue", value);
            }
        }

        #endregion properties
        internal ValidValue(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
	}
}
