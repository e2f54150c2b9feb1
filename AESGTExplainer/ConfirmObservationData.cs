/*
 * Keeps an in-memory list of confirmed observations, each a row of six string fields: concept,
 * property, value, disorder name, matched rules and matched degree. Rows are added without a
 * duplicate check. They are removed or located only by an exact, case-sensitive match on all six
 * fields. The table itself is exposed through ConfirmationData.
 */
using System;
using System.Data;

namespace AESGTExplainer
{
    public class ConfirmObservationData
    {
        private DataTable _ConfirmationData;//Stores the confirmation(s) in the process of diagnosing

        /// <summary>
        /// Returns the field's own table instance, so changes a caller makes to it are seen by the
        /// delete and lookup methods.
        /// </summary>
        public DataTable ConfirmationData 
        {
            get 
            {
                return _ConfirmationData; 
            }
        }

        public ConfirmObservationData()
        {
            _ConfirmationData = new DataTable();
            _ConfirmationData.Columns.Add("ObservationConcept");
            _ConfirmationData.Columns.Add("ObservationProperty");
            _ConfirmationData.Columns.Add("ObservationValue");
            _ConfirmationData.Columns.Add("DisorderName");
            _ConfirmationData.Columns.Add("MatchedRules");
            _ConfirmationData.Columns.Add("MatchedDegree");
        }

        /// <summary>
        /// There is no duplicate check, so inserting the same six values twice gives two rows, and
        /// DeleteConfirmedObservation later removes both.
        /// </summary>
        public void InsertConfirmedObservation(String Concept, String Property, String Value, String DisorderName, String MatchedRules, String MatchedDegree) 
        {
           
            DataRow newRow = _ConfirmationData.NewRow();  
            newRow["ObservationConcept"] = Concept;
            newRow["ObservationProperty"] = Property;
            newRow["ObservationValue"] = Value;
            newRow["DisorderName"] = DisorderName;
            newRow["MatchedRules"] = MatchedRules;
            newRow["MatchedDegree"] = MatchedDegree; 
            _ConfirmationData.Rows.Add(newRow);
        
        }

        public void DeleteConfirmedObservation(String Concept, String Property, String Value, String DisorderName, String MatchedRules, String MatchedDegree)
        {
            // Walks from the last row down so RemoveAt(i) only shifts rows already checked; with
            // rows [A, B, A] and A as the target, index 2 then index 0 is removed, leaving [B].
            for (int i = _ConfirmationData.Rows.Count - 1; i > -1; i--)
            {
                if (_ConfirmationData.Rows[i]["ObservationConcept"].ToString() == Concept && _ConfirmationData.Rows[i]["ObservationProperty"].ToString() == Property && _ConfirmationData.Rows[i]["ObservationValue"].ToString() == Value &&
                    _ConfirmationData.Rows[i]["DisorderName"].ToString() == DisorderName && _ConfirmationData.Rows[i]["MatchedRules"].ToString() == MatchedRules && _ConfirmationData.Rows[i]["MatchedDegree"].ToString() == MatchedDegree)
                {
                    _ConfirmationData.Rows.RemoveAt(i); 
                }
            }
        }

        /// <summary>
        /// Scans backward, so with duplicates the highest matching index is returned, and -1 when
        /// nothing matches or the table is empty; a null argument never matches, because ToString
        /// yields a non-null string.
        /// </summary>
        public int GetConfirmedObservationIndex(String Concept, String Property, String Value, String DisorderName, String MatchedRules, String MatchedDegree) 
        {
            for (int i = _ConfirmationData.Rows.Count - 1; i > -1; i--)
            {
                if (_ConfirmationData.Rows[i]["ObservationConcept"].ToString() == Concept && _ConfirmationData.Rows[i]["ObservationProperty"].ToString() == Property && _ConfirmationData.Rows[i]["ObservationValue"].ToString() == Value &&
                    _ConfirmationData.Rows[i]["DisorderName"].ToString() == DisorderName && _ConfirmationData.Rows[i]["MatchedRules"].ToString() == MatchedRules && _ConfirmationData.Rows[i]["MatchedDegree"].ToString() == MatchedDegree)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
