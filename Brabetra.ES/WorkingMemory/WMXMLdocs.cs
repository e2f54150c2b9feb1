using System;
using System.Xml;

namespace Brabetra.ES.WorkingMemory
{
	/// <summary>
	/// Summary description for WMXMLdocs.
	/// </summary>
	/// 
	public class WMDoc: XmlDocument
	{
		private string XmlFileName;

		/// <summary>
		/// XmlDocument.Load and the one-argument CreateElement both route through this overload.
		/// Loaded Slot and CurrentValue elements therefore become typed nodes. Matching uses the
		/// local name only, whatever the namespace.
		/// </summary>
		public override XmlElement  CreateElement(String prefix,String lname,String nsuri)
		{
			//Create new XML element
			//This method overrides the original so we can 
			//create our own Slot and CurrentValue classes.
			//This way we guarantee that the document's root element children are
			//always Slot elements and that their childrens are always CurrentValue
			//elements.

			switch (lname)
			{
				case "Slot":
					return new WMSlot(prefix,lname,nsuri,this);
							
				case "CurrentValue":
					return new WMSlotValue(prefix,lname,nsuri,this);
               
				default:
					return base.CreateElement(prefix,lname,nsuri);
			}
		}
		
		public WMDoc(string FileName)
		{
			//Initialize Xml object, Load Xml File
            
			try
			{
				this.XmlFileName = FileName;
				this.Load(FileName);

			}

			catch(Exception)
			{
				XmlFileName = "";
				// Rethrows the original load exception after clearing the stored file name.
				throw;
			}

		}

		public WMDoc()
		{
			this.LoadXml("<WM/>");
		}

		/// <summary>
		/// An existing slot has its attributes overwritten. For types other than Nominal-Multi it
		/// also gets another CurrentValue appended, while GetValue keeps reading the first one.
		/// </summary>
		public WMSlot NewWMSlot(String ConceptName, String PropertyName, 
			                   String PropertyType,String LowerLimit,
			                   String UpperLimit)
		{
			//Create new slot that represents the inpu parameters.
			//If the concept name/property name already exists, the slot
			//will not be created. A pointer to the existing/new slot
			//will be returned.

			WMSlot slot;
			slot = FindSlot(ConceptName,PropertyName);

			if (slot == null)
			{
				slot = new WMSlot("","Slot","",this);
				slot.ConceptName = ConceptName;
				slot.PropertyName = PropertyName;
				slot.PropertyType = PropertyType;
				slot.LowerLimitValue = LowerLimit;
				slot.UpperLimitValue = UpperLimit;

				// Nominal-Multi slots start with no values; SetValue(DataTable) fills them.
				if (PropertyType != "Nominal-Multi")
					NewWMSlotValue(slot);

				slot  = (WMSlot)DocumentElement.AppendChild(slot);
			}

			else
			{
				slot.ConceptName = ConceptName;
				slot.PropertyName = PropertyName;
				slot.PropertyType = PropertyType;
				slot.LowerLimitValue = LowerLimit;
				slot.UpperLimitValue = UpperLimit;

				if (PropertyType != "Nominal-Multi")
					NewWMSlotValue(slot);

			}
			
     		return(slot);

		}

		public WMSlotValue NewWMSlotValue(WMSlot WMSlotObj)
		{
			//Create new slot value and add it to slot WMSlotObj
			//WMSlotValue is added even to nominal-multi slots
			//so the calling functions have  a pointer to a new
			//slot value regardless of the propertytype.
			
			WMSlotValue slotValue;
			// All three fields start as empty strings, so the getters on WMSlot return "" rather
			// than missing text.
			slotValue = new WMSlotValue("","CurrentValue","",this);
			slotValue.SlotArabicValue = "";
			slotValue.SlotValue = "";
			slotValue.Source = "";
			
			return((WMSlotValue)WMSlotObj.AppendChild(slotValue));

		}

		public WMSlot FindSlot(string ConceptName,string PropertyName)
		{
			//Search for slot with specified concept name/property name

			return (WMSlot)this.DocumentElement.
				SelectSingleNode("//Slot[@Concept=" + XPathUtil.XPathLiteral(ConceptName) + 
				" and @Property=" + XPathUtil.XPathLiteral(PropertyName) + "]");
		}
		
	}

}
