/*
 * Ranks and runs the tasks of one plan, and builds the condition tables used to compare tasks.
 * SetRank evaluates the plan's Sponsor child to set Rank, with "Perfect" when there is no sponsor.
 * Excecute ranks each Task child and runs only those ranked "Perfect". The condition methods
 * gather each task's conditions into a DataTable keyed on Concept, Property, Operator and Value,
 * or on Concept and Property. The primary key silently drops duplicates, and the "Common" variants
 * keep only rows that every task reports. The explaining memory is stored on the owning
 * RoutineDesign document and shared by all its nodes.
 */
using System;
using System.Data;
using System.Xml;
using AESGTExplainer;

namespace Brabetra.ES.RoutineDesign
{
    public class Plan : System.Xml.XmlElement
    {
        /// <summary>
        /// Stays -1 until SetRank copies the value the sponsor reports.
        /// </summary>
        private int _PlanSponsorMatchedRow = -1;

        public int PlanSponsorMatchedRow
        {
            get { return _PlanSponsorMatchedRow; }
        }
       

        public string Plan_Name
        {
            get { return base.GetAttribute("Name"); }
            set { base.SetAttribute("Name", value); }
        }

        public string Plan_Rank
        {
            get { return base.GetAttribute("Rank"); }
            set { base.SetAttribute("Rank", value); }
        }
        public string Arabic_Name
        {
            get { return base.GetAttribute("ArabicName"); }
            set { base.SetAttribute("ArabicName", value); }
        }
        


        internal Plan(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }

        public Sponsor GetSponsor()
        {
            // First Sponsor child, or null when there is none. The cast succeeds only if the
            // document created that node as a Sponsor.
            return (Sponsor)(this.SelectSingleNode("Sponsor"));
        }


        public ExplainingMemory GetExplainingMemory()
        {
            // The explaining memory belongs to the owning document, so a set here is seen by every
            // Plan, Special, Sponsor and Step in that document.
            return ((RoutineDesign)this.OwnerDocument).ExplainingMemoryObject;
        }


        public void SetExplainingMemory(ExplainingMemory ExplainingMemoryObj)
        {
           ((RoutineDesign)this.OwnerDocument).ExplainingMemoryObject = ExplainingMemoryObj;
        }

        /// <summary>
        /// Clears each task's rank before asking it to rank itself, so no rank from an earlier pass
        /// survives. Returns tasks in document order, or null when the plan has no Task children.
        /// </summary>
        public Task[] GetRankingTaskList()
        {
            Task[] set = null;

            System.Xml.XmlNodeList list = this.SelectNodes("Task");

            if (list.Count > 0)
            {
                set = new Task[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    ((Task)list[i]).Task_Rank = "";
                    set[i] = (Task)list[i];
                    set[i].SetRank();

                }
                return set;
            }
            else
                return null;
        }

        /// <summary>
        /// Like GetRankingTaskList but leaves ranks untouched. Returns null, not an empty array,
        /// when there are no Task children.
        /// </summary>
        public Task[] GetTasks()
        {
            Task[] set;

            System.Xml.XmlNodeList list = this.SelectNodes("Task");

            if (list.Count > 0)
            {
                set = new Task[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    set[i] = (Task)list[i];
                }
            }
            else
            {
                set = null;
            }
            return set;
        }


        /// <summary>
        /// A plan with a Sponsor takes the sponsor's Result as its rank. If no sponsor row matches,
        /// that Result keeps whatever value it already had. A plan without a Sponsor is always
        /// "Perfect".
        /// </summary>
        public void SetRank()
        {

            Sponsor _sponsor = GetSponsor();
            if (_sponsor != null)
            {
                _sponsor.EvalauteResult();
                Plan_Rank = _sponsor.Result;

                _PlanSponsorMatchedRow = _sponsor.PlanSponsorMatchedRow;
            }
            else
            {
                Plan_Rank = "Perfect";
            }
            
        }

