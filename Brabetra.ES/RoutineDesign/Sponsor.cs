/*
 * Chooses a result for the plan or task that directly contains this element by evaluating its
 * Rows/Row children in order. The first row whose columns all hold supplies Result, and the match
 * is recorded in the document's explaining memory. A parent that is a Plan is recorded as a
 * working plan; otherwise the parent is treated as a Task inside a Plan.
 */
using System;

using System.Xml;

using AESGTExplainer;

namespace Brabetra.ES.RoutineDesign
{
    public class Sponsor : System.Xml.XmlElement
    {

        private int _PlanSponsorMatchedRow = -1;
        private int _TaskSponsorMatchedRow = -1;

        public string Result
        {
            get { return base.GetAttribute("Result"); }
            set { base.SetAttribute("Result", value); }
        }

        public int PlanSponsorMatchedRow
        {
            get { return _PlanSponsorMatchedRow; }
        }

        public int TaskSponsorMatchedRow
        {
            get { return _TaskSponsorMatchedRow; }
        }

        internal Sponsor(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }


        public Row[] GetRows()
        {
            Row[] set = null;

            System.Xml.XmlNodeList list = this.SelectNodes("Rows/Row");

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
        /// With no rows the result is "Perfect". With rows, the first matching row wins, and its
        /// zero-based index is passed to the explaining memory as text. When no row matches, Result
        /// keeps its earlier value.
        /// </summary>
        public void EvalauteResult()
        {

            Row[] rows = GetRows();


            if (rows == null)
            {
                Result = "Perfect";
            }

            if (rows != null)
            {

                for (int i = 0; i < rows.Length; i++)
                {
                    if (rows[i].Evaluate())
                    {
                        string PlanName;
                        try
                        {
                            // The cast throws when the parent is not a Plan. Any exception in this
                            // block, including one from InsertWorkingPlan, sends control to the
                            // task branch.
                            PlanName = ((Plan)(this.ParentNode)).Plan_Name;
                            ((RoutineDesign)this.OwnerDocument).ExplainingMemoryObject.InsertWorkingPlan(PlanName, i.ToString());
                        }
                        catch (Exception)
                        {
                            // Task branch: the plan is the grandparent. A failure here is not
                            // caught and propagates to the caller.
                            PlanName = ((Plan)(this.ParentNode.ParentNode)).Plan_Name;
                            string taskname = ((Task)(this.ParentNode)).Task_Name;

                            ((RoutineDesign)this.OwnerDocument).ExplainingMemoryObject.InsertWorkingTask(PlanName, taskname, i.ToString());
                        }


                        Result = rows[i].RowResult;
                        return;
                    }
                }
            }
        }
 

    }
}
