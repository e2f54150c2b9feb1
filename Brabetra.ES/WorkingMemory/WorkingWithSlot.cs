/*
 * Edits an XML document that holds Slot elements and named objects under its document element.
 * Each Slot carries Cpt and Prop attributes and keeps its values as Val children. New nodes are
 * created from the doc field, so any node passed in must belong to that same document. getVal
 * feeds the duplicate check in setVal, and findSlot and findVal supply the nodes that delslot and
 * deleteVal remove.
 */
using System;
using System.Xml;

namespace Brabetra.ES.WorkingMemory
{
	public class WorkingWithSlot
{
		public XmlDocument doc = new XmlDocument();

		public WorkingWithSlot()
		{
			doc.LoadXml("<Root/>");
		}

		public WorkingWithSlot(string xml_filepath)
		{
			doc.Load(xml_filepath);
		}

		public void createSlot(XmlNode rootNode, string slotCpt, string slotProp, string[] slotValue){

			XmlNode slotNode = doc.CreateElement("Slot");

			XmlAttribute cptAttribute = doc.CreateAttribute("Cpt");
			XmlAttribute propAttribute = doc.CreateAttribute("Prop");
			cptAttribute.Value = slotCpt;
			propAttribute.Value = slotProp;
			slotNode.Attributes.Append(cptAttribute);
			slotNode.Attributes.Append(propAttribute);

			// Adds one Val element per entry, in array order, with no duplicate check.
			for(int i=0; i<slotValue.Length; i++){
				XmlNode valNode = doc.CreateElement("Val");
				valNode.InnerText = slotValue[i];
				slotNode.AppendChild(valNode);
			}
			
			rootNode.AppendChild(slotNode);

		}
		public void delslot(XmlDocument doc, string cptName, string propName){
			XmlNode root = doc.DocumentElement;
			// The whole XPath goes in through findSlot's third argument. The match has to be a
			// direct child of the document element for RemoveChild to succeed.
			XmlNode node = findSlot(doc, "", "", "Slot[@Cpt=" + XPathUtil.XPathLiteral(cptName) + " and @Prop=" + XPathUtil.XPathLiteral(propName) + "]", "");
			root.RemoveChild(node);
		}
 
		public object[] getVal(XmlNode slotNode){

			System.Collections.ArrayList values = new System.Collections.ArrayList();

			// A null slot yields an empty array rather than null.
			if(slotNode==null){
				return values.ToArray();
			}
			
			XmlNodeList valNode = slotNode.ChildNodes;

			for (int i=0; i<valNode.Count ; i++){
				values.Add(valNode.Item(i).InnerText);
			}

			return values.ToArray();
		}

		public void setVal(XmlNode slotNode, string[] val){

			XmlNode valNode = doc.CreateElement("Val");

			object[] values = getVal(slotNode);
			
			if(values.Length > 0){
				for(int i=0; i<val.Length; i++){
					// Values are re-read after each append, so repeats inside val are skipped too.
					// With existing {"a"} and val {" a", "b", "b"}, " a" matches after trimming
					// and only one "b" is added.
					values = getVal(slotNode);
					//check if val[i] already exist
					bool valNotFound = true;
					for(int j=0; j<values.Length; j++){
						if(((String)values[j]).Trim() == val[i].Trim()){
							valNotFound = false; //value exist
							break;
						}
					}
					if(valNotFound){
						XmlNode newVal = doc.CreateElement("Val");
						newVal.InnerText = val[i];
						slotNode.AppendChild(newVal);
					}
				}
			}else{
				// An empty slot takes every entry as given, repeats included.
				for(int i=0; i<val.Length; i++){
					XmlNode newVal = doc.CreateElement("Val");
					newVal.InnerText = val[i];
					slotNode.AppendChild(newVal);
				}
			}

		}

		public void deleteVal(XmlNode node, string val){
			
			node.RemoveChild(findVal(node, val));
		}

		public XmlNode findVal(XmlNode node, string val){

			XmlNodeList valNode = node.ChildNodes;

			for (int i=0; i<valNode.Count ; i++){
				// Matches the exact text without trimming, unlike setVal. The first match is
				// returned, and null means there is none.
				if (valNode.Item(i).InnerText == val) {
					return valNode.Item(i);
				}
			}

			return null;
		}

		public XmlNode findSlot(XmlDocument doc, string nodeName, 
			string parentName, string cptName, string propName)
		{
			// Joins the four parts as they are into one XPath, evaluated relative to the document
			// element.
			return doc.DocumentElement.SelectSingleNode(nodeName + parentName + cptName + propName);
		}

		public bool checkIfOjectExists(XmlDocument doc, string nodeName, string objectName){
			XmlNode node = doc.DocumentElement.SelectSingleNode(nodeName + "[@Name=" + XPathUtil.XPathLiteral(objectName) + "]");
			if(node==null){
				return false;
			}else{
				return true;
			}
		}

		/// <summary>
		/// Does not check checkIfOjectExists first, so calling it twice with the same name gives
		/// two elements.
		/// </summary>
		public XmlNode createObject(XmlDocument doc, string nodeName, string objectName){
			
			XmlElement element  = doc.CreateElement(nodeName);
			XmlAttribute name = doc.CreateAttribute("Name");
			name.Value = objectName;
			element.Attributes.Append(name);
			doc.DocumentElement.AppendChild(element);

			return element;
		}

	}
}
