/*
 * One value of a slot, stored on an XML element as the Value, ArValue and Source attributes. Each
 * property reads or writes its attribute directly, so a change shows in the owning document at
 * once.
 */
using System.Xml;


namespace Brabetra.ES.WorkingMemory
{
	public class WMSlotValue:XmlElement
	{
		public string SlotValue
		{
			get
			{
				return this.GetAttribute("Value");
			}
			set
			{
				this.SetAttribute("Value", value);
			}

		}

		public string SlotArabicValue
		{
			get
			{
				return this.GetAttribute("ArValue");
			}
			set
			{
				this.SetAttribute("ArValue", value);
			}

		}
		

		public string Source
		{
			get
			{
				return this.GetAttribute("Source");
			}
			set
			{
				this.SetAttribute("Source", value);
			}

		}

		internal WMSlotValue(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc):base(prefix,lname,nsuri,doc)
		{
		}
	}
}
