/*
 * Keeps a treatment XML file on disk in step with edits made through an in-memory DOM: the
 * constructor loads the file once, and every method that changes the tree writes the whole
 * document back to the same path before returning. The data is nested Country (by Name), then
 * Disorder (by Name and Class). Under a disorder sit an Operations list of titled Operation
 * elements holding Pesticide entries, a Cultural_practices list of Operation elements, a
 * Biological_control_agents list of Agent elements, and a Cultivar_resistance text. Add methods
 * create any missing Country and Disorder ancestors on the way down, while update, delete and read
 * methods expect their target to exist already. Lookups rebuild an XPath from the root for each
 * call, with every caller value passed through XPathUtil.XPathLiteral before it is spliced in. The
 * read methods flatten nodes into DataTables for display.
 */
using System.Data;
using System.Xml;
using System;


namespace Brabetra.ES
{
	/// <summary>
	/// Summary description for TreatmentOper.
	/// </summary>
	public class TreatmentOper
	{
		/// <summary>
		/// The whole tree lives here and is shared by all methods; edits go into this DOM and are
		/// persisted only through Save calls to treatFile.
		/// </summary>
		XmlDocument treatDoc;
		/// <summary>
		/// Document element captured once at load; every XPath starting with // is evaluated from
		/// it, so it matches anywhere in the document.
		/// </summary>
		XmlNode root;
		/// <summary>
		/// Scratch reference reused by addPest and both deletePest and deleteOper overloads; it
		/// carries no meaning between calls and is overwritten before each use.
		/// </summary>
		XmlNode currOper;
		/// <summary>
		/// Path used both for loading and for every Save, so each change overwrites the file that
		/// was read.
		/// </summary>
		string treatFile;

		/// <summary>
		/// Loading happens eagerly, so a missing or malformed file makes construction fail rather
		/// than a later call.
		/// </summary>
		public TreatmentOper(string treatXmlFile)
		{
			treatFile = treatXmlFile;
			treatDoc = new XmlDocument();
			treatDoc.Load(treatFile);
			root = treatDoc.DocumentElement;
		}

		/// <summary> Add chemical treatment
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// <param name="disName">Disorder name</param> 
		/// <param name="attlist">list of attributes</param>
		/// <param name="vallist">list of values</param>
		public void AddChemicalThershold(string cntryName, string disName, string disClass, string[] attlist, string[] vallist)
		{
			// Both node variables are reassigned to the results of AppendChild, so after creation
			// they point at the nodes actually in the tree.
			XmlNode ctryNode, disNode;
			XmlElement operNode;
			int j;		

			//country node ..............................................
			ctryNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]");

			// A country is created only when no Country element with this Name exists anywhere in
			// the document; an existing one is reused.
			if(ctryNode == null)
			{
				ctryNode = treatDoc.CreateElement("Country");
				ctryNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				ctryNode.Attributes["Name"].Value = cntryName;
				ctryNode = root.AppendChild(ctryNode);
			}

			//disorder node .............................................
			disNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]");

			// The disorder lookup is scoped to the country, so the same disorder Name and Class
			// under two countries are separate nodes.
			if(disNode == null)
			{
				disNode = treatDoc.CreateElement("Disorder");
				disNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				disNode.Attributes["Name"].Value = disName;
				disNode.Attributes.Append(treatDoc.CreateAttribute("Class"));
				disNode.Attributes["Class"].Value = disClass;

				disNode = ctryNode.AppendChild(disNode);
			}

			//oper node .............................................
			operNode = (XmlElement)disNode.SelectSingleNode("Operations");

			// A fresh Operations element is created detached here and only joins the tree at the
			// AppendChild after the attribute loop.
			if(operNode == null)
			{
				operNode = treatDoc.CreateElement("","Operations","");
			}

			//Setup the String attributes...............
			for(j = 0; j < attlist.Length; j++)
			{
				// Pairs attlist[j] with vallist[j], so vallist needs at least as many entries as
				// attlist; SetAttribute overwrites an attribute that already exists, so repeating
				// a name keeps the last value.
				operNode.SetAttribute(attlist[j], vallist[j]);
			}		

			//relation between the new operation and the DisName node ...............
			disNode.AppendChild(operNode);
			// On the DOM, AppendChild of a node already under disNode moves it to the end, so an
			// existing Operations element is not duplicated here.
			treatDoc.Save(treatFile);

