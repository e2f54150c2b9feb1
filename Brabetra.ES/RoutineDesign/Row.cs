/*
 * Holds one decision row of a sponsor or step table: a result text in English and Arabic plus the
 * Column conditions under its Columns child. Evaluate ANDs the columns. The Contain methods report
 * whether a given condition, or concept/property pair, appears in the row, and Step uses them to
 * find conditions shared by all rows.
 */
using System;

using System.Xml;

namespace Brabetra.ES.RoutineDesign
{
    public class Row : System.Xml.XmlElement
    {
        public string RowResult
        {
            get { return base.GetAttribute("Result"); }
            set { base.SetAttribute("Result", value); }
        }

         public string ArabicRowResult
        {
            get { return base.GetAttribute("ArabicResult"); }
            set { base.SetAttribute("ArabicResult", value); }
        }

        internal Row(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }

        /// <summary>
        /// Selects Columns/Column children in document order. Returns null when there are none.
        /// Each cast requires the node to be a Column instance.
        /// </summary>
        public Column[] GetColumns()
        {
            Column[] set = null;

            System.Xml.XmlNodeList list = this.SelectNodes("Columns/Column");

            if (list.Count > 0)
            {
                set = new Column[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    set[i] = (Column)list[i];
                }
            }

            return set;
        }

        /// <summary>
        /// True when every column evaluates true. A row with no columns is true, so it matches
        /// unconditionally. Evaluation stops at the first false, and any exception also gives
        /// false.
        /// </summary>
        public bool Evaluate()
        {
            try
            {          
            Column[] columns = GetColumns();
            if (columns != null)
            {

                for (int i = 0; i < columns.Length; i++)
                {
                    if(!columns[i].Evaluate() )
                        return false;//stop at the first false
                }
            }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
         
         /// <summary>
         /// Returns 1 when some column matches all four values after trimming, 2 when the row has
         /// no columns, 0 when none match, and 3 if an exception occurs, for example a null
         /// argument.
         /// </summary>
         public int ContainCondition(string ConceptName, string PropertyName, string Operator, string Valuestr)
        {
               
             try
                {
                     Column[] columns = GetColumns();
                     if (columns != null)
                     {

                         for (int i = 0; i < columns.Length; i++)
                         {
                             // Each test trims both sides but compares case-sensitively. So " Car
                             // " matches "Car", while "car" does not.
                             if (columns[i].Cpt.Trim() == ConceptName.Trim())
                             if (columns[i].Prop.Trim() == PropertyName.Trim())
                             if (columns[i].Operator.Trim() == Operator.Trim())
                             if (columns[i].Value.Trim() == Valuestr.Trim())
                                return 1;//success
                         }
                     }
                     else
                         return 2;  //row have no columns
             }
                catch (Exception)
                {

                    return 3; //error
                }
                 
                  return 0;//fail
        }

             /// <summary>
             /// Same codes as ContainCondition, matching only the trimmed concept and property.
             /// </summary>
             public int ContainConceptProperty(string ConceptName, string PropertyName)
        {
               
             try
                {
                     Column[] columns = GetColumns();
                     if (columns != null)
                     {

                         for (int i = 0; i < columns.Length; i++)
                         {
                             if (columns[i].Cpt.Trim() == ConceptName.Trim())
                             if (columns[i].Prop.Trim() == PropertyName.Trim())
                                 return 1;//success
                         }
                     }
                     else
                         return 2;  //row have no columns
             }
                catch (Exception)
                {

                    return 3; //error
                }
                 
                  return 0;//fail
        }

    }
}
