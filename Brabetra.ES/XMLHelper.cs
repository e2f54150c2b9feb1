/*
 * Turns XML nodes into DataTables for display. Each xml2Table overload selects nodes with an XPath
 * taken relative to the document element. It makes one column per comma-separated name and fills
 * each row from the attributes listed in attr. An optional default row comes first.
 * GetVarietyDetial instead reads title/value pairs from each node, choosing the format from the
 * node's first attribute.
 */
using System;
using System.Xml;
using System.Data;

namespace Brabetra.ES
{
    public class XMLHelper
    {
        public static DataTable xml2Table(XmlDocument doc, string path, string names, string attr)
        {
            // Same as the five-argument overload but with no default row.
            return xml2Table(doc, path, names, attr, null);
        }

        /// <summary>
        /// Attributes fill the columns by position, so attr must not list more entries than names.
        /// A def such as "0,Select" becomes the first row and fills only the first two columns.
        /// </summary>
        public static DataTable xml2Table(XmlDocument doc, string path, string names, string attr, string def)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            string[] nameArr = names.Split(','), attrArr;
            foreach (string name in nameArr)
            {
                table.Columns.Add(name);
            }
          
            if (def != null)
            {
                DataRow defRow = table.NewRow();
                defRow[0] = def.Split(',')[0];
                defRow[1] = def.Split(',')[1];
                table.Rows.Add(defRow);
            }
            foreach (XmlNode node in doc.DocumentElement.SelectNodes(path))
            {
            attrArr = attr.Split(',');
                    DataRow row = table.NewRow();
                    for (int i = 0; i < attrArr.Length; i++)
                    {
                        // An attribute the node lacks makes the indexer return null. The exception
                        // this raises is caught here, leaving an empty string in that cell.
                        try
                        {
                            row[i] = node.Attributes[attrArr[i]].Value;
                        }
                        catch (Exception)
                        {
                           row[i] = "";
                        }
                    }
                    table.Rows.Add(row);
            }
            return table;
        }


        /// <summary>
        /// indexstr in the form "Col:Val" adds a leading column Col and puts the constant Val in it
        /// on every node row, but not on the default row. Example: "Source:Local" gives a Source
        /// column holding Local. Any other form adds no extra column.
        /// </summary>
        public static DataTable xml2Table(XmlDocument doc, string path, string names, string attr, string def,string indexstr)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            string[] indexArr = indexstr.Split(':');
            string indexColName ="";
            if (indexArr.Length == 2)
            {
                indexColName = indexArr[1];
                table.Columns.Add(indexArr[0]);
            }
            
            
            string[] nameArr = names.Split(',');
            foreach (string name in nameArr)
            {
            table.Columns.Add(name);
            }
           
           
            
            if (def != null)
            {
                DataRow defRow = table.NewRow();
                defRow[nameArr[0]] = def.Split(',')[0];
                defRow[nameArr[1]] = def.Split(',')[1];
                table.Rows.Add(defRow);
            }
            foreach (XmlNode node in doc.DocumentElement.SelectNodes(path))
            {
                string[] attrArr = attr.Split(',');
                DataRow row = table.NewRow();
                if (indexColName != "")
                    row[indexArr[0]]= indexColName;
                for (int i = 0; i < attrArr.Length; i++)
                {
                    // Here columns are addressed by name, so attribute i goes to the column
                    // nameArr[i].
                    row[nameArr[i]] = node.Attributes[attrArr[i]].Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
       

        /***************
         * Helping get Variety Details
         * ***************/
        public static DataTable GetVarietyDetial(XmlDocument doc,  string path)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("Title");
            table.Columns.Add("Value");
            foreach (XmlNode node in doc.DocumentElement.SelectNodes(path))
            {
              
                    DataRow row = table.NewRow();
                   
                            // The first attribute selects the format, and the rest are read by
                            // position. For "Yeild", the attribute values a, b, c after it produce
                            // "b - c  a". For "Growth Duration", 90 and 120 produce "90 - 120 Days
                            // ".
                            if (node.Attributes[0].Value == "Yeild")
                            {   
                                row[0] = node.Attributes[0].Value;
                                row[1] = node.Attributes[2].Value + " - " + node.Attributes[3].Value + "  " + node.Attributes[1].Value;

                            }
                            else if (node.Attributes[0].Value == "Growth Duration")
                            {
                                row[0] = node.Attributes[0].Value;
                                row[1] = node.Attributes[1].Value + " - " + node.Attributes[2].Value + " Days ";
                            }
                            else if (node.Attributes[0].Value == "Resistant-To")
                            {
                                // Adds one row per child, with a title built from its Res-Degree
                                // plus "-To". The continue skips adding the unused row created
                                // above.
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    row = table.NewRow();
                                    row[0] = node.ChildNodes[i].Attributes["Res-Degree"].Value + "-To";
                                    row[1] = node.ChildNodes[i].Attributes["Name"].Value;
                                    table.Rows.Add(row);
                                  
                                }
                                continue;
                            }
                            else
                            {
                                row[0] = node.Attributes[0].Value;
                                row[1] = node.Attributes[1].Value;
                            }
                     
                            table.Rows.Add(row);
             }
            return table;
        }
       
    }
}
