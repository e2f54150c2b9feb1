/*
 * Edits a nested XML plan file: tasks sit under Plan, each task holds a StepList of steps, a step
 * may hold EvalAgent/Rows of Row elements, and a row may hold Columns of Column elements. Each
 * public method first finds its node again by name, using XPath built with xpathLiteral, then
 * reaches deeper levels by child position, and saves the whole data file after each change.
 * Container elements are created on the first add; for rows and columns they are removed again
 * when their last child goes, so the HasChildNodes checks decide whether a level exists. Row and
 * column indexes are positions in document order.
 */
using System;
using System.Xml;

namespace Brabetra.ES
{
	public class RDEditor
	{
		/// <summary>
		/// Plan data that every method reads and saves back to dataFile.
		/// </summary>
		private XmlDocument myDoc ;
		private XmlDocument cptDoc;
		private XmlNode root   ;
		private XmlNode cptRoot;

		/// <summary>
		/// Position fields that each method overwrites before use; they carry no state between
		/// calls.
		/// </summary>
		private XmlNode currStep; 
		private XmlNode currTask; 
		private XmlNode currRow;
		private XmlNode currCol;
		private string ontologyFile;
		private string dataFile;

		public RDEditor(string ontologyF, string dataF)
		{
			ontologyFile = ontologyF;
			dataFile = dataF;
			myDoc = new XmlDocument();
			cptDoc = new XmlDocument();

			// Both files are parsed here, so the constructor throws if either one cannot be
			// loaded.
			myDoc.Load(dataFile);
			cptDoc.Load(ontologyFile);

			root = myDoc.DocumentElement;
			cptRoot = cptDoc.DocumentElement;
		}

		// Builds a quoted XPath string literal for the given value
		private static string xpathLiteral(string value)
		{
			// Null is treated as empty. A value without ' is single-quoted, and one with ' but no
			// " is double-quoted. A value with both uses concat: a'b"c becomes concat('a', "'",
			// 'b"c'), so a name is always read as a literal.
			if (value == null)
				value = "";
			if (value.IndexOf('\'') < 0)
				return "'" + value + "'";
			if (value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}

		#region Members
		/// <summary>
		/// The // path collects tasks from every Plan in document order. currTask is set to the
		/// first task, or null when there are none.
		/// </summary>
		public string [] getAllTasks()
		{
			XmlNodeList tasks = root.SelectNodes("//PS/Special/PlanList/Plan/Task");
			currTask = tasks[0];
			string [] data = new string[tasks.Count];
			for(int i = 0; i<tasks.Count; i++)
			{
				data[i] =  tasks[i].Attributes["Name"].Value.ToString();
			}
			return data;
		}

		/// <summary>
		/// Appends to the first Plan found. Duplicate names are not checked, and later lookups by
		/// name act on the first match.
		/// </summary>
		public void addNewTask( string taskName)
		{
			XmlElement newTask =myDoc.CreateElement("","Task","");
			XmlAttribute taskNameAtt = newTask.SetAttributeNode("Name","");
			// Note Checking for name should be handled before
			taskNameAtt.Value = taskName;

			// Add new Element to the current plan
			XmlNode plan = root.SelectSingleNode("//PS/Special/PlanList/Plan");
			plan.AppendChild(newTask);
			myDoc.Save(dataFile);
		}

		/// <summary>
		/// The task must exist; only the first task named oldName is renamed.
		/// </summary>
		public void updateTask(string oldName, string newName)
		{
			currTask = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " +  xpathLiteral(oldName) + "]");
			currTask.Attributes["Name"].Value = newName;
			myDoc.Save(dataFile);
		}

		public string[] getTaskSteps(string taskName)
		{
			// ChildNodes[0] is taken as the StepList, so it must be the task's first child. An
			// empty array covers both a missing StepList and an empty one.
			currTask = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]");

			// Not before adding step
			if (currTask.HasChildNodes && currTask.ChildNodes[0].HasChildNodes)
			{
				XmlNodeList steps = currTask.ChildNodes[0].ChildNodes; // 0 refers to stepList
				string [] data = new string[steps.Count];
				for(int i =0; i<steps.Count; i++)
					data[i] = steps[i].Attributes["Name"].Value.ToString();
				return data;
			}
			else
			{
				// Before adding 1st step
				return new string[0];
			}
		}
		
