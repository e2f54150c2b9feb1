/*
 * Typed XML element describing a prompt for one concept and property. Every property reads or
 * writes the same-named attribute: Concept, Prop, Type, and the two prompt texts. An absent
 * attribute reads as an empty string and is created on first set.
 */
using System;
using System.Xml;



namespace Brabetra.ES.RoutineDesign
{
    public class Question : System.Xml.XmlElement
    {
        public string Concept
        {
            get { return base.GetAttribute("Concept"); }
            set { base.SetAttribute("Concept", value); }
        }

        public string Prop
        {
            get { return base.GetAttribute("Prop"); }
            set { base.SetAttribute("Prop", value); }
        }


        public string Type
        {
            get { return base.GetAttribute("Type"); }
            set { base.SetAttribute("Type", value); }
        }
         

         public string ENPrompet
        {
            get { return base.GetAttribute("ENPrompet"); }
            set { base.SetAttribute("ENPrompet", value); }
        }

         public string ARPrompet
         {
             get { return base.GetAttribute("ARPrompet"); }
             set { base.SetAttribute("ARPrompet", value); }
         }




        internal Question(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }
    }
}
