/*
 * Treats an XML element as a working-memory slot: the concept, property, type and limits are
 * attributes, and the values are CurrentValue child elements read as WMSlotValue. The single-value
 * accessors act on the first CurrentValue child. The plural ones act on all of them, and only when
 * Type is "Nominal-Multi". A CurrentValue child must exist before GetValue, SetValue(string,
 * string) or the source methods are called.
 */
using System;
using System.Xml;

namespace Brabetra.ES.WorkingMemory
{
	public class WMSlot:XmlElement
	{

		public string ConceptName
		{
			get
			{
				return this.GetAttribute("Concept");
			}
			set
			{
				this.SetAttribute("Concept", value);
			}

		}


		public string PropertyName
		{
			get
			{
				return this.GetAttribute("Property");
			}
			set
			{
				this.SetAttribute("Property", value);
			}

		}

		public string PropertyType
		{
			get
			{
				return this.GetAttribute("Type");
			}
			set
			{
				this.SetAttribute("Type", value);
			}

		}

		public string LowerLimitValue
		{
			get
			{
				return this.GetAttribute("LowerLimit");
			}
			set
			{
				this.SetAttribute("LowerLimit", value);
			}

		}

		public string UpperLimitValue
		{
			get
			{
				return this.GetAttribute("UpperLimit");
			}
			set
			{
				this.SetAttribute("UpperLimit", value);
			}

		}



		public string GetValue()
		{
			// Reads the first CurrentValue child; GetAttribute gives an empty string when the
			// Value attribute is absent.
			return ((WMSlotValue) this.SelectSingleNode("CurrentValue")).SlotValue;
		}

		public string[] GetValues()
		{

			// A slot of any other type gets null rather than an empty array, while a multi slot
			// with no CurrentValue children gets a zero-length array.
			if (this.PropertyType == "Nominal-Multi")
			{
				XmlNodeList lstNodes = this.SelectNodes("CurrentValue");
				string[] Values = new string[lstNodes.Count];
				
				int i = 0;
				foreach(XmlNode n in lstNodes)
				{
					Values[i] = ((WMSlotValue) n).SlotValue;
					i++;
				}
			
				return Values;
			}

			return null;
		}

		public string GetValueSource()
		{
			return ((WMSlotValue) this.SelectSingleNode("CurrentValue")).Source;
		}

		public void SetValueSource(string ValueSource)
		{
			((WMSlotValue) this.SelectSingleNode("CurrentValue")).Source = ValueSource;
		}


		public string GetArabicValue()
		{
			return ((WMSlotValue) this.SelectSingleNode("CurrentValue")).SlotArabicValue;
		}

		public string[] GetArabicValues()
		{

			if (this.PropertyType == "Nominal-Multi")
			{
				XmlNodeList lstNodes = this.SelectNodes("CurrentValue");
				string[] Values = new string[lstNodes.Count];
				
				int i = 0;
				foreach(XmlNode n in lstNodes)
				{
					Values[i] = ((WMSlotValue) n).SlotArabicValue;
					i++;
				}
			
				return Values;
			}
			
			return null;
		}

		
		/// <summary>
		/// Overwrites the first existing CurrentValue child instead of adding one, and returns it
		/// so the caller can also set its Source.
		/// </summary>
		public WMSlotValue SetValue(string Value, string ArabicValue)
		{

			WMSlotValue WMS = ((WMSlotValue) this.SelectSingleNode("CurrentValue"));
			WMS.SlotValue = Value;
			WMS.SlotArabicValue = ArabicValue;

			return WMS;
		}

		/// <summary>
		/// Appends one CurrentValue per row from the Name and ArabicName columns and keeps the
		/// existing children, so two rows added to a slot with one value leave three. Other slot
		/// types are left unchanged.
		/// </summary>
		public void SetValue(System.Data.DataTable ValuesDT)
		{

			if (this.PropertyType != "Nominal-Multi")
				return;

			for(int i = 0; i< ValuesDT.Rows.Count; i++)
			{
				WMSlotValue newValue = new WMSlotValue("","CurrentValue","",this.OwnerDocument);
				newValue.SlotValue = ValuesDT.Rows[i]["Name"].ToString();
				newValue.SlotArabicValue = ValuesDT.Rows[i]["ArabicName"].ToString(); 

				this.AppendChild(newValue);
			}
		}


		public bool IsValueEqual(string QValue)
		{
			// Compares only the first value, exactly and case-sensitively.
			return (this.GetValue() == QValue);
		}
		
		internal WMSlot(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc):base(prefix,lname,nsuri,doc)
		{
		}
	}
}