        /// <summary>
        /// Ranking happens inside GetRankingTaskList, so ranks are recomputed on each call. Tasks
        /// run in document order. A plan with no tasks, or no "Perfect" ones, does nothing.
        /// </summary>
        public void Excecute()
        {

            //1.get all ranked tasks
           Task[] _tasks = GetRankingTaskList();

            if (_tasks != null)
            {
                
                string perfectRank = "Perfect";

                //2.excute 'perfect' tasks
                for (int i = 0; i < _tasks.Length; i++)
                {
                    if (_tasks[i].Task_Rank == perfectRank)
                    {
                        _tasks[i].Execute();
                    }
                }

           

            }

            
        }



        /// <summary>
        /// Builds the distinct conditions used by any task, sorted by concept then property. The
        /// "Common" column is left empty here.
        /// </summary>
        public DataTable GetConditions()
        {

            DataColumn[] PriamryKeyArray = new DataColumn[4];

            DataTable coditions = new DataTable("Coditions");
            coditions.Columns.Add("Concept");
            coditions.Columns.Add("Property");
            coditions.Columns.Add("Operator");
            coditions.Columns.Add("Value");
            coditions.Columns.Add("Common");

            PriamryKeyArray[0] = coditions.Columns[0];
            PriamryKeyArray[1] = coditions.Columns[1];
            PriamryKeyArray[2] = coditions.Columns[2];
            PriamryKeyArray[3] = coditions.Columns[3];

            // The four-column key makes Rows.Add throw on a repeated condition. The empty catch
            // below relies on that to deduplicate.
            coditions.PrimaryKey = PriamryKeyArray;

         
            Task[] tasks = this.GetTasks();

           

            if (tasks != null)
            {
                for (int i = 0; i < tasks.Length; i++)
                {
                    // The first four columns of each task's table are copied by position, so their
                    // order must be concept, property, operator and value.
                    DataTable taskConds = tasks[i].GetTaskConditions();

                    if (taskConds.Rows.Count > 0)
                    {
                        for (int j = 0; j < taskConds.Rows.Count; j++)
                        {

                            DataRow newRow = coditions.NewRow();

                           
                            newRow[0] = taskConds.Rows[j][0];
                            newRow[1] = taskConds.Rows[j][1];
                            newRow[2] = taskConds.Rows[j][2];
                            newRow[3] = taskConds.Rows[j][3];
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
            DataView view = new DataView(coditions);
            view.Sort = "Concept,Property";

            view.Table.PrimaryKey = PriamryKeyArray;

            // DataView.ToTable does not carry the primary key, so the sorted copy gets its own key
            // next. Rows.Find in ContainCondition needs it.
            DataTable sorted = view.ToTable();
            sorted.PrimaryKey = new DataColumn[] { sorted.Columns[0], sorted.Columns[1], sorted.Columns[2], sorted.Columns[3] };
            return sorted;
        }

        /// <summary>
        /// Keeps a condition only if every task reports it through Task.ContainCondition returning
        /// 1. Kept rows get "True" in Common.
        /// </summary>
        public DataTable GetCommonConditions()
        {

            DataTable coditions = GetConditions();
            DataColumn[] PriamryKeyArray = new DataColumn[4];

            if (coditions.Rows.Count > 0)
            {

                Task[] tasks = this.GetTasks();

                if (tasks != null)
                {

                    // Iterates backwards so RemoveAt does not shift rows that are still to be
                    // checked.
                    for (int i = coditions.Rows.Count - 1; i >= 0; i--)
                    {
                        int commonCoditionNo = 0;

                        for (int j = 0; j < tasks.Length; j++)
                        {
                            int ret = tasks[j].ContainCondition(coditions.Rows[i]["Concept"].ToString(),coditions.Rows[i]["Property"].ToString(),coditions.Rows[i]["Operator"].ToString(),coditions.Rows[i]["Value"].ToString() );
                            if ( ret == 1)
                            {
                                commonCoditionNo++;
                            }
                        }

                        // With 3 tasks, a condition found in only 2 gives a count of 2, not 3, and
                        // is removed.
                        if (commonCoditionNo == tasks.Length)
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

            DataView view = new DataView(coditions);
            view.Sort = "Concept,Property";
            view.Table.PrimaryKey = coditions.PrimaryKey;

            DataTable sorted = view.ToTable();
            sorted.PrimaryKey = new DataColumn[] { sorted.Columns[0], sorted.Columns[1], sorted.Columns[2], sorted.Columns[3] };
            return sorted;
        }

        /// <summary>
        /// Result codes: 1 when the exact condition occurs in any task, 0 when it does not, 2 when
        /// the plan has no conditions at all, and 3 when building or searching the table throws.
        /// </summary>
        public int ContainCondition(string ConceptName, string PropertyName, string Operator, string Valuestr)
        {

            try
            {
                DataTable coditions = GetConditions();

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
                    return 2; //plan has no rows 

            }
            catch (Exception)
            {

                return 3; 
            }

            return 0;
        }



        /// <summary>
        /// Same codes as ContainCondition, but it searches only concept/property pairs that every
        /// task shares. So 2 also covers a plan whose tasks share no pair.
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
                    return 2; //plan has no rows 

            }
            catch (Exception)
            {

                return 3; 
            }

            return 0;
        }



        /// <summary>
        /// Same codes as ContainCondition, searching the distinct concept/property pairs of all
        /// tasks regardless of operator and value.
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
                    return 2; //plan has no rows 

            }
            catch (Exception)
            {

                return 3; 
            }

            return 0;
        }





        /// <summary>
        /// Keeps a concept/property pair only when each task's ContainConceptPropertyCom returns 1.
        /// The result keeps the sorted order and key of GetConceptProperties.
        /// </summary>
        public DataTable GetCommonConceptProperties()
        {

            DataTable coditions = GetConceptProperties();
            DataColumn[] PriamryKeyArray = new DataColumn[2];

            if (coditions.Rows.Count > 0)
            {

                Task[] tasks = this.GetTasks();

                if (tasks != null)
                {

                    for (int i = coditions.Rows.Count - 1; i >= 0; i--)
                    {
                        int commonCoditionNo = 0;

                        for (int j = 0; j < tasks.Length; j++)
                        {
                            int ret = tasks[j].ContainConceptPropertyCom(coditions.Rows[i]["Concept"].ToString(), coditions.Rows[i]["Property"].ToString());
                            if (ret == 1)
                            {
                                commonCoditionNo++;
                            }
                        }

                        if (commonCoditionNo == tasks.Length)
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
        /// Distinct concept/property pairs across all task conditions. The two-column key collapses
        /// rows that differ only in operator or value.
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


            Task[] tasks = this.GetTasks();



            if (tasks != null)
            {
                for (int i = 0; i < tasks.Length; i++)
                {
                    DataTable taskConds = tasks[i].GetTaskConditions();

                    if (taskConds.Rows.Count > 0)
                    {
                        for (int j = 0; j < taskConds.Rows.Count; j++)
                        {

                            DataRow newRow = coditions.NewRow();


                            newRow[0] = taskConds.Rows[j][0];
                            newRow[1] = taskConds.Rows[j][1];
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
            DataView view = new DataView(coditions);
            view.Sort = "Concept,Property";

            // Swaps the view's table for its sorted copy, then keys that copy on concept and
            // property so Rows.Find works on the returned table.
            view.Table = view.ToTable();

            PriamryKeyArray[0] = view.Table.Columns[0];
            PriamryKeyArray[1] = view.Table.Columns[1];

            view.Table.PrimaryKey = PriamryKeyArray;

            return view.Table;
        }


    }

}
