/*
 * Wraps a Task element of a routine-design XML document, exposing its Name, Rank and ArabicName
 * attributes and working over its StepList/Step children. GetSteps feeds Execute, which evaluates
 * each Step. It also feeds four lazily built DataTables: all step conditions, all Concept/Property
 * pairs, and the subsets of each shared by every step. Each table is cached in a field and rebuilt
 * only while it has no rows. The Contain* methods search these tables by primary key and report
 * the outcome as integer codes.
 */
using System;
using System.Xml;
using System.Data;

namespace Brabetra.ES.RoutineDesign
{
	/// <summary>
	/// Summary description for Task.
	/// </summary>
    public class Task : XmlElement
    {
        #region properties

        /// <summary>
        /// Starts at -1 and is exposed read-only through TaskSponsorMatchedRow; nothing in this
        /// class changes it.
        /// </summary>
        private int _TaskSponsorMatchedRow = -1;
        public int TaskSponsorMatchedRow
        {
          get 
          {
              return _TaskSponsorMatchedRow;
          }
        }

        public string Task_Name
        {
            get
            {
                return GetAttribute("Name");
            }
            set
            {
                SetAttribute("Name", value);
            }
        }
        public string Task_Rank
        {
            get
            {
                return GetAttribute("Rank");
            }
            set
            {
                SetAttribute("Rank", value);
            }
        }
        public string Arabic_Name
        {
            get
            {
                return GetAttribute("ArabicName");
            }
            set
            {
                SetAttribute("ArabicName", value);
            }
        } 
        #endregion properties

        /// <summary>
        /// Caches for the four condition tables. A table with rows is reused; an empty one is
        /// rebuilt on the next request.
        /// </summary>
        private DataTable Conditionstb = new DataTable("TaskCoditions");
        private DataTable CommonConditionstb = new DataTable("CommonCoditions");
        private DataTable ConceptPropertiestb = new DataTable("ConceptProperties");
        private DataTable CommonConceptPropertiestb = new DataTable("CommonConceptProperties");
        /// <summary>
        /// Matches XmlElement's constructor, and being internal, only code in this assembly can
        /// create a Task for a document.
        /// </summary>
        internal Task(String prefix, String lname, String nsuri, XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }

