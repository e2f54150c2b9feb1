using Brabetra.ES;

namespace AESGTExplainer
{
    public class StructurMatcherExplainer
    {
        private Brabetra.ES.VareitalSelectionEditor.Variety VarietyObject;

        /// <summary>
        /// Leaves the variety null. Only the other constructor sets one.
        /// </summary>
        public StructurMatcherExplainer() 
        {
            VarietyObject = null;
        }

        public StructurMatcherExplainer(Brabetra.ES.VareitalSelectionEditor.Variety VarietyObj) 
        {
            VarietyObject = VarietyObj;
        }

        //This function is to response the User's Request "WhySolution" 
        public string WhySolution(string Term)
        {
            // Returns the term as given.
            return Term;
        }

        //This function is to response the User's Request "WhyQuestion"
        public string WhyAsking(string QuestionTerm) 
        {
            // Returns the question term as given.
            return QuestionTerm;
        }

        //This function is to response the User's Request "WhyNotSolution"
        public string WhyNotSolution(string Term) 
        {
            // Returns the term as given.
            return Term;
        }

    }
}
