using System;
using System.Collections;
using System.Xml;

namespace Brabetra.ES
{

    public class WorkingMemo
    {
           

        public static XmlDocument doc = new XmlDocument();

        public WorkingMemo()
        {
            try
            {
                doc.Load(@"workingMemory.xml");
            }
            catch (Exception e)
            { 
                
                doc.LoadXml("<Root/>");
            }
        }

        public void createSlot(XmlDocument doc, String slotCpt, String slotProp, String slotValue)
        {
            XmlNode node1 = doc.CreateElement("Slot");
            XmlNode node2 = doc.CreateElement("Val");
            XmlAttribute att1 = doc.CreateAttribute("Cpt");
            XmlAttribute att2 = doc.CreateAttribute("Prop");
            att1.Value = slotCpt;
            att2.Value = slotProp;
            node1.Attributes.Append(att1);
            node1.Attributes.Append(att2);
            node2.InnerText = slotValue;
            node1.AppendChild(node2);
            doc.DocumentElement.AppendChild(node1);
        }
        public void createSlot(XmlNode node, String slotCpt, String slotProp, String[] slotValue)
        {
            XmlNode node1 = doc.CreateElement("Slot");
            XmlNode node2 = doc.CreateElement("Val");
            XmlAttribute att1 = doc.CreateAttribute("Cpt");
            XmlAttribute att2 = doc.CreateAttribute("Prop");
            att1.Value = slotCpt;
            att2.Value = slotProp;
            node1.Attributes.Append(att1);
            node1.Attributes.Append(att2);
            for (int i = 0; i < slotValue.Length; i++)
            {
                node2 = doc.CreateElement("Val");
                node2.InnerText = slotValue[i];
                node1.AppendChild(node2);
            }
            node.AppendChild(node1);
        }

        public void delslot(XmlDocument doc, String cptName, String propName)
        {
            XmlNode root = doc.DocumentElement;
            XmlNode node1 = findSlot(doc, "", "", "Slot[@Cpt=" + XPathUtil.XPathLiteral(cptName) + " and @Prop=" + XPathUtil.XPathLiteral(propName) + "]", "");
            root.RemoveChild(node1);
        }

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
            XmlNode node2 = doc.CreateElement("Val");
            Object[] values = this.getVal(slotNode);

            if (values.Length > 0)
            {
                for (int j = 0; j < val.Length; j++)
                {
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
            XmlNode removedChild = this.findVal(node, val);
            node.RemoveChild(removedChild);
        }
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
            return doc.DocumentElement.SelectSingleNode(nodeName + parentName + cptName + propName);
        }

        public bool checkIfOjectExists(XmlDocument doc, String nodeName, String objectName)
        {

            XmlNode node = doc.DocumentElement.SelectSingleNode(nodeName + "[@Name=" + XPathUtil.XPathLiteral(objectName) + "]");
            if (node == null)
                return false;
            return true;
        }

        public XmlNode createObject(XmlDocument doc, String nodeName, String objectName)
        {
            XmlElement root = doc.CreateElement(nodeName);
            XmlAttribute attr = doc.CreateAttribute("Name");
            attr.Value = objectName;
            root.Attributes.Append(attr);
            doc.DocumentElement.AppendChild(root);
            return root;
        }
    }
}