		/// <summary>
		/// Removes the task together with its whole subtree of steps, rows and columns.
		/// </summary>
		public void deleteTask(string taskName)
		{
			currTask = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]");
			XmlNode taskList = currTask.ParentNode;
			taskList.RemoveChild(currTask);
			myDoc.Save(dataFile);
		}
		#endregion Members

		#region Steps
		public void deleteStep(string stepName, string taskName)
		{
			
			// Step lookups are scoped to the named task, so two tasks may each hold a step with
			// the same name.
			currStep = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]");
			XmlNode stepList = currStep.ParentNode;
			stepList.RemoveChild(currStep);
			myDoc.Save(dataFile);
		}
		/// <summary>
		/// Renames the step and rewrites Concept and Property in one save; the step must exist and
		/// carry all three attributes.
		/// </summary>
		public void updateStep(string stepOldName, string stepNewName, string stepCpt, string stepProp, string taskName)
		{
			currStep = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepOldName) +"]");
			currStep.Attributes["Name"].Value = stepNewName;
			currStep.Attributes["Concept"].Value = stepCpt;
			currStep.Attributes["Property"].Value = stepProp;
			myDoc.Save(dataFile);
		}

		public void addNewStep(string taskName, string stepName, string stepCpt, string stepProp)
		{
			currTask = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]");

			// Create StepList if not exist
			XmlNode stepList;
			// A task gets its StepList only with its first step; after that, ChildNodes[0] is
			// assumed to be that StepList.
			if (!currTask.HasChildNodes)
			{
				stepList = myDoc.CreateElement("","StepList","");
				currTask.AppendChild(stepList);
			}
			
			XmlElement newStep =myDoc.CreateElement("","Step","");
			XmlAttribute stepAtt = newStep.SetAttributeNode("Name","");
			stepAtt = newStep.SetAttributeNode("Concept","");
			stepAtt = newStep.SetAttributeNode("Property","");
			// Note Checking for name should be handled before
			newStep.Attributes["Name"].Value = stepName;
			newStep.Attributes["Concept"].Value = stepCpt;
			newStep.Attributes["Property"].Value = stepProp;

			// Add new Element to the Task
			currTask.ChildNodes[0].AppendChild(newStep);
			myDoc.Save(dataFile);
		}
		/// <summary>
		/// Returns name, concept and property, in that order.
		/// </summary>
		public string[] getStepData(string stepName, string taskName)
		{
			string[]data = new string[3];
			currStep = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]");

			
			data[0] = currStep.Attributes["Name"].Value.ToString();
			data[1] = currStep.Attributes["Concept"].Value.ToString();
			data[2] = currStep.Attributes["Property"].Value.ToString();
			return data;
		}
		public string [] getStepRows(string stepName, string taskName)
		{
			currStep = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]");
			if(currStep.HasChildNodes)
			{
				// Child 0 of the step is EvalAgent, and its child 0 is Rows. Positions in this
				// array are the rowIndex values that the row and column methods expect.
				int numRows = currStep.ChildNodes[0].ChildNodes[0].ChildNodes.Count;
				string[] data =new string[numRows];
				for(int i = 0; i<numRows; i++)
					data[i] = currStep.ChildNodes[0].ChildNodes[0].ChildNodes[i].Attributes["Result"].Value.ToString();
				return data;
			}
			else
			{
				return new string[0];
			}

		}
		public void addRow(string taskName, string stepName, string rowRes)
		{
			// set current Step
			currStep = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]");
			// On a step's first row, EvalAgent and its Rows are created here; deleteRow removes
			// them again once they are empty.
			if(!currStep.HasChildNodes)
			{
				// create EVA and Rows Nodes
				XmlNode newEvalAgent = myDoc.CreateElement("","EvalAgent","");
				currStep.AppendChild(newEvalAgent); //index = 0 >> evA
				XmlNode newRows = myDoc.CreateElement("","Rows","");
				currStep.ChildNodes[0].AppendChild(newRows); //index = 0 >> Rows in EVA
			}
			XmlElement newRow = myDoc.CreateElement("","Row","");
			XmlAttribute rAtt = newRow.SetAttributeNode("Result","");
			newRow.Attributes["Result"].Value = rowRes;

			currStep.ChildNodes[0].ChildNodes[0].AppendChild(newRow); //index = 0 >> Rows in EVA

			myDoc.Save(dataFile);
		}

		/// <summary>
		/// rowIndex must be a valid position in the order getStepRows returns.
		/// </summary>
		public void updateRow(string taskName, string stepName, int rowIndex, string rowRes)
		{
			// set current Step
			currStep = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]");
			currStep.ChildNodes[0].ChildNodes[0].ChildNodes[rowIndex].Attributes["Result"].Value = rowRes;
			myDoc.Save(dataFile);

		}

		public void deleteRow(string stepName, string taskName, int rowIndex)
		{
			currStep = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]");
			// Rows after the removed one shift down one index. Removing the last row drops the
			// whole EvalAgent, which returns the step to having no children: getStepRows then
			// returns empty, and addRow builds the containers again.
			XmlNode row = currStep.ChildNodes[0].ChildNodes[0].ChildNodes[rowIndex];
			XmlNode rows = currStep.ChildNodes[0].ChildNodes[0];
			// delete Row
			rows.RemoveChild(row);
			// if Empty >> delete EvA
			if(! rows.HasChildNodes)
				currStep.RemoveChild(currStep.ChildNodes[0]);
			myDoc.Save(dataFile);
		}
		#endregion
		
		#region Cols
		/// <summary>
		/// Rows is found by path, so the step must already have rows. A row without a Columns
		/// element counts as zero columns.
		/// </summary>
		public int getColCount(string stepName, string taskName, int rowIndex)
		{
			// set current Step
			
			XmlNode rows = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]/EvalAgent/Rows");
				currRow = rows.ChildNodes[rowIndex];
			if(currRow.HasChildNodes)
				return currRow.ChildNodes[0].ChildNodes.Count;
			else
				return 0;
		}

		/// <summary>
		/// Values come back in attribute order, which for columns made by addCol is Cpt, Prop,
		/// Operator, Value.
		/// </summary>
		public string [] getColByIndex(string stepName, string taskName, int rowIndex, int ColIndex)
		{
			// set current Step
			XmlNode rows = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]/EvalAgent/Rows");
			currRow = rows.ChildNodes[rowIndex];
			XmlNode col = currRow.ChildNodes[0].ChildNodes[ColIndex];
			string [] data = new string[col.Attributes.Count];
			for(int i = 0; i<data.Length; i++)
			{
				data[i] = col.Attributes[i].Value.ToString();
			}
			return data;
		}

		/// <summary>
		/// colData maps by position to Cpt, Prop, Operator and Value, and must hold at most four
		/// values; with fewer, the rest stay empty. A row's Columns element is created with its
		/// first column.
		/// </summary>
		public void addCol(string stepName, string taskName, int rowIndex, string[] colData)
		{
			// set current Step
			XmlNode rows = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]/EvalAgent/Rows");
			currRow = rows.ChildNodes[rowIndex];
			// Columns Not Exist >> create Columns
			if(!currRow.HasChildNodes)
			{
				XmlNode colsTag = myDoc.CreateElement("","Columns","");
				currRow.AppendChild(colsTag); //index = 0 >> Columns in Row
			}
			
			XmlNode  newCol =myDoc.CreateElement("","Column","");
			XmlAttribute colAtt = ((XmlElement)newCol).SetAttributeNode("Cpt","");
			colAtt = ((XmlElement)newCol).SetAttributeNode("Prop","");
			colAtt = ((XmlElement)newCol).SetAttributeNode("Operator","");
			colAtt = ((XmlElement)newCol).SetAttributeNode("Value","");
			
			for(int i = 0; i<colData.Length; i++)
				newCol.Attributes[i].Value = colData[i];

			rows.ChildNodes[rowIndex].ChildNodes[0].AppendChild(newCol);
			myDoc.Save(dataFile);
 
		}
	
		/// <summary>
		/// An out-of-range colIndex returns without saving. The row must already have Columns,
		/// because ChildNodes[0] is read before the range check.
		/// </summary>
		public void updateCol(string stepName, string taskName, int rowIndex, int colIndex, string[] colData)
		{
			// set current Step
			XmlNode rows = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = " + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]/EvalAgent/Rows");
			currRow = rows.ChildNodes[rowIndex];
			// Set Corent Col
			if (colIndex < currRow.ChildNodes[0].ChildNodes.Count) 
				currCol = currRow.ChildNodes[0].ChildNodes[colIndex];
			else
				return;
			for(int i = 0; i<colData.Length; i++)
			{
				currCol.Attributes[i].Value = colData[i];
			}
			myDoc.Save(dataFile);
		}
		
		public void deleteCol(string stepName, string taskName, int rowIndex, int colIndex)
		{
			// set current Step
			XmlNode rows = root.SelectSingleNode("//PS/Special/PlanList/Plan/Task[@Name = "  + xpathLiteral(taskName) + "]/StepList/Step[@Name = " + xpathLiteral(stepName) +"]/EvalAgent/Rows");
			currRow = rows.ChildNodes[rowIndex];

			// Set Corent Col
			if (colIndex < currRow.ChildNodes[0].ChildNodes.Count) 
				currCol = currRow.ChildNodes[0].ChildNodes[colIndex];
			else
				return;

			currRow.ChildNodes[0].RemoveChild(currCol);
			// Dropping Columns when its last Column goes makes getColCount return 0 and lets
			// addCol create Columns again.
			if (currRow.ChildNodes[0].ChildNodes.Count == 0)
			{
				currRow.RemoveChild(currRow.ChildNodes[0]);
			}
			myDoc.Save(dataFile);
		}
		#endregion
	}
}
