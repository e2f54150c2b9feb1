/*
 * Infers the value of one concept/property in working memory from a decision table under
 * EvalAgent/Rows/Row. EvalauteResult finds the first row whose conditions all hold, logs the step
 * with its plan and task names in the document's explaining memory, and writes the row's result
 * into the matching working-memory slot, creating the slot when absent. The condition methods
 * mirror those in Plan but work on this step's rows. "Common" means present in every row, and the
 * Contain methods return 1 found, 0 not found, 2 empty table, and 3 on exception.
 */
using System;
using System.Data;
using System.Xml;

using Brabetra.ES.WorkingMemory;
using AESGTExplainer;

namespace Brabetra.ES.RoutineDesign
{
    public class Step : System.Xml.XmlElement
    {

        public string StepName
        {
            get { return base.GetAttribute("Name"); }
            set { base.SetAttribute("Name", value); }
        }

        public string StepConcept
        {
            get { return base.GetAttribute("Concept"); }
            set { base.SetAttribute("Concept", value); }
        }

        public string StepProperty
        {
            get { return base.GetAttribute("Property"); }
            set { base.SetAttribute("Property", value); }
        }

        public string StepParent
        {
            get { return base.GetAttribute("Parent"); }
            set { base.SetAttribute("Parent", value); }
        }

        public string Arabic_Name
        {
            get { return base.GetAttribute("ArabicName"); }
            set { base.SetAttribute("ArabicName", value); }
        }

        /// <summary>
        /// Each Step gets its own instance here. EvalauteResult writes to the document's
        /// ExplainingMemoryObject instead.
        /// </summary>
        public ExplainingMemory ExplainingMemoryObject = new ExplainingMemory();


       

        internal Step(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }


        /// <summary>
        /// Rows come from the EvalAgent child. Returns null when there are none.
        /// </summary>
        public Row[] GetRows()
        {
            Row[] set = null;

            System.Xml.XmlNodeList list = this.SelectNodes("EvalAgent/Rows/Row");

            if (list.Count > 0)
            {
                set = new Row[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    set[i] = (Row)list[i];
                }
            }
            return set;
        }

