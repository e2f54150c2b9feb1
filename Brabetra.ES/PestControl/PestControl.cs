/*
 * Keeps a pest-control knowledge base as an XML tree and offers add, delete, rename, select and
 * list operations for each level of it. The class is itself the XmlDocument. Its CreateElement
 * override turns every element with one of twelve known local names into a typed node, whether the
 * element is built by these methods or read by Load, and that is what lets the Select and Change
 * methods cast query results. Callers walk the tree from the top, passing a node returned at one
 * level to the next level's methods, for example Country, then Disorder, then Operations, then
 * Operation, then Pesticide. Every value-based lookup builds its XPath through XPathLiteral, and
 * most mutators catch all exceptions and report only a bool.
 */
using System;
using System.Xml;
using System.Data;
using Brabetra.ES;
using Brabetra.ES.PestIdentifcationCom;
namespace Brabetra.ES.PestControl
{
	/// <summary>
	/// Root holds Country elements and also a flat list of Pesticide elements. Under a Country come
	/// Disorder elements. Each Disorder can hold Culturalpractices, Operations and
	/// BiologicalControlAgents containers, and each container holds its own item elements.
	/// </summary>
	public class PestControl:XmlDocument
	{
	/// <summary>
	/// Loads an existing file. Any load or parse exception is rethrown as is, so the constructor
	/// never hands back a partly loaded object.
	/// </summary>
	public PestControl(string FileName)
	{
			try{
				// Parsing creates elements through the CreateElement override, so the typed nodes
				// exist as soon as loading finishes.
				this.Load(FileName);
			}
			catch(Exception){throw;}
	}
		/// <summary>
		/// Starts an empty knowledge base whose document element is Root. Every root-level method
		/// below reaches it through DocumentElement.
		/// </summary>
		public PestControl()
		{
			LoadXml("<Root />");
		}
		/// <summary>
		/// Turns any string into an XPath 1.0 string literal so it can be placed inside a
		/// predicate. Quotes inside the value then cannot end the literal early or break the query
		/// syntax.
		/// </summary>
		private static string XPathLiteral(string Value)
		{
			// A null value becomes the empty string, so the string calls below do not throw.
			if(Value==null)
				Value="";
			// Most values contain no double quote and are simply wrapped in double quotes. For
			// example, it's becomes "it's".
			if(Value.IndexOf('"')<0)
				return "\"" + Value + "\"";
			// If the value has a double quote but no apostrophe, single quotes can enclose it. For
			// example, 5" pot becomes '5" pot'.
			if(Value.IndexOf('\'')<0)
				return "'" + Value + "'";
			// XPath 1.0 literals have no escape character, so when both quote kinds appear the
			// value is split at each double quote and rejoined with concat. Traced: a"b'c becomes
			// concat("a", '"', "b'c"), which evaluates back to a"b'c.
			return "concat(\"" + Value.Replace("\"", "\", '\"', \"") + "\")";
		}
		/// <summary>
		/// XmlDocument routes its other CreateElement overloads and Load through this overload. The
		/// switch looks only at the local name and ignores prefix and namespace, so a matching name
		/// always becomes the typed subclass, and each cast in this class relies on that.
		/// </summary>
		public override XmlElement CreateElement(string prefix, string lname, string nsuri)
		{
			switch (lname) 
			{
				case "Disorder":
					return new Disorder(prefix, lname, nsuri,this);
				case "Country":
					return new Country(prefix, lname, nsuri,this);
				case "Culturalpractices":
					return new Culturalpractices(prefix, lname, nsuri,this);
				case "Operations":
					return new Operations(prefix, lname, nsuri,this);
				case "Operation":
					return new Operation(prefix, lname, nsuri,this);
				case "BiologicalControlAgents":
					return new BiologicalControlAgents(prefix, lname, nsuri,this);
				case "Agent":
					return new Agent(prefix, lname, nsuri,this);
				case "NodeName":
					return new NodeName(prefix, lname, nsuri,this);
				case "Pesticide":
					return new Pesticide(prefix, lname, nsuri,this);
				case "CulturalOperation":
					return new CulturalOperation(prefix, lname, nsuri,this);
				case "PreConditions":
					return new PreConditions(prefix, lname, nsuri,this);
				case "Condition":
					return new Condition(prefix, lname, nsuri,this);
				// Any other name, including Root itself, yields a plain XmlElement.
				default:
					return base.CreateElement(prefix, lname, nsuri);
			}
		}
		//Country Code
		public bool AddCountry(string Name, string ArabicName)
		{
			try
			{
				// The new element is owned by this document so it can be appended to this
				// document's root.
				Country Obj = new Country("", "Country", "",this);
				Obj.Country_Name=Name;
				Obj.Arabic_Name=ArabicName;
				// Existing names are not checked, so two Countries can share a Name. Lookups then
				// return the first one in document order.
				DocumentElement.AppendChild(Obj);
				return true;
			}
			catch(Exception)
			{
				// Any exception, for example from a setter, is reduced to false and the caller
				// gets no detail.
				return false;
			}
		}
		public bool DeleteCountry(string CountryName)
		{
			try
			{
				// The // step searches the whole tree below Root, so a Country at any depth can
				// match. The rename and select methods search only direct children of Root.
				Country Obj=(Country)DocumentElement.SelectSingleNode("//Country[@Name=" + XPathLiteral(CountryName) + "]");
				if(Obj != null)
				{
					// RemoveAll clears the node's attributes and children before it is detached,
					// so a reference the caller still holds afterwards sees an empty element.
					Obj.RemoveAll();
					// Removing through ParentNode works whatever depth the match was found at.
					Obj.ParentNode.RemoveChild(Obj);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeCountryName(string CountryOldName, string CountryNewName)
		{
			try
			{
				// Only direct children of Root are searched, and only the first match is renamed.
				// The new name is not checked against other Countries, so this can create a
				// duplicate Name.
				Country Obj=(Country)DocumentElement.SelectSingleNode("Country[@Name=" + XPathLiteral(CountryOldName) + "]");
				if(Obj != null)
				{
					Obj.Country_Name=CountryNewName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// Finds the Country by its Name and changes only the Arabic name. It returns false when no
		/// direct child of Root matches.
		/// </summary>
		public bool ChangeCountryArabicName(string CountryName, string CountryNewArabicName)
		{
			try
			{
				Country Obj=(Country)DocumentElement.SelectSingleNode("Country[@Name=" + XPathLiteral(CountryName) + "]");
				if(Obj != null)
				{
					Obj.Arabic_Name=CountryNewArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		/// <summary>
		/// Copies each direct Country child into a two-column table in document order. A Root with
		/// no Countries gives a table with columns but no rows.
		/// </summary>
		public DataTable ReturnCountries()
		{
			DataTable D=new DataTable();
			D.Columns.Add("Name");
			D.Columns.Add("ArabicName");
			DataRow DR;
			XmlNodeList Countries= DocumentElement.SelectNodes("Country");
			foreach(XmlNode N in Countries)
			{
				DR=D.NewRow();
				// Both attributes must exist on every Country. If one is missing, the indexer
				// gives null, the Value access throws, and because this method has no catch the
				// exception reaches the caller.
				DR[0]=N.Attributes["Name"].Value;
				DR[1]=N.Attributes["ArabicName"].Value;
				D.Rows.Add(DR);
			}
			return D;
		}
		/// <summary>
		/// Returns the first direct Country child with this Name, or null. With no try block, a
		/// null Name still works through XPathLiteral, but other errors propagate.
		/// </summary>
		public Country SelectCountry(string CountryName)
		{
			Country C=(Country)DocumentElement.SelectSingleNode("Country[@Name=" + XPathLiteral(CountryName) + "]");
			if(C!=null)
				return C;
			else return null;	
		}

		//Disorder Code
		public bool AddDisorder(Country Countrybject,string Name, string ArabicName, string ClassName, string ClassArabicName)
		{
			try
			{
				// The new element is owned by this document. If Countrybject belongs to a
				// different XmlDocument, AppendChild throws and the method returns false.
				Disorder Obj=new Disorder("", "Disorder", "",this);
                Obj.Disorder_Name=Name;
				Obj.Arabic_Name=ArabicName;
				Obj.Class_Name=ClassName;
				Obj.Arabic_ClassName=ClassArabicName;
				// A null Countrybject also ends in the catch, so the method returns false.
				Countrybject.AppendChild(Obj);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteDisorder(Country Countrybject, string DisorderName)
		{
			try
			{
				// The search covers only the Disorder children of the given Country, so the same
				// Disorder name can exist under several Countries without clashing.
				Disorder Obj=(Disorder)Countrybject.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
				if(Obj != null)
				{
					// The removed Disorder is emptied first, so its Culturalpractices, Operations
					// and agent subtrees are cut loose together with it.
					Obj.RemoveAll();
					Obj.ParentNode.RemoveChild(Obj);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// This method and the three after it share one shape: find the first Disorder child by its
		/// current Name, set one property, and return true. They return false when no Disorder
		/// matches or when anything throws.
		/// </summary>
		public bool ChangeDisorderName(Country Countrybject, string DisorderOldName, string DisorderNewName)
		{
			try
			{
				// Renaming does not check for an existing Disorder with the new name under the
				// same Country.
				Disorder Obj=(Disorder)Countrybject.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderOldName) + "]");
				if(Obj != null)
				{
					Obj.Disorder_Name=DisorderNewName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeDisorderArabicName(Country Countrybject, string DisorderName, string DisorderNewArabicName)
		{
			try
			{
				Disorder Obj=(Disorder)Countrybject.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
				if(Obj != null)
				{
					Obj.Arabic_Name=DisorderNewArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		public bool ChangeDisorderClassName(Country Countrybject, string DisorderName, string DisorderNewClassName)
		{
			try
			{
				Disorder Obj=(Disorder)Countrybject.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
				if(Obj != null)
				{
					Obj.Class_Name=DisorderNewClassName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeDisorderClassArabicName(Country Countrybject, string DisorderName, string DisorderNewClassArabicName)
		{
			try
			{
				Disorder Obj=(Disorder)Countrybject.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
				if(Obj != null)
				{
					Obj.Arabic_ClassName=DisorderNewClassArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		/// <summary>
		/// Builds four columns from the Name, ArabicName, Class and ClassArabicName attributes of
		/// each Disorder child. A Disorder missing any one of them makes this method throw.
		/// </summary>
		public DataTable ReturnDisorders(Country Countrybject)
		{
			DataTable D=new DataTable();
			D.Columns.Add("Name");
			D.Columns.Add("ArabicName");
			D.Columns.Add("Class");
			D.Columns.Add("ClassArabicName");
			DataRow DR;
			XmlNodeList Disorders=Countrybject.SelectNodes("Disorder");
			foreach(XmlNode N in Disorders)
			{
				DR=D.NewRow();
				DR[0]=N.Attributes["Name"].Value;
				DR[1]=N.Attributes["ArabicName"].Value;
				DR[2]=N.Attributes["Class"].Value;
				DR[3]=N.Attributes["ClassArabicName"].Value;
				D.Rows.Add(DR);
			}
			return D;
		}
		/// <summary>
		/// There is no try block here, so a null CountryObject throws instead of returning null.
		/// </summary>
		public Disorder SelectDisorder(Country CountryObject, string DisorderName)
		{
			Disorder C=(Disorder)CountryObject.SelectSingleNode("Disorder[@Name=" + XPathLiteral(DisorderName) + "]");
			if(C!=null)
				return C;
			else return null;	
		}
		//Cultural Practices Code
		public bool AddCulturalpractices(Disorder DisorderObject)
		{
			try
			{
				// The owner comes from the Disorder itself, so the container belongs to the same
				// document as the Disorder even if that is not this instance.
				Culturalpractices Cult=new Culturalpractices("", "Culturalpractices", "",DisorderObject.OwnerDocument);
				// Each call appends another Culturalpractices container. The Select and Delete
				// methods use SelectSingleNode and so only ever reach the first one.
				DisorderObject.AppendChild(Cult);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteCulturalpractices(Disorder DisorderObject)
		{
			try
			{
				// If the Disorder has no such child, the result is null and the method returns
				// false.
				Culturalpractices Cult=(Culturalpractices)DisorderObject.SelectSingleNode("Culturalpractices");
				if(Cult != null)
				{
					// Unlike the Delete methods for named items, this does not call RemoveAll, so
					// the detached container keeps its CulturalOperation children.
					DisorderObject.RemoveChild(Cult);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}

		//Operations Code
		public bool AddOperations(Disorder DisorderObject)
		{
			try
			{
				// Works like AddCulturalpractices: each call adds one more Operations container,
				// and the index overload of SelectOperations is the way to reach containers after
				// the first.
				Operations Oper=new Operations("", "Operations", "",DisorderObject.OwnerDocument);
				DisorderObject.AppendChild(Oper);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteOperations(Disorder DisorderObject)
		{
			try
			{
				Operations Oper=(Operations)DisorderObject.SelectSingleNode("Operations");
				if(Oper != null)
				{
					// The container is detached with its Operation and PreConditions children
					// still inside it.
					DisorderObject.RemoveChild(Oper);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		//Biological Control Agents Code
		public bool AddBiologicalControlAgents(Disorder DisorderObject)
		{
			try
			{
				// The owner is again taken from the Disorder, and repeated calls add further
				// containers.
				BiologicalControlAgents Bio=new BiologicalControlAgents("", "BiologicalControlAgents", "",DisorderObject.OwnerDocument);
				DisorderObject.AppendChild(Bio);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteBiologicalControlAgents(Disorder DisorderObject)
		{
			try
			{
				BiologicalControlAgents Bio=(BiologicalControlAgents)DisorderObject.SelectSingleNode("BiologicalControlAgents");
				if(Bio != null)
				{
					// The container is detached whole, with its Agent children still inside it.
					DisorderObject.RemoveChild(Bio);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}

		//Operations Code
		public Operations SelectOperations(Disorder DisorderObject)
		{
			// Returns only the first Operations child of the Disorder, or null if it has none.
			Operations Oper=(Operations)DisorderObject.SelectSingleNode("Operations");
			if(Oper!=null)
				return Oper;
			else return null;	
		}
		/// <summary>
		/// Picks the container at a zero-based position among the Disorder's Operations children.
		/// With two containers, index 1 gives the second one and index 2 gives null.
		/// </summary>
		public Operations SelectOperations(Disorder DisorderObject, int OperationsIndex)
		{
			try
			{
				XmlNodeList Node;
				Node=DisorderObject.SelectNodes("Operations");
				if(Node.Count>0)
				{
					// An index at or beyond Count returns null. Any exception, such as one caused
					// by a null Disorder, is also turned into null by the catch.
					if(OperationsIndex<Node.Count)
					{
						if(Node[OperationsIndex]!=null)
						{
							return (Operations)Node[OperationsIndex];
						}
					}
				}
				return null;
			}
			catch(Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// The Title set here is the key that DeleteOperation, ChangeOperationTitle and
		/// SelectOperation match on. Duplicate titles are not rejected.
		/// </summary>
		public bool AddOperation(Operations OperationsObject, string Title)
		{
			try
			{
				Operation Op=new Operation("", "Operation", "",OperationsObject.OwnerDocument);
				Op.Title=Title;
				OperationsObject.AppendChild(Op);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteOperation(Operations OperationsObject, string Title)
		{
			try
			{
				// Operations are matched on their Title attribute, not on Name as the other named
				// items are.
				Operation Op=(Operation)OperationsObject.SelectSingleNode("Operation[@Title=" + XPathLiteral(Title) + "]");
				if(Op != null)
				{
					// The Operation is removed without RemoveAll, so it keeps its Pesticide
					// children after it is detached.
					OperationsObject.RemoveChild(Op);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeOperationTitle(Operations OperationsObject, string OldTitle, string NewTitle)
		{
			try
			{
				// Only the first Operation with OldTitle is retitled. Any others with the same
				// title keep it.
				Operation Op=(Operation)OperationsObject.SelectSingleNode("Operation[@Title=" + XPathLiteral(OldTitle) + "]");
				if(Op != null)
				{
					Op.Title=NewTitle;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// Use this overload when the caller already holds the Operation, because it skips the
		/// lookup. A null Operation gives false.
		/// </summary>
		public bool ChangeOperationTitle(Operation OperationObject, string NewTitle)
		{
			try
			{
				if(OperationObject != null)
				{
					OperationObject.Title=NewTitle;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		//Biological Control Agents Code
		public BiologicalControlAgents SelectBiologicalControlAgents(Disorder DisorderObject)
		{
			// Returns the first BiologicalControlAgents child of the Disorder, or null if it has
			// none.
			BiologicalControlAgents Bio=(BiologicalControlAgents)DisorderObject.SelectSingleNode("BiologicalControlAgents");
			if(Bio!=null)
				return Bio;
			else return null;	
		}
		public bool AddAgent(BiologicalControlAgents BiologicalControlAgentsObject,string Name, string ArabicName, string Category, string CategoryArabicName)
		{
			try
			{
				// The agent is owned by this document, not by the container's document. The
				// container must therefore belong to this PestControl, or AppendChild throws and
				// the method returns false.
				Agent Obj=new Agent("", "Agent", "",this);
				Obj.AgentName=Name;
				Obj.Arabic_Name=ArabicName;
				Obj.Category_Name=Category;
				Obj.Arabic_CategoryName=CategoryArabicName;
				BiologicalControlAgentsObject.AppendChild(Obj);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteAgent(BiologicalControlAgents BiologicalControlAgentsObject, string Name)
		{
			try
			{
				// Agents are keyed by their Name attribute within one container only.
				Agent Obj=(Agent)BiologicalControlAgentsObject.SelectSingleNode("Agent[@Name=" + XPathLiteral(Name) + "]");
				if(Obj != null)
				{
					// Clears the agent's attributes and children before detaching it, so a
					// reference kept by the caller is left empty.
					Obj.RemoveAll();
					Obj.ParentNode.RemoveChild(Obj);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// This method and the three after it find the first Agent by its current Name, change one
		/// field, and return false when no Agent matches or on any exception.
		/// </summary>
		public bool ChangeAgentName(BiologicalControlAgents BiologicalControlAgentsObject, string AgentOldName, string AgentNewName)
		{
			try
			{
				Agent Obj=(Agent)BiologicalControlAgentsObject.SelectSingleNode("Agent[@Name=" + XPathLiteral(AgentOldName) + "]");
				if(Obj != null)
				{
					Obj.AgentName=AgentNewName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeAgentArabicName(BiologicalControlAgents BiologicalControlAgentsObject, string AgentName, string AgentNewArabicName)
		{
			try
			{
				Agent Obj=(Agent)BiologicalControlAgentsObject.SelectSingleNode("Agent[@Name=" + XPathLiteral(AgentName) + "]");
				if(Obj != null)
				{
					Obj.Arabic_Name=AgentNewArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		public bool ChangeAgentCategoryName(BiologicalControlAgents BiologicalControlAgentsObject, string AgentName, string AgentNewCategoryName)
		{
			try
			{
				Agent Obj=(Agent)BiologicalControlAgentsObject.SelectSingleNode("Agent[@Name=" + XPathLiteral(AgentName) + "]");
				if(Obj != null)
				{
					Obj.Category_Name=AgentNewCategoryName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeAgentCategoryArabicName(BiologicalControlAgents BiologicalControlAgentsObject,string AgentName, string AgentNewCategoryArabicName)
		{
			try
			{
				Agent Obj=(Agent)BiologicalControlAgentsObject.SelectSingleNode("Agent[@Name=" + XPathLiteral(AgentName) + "]");
				if(Obj != null)
				{
					Obj.Arabic_CategoryName=AgentNewCategoryArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		/// <summary>
		/// Lists each Agent child in four columns. Every Agent must carry all four attributes, or
		/// the Value access throws out of this method.
		/// </summary>
		public DataTable ReturnAgents(BiologicalControlAgents BiologicalControlAgentsObject)
		{
			DataTable D=new DataTable();
			D.Columns.Add("Name");
			D.Columns.Add("ArabicName");
			D.Columns.Add("Category");
			D.Columns.Add("CategoryArabicName");
			DataRow DR;
			XmlNodeList Agents=BiologicalControlAgentsObject.SelectNodes("Agent");
			foreach(XmlNode N in Agents)
			{
				DR=D.NewRow();
				DR[0]=N.Attributes["Name"].Value;
				DR[1]=N.Attributes["ArabicName"].Value;
				DR[2]=N.Attributes["Category"].Value;
				DR[3]=N.Attributes["CategoryArabicName"].Value;
				D.Rows.Add(DR);
			}
			return D;
		}
		//Cultural Practices Code
		public Culturalpractices SelectCulturalpractices(Disorder DisorderObject)
		{
			// Returns the first Culturalpractices child of the Disorder, or null if it has none.
			Culturalpractices Cult=(Culturalpractices)DisorderObject.SelectSingleNode("Culturalpractices");
			if(Cult!=null)
				return Cult;
			else return null;	
		}
		public bool AddCulturalOperation(Culturalpractices CulturalpracticesObject,string Name, string ArabicName, string Category, string CategoryArabicName)
		{
			try
			{
				// As with AddAgent, the element is owned by this document, so the container must
				// belong to this PestControl for the append to succeed.
				CulturalOperation Obj=new CulturalOperation("", "CulturalOperation", "",this);
				Obj.Name=Name;
				Obj.Arabic_Name=ArabicName;
				Obj.Category_Name=Category;
				Obj.Arabic_CategoryName=CategoryArabicName;
				CulturalpracticesObject.AppendChild(Obj);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteCulturalOperation(Culturalpractices CulturalpracticesObject, string Name)
		{
			try
			{
				// CulturalOperations are keyed by their Name attribute within one container. A
				// duplicate name makes this reach only the first one.
				CulturalOperation Obj=(CulturalOperation)CulturalpracticesObject.SelectSingleNode("CulturalOperation[@Name=" + XPathLiteral(Name) + "]");
				if(Obj != null)
				{
					// Emptying the element first also discards its NodeName children.
					Obj.RemoveAll();
					Obj.ParentNode.RemoveChild(Obj);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// This method and the three after it share one shape: look up the item by its current
		/// Name, set one field, and return true, or false when no item matches or on any exception.
		/// </summary>
		public bool ChangeCulturalOperationName(Culturalpractices CulturalpracticesObject,string CulturalOperationOldName, string CulturalOperationNewName)
		{
			try
			{
				CulturalOperation Obj=(CulturalOperation)CulturalpracticesObject.SelectSingleNode("CulturalOperation[@Name=" + XPathLiteral(CulturalOperationOldName) + "]");
				if(Obj != null)
				{
					Obj.Name=CulturalOperationNewName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeCulturalOperationArabicName(Culturalpractices CulturalpracticesObject,string CulturalOperationName, string CulturalOperationNewArabicName)
		{
			try
			{
				CulturalOperation Obj=(CulturalOperation)CulturalpracticesObject.SelectSingleNode("CulturalOperation[@Name=" + XPathLiteral(CulturalOperationName) + "]");
				if(Obj != null)
				{
					Obj.Arabic_Name=CulturalOperationNewArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeCulturalOperationCategoryName(Culturalpractices CulturalpracticesObject,string CulturalOperationName, string CulturalOperationNewCategoryName)
		{
			try
			{
				CulturalOperation Obj=(CulturalOperation)CulturalpracticesObject.SelectSingleNode("CulturalOperation[@Name=" + XPathLiteral(CulturalOperationName) + "]");
				if(Obj != null)
				{
					Obj.Category_Name=CulturalOperationNewCategoryName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeCulturalOperationCategoryArabicName(Culturalpractices CulturalpracticesObject,string CulturalOperationName, string CulturalOperationNewCategoryArabicName)
		{
			try
			{
				CulturalOperation Obj=(CulturalOperation)CulturalpracticesObject.SelectSingleNode("CulturalOperation[@Name=" + XPathLiteral(CulturalOperationName) + "]");
				if(Obj != null)
				{
					Obj.Arabic_CategoryName=CulturalOperationNewCategoryArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		/// <summary>
		/// Lists each CulturalOperation child in four columns, in document order. A missing
		/// attribute on any row makes the method throw.
		/// </summary>
		public DataTable ReturnCulturalOperations(Culturalpractices CulturalpracticesObject)
		{
			DataTable D=new DataTable();
			D.Columns.Add("Name");
			D.Columns.Add("ArabicName");
			D.Columns.Add("Category");
			D.Columns.Add("CategoryArabicName");
			DataRow DR;
			XmlNodeList CulturalOperations=CulturalpracticesObject.SelectNodes("CulturalOperation");
			foreach(XmlNode N in CulturalOperations)
			{
				DR=D.NewRow();
				DR[0]=N.Attributes["Name"].Value;
				DR[1]=N.Attributes["ArabicName"].Value;
				DR[2]=N.Attributes["Category"].Value;
				DR[3]=N.Attributes["CategoryArabicName"].Value;
				D.Rows.Add(DR);
			}
			return D;
		}
		public CulturalOperation SelectCulturalOperation(Culturalpractices CulturalpracticesObject, string Name)
		{
			// Returns the first matching CulturalOperation, or null. A null container throws
			// because there is no try block.
			CulturalOperation C=(CulturalOperation)CulturalpracticesObject.SelectSingleNode("CulturalOperation[@Name=" + XPathLiteral(Name) + "]");
			if(C!=null)
				return C;
			else return null;	
		}
		//NodeName Code
		public bool AddNodeName(CulturalOperation CulturalOperationObject, string Value)
		{
			try
			{
				// A NodeName carries only a Value, and that Value is also its key for the delete
				// and change methods. The owner is taken from the parent, so the append works with
				// any document.
				NodeName NodeNameObject=new NodeName("", "NodeName", "",CulturalOperationObject.OwnerDocument);
				NodeNameObject.Value=Value;
				CulturalOperationObject.AppendChild(NodeNameObject);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool DeleteNodeName(CulturalOperation CulturalOperationObject, string Value)
		{
			try
			{
				// Matches the first NodeName whose Value attribute equals the given text exactly,
				// case included.
				NodeName Obj=(NodeName)CulturalOperationObject.SelectSingleNode("NodeName[@Value=" + XPathLiteral(Value) + "]");
				if(Obj != null)
				{
					Obj.RemoveAll();
					Obj.ParentNode.RemoveChild(Obj);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangeNodeNameValue(CulturalOperation CulturalOperationObject, string OldValue, string NewValue)
		{
			try
			{
				// Only the first NodeName with OldValue is changed. NewValue may equal the Value
				// of a sibling.
				NodeName NodeNameObject=(NodeName)CulturalOperationObject.SelectSingleNode("NodeName[@Value=" + XPathLiteral(OldValue) + "]");
				if(NodeNameObject != null)
				{
					NodeNameObject.Value=NewValue;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// Use this overload for a NodeName the caller already holds. A null NodeName returns false
		/// instead of throwing.
		/// </summary>
		public bool ChangeNodeNameValue(NodeName NodeNameObject, string NewValue)
		{
			try
			{
				if(NodeNameObject != null)
				{
					NodeNameObject.Value=NewValue;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		//Operations Code
		public Operation SelectOperation(Operations OperationsObject,string Title)
		{
			// Returns the first Operation with this Title, or null. A null container throws
			// because there is no try block.
			Operation Op=(Operation)OperationsObject.SelectSingleNode("Operation[@Title=" + XPathLiteral(Title) + "]");
			if(Op!=null)
				return Op;
			else return null;	
		}
		//Pesticide Code
		public Pesticide SelectPesticide(string Title)
		{
			// Searches only the Pesticide elements stored directly under Root, which the name-only
			// AddPesticide creates, and not those inside Operations.
			Pesticide Pest=(Pesticide)DocumentElement.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(Title) + "]");
			if(Pest!=null)
				return Pest;
			else return null;	
		}
		public Pesticide SelectPesticide(Operation OperationObject)
		{
			// The path is child-only, so Pesticides deeper inside the Operation are not
			// considered.
			XmlNodeList Nodes=OperationObject.SelectNodes("Pesticide");
			// Returns the first Pesticide child. On an empty list the indexer gives null, so the
			// method returns null instead of throwing.
			if(Nodes[0]!=null)
				return (Pesticide)Nodes[0];
			else return null;	
		}
		/// <summary>
		/// Adds a pesticide record under one Operation. The overload below stores an otherwise
		/// identical record directly under Root.
		/// </summary>
		public bool AddPesticide(Operation OperationObject,string Name, string ArabicName, string ActiveIngredient, string ArabicActiveIngredient, string Concentration, string RateOfApplication, string PreHarvestInterval, string Notes)
		{
			try
			{
				Pesticide P=new Pesticide("", "Pesticide", "",this);
				P.English_Name=Name;
				P.Arabic_Name=ArabicName;
				P.Active_Ingredient=ActiveIngredient;
				P.Arabic_Active_Ingredient=ArabicActiveIngredient;
				P.Concentration=Concentration;
				P.RateOfApplication=RateOfApplication;
				P.PreHarvestInterval=PreHarvestInterval;
				P.Notes=Notes;
				// Names are not checked for duplicates. The Operation-level lookups below always
				// act on the first Pesticide with a given Name.
				OperationObject.AppendChild(P);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
        public bool AddPesticide(string Name, string ArabicName, string ActiveIngredient, string ArabicActiveIngredient, string Concentration, string RateOfApplication, string PreHarvestInterval, string Notes)
        {
            try
            {
                Pesticide P = new Pesticide("", "Pesticide", "", this);
                P.English_Name = Name;
                P.Arabic_Name = ArabicName;
                P.Active_Ingredient = ActiveIngredient;
                P.Arabic_Active_Ingredient = ArabicActiveIngredient;
                P.Concentration = Concentration;
                P.RateOfApplication = RateOfApplication;
                P.PreHarvestInterval = PreHarvestInterval;
                P.Notes = Notes;
                // The record is appended to Root next to the Country elements.
                // SelectPesticide(string), DeletePesticide(string) and ReturnAgents() read exactly
                // these root-level records.
                DocumentElement.AppendChild(P);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
		public bool DeletePesticide(Operation OperationObject, string Name)
		{
			try
			{
				// The search is limited to the given Operation's own Pesticide children.
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(Name) + "]");
				if(P != null)
				{
					// Clears the record's attributes and children before detaching it, so a
					// reference kept by the caller is emptied.
					P.RemoveAll();
					P.ParentNode.RemoveChild(P);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
        public bool DeletePesticide(string Name)
        {
            try
            {
                // Only root-level records are searched, so a Pesticide with the same Name inside
                // an Operation is left alone.
                Pesticide P = (Pesticide)DocumentElement.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(Name) + "]");
                if (P != null)
                {
                    P.RemoveAll();
                    P.ParentNode.RemoveChild(P);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }		
		/// <summary>
		/// This method and the six single-field changers after it all find the first Pesticide
		/// child of the Operation by its current Name. Each sets one field and returns false when
		/// nothing matches or when the setter throws.
		/// </summary>
		public bool ChangePesticideName(Operation OperationObject, string PesticideOldName, string PesticideNewName)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideOldName) + "]");
				if(P != null)
				{
					P.English_Name=PesticideNewName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangePesticideArabicName(Operation OperationObject, string PesticideName, string PesticideNewArabicName)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					P.Arabic_Name=PesticideNewArabicName;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		public bool ChangePesticideConcentration(Operation OperationObject, string PesticideName, string PesticideNewConcentration)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					P.Concentration=PesticideNewConcentration;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangePesticideActiveIngredient(Operation OperationObject, string PesticideName, string ActiveIngredient)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					P.Active_Ingredient=ActiveIngredient;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		public bool ChangePesticideArabicActiveIngredient(Operation OperationObject, string PesticideName, string ArabicActiveIngredient)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					P.Arabic_Active_Ingredient=ArabicActiveIngredient;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public bool ChangePesticideRateOfApplication(Operation OperationObject, string PesticideName, string RateOfApplication)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					P.RateOfApplication=RateOfApplication;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		public bool ChangePesticidePreHarvestInterval(Operation OperationObject, string PesticideName, string PreHarvestInterval)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					P.PreHarvestInterval=PreHarvestInterval;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		public bool ChangePesticideNotes(Operation OperationObject, string PesticideName, string Notes)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					P.Notes=Notes;
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
		/// <summary>
		/// Rewrites all eight fields of the first matching pesticide in one call. The record is
		/// found by its current Name, and its English name is then replaced by New_Name.
		/// </summary>
		public bool ChangePesticideObject(Operation OperationObject, string PesticideName, string New_Name, string ArabicName, string ActiveIngredient, string ArabicActiveIngredient, string Concentration, string RateOfApplication, string PreHarvestInterval, string Notes)
		{
			try
			{
				Pesticide P=(Pesticide)OperationObject.SelectSingleNode("Pesticide[@Name=" + XPathLiteral(PesticideName) + "]");
				if(P != null)
				{
					// The setters run in sequence, so if one throws, the fields already assigned
					// stay changed and the method still returns false.
					P.English_Name=New_Name;
					P.Arabic_Name=ArabicName;
					P.Active_Ingredient=ActiveIngredient;
					P.Arabic_Active_Ingredient=ArabicActiveIngredient;
					P.Concentration=Concentration;
					P.RateOfApplication=RateOfApplication;
					P.PreHarvestInterval=PreHarvestInterval;
					P.Notes=Notes;
					
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}		
        /// <summary>
        /// Overload for a Pesticide the caller already holds, whether it sits under an Operation or
        /// under Root. A null Pesticide returns false.
        /// </summary>
        public bool ChangePesticideObject(Pesticide PesticideObject, string Name, string ArabicName, string ActiveIngredient, string ArabicActiveIngredient, string Concentration, string RateOfApplication, string PreHarvestInterval, string Notes)
        {
            try
            {
                if (PesticideObject != null)
                {
                    PesticideObject.English_Name = Name;
                    PesticideObject.Arabic_Name = ArabicName;
                    PesticideObject.Active_Ingredient = ActiveIngredient;
                    PesticideObject.Arabic_Active_Ingredient = ArabicActiveIngredient;
                    PesticideObject.Concentration = Concentration;
                    PesticideObject.RateOfApplication = RateOfApplication;
                    PesticideObject.PreHarvestInterval = PreHarvestInterval;
                    PesticideObject.Notes = Notes;

                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }		
		/// <summary>
		/// Lists the Pesticide children of the Operation, one row each in document order, with
		/// eight columns that follow the AddPesticide parameters.
		/// </summary>
		public DataTable ReturnAgents(Operation OperationObject)
		{
			DataTable D=new DataTable();
			D.Columns.Add("Name");
			D.Columns.Add("ArabicName");
			D.Columns.Add("ActiveIngredient");
			D.Columns.Add("ArabicActiveIngredient");
			D.Columns.Add("Concentration");
			D.Columns.Add("RateOfApplication");
			D.Columns.Add("PreHarvestInterval");
			D.Columns.Add("Notes");
			DataRow DR;
			XmlNodeList Agents=OperationObject.SelectNodes("Pesticide");
			foreach(XmlNode N in Agents)
			{
				DR=D.NewRow();
				// Every Pesticide must carry all eight attributes. A missing one makes the Value
				// access throw, and this method has no catch.
				DR[0]=N.Attributes["Name"].Value;
				DR[1]=N.Attributes["ArabicName"].Value;
				DR[2]=N.Attributes["ActiveIngredient"].Value;
				DR[3]=N.Attributes["ArabicActiveIngredient"].Value;
				DR[4]=N.Attributes["Concentration"].Value;
				DR[5]=N.Attributes["RateOfApplication"].Value;
				DR[6]=N.Attributes["PreHarvestInterval"].Value;
				DR[7]=N.Attributes["Notes"].Value;
				D.Rows.Add(DR);
			}
			return D;	
		}
        /// <summary>
        /// Builds the same eight-column table for the root-level pesticides only. Pesticides nested
        /// inside Operations are left out because the query looks only at children.
        /// </summary>
        public DataTable ReturnAgents()
        {
            DataTable D = new DataTable();
            D.Columns.Add("Name");
            D.Columns.Add("ArabicName");
            D.Columns.Add("ActiveIngredient");
            D.Columns.Add("ArabicActiveIngredient");
            D.Columns.Add("Concentration");
            D.Columns.Add("RateOfApplication");
            D.Columns.Add("PreHarvestInterval");
            D.Columns.Add("Notes");
            DataRow DR;
            XmlNodeList Agents = DocumentElement.SelectNodes("Pesticide");
            foreach (XmlNode N in Agents)
            {
                DR = D.NewRow();
                DR[0] = N.Attributes["Name"].Value;
                DR[1] = N.Attributes["ArabicName"].Value;
                DR[2] = N.Attributes["ActiveIngredient"].Value;
                DR[3] = N.Attributes["ArabicActiveIngredient"].Value;
                DR[4] = N.Attributes["Concentration"].Value;
                DR[5] = N.Attributes["RateOfApplication"].Value;
                DR[6] = N.Attributes["PreHarvestInterval"].Value;
                DR[7] = N.Attributes["Notes"].Value;
                D.Rows.Add(DR);
            }
            return D;
        }
		//PreConditions Code
		public bool AddPreConditions(Operations OperationsObject)
		{
			try
			{
				// PreConditions sits inside an Operations container next to its Operation
				// children. Repeated calls add further containers, and Select and Delete reach
				// only the first.
				PreConditions PreCond=new PreConditions("", "PreConditions", "",OperationsObject.OwnerDocument);
				OperationsObject.AppendChild(PreCond);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public bool DeletePreConditions(Operations OperationsObject)
		{
			try
			{
				PreConditions PreCond=(PreConditions)OperationsObject.SelectSingleNode("PreConditions");
				if(PreCond != null)
				{
					// The container is detached with its Condition children still inside it.
					OperationsObject.RemoveChild(PreCond);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}
		public PreConditions SelectPreConditions(Operations OperationsObject)
		{
			// Returns the first PreConditions child of the container, or null if it has none.
			PreConditions Cond=(PreConditions)OperationsObject.SelectSingleNode("PreConditions");
			if(Cond!=null)
				return Cond;
			else return null;	
		}

		//Condition Code
		public Condition SelectCondition(PreConditions PreConditionObject, string Concept, string Property, string Operator, string Value)
		{
			// A Condition has no single key, so all four attributes must match exactly through
			// four chained predicates, and the first such element is returned. Each value goes
			// through XPathLiteral, so a value containing quotes is still matched literally.
			Condition C=(Condition)PreConditionObject.SelectSingleNode("Condition[@Concept=" + XPathLiteral(Concept) + "][@Property=" + XPathLiteral(Property) + "][@Operator=" + XPathLiteral(Operator) + "][@Value=" + XPathLiteral(Value) + "]");
			if(C!=null)
				return C;
			else return null;	
		}

		public bool AddCondition(PreConditions PreConditionObject, string Cpt, string Prop, string Operator, string Value)
		{
			try
			{
				Condition NewCondition=new Condition("", "Condition", "",PreConditionObject.OwnerDocument);
				NewCondition.Concept=Cpt;
				NewCondition.Property=Prop;
				NewCondition.Operator=Operator;
				NewCondition.Value=Value;
				// Identical conditions can be appended more than once. DeleteCondition then
				// removes one per call, the first in document order.
				PreConditionObject.AppendChild(NewCondition);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public bool DeleteCondition(PreConditions PreConditionObject, string Concept, string Property, string Operator, string Value)
		{
			try
			{
				// Uses the same four-attribute match as SelectCondition, so all four values passed
				// in must be the current ones.
				Condition Cond=(Condition)PreConditionObject.SelectSingleNode("Condition[@Concept=" + XPathLiteral(Concept) + "][@Property=" + XPathLiteral(Property) + "][@Operator=" + XPathLiteral(Operator) + "][@Value=" + XPathLiteral(Value) + "]");
				if(Cond!=null)
				{
					// The Condition is removed directly from the given container, which is where
					// the child-only query found it.
					PreConditionObject.RemoveChild(Cond);
					return true;
				}
				else
					return false;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// These four setters return nothing and have no catch. A null Condition is ignored
		/// silently, but an exception from the setter reaches the caller.
		/// </summary>
		public void ChangeConditionConcept(Condition ConditionObject, string New_Cpt)
		{
			if(ConditionObject!=null)
				ConditionObject.Concept=New_Cpt;
		}

		public void ChangeConditionProperty(Condition ConditionObject, string New_Prop)
		{
			if(ConditionObject!=null)
				ConditionObject.Property=New_Prop;
		}

		public void ChangeConditionOperator(Condition ConditionObject, string New_Operator)
		{
			if(ConditionObject!=null)
				ConditionObject.Operator=New_Operator;
		}

		public void ChangeConditionValue(Condition ConditionObject, string New_Value)
		{
			// Changing any field changes the key that SelectCondition and DeleteCondition match
			// on, so later lookups must use the new values.
			if(ConditionObject!=null)
				ConditionObject.Value=New_Value;
		}
	}
}
