/*
 * Records the plans, tasks and steps reached while diagnosing, each in its own table, with a
 * sponsor row index stored as text. Plans are keyed by name, tasks by plan and task name, and
 * steps by plan, task and step name. An insert whose key already exists is ignored, so the first
 * sponsor index stays. Lookups and deletes compare strings exactly, and step lookups and deletes
 * also need the step value. The three tables are independent, so deleting a plan leaves its tasks
 * and steps.
 */
using System;
using System.Data;

namespace AESGTExplainer
{
    public class ExplainingMemory
    {
        private DataTable _PlanTable;//Stores the plan(s) in the process of diagnosing
        private DataTable _TaskTable;//Stores the task(s) in the process of diagnosing
        private DataTable _StepTable;//Stores the step(s) in the process of diagnosing

        /// <summary>
        /// The setters replace a table wholesale; a replacement must carry the column names built
        /// in the constructor, or the insert, delete and lookup methods fail on the missing column.
        /// </summary>
        public DataTable PlanTable
        {
            get 
            {
                return _PlanTable; 
            }
            set 
            {
                _PlanTable = value; 
            }
        }

        public DataTable TaskTable
        {
            get
            {
                return _TaskTable;
            }
            set
            {
                _TaskTable = value;
            }
        }

        public DataTable StepTable
        {
            get
            {
                return _StepTable;
            }
            set
            {
                _StepTable = value;
            }
        }

        /// <summary>
        /// Every column is added by name only, so each holds strings; sponsor indexes are kept as
        /// text and parsed back on lookup.
        /// </summary>
        public ExplainingMemory() 
        {
            _PlanTable = new DataTable();
            _PlanTable.Columns.Add("PlanName");
            _PlanTable.Columns.Add("PlanSponsorRowIndex");

            _TaskTable = new DataTable();
            _TaskTable.Columns.Add("PlanName");
            _TaskTable.Columns.Add("TaskName");
            _TaskTable.Columns.Add("TaskSponsorRowIndex");
    
            _StepTable = new DataTable();
            _StepTable.Columns.Add("PlanName");
            _StepTable.Columns.Add("TaskName");
            _StepTable.Columns.Add("StepName");
            _StepTable.Columns.Add("StepValue");
            _StepTable.Columns.Add("StepConcept");
            _StepTable.Columns.Add("StepProperty");
           
            _StepTable.Columns.Add("PlanArabicName");
            _StepTable.Columns.Add("TaskArabicName");
            _StepTable.Columns.Add("StepArabicName");
            _StepTable.Columns.Add("StepArabicValue");

            _StepTable.Columns.Add("StepSponsorRowIndex");
  
        }

        /// <summary>
        /// Ignores a repeated plan name: InsertWorkingPlan("P", "3") then InsertWorkingPlan("P",
        /// "7") leaves one row, and GetPlanSponsorRowIndex("P") returns 3.
        /// </summary>
        public void InsertWorkingPlan(String PlanName, String SponsorRowIndex)
        {
            if (!FindPlan(PlanName))
            {
                DataRow newRow = _PlanTable.NewRow();
                newRow["PlanName"] = PlanName;
                newRow["PlanSponsorRowIndex"] = SponsorRowIndex;
                _PlanTable.Rows.Add(newRow);
            }

        }