        /// <summary>
        /// Only the first matching row is applied. If no row matches, neither memory changes.
        /// </summary>
        public void EvalauteResult()
        {
            Row[] rows = GetRows();

            if (rows != null)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    if (rows[i].Evaluate())
                    {
                        // Assumes the step sits two levels below a Task and three below a Plan.
                        // Other nesting makes these casts throw, and nothing here catches it.
                        string planName = ((Plan)(this.ParentNode.ParentNode.ParentNode)).Plan_Name;
                        string planArName = ((Plan)(this.ParentNode.ParentNode.ParentNode)).Arabic_Name;

                        string taskName = ((Task)(this.ParentNode.ParentNode)).Task_Name;
                        string taskArName = ((Task)(this.ParentNode.ParentNode)).Arabic_Name;


                        string StepName = this.StepName;
                        string StepArName = this.Arabic_Name;

                        string Result = rows[i].RowResult;
                        string ResultarInfo = rows[i].ArabicRowResult;

                        // The property type is looked up only so that a newly created slot gets
                        // the right type.
                        string Type = ((RoutineDesign)this.OwnerDocument).OnEd.GetProperty(this.StepConcept, this.StepProperty).Type;


                        ((RoutineDesign)this.OwnerDocument).ExplainingMemoryObject.InsertWorkingStep(planName, taskName,StepName,Result,  this.StepConcept, this.StepProperty,
                                    planArName, taskArName,StepArName,ResultarInfo, i.ToString());



                        // An existing slot is overwritten. Otherwise a slot is created with empty
                        // extra fields. Either way the value is marked as coming from "Reasoning".
                        WMSlot slot = ((RoutineDesign)this.OwnerDocument).WMDocObj.FindSlot(StepConcept, StepProperty);

                        if (slot != null)
                        {
                            slot.SetValue(Result, ResultarInfo);
                            slot.SetValueSource("Reasoning");
                        }

                        else
                        {
                            slot = ((RoutineDesign)this.OwnerDocument).WMDocObj.NewWMSlot(StepConcept, StepProperty, Type, "", "");
                            slot.SetValue(Result, ResultarInfo);
                            slot.SetValueSource("Reasoning");

                        }
                        return;

                       
                    }
                }
            }
        }


        /// <summary>
        /// Keeps conditions that each row contains, using Row.ContainCondition's trimmed match.
        /// Unlike Plan's version, the result is not re-sorted.
        /// </summary>
        public DataTable GetCommonConditions()
        {

            DataTable coditions = GetConditions();

            if (coditions.Rows.Count > 0)
            {

                Row[] rows = GetRows();

                if (rows != null)
                {

                    // Backwards iteration keeps RemoveAt from skipping rows.
                    for (int i = coditions.Rows.Count - 1; i >= 0; i--)
                    {
                        int commonCoditionNo = 0;

                        for (int j = 0; j < rows.Length; j++)
                        {
                            int ret = rows[j].ContainCondition(coditions.Rows[i]["Concept"].ToString(), coditions.Rows[i]["Property"].ToString(), coditions.Rows[i]["Operator"].ToString(), coditions.Rows[i]["Value"].ToString());
                            if (ret == 1)
                            {
                                commonCoditionNo++;
                            }
                        }

                        // With 4 rows, a condition found in all 4 is kept and marked "True"; one
                        // found in 3 is dropped.
                        if (commonCoditionNo == rows.Length)
                        {
                            coditions.Rows[i]["Common"] = "True";
                        }
                        else
                        {
                            coditions.Rows.RemoveAt(i);
                        }
                    }
                }
            }
            return coditions;
        }


        /// <summary>
        /// The table is named "CommonCoditions", but it holds all distinct conditions of the step
        /// with Common left empty.
        /// </summary>
        public DataTable GetConditions()
        {

            DataColumn[] PriamryKeyArray = new DataColumn[4];

            DataTable coditions = new DataTable("CommonCoditions");
            coditions.Columns.Add("Concept");
            coditions.Columns.Add("Property");
            coditions.Columns.Add("Operator");
            coditions.Columns.Add("Value");
            coditions.Columns.Add("Common");

            PriamryKeyArray[0] = coditions.Columns[0];
            PriamryKeyArray[1] = coditions.Columns[1];
            PriamryKeyArray[2] = coditions.Columns[2];
            PriamryKeyArray[3] = coditions.Columns[3];

            coditions.PrimaryKey = PriamryKeyArray;

            Row[] rows = this.GetRows();

            if (rows != null)
            {


                for (int i = 0; i < rows.Length; i++)
                {
                    Column[] colmn = rows[i].GetColumns();

                    if (colmn != null)
                    {
                        for (int j = 0; j < colmn.Length; j++)
                        {
                            DataRow newRow = coditions.NewRow();

                            newRow[0] = colmn[j].Cpt;
                            newRow[1] = colmn[j].Prop;
                            newRow[2] = colmn[j].Operator;
                            newRow[3] = colmn[j].Value;
                            newRow["Common"] = "";

                            // The four-column key rejects repeats, and the empty catch below keeps
                            // only the first copy.
                            try
                            {
                                coditions.Rows.Add(newRow);
                            }
                            catch (Exception)
                            {
                                //key is unique
                            }
                        }
                    }

                }
            }
            return coditions;
        }



        /// <summary>
        /// Searches only the conditions common to every row, so 2 also means the rows share no
        /// condition.
        /// </summary>
        public int ContainCondition(string ConceptName, string PropertyName, string Operator, string Valuestr)
        {

            try
            {
                DataTable coditions = GetCommonConditions();

                if (coditions.Rows.Count > 0)
                {
                    string[] PK = new string[4];
                    PK[0] = ConceptName;
                    PK[1] = PropertyName;
                    PK[2] = Operator;
                    PK[3] = Valuestr;
                    if (coditions.Rows.Find(PK) != null)
                        return 1;

                }
                else
                    return 2; //step has no rows 

            }
            catch (Exception)
            {

                return 3; //error
            }

            return 0;
        }

        /// <summary>
        /// Searches pairs common to every row, so 2 also covers a step whose rows share no pair.
        /// </summary>
        public int ContainConceptPropertyCom(string ConceptName, string PropertyName)
        {

            try
            {
                DataTable coditions = GetCommonConceptProperties();

                if (coditions.Rows.Count > 0)
                {
                    string[] PK = new string[2];
                    PK[0] = ConceptName;
                    PK[1] = PropertyName;
                    if (coditions.Rows.Find(PK) != null)
                        return 1;

                }
                else
                    return 2; //step has no rows 

            }
            catch (Exception)
            {

                return 3; //error
            }

            return 0;
        }


        /// <summary>
        /// Searches every distinct pair across the rows, whatever operator or value they use.
        /// </summary>
        public int ContainConceptProperty(string ConceptName, string PropertyName)
        {

            try
            {
                DataTable coditions = GetConceptProperties();

                if (coditions.Rows.Count > 0)
                {
                    string[] PK = new string[2];
                    PK[0] = ConceptName;
                    PK[1] = PropertyName;
                    if (coditions.Rows.Find(PK) != null)
                        return 1;

                }
                else
                    return 2; //step has no rows 

            }
            catch (Exception)
            {

                return 3; //error
            }

            return 0;
        }


        /// <summary>
        /// Keeps a concept/property pair only when each row's ContainConceptProperty returns 1.
        /// </summary>
        public DataTable GetCommonConceptProperties()
        {

            DataTable coditions = GetConceptProperties();
          

            if (coditions.Rows.Count > 0)
            {

                Row[] rows = GetRows();

                if (rows != null)
                {

                    for (int i = coditions.Rows.Count - 1; i >= 0; i--)
                    {
                        int commonCoditionNo = 0;

                        for (int j = 0; j < rows.Length; j++)
                        {
                            int ret = rows[j].ContainConceptProperty(coditions.Rows[i]["Concept"].ToString(), coditions.Rows[i]["Property"].ToString());
                            if (ret == 1)
                            {
                                commonCoditionNo++;
                            }
                        }

                        if (commonCoditionNo == rows.Length)
                        {
                            coditions.Rows[i]["Common"] = "True";
                        }
                        else
                        {
                            coditions.Rows.RemoveAt(i);
                        }
                    }
                }
            }

            return coditions;
        }

        /// <summary>
        /// Distinct concept/property pairs across all columns of all rows, in the order they are
        /// first met.
        /// </summary>
        public DataTable GetConceptProperties()
        {

            DataColumn[] PriamryKeyArray = new DataColumn[2];

            DataTable coditions = new DataTable("ConceptProperties");
            coditions.Columns.Add("Concept");
            coditions.Columns.Add("Property");
            coditions.Columns.Add("Common");

            PriamryKeyArray[0] = coditions.Columns[0];
            PriamryKeyArray[1] = coditions.Columns[1];
            

            coditions.PrimaryKey = PriamryKeyArray;

            Row[] rows = this.GetRows();

            if (rows != null)
            {


                for (int i = 0; i < rows.Length; i++)
                {
                    Column[] colmn = rows[i].GetColumns();

                    if (colmn != null)
                    {
                        for (int j = 0; j < colmn.Length; j++)
                        {
                            DataRow newRow = coditions.NewRow();

                            newRow[0] = colmn[j].Cpt;
                            newRow[1] = colmn[j].Prop;
                            newRow["Common"] = "";

                            try
                            {
                                coditions.Rows.Add(newRow);
                            }
                            catch (Exception)
                            {
                                //key is unique
                            }
                        }
                    }

                }
            }
            return coditions;
        }



    }
}
