/*
 * Keeps a working memory in XML: named elements under the root, each able to hold Slot elements
 * tagged with Cpt and Prop attributes whose Val children carry the values. The XmlDocument is
 * static, so every instance shares it, and each constructor call reloads it from
 * workingMemory.xml. The helpers create, find and delete objects, slots and values by XPath. Most
 * take the document as a parameter, while the String[] overload of createSlot and setVal create
 * their nodes from the shared document.
 */
using System;
using System.Collections;
using System.Xml;

namespace Brabetra.ES
{

    public class WorkingMemo
    {
           

        /// <summary>
        /// Shared by all instances. Nodes passed to the String[] createSlot overload and to setVal
        /// must belong to it, because their new elements are created here and AppendChild rejects
        /// nodes from another document.
        /// </summary>
        public static XmlDocument doc = new XmlDocument();

        public WorkingMemo()
        {
            try
            {
                // The relative path resolves against the process's current directory. Any failure,
                // such as a missing file or malformed XML, resets the shared document to an empty
                // Root and discards what it held.
                doc.Load(@"workingMemory.xml");
            }
            catch (Exception e)
            { 
                
                doc.LoadXml("<Root/>");
            }
        }

        /// <summary>
        /// Appends &lt;Slot Cpt Prop&gt;&lt;Val&gt;slotValue&lt;/Val&gt;&lt;/Slot&gt; to the root
        /// of the given document, not to an object element.
        /// </summary>
        public void createSlot(XmlDocument doc, String slotCpt, String slotProp, String slotValue)
        {
            XmlNode slotNode = doc.CreateElement("Slot");
            XmlNode valNode = doc.CreateElement("Val");
            XmlAttribute cptAttribute = doc.CreateAttribute("Cpt");
            XmlAttribute propAttribute = doc.CreateAttribute("Prop");
            cptAttribute.Value = slotCpt;
            propAttribute.Value = slotProp;
            slotNode.Attributes.Append(cptAttribute);
            slotNode.Attributes.Append(propAttribute);
            valNode.InnerText = slotValue;
            slotNode.AppendChild(valNode);
            doc.DocumentElement.AppendChild(slotNode);
        }
        /// <summary>
        /// Adds one Val per array entry in order, so an empty array yields a slot with no values;
        /// the slot goes under node instead of the root.
        /// </summary>
        public void createSlot(XmlNode node, String slotCpt, String slotProp, String[] slotValue)
        {
            XmlNode slotNode = doc.CreateElement("Slot");
            XmlNode valNode = doc.CreateElement("Val");
            XmlAttribute cptAttribute = doc.CreateAttribute("Cpt");
            XmlAttribute propAttribute = doc.CreateAttribute("Prop");
            cptAttribute.Value = slotCpt;
            propAttribute.Value = slotProp;
            slotNode.Attributes.Append(cptAttribute);
            slotNode.Attributes.Append(propAttribute);
            for (int i = 0; i < slotValue.Length; i++)
            {
                valNode = doc.CreateElement("Val");
                valNode.InnerText = slotValue[i];
                slotNode.AppendChild(valNode);
            }
            node.AppendChild(slotNode);
        }

        public void delslot(XmlDocument doc, String cptName, String propName)
        {
            XmlNode root = doc.DocumentElement;
            // findSlot only concatenates its arguments, so the third carries the whole XPath,
            // evaluated from the root. A slot that does not exist gives null, and RemoveChild then
            // throws.
            XmlNode slotNode = findSlot(doc, "", "", "Slot[@Cpt=" + XPathUtil.XPathLiteral(cptName) + " and @Prop=" + XPathUtil.XPathLiteral(propName) + "]", "");
            root.RemoveChild(slotNode);
        }

        /// <summary>
        /// Returns the InnerText of every child in order, or an empty array for a null slot.
        /// </summary>
        public Object[] getVal(XmlNode slotNode)
        {
            ArrayList arraylist = new ArrayList();
            if (slotNode == null)
                return arraylist.ToArray();
            XmlNodeList nlist = slotNode.ChildNodes;
            for (int i = 0; i < nlist.Count; i++)
            {
                arraylist.Add(nlist.Item(i).InnerText);
            }
            return arraylist.ToArray();
        }
        public void setVal(XmlNode slotNode, String[] val)
        {
            XmlNode valNode = doc.CreateElement("Val");
            Object[] values = this.getVal(slotNode);

            if (values.Length > 0)
            {
                for (int j = 0; j < val.Length; j++)
                {
                    // Values are re-read for each entry, so one added earlier in the same call
                    // also counts. Example: existing "a" with val [" a","b","b"] adds only one
                    // "b", since both sides are trimmed before comparing.
                    values = this.getVal(slotNode);
                    Boolean notfound = true;
                    for (int i = 0; i < values.Length; i++)
                    {
                        if (((String)values[i]).Trim() == val[j].Trim())
                        {
                            notfound = false;
                            break;
                        }
                    }
                    //only if not found
                    if (notfound)
                    {
                        XmlNode newVal = doc.CreateElement("Val");
                        newVal.InnerText = val[j];
                        slotNode.AppendChild(newVal);
                    }
                }
            }
            else
            {
                // An empty slot takes every entry as given, duplicates included.
                for (int j = 0; j < val.Length; j++)
                {
                    XmlNode newVal = doc.CreateElement("Val");
                    newVal.InnerText = val[j];
                    slotNode.AppendChild(newVal);
                }
            }
        }
        public void deleteVal(XmlNode node, String val)
        {
            // The value must exist: findVal returns null otherwise and RemoveChild throws.
            node.RemoveChild(this.findVal(node, val));
        }
        /// <summary>
        /// Matches InnerText exactly, without trimming, unlike setVal; returns the first match or
        /// null.
        /// </summary>
        public XmlNode findVal(XmlNode node, String val)
        {
            XmlNodeList nlist = node.ChildNodes;
            for (int i = 0; i < nlist.Count; i++)
            {
                if (nlist.Item(i).InnerText == val) 
                {
                    return nlist.Item(i);
                }
            }
            return null;
        }
        public XmlNode findSlot(XmlDocument doc, String nodeName, String parentName, String cptName, String propName)
        {
            // Joins the four fragments into one XPath evaluated from the root; returns the first
            // match or null.
            return doc.DocumentElement.SelectSingleNode(nodeName + parentName + cptName + propName);
        }

        public bool checkIfOjectExists(XmlDocument doc, String nodeName, String objectName)
        {

            // True when a child of the root named nodeName has a Name attribute equal to
            // objectName.
            XmlNode node = doc.DocumentElement.SelectSingleNode(nodeName + "[@Name=" + XPathUtil.XPathLiteral(objectName) + "]");
            if (node == null)
                return false;
            return true;
        }

        /// <summary>
        /// Appends without checking for an existing object, so checkIfOjectExists is needed to
        /// avoid duplicates.
        /// </summary>
        public XmlNode createObject(XmlDocument doc, String nodeName, String objectName)
        {
            XmlElement element = doc.CreateElement(nodeName);
            XmlAttribute attr = doc.CreateAttribute("Name");
            attr.Value = objectName;
            element.Attributes.Append(attr);
            doc.DocumentElement.AppendChild(element);
            return element;
        }
    }
}