        /// <summary>
        /// Removes every row with that name, walking backward so RemoveAt does not skip rows; task
        /// and step rows for the plan remain.
        /// </summary>
        public void DeleteWorkingPlan(String PlanName)
        {
            for (int i = _PlanTable.Rows.Count - 1; i > -1; i--)
            {
                if (_PlanTable.Rows[i]["PlanName"].ToString() == PlanName)
                {
                    _PlanTable.Rows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the parsed index of the last matching row, or -1 when the name is absent, so a
        /// stored "-1" looks the same as a missing plan; int.Parse throws if the stored text is not
        /// an integer.
        /// </summary>
        public int GetPlanSponsorRowIndex(String PlanName)
        {
            for (int i = _PlanTable.Rows.Count - 1; i > -1; i--)
            {
                if (_PlanTable.Rows[i]["PlanName"].ToString() == PlanName)
                {
                    return int.Parse(_PlanTable.Rows[i]["PlanSponsorRowIndex"].ToString());
                }
            }
            return -1;
        }

        /// <summary>
        /// Called only by InsertWorkingPlan to hold one row per plan name.
        /// </summary>
        private bool FindPlan(String PlanName)
        {
            for (int i = _PlanTable.Rows.Count - 1; i > -1; i--)
            {
                if (_PlanTable.Rows[i]["PlanName"].ToString() == PlanName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as plans but keyed on the plan and task pair, so one task name may appear
        /// under several plans.
        /// </summary>
        public void InsertWorkingTask(String PlanName, String TaskName, String SponsorRowIndex)
        {
            if (!FindTask(PlanName,TaskName))
            {
                DataRow newRow = _TaskTable.NewRow();
                newRow["PlanName"] = PlanName;
                newRow["TaskName"] = TaskName;
                newRow["TaskSponsorRowIndex"] = SponsorRowIndex;
                _TaskTable.Rows.Add(newRow);
            }

        }

        public void DeleteWorkingTask(String PlanName, String TaskName)
        {
            for (int i = _TaskTable.Rows.Count - 1; i > -1; i--)
            {
                if (_TaskTable.Rows[i]["PlanName"].ToString() == PlanName && _TaskTable.Rows[i]["TaskName"].ToString() == TaskName)
                {
                    _TaskTable.Rows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the last matching row's parsed index or -1; int.Parse throws on stored text that
        /// is not an integer.
        /// </summary>
        public int GetTaskSponsorRowIndex(String PlanName, String TaskName)
        {
            for (int i = _TaskTable.Rows.Count - 1; i > -1; i--)
            {
                if (_TaskTable.Rows[i]["PlanName"].ToString() == PlanName && _TaskTable.Rows[i]["TaskName"].ToString() == TaskName)
                {
                    return int.Parse(_TaskTable.Rows[i]["TaskSponsorRowIndex"].ToString());
                }
            }
            return -1;
        }

        private bool FindTask(String PlanName, String TaskName)
        {
            for (int i = _TaskTable.Rows.Count - 1; i > -1; i--)
            {
                if (_TaskTable.Rows[i]["PlanName"].ToString() == PlanName && _TaskTable.Rows[i]["TaskName"].ToString() == TaskName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This overload leaves StepConcept, StepProperty and the four Arabic-name columns unset;
        /// read back with ToString they give an empty string.
        /// </summary>
        public void InsertWorkingStep(String PlanName, String TaskName, String StepName, String StepValue, String SponsorRowIndex)
        {
            // The key leaves out StepValue: once step S exists under a plan and task, a second
            // insert of S with another value is dropped.
            if (!FindStep(PlanName, TaskName, StepName))
            {
                DataRow newRow = _StepTable.NewRow();
                newRow["PlanName"] = PlanName;
                newRow["TaskName"] = TaskName;
                newRow["StepName"] = StepName;
                newRow["StepValue"] = StepValue;
                newRow["StepSponsorRowIndex"] = SponsorRowIndex;
                _StepTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Fills the Arabic-name columns but not StepConcept or StepProperty.
        /// </summary>
        public void InsertWorkingStep(String PlanName, String TaskName, String StepName, String StepValue,String PlanArabicName, String TaskArabicName, String StepArabicName, String StepArabicValue, String SponsorRowIndex)
        {
            if (!FindStep(PlanName, TaskName, StepName))
            {
                DataRow newRow = _StepTable.NewRow();
                newRow["PlanName"] = PlanName;
                newRow["TaskName"] = TaskName;
                newRow["StepName"] = StepName;
                newRow["StepValue"] = StepValue;
                newRow["StepSponsorRowIndex"] = SponsorRowIndex;

                newRow["PlanArabicName"] = PlanArabicName;
                newRow["TaskArabicName"] = TaskArabicName;
                newRow["StepArabicName"] = StepArabicName;
                newRow["StepArabicValue"] = StepArabicValue;
              
                _StepTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Fills StepConcept and StepProperty but not the Arabic-name columns.
        /// </summary>
        public void InsertWorkingStep(String PlanName, String TaskName, String StepName, String StepValue,String StepConcept, String StepProperty, String SponsorRowIndex)
        {
            if (!FindStep(PlanName, TaskName, StepName))
            {
                DataRow newRow = _StepTable.NewRow();
                newRow["PlanName"] = PlanName;
                newRow["TaskName"] = TaskName;
                newRow["StepName"] = StepName;
                newRow["StepValue"] = StepValue;
                newRow["StepConcept"] = StepConcept;
                newRow["StepProperty"] = StepProperty;
                newRow["StepSponsorRowIndex"] = SponsorRowIndex;
                _StepTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Fills every column of the step table.
        /// </summary>
        public void InsertWorkingStep(String PlanName, String TaskName, String StepName, String StepValue, String StepConcept, String StepProperty, String PlanArabicName, String TaskArabicName, String StepArabicName, String StepArabicValue, String SponsorRowIndex)
        {
            if (!FindStep(PlanName, TaskName, StepName))
            {
                DataRow newRow = _StepTable.NewRow();
                newRow["PlanName"] = PlanName;
                newRow["TaskName"] = TaskName;
                newRow["StepName"] = StepName;
                newRow["StepValue"] = StepValue;
                newRow["StepConcept"] = StepConcept;
                newRow["StepProperty"] = StepProperty;
               
                newRow["StepSponsorRowIndex"] = SponsorRowIndex;

                newRow["PlanArabicName"] = PlanArabicName;
                newRow["TaskArabicName"] = TaskArabicName;
                newRow["StepArabicName"] = StepArabicName;
                newRow["StepArabicValue"] = StepArabicValue;

                _StepTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Unlike the insert key, this match also needs StepValue, so a call with a value other
        /// than the stored one removes nothing and a later insert of that step is still blocked.
        /// </summary>
        public void DeleteWorkingStep(String PlanName, String TaskName, String StepName, String StepValue)
        {
            for (int i = _StepTable.Rows.Count - 1; i > -1; i--)
            {
                if (_StepTable.Rows[i]["PlanName"].ToString() == PlanName && _StepTable.Rows[i]["TaskName"].ToString() == TaskName && _StepTable.Rows[i]["StepName"].ToString() == StepName && _StepTable.Rows[i]["StepValue"].ToString() == StepValue)
                {
                    _StepTable.Rows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Also matches on StepValue; returns the last matching row's parsed index or -1, and
        /// int.Parse throws on text that is not an integer.
        /// </summary>
        public int GetStepSponsorRowIndex(String PlanName, String TaskName, String StepName, String StepValue)
        {
            for (int i = _StepTable.Rows.Count - 1; i > -1; i--)
            {
                if (_StepTable.Rows[i]["PlanName"].ToString() == PlanName && _StepTable.Rows[i]["TaskName"].ToString() == TaskName && _StepTable.Rows[i]["StepName"].ToString() == StepName && _StepTable.Rows[i]["StepValue"].ToString() == StepValue)
                {
                    return int.Parse(_StepTable.Rows[i]["StepSponsorRowIndex"].ToString());
                }
            }
            return -1;
        }

        /// <summary>
        /// Shared by all four InsertWorkingStep overloads; it checks plan, task and step name but
        /// not the value.
        /// </summary>
        private bool FindStep(String PlanName, String TaskName, String StepName)
        {
            for (int i = _StepTable.Rows.Count - 1; i > -1; i--)
            {
                if (_StepTable.Rows[i]["PlanName"].ToString() == PlanName && _StepTable.Rows[i]["TaskName"].ToString() == TaskName && _StepTable.Rows[i]["StepName"].ToString() == StepName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
