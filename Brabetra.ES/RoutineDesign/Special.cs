/*
 * Typed XML element holding a list of plans under PlanList. GetRankingPlanList clears and
 * recomputes each plan's rank through Plan.SetRank. GetPlanList returns the same plans in document
 * order without ranking them. Both return null when there are no plans.
 */
using System.Xml;
using AESGTExplainer;

namespace Brabetra.ES.RoutineDesign
{
    public class Special : System.Xml.XmlElement
    {


        public string Special_Name
        {
            get { return base.GetAttribute("Name");}
            set { base.SetAttribute("Name", value); }
        }
        public string Arabic_Name
        {
            get { return base.GetAttribute("ArabicName"); }
            set { base.SetAttribute("ArabicName", value); }
        }

        /// <summary>
        /// Backed by the PlanExcutionType attribute. Nothing here reads it.
        /// </summary>
        public string Plan_Excution_Type
        {
            get { return base.GetAttribute("PlanExcutionType"); }
            set { base.SetAttribute("PlanExcutionType", value); }
        }

        internal Special(string prefix, string lname, string nsuri, System.Xml.XmlDocument doc)
            : base(prefix, lname, nsuri, doc)
        {
        }

        public ExplainingMemory GetExplainingMemory()
        {
           return ((RoutineDesign)this.OwnerDocument).ExplainingMemoryObject;
            
        }

        /// <summary>
        /// Rank is cleared before SetRank so a plan never keeps a rank from an earlier pass.
        /// SetRank also refreshes the plan's matched-row value.
        /// </summary>
        public Plan[] GetRankingPlanList()
        {
            Plan[] set = null;

            System.Xml.XmlNodeList list = this.SelectNodes("PlanList/Plan");

            if (list.Count > 0)
            {
                set = new Plan[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    ((Plan)list[i]).Plan_Rank = "";

                    set[i] = (Plan)list[i];
                    set[i].SetRank();
                }
                return set;
            }
            else
                return null;
        }


        public Plan[] GetPlanList()
        {
            Plan[] set = null;

            System.Xml.XmlNodeList list = this.SelectNodes("PlanList/Plan");

            if (list.Count > 0)
            {
                set = new Plan[list.Count];
                for (int i = 0; i < list.Count; i++)
                {

                    set[i] = (Plan)list[i];
                }
                return set;
            }
            else
                return null;
        }
    }
}