			return;
		}
		
		/// <summary> Add operation
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		public string addOper(string cntryName, string disName, string disClass)
		{
			// Country and disorder creation here mirror AddChemicalThershold, so calling addOper
			// alone is enough to build the whole path.
			XmlNode ctryNode, disNode;

			//country node
			ctryNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]");

			if(ctryNode == null)
			{
				ctryNode = treatDoc.CreateElement("Country");
				ctryNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				ctryNode.Attributes["Name"].Value = cntryName;
				ctryNode = root.AppendChild(ctryNode);
			}

			//disorder node 
			disNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]");

			if(disNode == null)
			{
				disNode = treatDoc.CreateElement("Disorder");
				disNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				disNode.Attributes["Name"].Value = disName;
				disNode.Attributes.Append(treatDoc.CreateAttribute("Class"));
				disNode.Attributes["Class"].Value = disClass;
				disNode = ctryNode.AppendChild(disNode);
			}

			//oper node 
			bool hasOper = false;
			// Only a direct child named Operations counts; the scan keeps going after a match but
			// the flag simply stays true.
			if (disNode.HasChildNodes) {
				for (int j=0; j < disNode.ChildNodes.Count; j++)
					if (disNode.ChildNodes[j].Name == "Operations")
						hasOper = true;
			}
			// The Operations container is saved as soon as it is created, then the new Operation
			// is saved again at the end.
			if (!hasOper) {
				disNode.AppendChild(treatDoc.CreateElement("","Operations",""));
				treatDoc.Save(treatFile);
			}

			XmlNode opNode = null;
			XmlNodeList cols = null;

			// append each operation as a child of the BOOperations
			XmlElement operation = treatDoc.CreateElement("","Operation","");
			// Title starts empty and is filled once a free number has been found below.
			XmlAttribute titleAttr = operation.SetAttributeNode("Title","");

			// Re-queried rather than reused, because the Operations node may have just been
			// created above; with several Operations children the first in document order is used.
			opNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Operations");
			//after inserting into disorder operations 
			cols = opNode.ChildNodes;

			// The title starts at one past the current child count, e.g. two existing operations
			// propose Operation 3.
			int noOfOps = 1 + cols.Count;
			string title = "Operation " + noOfOps.ToString();
			
			// Collision search: on a match the number is bumped and j is set to -1 so the scan
			// restarts at 0 with the new title. With titles Operation 1 and Operation 3, Operation
			// 3 is proposed, clashes at j=1, becomes Operation 4, and a full rescan finds no
			// clash, so Operation 4 is returned.
			for (int j=0; j < cols.Count; j++)
			{
				// Reads the first attribute positionally, which for Operation elements built here
				// is Title, their only attribute.
				if (cols[j].Attributes[0].Value.ToString() == title )
				{
					noOfOps++;
					title = "Operation " + noOfOps.ToString();
					j = -1;
				}

			}

			operation.Attributes["Title"].Value = title;			

			opNode.AppendChild(operation);

			treatDoc.Save(treatFile);

			// The caller gets the generated title and needs it as operTitle for addPest and the
			// other pesticide methods.
			return title;
		}

		/// <summary> Add pesticides
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// <param name="disName">Disorder name</param> 
		/// <param name="operTitle">Operation title</param>
		/// <param name="pestData">pesticide datra</param>
		public void addPest(string cntryName, string disName, string disClass, string operTitle, string[] pestData)
		{
			// pestData is positional: 0 Name, 1 Concentration, 2 Method, 3 Type, 4 Category, 5
			// PHI, 6 Precautions, 7 No.App, 8 Remark, so it must hold at least nine entries.
			XmlNode pestNode;

			//search for a pesticide with the same name .............................
			//If found, overwrite it with the new one
			pestNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
				XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Operations/Operation[@Title = " + 
				XPathUtil.XPathLiteral(operTitle) + "]/Pesticide[@Name = " + XPathUtil.XPathLiteral(pestData[0]) + "]");
			
			// Pesticides are unique by Name inside one operation: a second add with the same name
			// overwrites every attribute instead of adding a sibling.
			if(pestNode != null)
			{
				// Each named attribute must already be on the node; a Pesticide missing one of
				// them makes its indexer return null here.
				pestNode.Attributes["Category"].Value = pestData[4];
				pestNode.Attributes["Name"].Value = pestData[0];
				pestNode.Attributes["Concentration"].Value = pestData[1];
				pestNode.Attributes["Method"].Value = pestData[2];
				pestNode.Attributes["Type"].Value = pestData[3];
				pestNode.Attributes["PHI"].Value = pestData[5];
				pestNode.Attributes["Precautions"].Value = pestData[6];
				pestNode.Attributes["No.App"].Value = pestData[7];
				pestNode.Attributes["Remark"].Value = pestData[8];
				treatDoc.Save(treatFile);
			}
			else
			{
				//Create a pesticide Node and set all the attributes
				XmlElement newPestNode = treatDoc.CreateElement("","Pesticide","");
				// All nine attributes are created up front so the indexed assignments below find
				// them.
				XmlAttribute nameAttr = newPestNode.SetAttributeNode("Name","");
				XmlAttribute conAttr = newPestNode.SetAttributeNode("Concentration","");
				XmlAttribute methAttr = newPestNode.SetAttributeNode("Method","");
				XmlAttribute typeAttr = newPestNode.SetAttributeNode("Type","");
				XmlAttribute catgAttr = newPestNode.SetAttributeNode("Category","");
				XmlAttribute PHIAttr = newPestNode.SetAttributeNode("PHI","");
				XmlAttribute precAttr = newPestNode.SetAttributeNode("Precautions","");
				XmlAttribute numAppAttr = newPestNode.SetAttributeNode("No.App","");
				XmlAttribute remarkAttr = newPestNode.SetAttributeNode("Remark","");

				newPestNode.Attributes["Category"].Value = pestData[4];
				newPestNode.Attributes["Name"].Value = pestData[0];
				newPestNode.Attributes["Concentration"].Value = pestData[1];
				newPestNode.Attributes["Method"].Value = pestData[2];
				newPestNode.Attributes["Type"].Value = pestData[3];
				newPestNode.Attributes["PHI"].Value = pestData[5];
				newPestNode.Attributes["Precautions"].Value = pestData[6];
				newPestNode.Attributes["No.App"].Value = pestData[7];
				newPestNode.Attributes["Remark"].Value = pestData[8];

				//Create a relation between the pesticide node and the operation node
				currOper = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
					XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Operations/Operation[@Title = " + XPathUtil.XPathLiteral(operTitle) + "]");

				// The Operation with operTitle must already exist (from addOper); it is only
				// looked up here, never created.
				currOper.AppendChild(newPestNode);

				treatDoc.Save(treatFile);
			} //else
		}//addPest
		
		
		
		/// <summary> Update pesticide after selecting it
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// <param name="disName">Disorder name</param> 
		/// <param name="operTitle">Operation title</param>
		/// <param name="pestData">pesticide datra</param>
		public void updatePest(string cntryName, string disName, string disClass, string operTitle, string[] pestData)
		{
			// Same lookup and overwrite as the existing-pesticide branch of addPest, but nothing
			// is created when no pesticide with pestData[0] as Name exists, so the call then
			// changes and saves nothing.
			XmlNode pestNode;

			//search for a pesticide with the same name .............................
			//If found, overwrite it with the new one
			pestNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
				XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Operations/Operation[@Title = " + 
				XPathUtil.XPathLiteral(operTitle) + "]/Pesticide[@Name = " + XPathUtil.XPathLiteral(pestData[0]) + "]");
			
			if(pestNode != null)
			{
				pestNode.Attributes["Category"].Value = pestData[4];
				// Name is rewritten with the value it was matched on, so a pesticide cannot be
				// renamed through this method.
				pestNode.Attributes["Name"].Value = pestData[0];
				pestNode.Attributes["Concentration"].Value = pestData[1];
				pestNode.Attributes["Method"].Value = pestData[2];
				pestNode.Attributes["Type"].Value = pestData[3];
				pestNode.Attributes["PHI"].Value = pestData[5];
				pestNode.Attributes["Precautions"].Value = pestData[6];
				pestNode.Attributes["No.App"].Value = pestData[7];
				pestNode.Attributes["Remark"].Value = pestData[8];
				treatDoc.Save(treatFile);
			}
		}//updatePest
		
		
		/// <summary> Delete pesticide by name
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// <param name="disName">Disorder name</param> 
		/// <param name="operTitle">Operation title</param>
		/// <param name="pestName">pesticide name</param>
		public void deletePest(string cntryName, string disName, string disClass,
			string operTitle, string pestName)
		{
			// The named pesticide must exist; its parent is read straight from the query result.
			XmlNode pest;

			pest = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
				XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Operations/Operation[@Title = " + 
				XPathUtil.XPathLiteral(operTitle) + "]/Pesticide[@Name = " + XPathUtil.XPathLiteral(pestName) + "]");

			currOper = pest.ParentNode;
			currOper.RemoveChild(pest);
			
			treatDoc.Save(treatFile);
		}
		
		
		/// <summary> Delete pesticide by index
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// <param name="disName">Disorder name</param> 
		/// <param name="operTitle">Operation title</param>
		/// <param name="pestIndex">pesticide index</param>
		public void deletePest(string cntryName, string disName, string disClass, string operTitle, int pestIndex)
		{
			XmlNode pest;

			currOper = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
				XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Operations/Operation[@Title = " + XPathUtil.XPathLiteral(operTitle) + "]");

			// pestIndex is a zero-based position among all child nodes of the Operation, so it
			// lines up with pesticide order only while Pesticide elements are its only children.
			pest = currOper.ChildNodes[pestIndex];

			// currOper already is the parent; reading it back from pest keeps the removal tied to
			// the node actually found.
			currOper = pest.ParentNode;
			currOper.RemoveChild(pest);
			
			treatDoc.Save(treatFile);
		}

		
		/// <summary> Delete an operation
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// <param name="disName">Disorder name</param> 
		/// <param name="operTitle">Operation title</param>
		public void deleteOper(string cntryName, string disName, string disClass, string operTitle)
		{
			XmlNode oper, disNode;

			// Only the first Operation with this title under the disorder is removed, together
			// with its Pesticide children.
			currOper = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
				XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Operations/Operation[@Title = " + XPathUtil.XPathLiteral(operTitle) + "]");
			
			oper = currOper.ParentNode;
			disNode = oper.ParentNode;
					
			// After removal the Operations container is checked, so deleting the last operation
			// also drops the empty wrapper and a later addOper will recreate it.
			oper.RemoveChild(currOper);
			//if there are no operations, remove the operations node too
			if (!oper.HasChildNodes) {
				disNode.RemoveChild(oper);
			}
			
			treatDoc.Save(treatFile);
		}
		
		/// <summary> Update disorder data
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// <param name="disName">Disorder name</param>
		/// <param name="disData">Data for BoCo &amp; resistance</param>
		public void updateDisData(string cntryName, string disName, string disClass, string[] disData)
		{
			// disData[0] is the biological control text and disData[1] the cultivar resistance
			// text.
			XmlNode disNode, biocoNode, resistNode;
			
			//disorder node .............................................
			disNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
				XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]");

			// Unlike the add methods, this one never creates a missing disorder; an unknown one
			// leaves the file untouched.
			if(disNode != null)
			{
				//BoCo node.............................
				biocoNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
					XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Biological_control_agents");

				// The container is created on demand; when it already holds Agent children their
				// text node is updated in place below.
				if(biocoNode == null)
				{
					biocoNode = treatDoc.CreateElement("Biological_control_agents");
					biocoNode = disNode.AppendChild(biocoNode);
				}
				//set the text only: InnerText would replace the Agent children
				if(biocoNode.FirstChild != null && biocoNode.FirstChild.NodeType == XmlNodeType.Text)
					biocoNode.FirstChild.Value = disData[0];
				else
					biocoNode.PrependChild(treatDoc.CreateTextNode(disData[0]));

				//resistance node .....................
				resistNode = root.SelectSingleNode("//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name = " + 
					XPathUtil.XPathLiteral(disName) + " and @Class = " + XPathUtil.XPathLiteral(disClass) + "]/Cultivar_resistance");

				// InnerText on Cultivar_resistance replaces all its content with one text node,
				// which is acceptable here because no child elements are built under it.
				if(resistNode == null)
				{
					resistNode = treatDoc.CreateElement("Cultivar_resistance");
					resistNode = disNode.AppendChild(resistNode);
				}
				resistNode.InnerText = disData[1];

				treatDoc.Save(treatFile);
			}
		}
		
		/// <summary> Add cultural operation
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// 
		///    "Name","DisorderName","DisorderCategory","OpName","OpCategory","OpTime",
		///    "OpTool","OpMethod","OpMaterial"							
		public bool addCOper(string cntryName, string[] coData, string[] attrName)
		{
			// coData is positional: 0 country name for a new node, 1 disorder Name, 2 disorder
			// Class, 3 operation Name, 4 operation Category, and from 5 on the values for
			// attrName.
			XmlNode ctryNode;
			XmlNode disNode;
			XmlNode cpNode;
			XmlNode opNode;
			XmlNode attrNode;

			// 1. check for existence of the country ....................
			string xPathStr;
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]";
			ctryNode = root.SelectSingleNode(xPathStr);
			// The lookup uses cntryName, while a newly created country takes its Name from
			// coData[0].
			if( ctryNode == null)
			{
				ctryNode = treatDoc.CreateElement("Country");
				ctryNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				ctryNode.Attributes["Name"].Value = coData[0];
				ctryNode = root.AppendChild(ctryNode);
			}

			// 2. check for existence of the disorder..................
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name=" + XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) + "]" ;
			disNode = root.SelectSingleNode(xPathStr);
			if( disNode == null)
			{
				disNode = treatDoc.CreateElement("Disorder");
				disNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				disNode.Attributes.Append(treatDoc.CreateAttribute("Class"));
				disNode.Attributes["Name"].Value = coData[1];
				disNode.Attributes["Class"].Value = coData[2];
				disNode = ctryNode.AppendChild( disNode );
			} // if disNode==null,

			// 3. check for existence of the cultural node.............
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name=" + XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) + "]/Cultural_practices";
			cpNode = root.SelectSingleNode(xPathStr);
			// A Cultural_practices container is added on first use and shared by all cultural
			// operations of the disorder.
			if (cpNode == null)
			{
				XmlElement culturalNode = treatDoc.CreateElement("Cultural_practices");
				cpNode = disNode.AppendChild(culturalNode);
			}

			// 4. check for existence of the operation................
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name="+ XPathUtil.XPathLiteral(coData[1]) +" and @Class=" + XPathUtil.XPathLiteral(coData[2]) + "]/Cultural_practices/Operation[@Name=" + 
				XPathUtil.XPathLiteral(coData[3]) + " and @Category=" + XPathUtil.XPathLiteral(coData[4]) + "]";
			opNode = root.SelectSingleNode(xPathStr);
			// An operation counts as a duplicate only when both Name and Category match; a
			// duplicate makes the method return false without saving.
			if (opNode == null) 
			{
				opNode = treatDoc.CreateElement("Operation");
				// Name is appended before Category, and GetCultOperations relies on that order
				// when it reads attributes by position.
				opNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				opNode.Attributes.Append(treatDoc.CreateAttribute("Category"));
				opNode.Attributes["Name"].Value = coData[3];
				opNode.Attributes["Category"].Value = coData[4];
				opNode = cpNode.AppendChild( opNode );

				// 7. Add nodes for LMB_01 & DIET_02 
				for(int i=0; i<attrName.Length; i++)
				{
					// attrName[i] pairs with coData[i+5], so for attrName {"OpTime", null,
					// "OpTool"} OpTime gets coData[5], index 1 is skipped, and OpTool gets
					// coData[7]; each becomes a child element holding its value in a Value
					// attribute.
					if (attrName[i]!=null)
					{
						attrNode = treatDoc.CreateElement(attrName[i]);
						attrNode.Attributes.Append(treatDoc.CreateAttribute("Value"));
						attrNode.Attributes["Value"].Value = coData[i+5];
						attrNode = opNode.AppendChild( attrNode );
					}
				}
			} else 
				return false;

			treatDoc.Save(treatFile);
			return true;			
		}
		//......................................................

		/// <summary> Update cultural operation
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		public bool updateCOper(string cntryName, string[] coData, string[] attrName)
		{
			XmlNode opNode;
			
			//delete all children of this node
			// 8. search for node with name and category
			string xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name="+ XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) +
				"]/Cultural_practices/Operation[@Name="+ XPathUtil.XPathLiteral(coData[3]) + " and @Category=" + XPathUtil.XPathLiteral(coData[4]) + "]" ;
			opNode = root.SelectSingleNode(xPathStr);
			if(opNode!=null )
			{
				// The count is taken before the loop because ChildNodes shrinks as nodes are
				// removed; removing the last child each time empties the operation regardless of
				// how many there were.
				int cnt = opNode.ChildNodes.Count;
				XmlNode attrNode;
				for(int i=0; i < cnt ; i++)
				{
					// Every child goes, not just the value elements, so the operation is rebuilt
					// from attrName and coData alone.
					opNode.RemoveChild( opNode.ChildNodes[(opNode.ChildNodes.Count)-1] );
				}
				// 9. Add new nodes anf their attributes
				//	  LBFB_01 & DIET_02 are child nodes => if
				//		the attributes are strings => xml processing instruction nodes"
				for(int i=0; i<attrName.Length; i++)
				{
					// Same attrName[i] to coData[i+5] pairing and null skipping as in addCOper, so
					// updates must pass the arrays in that layout.
					if (attrName[i]!=null)
					{
						attrNode = treatDoc.CreateElement(attrName[i]);
						attrNode.Attributes.Append(treatDoc.CreateAttribute("Value"));
						attrNode.Attributes["Value"].Value = coData[i+5];
						attrNode = opNode.AppendChild( attrNode );
					}
				}

				treatDoc.Save(treatFile);
				return true;
			}else 
				return false;
		}
		//......................................................

		// "Name","DisorderName","DisorderCategory","OpName"	
		/// <summary> Delete cutural operation
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		public bool delCOper(string cntryName,string[] coData)
		{
			// Matches on operation Name only, not Category, so with two operations of the same
			// name the first in document order is removed.
			XmlNode opNode;

			//find this node and delete it(with all its children)
			// 8. search for node with name
			string xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name="+ XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) +
				"]/Cultural_practices/Operation[@Name="+ XPathUtil.XPathLiteral(coData[3]) + "]" ;
			opNode = root.SelectSingleNode(xPathStr);
			if(opNode!=null)
			{
				XmlNode parNode = opNode.ParentNode;
				parNode.RemoveChild(opNode);
				treatDoc.Save(treatFile);
				return true;
			} else 
				return false;
		}
		//..................................................................

		/// <summary> Add biological control agent
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		/// so far attrname has only Category and Name
		public bool addBioCo(string cntryName,string[] coData, string[] attrName)
		{
			// coData layout: 0 country name for a new node, 1 disorder Name, 2 disorder Class, 3
			// agent Category, 4 agent Name; attrName is not read here.
			XmlNode ctryNode;
			XmlNode disNode;
			XmlNode bcNode;
			XmlNode agNode;

			// 1. check for existence of the country ....................
			string xPathStr;
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]";
			ctryNode = root.SelectSingleNode(xPathStr);
			if( ctryNode == null)
			{
				ctryNode = treatDoc.CreateElement("Country");
				ctryNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				ctryNode.Attributes["Name"].Value = coData[0];
				ctryNode = root.AppendChild(ctryNode);
			}

			// 2. check for existence of the disorder..................
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name=" + XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) +"]";
			disNode = root.SelectSingleNode(xPathStr);
			if( disNode == null)
			{
				disNode = treatDoc.CreateElement("Disorder");
				disNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				disNode.Attributes.Append(treatDoc.CreateAttribute("Class"));
				disNode.Attributes["Name"].Value = coData[1];
				disNode.Attributes["Class"].Value = coData[2];
				disNode = ctryNode.AppendChild( disNode );
			} // if disNode==null,

			// 3. check for existence of the BoCO node.............
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name=" + XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) + "]/Biological_control_agents";
			bcNode = root.SelectSingleNode(xPathStr);
			// A Biological_control_agents element created here may later receive a leading text
			// node from updateDisData alongside its Agent children.
			if (bcNode == null)
			{
				XmlElement bioNode = treatDoc.CreateElement("Biological_control_agents");
				bcNode = disNode.AppendChild(bioNode);
			}

			// 4. check for existence of the agent................
			xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name="+ XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) +
				"]/Biological_control_agents/Agent[@Category=" + XPathUtil.XPathLiteral(coData[3]) + " and @Name=" + XPathUtil.XPathLiteral(coData[4]) + "]";
			agNode = root.SelectSingleNode(xPathStr);
			// Agents are unique by Category and Name together; an existing pair returns false and
			// nothing is saved.
			if (agNode == null) 
			{
				agNode = treatDoc.CreateElement("Agent");
				// Category is appended before Name, which GetBioCOOperations relies on when
				// reading attributes by position.
				agNode.Attributes.Append(treatDoc.CreateAttribute("Category"));
				agNode.Attributes.Append(treatDoc.CreateAttribute("Name"));
				agNode.Attributes["Category"].Value = coData[3];
				agNode.Attributes["Name"].Value = coData[4];
				agNode = bcNode.AppendChild( agNode );

			} else 
				return false;

			treatDoc.Save(treatFile);
			return true;			
		}
		//......................................................

		/// <summary> Update biological control agent
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		//[3] holds category & [4] name
		public bool updateBioCo(string cntryName, string[] coData, string[] attrName)
		{
			// The agent is found by its current Category and Name in coData[3] and coData[4], then
			// renamed to attrName[0] and attrName[1].
			XmlNode agNode;
			// 8. search for node with name and category
			string xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name=" + 
				XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) +
				"]/Biological_control_agents/Agent[@Category=" + XPathUtil.XPathLiteral(coData[3]) + " and @Name=" + XPathUtil.XPathLiteral(coData[4]) + "]" ;
			agNode = root.SelectSingleNode(xPathStr);
			if(agNode!=null )
			{
				// 9. Set the new category and name
				agNode.Attributes["Category"].Value = attrName[0];
				agNode.Attributes["Name"].Value =  attrName[1];

				treatDoc.Save(treatFile);
				return true;
			}else 
				return false;
		}
		//......................................................

		/// <summary> Delete biological control agent
		/// </summary>		
		/// <param name="cntryName">Country name</param>
		public bool delBioCo(string cntryName,string[] coData)
		{
			// Both Category and Name must match for the agent to be removed; nothing is saved when
			// none is found.
			XmlNode agNode;

			//find this node and delete it(with all its children)
			// 8. search for node with name and category
			string xPathStr = "//Country[@Name = " + XPathUtil.XPathLiteral(cntryName) + "]/Disorder[@Name="+ XPathUtil.XPathLiteral(coData[1]) + " and @Class=" + XPathUtil.XPathLiteral(coData[2]) +
				"]/Biological_control_agents/Agent[@Category="+ XPathUtil.XPathLiteral(coData[3]) + " and @Name=" + XPathUtil.XPathLiteral(coData[4])  + "]" ;

			agNode = root.SelectSingleNode(xPathStr);
			if(agNode!=null)
			{
				XmlNode parNode = agNode.ParentNode;
				parNode.RemoveChild(agNode);
				treatDoc.Save(treatFile);
				return true;
			} else
				return false;
		}
		//..................................................................

		/// <summary> To get Datatable of BO cultural practices
		/// </summary>		
		/// <param name="CountryName">Country name</param>
		public System.Data.DataTable GetCultOperations(string CountryName, string DisCategory, string DisName)
		{
			// Returns an empty table with just the two columns when the country, disorder or
			// container does not exist.
			System.Data.DataTable dtbl = new System.Data.DataTable();
			dtbl.Columns.Add("Operation Category");
			dtbl.Columns.Add("Operation Name");

			XmlElement rootElem = treatDoc.DocumentElement;
			string sPath = "//Country[@Name=" + XPathUtil.XPathLiteral(CountryName) + "]/Disorder[@Name=" + 
				XPathUtil.XPathLiteral(DisName) + " and @Class=" + XPathUtil.XPathLiteral(DisCategory) + "]/Cultural_practices/Operation";
			XmlNodeList ndList = rootElem.SelectNodes(sPath);
			foreach(XmlNode node in ndList)
			{
				System.Data.DataRow datarow = dtbl.NewRow();
				// Attributes are read by position: for Operation elements built by addCOper, index
				// 1 is Category and index 0 is Name.
				datarow[0] = node.Attributes[1].Value;
				datarow[1] = node.Attributes[0].Value;
				dtbl.Rows.Add(datarow);
			}
			return dtbl;
		}
		//.......................................................

		/// <summary> To get Datatable of BO biological control agents
		/// </summary>		
		/// <param name="CountryName">Country name</param>
		public System.Data.DataTable GetBioCOOperations(string CountryName, string DisCategory, string DisName)
		{
			// Columns match the attribute order that addBioCo creates, so index 0 and 1 map
			// straight across.
			System.Data.DataTable dtbl = new System.Data.DataTable();
			dtbl.Columns.Add("Category");
			dtbl.Columns.Add("Name");

			XmlElement rootElem = treatDoc.DocumentElement;
			string sPath = "//Country[@Name=" + XPathUtil.XPathLiteral(CountryName) + "]/Disorder[@Name=" + 
				XPathUtil.XPathLiteral(DisName) + " and @Class=" + XPathUtil.XPathLiteral(DisCategory) + "]/Biological_control_agents/Agent";
			XmlNodeList ndList = rootElem.SelectNodes(sPath);
			foreach(XmlNode node in ndList)
			{
				System.Data.DataRow datarow = dtbl.NewRow();
				datarow[0] = node.Attributes[0].Value;
				datarow[1] = node.Attributes[1].Value;
				dtbl.Rows.Add(datarow);
			}
			return dtbl;
		}
		//.......................................................

		public System.Data.DataTable getCOperAttr(string cntry, string disName, string disCat, string oprName)
		{
			// The operation is found by Name only and must exist; its attributes are read without
			// a null check.
			string xPathStr= "//Country[@Name = " + XPathUtil.XPathLiteral(cntry) + "]/Disorder[@Name=" + XPathUtil.XPathLiteral(disName) + " and @Class=" + XPathUtil.XPathLiteral(disCat) +
				"]/Cultural_practices/Operation[@Name="+ XPathUtil.XPathLiteral(oprName) + "]";
			XmlNode oneOpNode = root.SelectSingleNode(xPathStr);

			DataTable dtbl = new System.Data.DataTable();

			dtbl.Columns.Add("Name");
			dtbl.Columns.Add("Value");

			// The first row always carries the operation Category, followed by one row per child
			// element using the element name as Name and its Value attribute as Value.
			DataRow datarow = dtbl.NewRow();
			datarow["Name"] = "Category";
			datarow["Value"] = oneOpNode.Attributes["Category"].Value;
			dtbl.Rows.Add(datarow);

			for(int i=0; i<oneOpNode.ChildNodes.Count; i++)
			{
				// Each child is expected to be an element with a Value attribute, as addCOper and
				// updateCOper build them.
				if (oneOpNode.ChildNodes[i]!=null)
				{
					datarow = dtbl.NewRow();
					datarow["Name"] = oneOpNode.ChildNodes[i].Name;
					datarow["Value"] = oneOpNode.ChildNodes[i].Attributes["Value"].Value;
					dtbl.Rows.Add(datarow);
				}
			}

			return dtbl;
		}

		/// <summary>
		/// Produces a single wide row instead of name/value rows, using the same operation lookup
		/// as getCOperAttr.
		/// </summary>
		public System.Data.DataTable getOneCOper(string cntry, string disName, string disCat, string oprName)
		{
			string xPathStr= "//Country[@Name = " + XPathUtil.XPathLiteral(cntry) + "]/Disorder[@Name=" + XPathUtil.XPathLiteral(disName) + " and @Class=" + XPathUtil.XPathLiteral(disCat) +
				"]/Cultural_practices/Operation[@Name="+ XPathUtil.XPathLiteral(oprName) + "]";
			XmlNode oneOpNode = root.SelectSingleNode(xPathStr);

			DataTable dtbl = new System.Data.DataTable();
			dtbl.Columns.Add("Name");
			dtbl.Columns.Add("Category");
			dtbl.Columns.Add("Time");
			dtbl.Columns.Add("Method");
			dtbl.Columns.Add("Tool");
			dtbl.Columns.Add("Material");
			DataRow datarow = dtbl.NewRow();
			datarow["Name"]		 = oneOpNode.Attributes["Name"].Value;
			datarow["Category"]  = oneOpNode.Attributes["Category"].Value;
			// Child element names are used as column names, so they must be exactly Name,
			// Category, Time, Method, Tool or Material; any other name makes the DataRow indexer
			// throw.
			for(int i=0; i<oneOpNode.ChildNodes.Count; i++)
			{
				if (oneOpNode.ChildNodes[i]!=null)
					datarow[oneOpNode.ChildNodes[i].Name] = oneOpNode.ChildNodes[i].Attributes["Value"].Value;
			}
			// The row is added only after all children are copied; columns with no matching child
			// stay DBNull.
			dtbl.Rows.Add(datarow);
			return dtbl;
		}
	}
}