        // Select the Sponsor Node using the Select Single node method.
        public Sponsor GetSponsor()
        {
            // The cast succeeds only if the owning document created the Sponsor child as a Sponsor
            // instance. Returns null when there is no Sponsor child.
            return (Sponsor)SelectSingleNode("Sponsor");
        }
        //=============================================================================
        // The rank is set only to tasks which contain sponsors. Tasks without sponsors
        // are also mean that their rank is perfect.
        public void SetRank()
        {
            Sponsor s = GetSponsor();
            if (s != null)
            {
                // Result is read after EvalauteResult, so the rank reflects the evaluation just
                // run.
                s.EvalauteResult();
                Task_Rank = s.Result;
            }
            else
            {
                Task_Rank = "Perfect";
            }
        }
        //=============================================================================
        // Select list of process and assign them to Step[] array.
        // 
        public Step[] GetSteps()
        {
            Step[] stps;
            XmlNodeList NL = SelectNodes("StepList/Step");
            // Returns null rather than an empty array when the task has no steps, so every caller
            // here checks for null before looping.
            if (NL.Count > 0)
            {
                stps = new Step[NL.Count];
                for (int i = 0; i < NL.Count; i++)
                {
                    stps[i] = (Step)NL[i];
                }
            }
            else
            {
                stps = null;
            }
            return stps;
        }
        //=============================================================================
        public void Execute()
        {
            Step[] p = GetSteps();
            if (p != null)
            {
                for (int i = 0; i < p.Length; i++)
                    p[i].EvalauteResult();
            }
        }
        //=============================================================================
        // Cat the conditions in all processes of this task
        public DataTable GetTaskConditions()
        {
            // Cached: a table with rows is returned as is. One left empty, such as a task with no
            // steps, is rebuilt on every call.
            if (Conditionstb.Rows.Count > 0) return Conditionstb;

            DataRow nr;
            DataColumn[] Key = new DataColumn[4];
            if (Conditionstb.Columns.Count == 0)
            {
                Conditionstb.Columns.Add("Concept");
                Conditionstb.Columns.Add("Property");
                Conditionstb.Columns.Add("Operator");
                Conditionstb.Columns.Add("Value");
                Conditionstb.Columns.Add("Common");
            }
            // The key over Concept, Property, Operator and Value makes Rows.Add reject a condition
            // another step already supplied. Swallowing that exception below is what drops the
            // duplicate.
            if (Conditionstb.PrimaryKey.Length == 0)
            {
                Key[0] = Conditionstb.Columns[0];
                Key[1] = Conditionstb.Columns[1];
                Key[2] = Conditionstb.Columns[2];
                Key[3] = Conditionstb.Columns[3];
                Conditionstb.PrimaryKey = Key;
            }
            Step[] p = GetSteps();
            if (p != null)
            {
                for (int i = 0; i < p.Length; i++)
                {
                    // Step conditions are read by position: Concept, Property, Operator and Value
                    // in the first four columns.
                    DataTable tb = p[i].GetConditions();
                    if (tb.Rows.Count > 0)
                    {
                        for (int j = 0; j < tb.Rows.Count; j++)
                        {
                            nr = Conditionstb.NewRow();
                            nr[0] = tb.Rows[j][0]; //Concept
                            nr[1] = tb.Rows[j][1]; //Prop
                            nr[2] = tb.Rows[j][2]; //Operator
                            nr[3] = tb.Rows[j][3]; //Value
                            nr[4] = "";            //Common
                            try
                            {
                                Conditionstb.Rows.Add(nr);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
            //Sort the Table
            DataView dv = new DataView(Conditionstb);
            dv.Sort = "Concept,Property";
            // ToTable gives a new sorted table, so the key is set again on it. ContainCondition
            // relies on that key for Rows.Find.
            Conditionstb = dv.ToTable();
            Key[0] = Conditionstb.Columns[0];
            Key[1] = Conditionstb.Columns[1];
            Key[2] = Conditionstb.Columns[2];
            Key[3] = Conditionstb.Columns[3];
            Conditionstb.PrimaryKey = Key; //Find the duplcate values in task conditions ,
            return Conditionstb;
        }

        /// <summary>
        /// Keeps only the conditions every step contains and marks them Common = True; for example,
        /// with three steps a condition found in two is removed. Rows are visited from last to
        /// first so RemoveAt does not shift rows not yet checked. A non-empty result is cached.
        /// </summary>
        public DataTable GetCommonConditions()
        {

            if (CommonConditionstb.Rows.Count > 0) return CommonConditionstb;
            if (Conditionstb.Rows.Count == 0)
            {
                // Filters a copy, so Conditionstb itself keeps every condition. The full table is
                // built first when it is still empty.
                CommonConditionstb = GetTaskConditions().Copy();
            }
            else
            {
                CommonConditionstb = Conditionstb.Copy();
            }
            if (CommonConditionstb.Rows.Count > 0)
            {
                //Find common conditions
                Step[] p = GetSteps();
                if (p != null)
                {
                    //against each condition
                    for (int i = CommonConditionstb.Rows.Count - 1; i >= 0; i--)//Rows of table of conditions
                    {
                        //against each process
                        int countEachCondition = 0;
                        for (int j = 0; j < p.Length; j++)
                        {
                            int b = p[j].ContainCondition(CommonConditionstb.Rows[i][0].ToString(),
                                CommonConditionstb.Rows[i][1].ToString(),
                                CommonConditionstb.Rows[i][2].ToString(),
                                CommonConditionstb.Rows[i][3].ToString());
                            if (b == 1) countEachCondition++;
                        }
                        if (countEachCondition == p.Length)
                            CommonConditionstb.Rows[i][4] = "True";
                        else
                            CommonConditionstb.Rows.RemoveAt(i);
                    }
                }
            }
            return CommonConditionstb;
        }
        //==============================================================================
        //Primart key is (concept, property,operator,value)
        public int ContainCondition(string ConceptName, string PropertyName, string Operator, string Valuestr)
        {
            try
            {
                if (Conditionstb.Rows.Count == 0)
                {
                    GetTaskConditions();
                }
                if (Conditionstb.Rows.Count > 0)
                {
                    String[] KeyValues = new String[4];
                    KeyValues[0] = ConceptName;
                    KeyValues[1] = PropertyName;
                    KeyValues[2] = Operator;
                    KeyValues[3] = Valuestr;
                    DataRow fr = Conditionstb.Rows.Find(KeyValues);
                    if (fr != null)
                        return 1;
                }
                else
                    return 2;
            }
            catch (Exception ex)
            { return 3; }
            return 0;
        }
        //==============================================================================
        //PrimaryKey is (Concept,Property)
        public int ContainConceptPropertyCom(string ConceptName,string PropertyName)
        {
            try
            {
                if (CommonConceptPropertiestb.Rows.Count == 0)
                {
                    GetCommonConceptProperties();
                }
                if (CommonConceptPropertiestb.Rows.Count > 0)
                {
                    String[] KeyValues = new String[2];
                    KeyValues[0] = ConceptName;
                    KeyValues[1] = PropertyName;

                    DataRow fr = CommonConceptPropertiestb.Rows.Find(KeyValues);
                    if (fr != null)
                        return 1;
                }
                else
                    return 2;
            }
            catch (Exception ex)
            { return 3; }
            return 0;
        }
        //==============================================================================
        //PrimaryKey is (Concept,Property)
        public int ContainConceptProperty(string ConceptName, string PropertyName)
        {
            try
            {
                if (ConceptPropertiestb.Rows.Count == 0)
                {
                    GetConceptProperties();
                }
                if (ConceptPropertiestb.Rows.Count > 0)
                {
                    String[] KeyValues = new String[2];
                    KeyValues[0] = ConceptName;
                    KeyValues[1] = PropertyName;
                    DataRow fr = ConceptPropertiestb.Rows.Find(KeyValues);
                    if (fr != null)
                        return 1;
                }
                else
                    return 2;
            }
            catch (Exception ex)
            { return 3; }
            return 0;
        }

        /// <summary>
        /// Keeps the pairs for which every step's ContainConceptPropertyCom returns 1, marks them
        /// Common = True in column 2, and removes the rest. Rows are walked backwards for the same
        /// reason as in GetCommonConditions. The copy is taken from ConceptPropertiestb, which is
        /// built first if empty.
        /// </summary>
        public DataTable GetCommonConceptProperties()
        {

            if (CommonConceptPropertiestb.Rows.Count > 0) return CommonConceptPropertiestb;
            if (ConceptPropertiestb.Rows.Count == 0)
            {
                GetConceptProperties();
            }
            CommonConceptPropertiestb = ConceptPropertiestb.Copy();
            if (CommonConceptPropertiestb.Rows.Count > 0)
            {
                //Find common conditions
                Step[] p = GetSteps();
                if (p != null)
                {
                    //against each condition
                    for (int i = CommonConceptPropertiestb.Rows.Count - 1; i >= 0; i--)//Rows of table of conditions
                    {
                        //against each process
                        int countEachConceptProp = 0;
                        for (int j = 0; j < p.Length; j++)
                        {
                            int b = p[j].ContainConceptPropertyCom(CommonConceptPropertiestb.Rows[i][0].ToString(),
                                CommonConceptPropertiestb.Rows[i][1].ToString()
                               );
                            if (b == 1) countEachConceptProp++;
                        }
                        if (countEachConceptProp == p.Length)
                            CommonConceptPropertiestb.Rows[i][2] = "True";
                        else
                            CommonConceptPropertiestb.Rows.RemoveAt(i);
                    }
                }
            }
            return CommonConceptPropertiestb;
        }

        /// <summary>
        /// Gathers distinct (Concept, Property) pairs from every step's conditions, ignoring
        /// operator and value. A pair used with two different operators in different steps
        /// therefore yields one row, because the two-column key rejects the repeat.
        /// </summary>
        public DataTable GetConceptProperties()
        {
            if (ConceptPropertiestb.Rows.Count > 0) return ConceptPropertiestb;

            DataRow nr;
            DataColumn[] Key = new DataColumn[2];

            if (ConceptPropertiestb.Columns.Count == 0)
            {
                ConceptPropertiestb.Columns.Add("Concept");
                ConceptPropertiestb.Columns.Add("Property");
                ConceptPropertiestb.Columns.Add("Common");
            }

            Key[0] = ConceptPropertiestb.Columns[0];
            Key[1] = ConceptPropertiestb.Columns[1];
            ConceptPropertiestb.PrimaryKey = Key;
            Step[] p = GetSteps();
            if (p != null)
            {
                for (int i = 0; i < p.Length; i++)
                {
                    DataTable tb = p[i].GetConditions();
                    if (tb.Rows.Count > 0)
                    {
                        for (int j = 0; j < tb.Rows.Count; j++)
                        {
                            nr = ConceptPropertiestb.NewRow();
                            nr[0] = tb.Rows[j][0]; //Concept
                            nr[1] = tb.Rows[j][1]; //Prop
                            nr[2] = "";            //Common
                            try
                            {
                                ConceptPropertiestb.Rows.Add(nr);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
            //Sort the Table
            DataView dv = new DataView(ConceptPropertiestb);
            dv.Sort = "Concept,Property";
            // The view is pointed at its own sorted copy, which then gets the key again and
            // replaces the cached table.
            dv.Table = dv.ToTable();
            Key[0] = dv.Table.Columns[0];
            Key[1] = dv.Table.Columns[1];
            dv.Table.PrimaryKey = Key; //Find the duplcate values in task conditions ,
            ConceptPropertiestb = dv.Table;
            return dv.Table;
        }
    }
}
