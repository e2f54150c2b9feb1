/*
 * Wraps an Attribute element for the varietal selection editor, exposing nine string properties
 * that each read or write one XML attribute of that element. These include English and Arabic
 * forms of the name, value and prompt, plus the Cpt, Prop and Type attributes. Nothing is cached
 * in the object: every get reads the attribute, returning an empty string if it is absent, and
 * every set adds or overwrites it.
 */
using System;
using System.Xml;

namespace Brabetra.ES.VareitalSelectionEditor
{
	/// <summary>
	/// Summary description for Attribute.
	/// </summary>
    public class Attribute : XmlElement
    {
        #region properties

        /// <summary>
        /// Stored under Name, while the Arabic form uses ArabicName, so the property names differ
        /// from the attribute names they map to.
        /// </summary>
        public string Attribute_Name
        {
            get
            {
                return GetAttribute("Name");
            }
            set
            {
                SetAttribute("Name", value);
            }
        }
        public string Ar_Attribute_Name
        {
            get
            {
                return GetAttribute("ArabicName");
            }
            set
            {
                SetAttribute("ArabicName", value);
            }
        }

        public string Prop
        {
            get
            {
                return GetAttribute("Prop");
            }
            set
            {
                SetAttribute("Prop", value);
            }
        }

        public string Cpt
        {
            get
            {
                return GetAttribute("Cpt");
            }
            set
            {
                SetAttribute("Cpt", value);
            }
        }

        public string Value
        {
            get
            {
                return GetAttribute("Value");
            }
            set
            {
                SetAttribute("Value", value);
            }
        }

        /// <summary>
        /// Ar_Value and Ar_Prompt map to ArValue and ArPrompt, a shorter prefix than the ArabicName
        /// attribute used for the name.
        /// </summary>
        public string Ar_Value
        {
            get
            {
                return GetAttribute("ArValue");
            }
            set
            {
                SetAttribute("ArValue", value);
            }
        }

        public string Prompt
        {
            get
            {
                return GetAttribute("Prompt");
            }
            set
            {
                SetAttribute("Prompt", value);
            }
        }

        public string Ar_Prompt
        {
            get
            {
                return GetAttribute("ArPrompt");
            }
            set
            {
                SetAttribute("ArPrompt", value);
            }
        }

        public string Type
        {
            get
            {
                return GetAttribute("Type");
            }
            set
            {
                SetAttribute("Type", value);
            }
        }

        #endregion properties
        /// <summary>
        /// Internal, so only code in this assembly can create an Attribute for a given document.
        /// </summary>
        internal Attribute(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }
}
