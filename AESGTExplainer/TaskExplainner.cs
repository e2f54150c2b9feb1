/*
 * Holds a RoutineDesign reference, null from the parameterless constructor or set from the
 * argument, and answers a "WhySolution" request by returning the term it receives unchanged.
 */
using Brabetra.ES;

namespace AESGTExplainer
{
    public class TaskExplainner
    {
        private Brabetra.ES.RoutineDesign.RoutineDesign RoutineDesignObject;

        public TaskExplainner() 
        {
            RoutineDesignObject = null;
        }

        public TaskExplainner(Brabetra.ES.RoutineDesign.RoutineDesign RoutineDesignObj)
        {
            RoutineDesignObject = RoutineDesignObj;
        }

        //This function is to response the User's Request "WhySolution"
        public string WhySolution(string Term)
        {
            return Term;
        }


    }
}
