/*
 * Wraps one XML element and reads or writes the inner text of the first node that propName, used
 * as an XPath expression, selects under it; false or null means nothing matched.
 */
using System.Xml;

namespace Brabetra.ES
{
	public class Instance
	{
		public XmlElement inst;
	

		public Instance(XmlElement  r)
		{
			inst = r;
		}
        public Instance ()
        {
        }
		public bool SetPropertyValue(string propName,string valName)
		{
			XmlNode glossProp = inst.SelectSingleNode(propName);
			if (glossProp  != null)
			{
				glossProp.InnerText = valName;
				return true;
			}
			else
				return false;
		}
		public string GetPropertyVlaue(string propName)
		{
			XmlNode glossProp = inst.SelectSingleNode(propName);
			return  glossProp == null ? null : glossProp.InnerText;
		}	
	}
}
