/*
 * Holds an OntologyEd reference, set by the second constructor or null from the first, and answers
 * a "WhatTerm" request by returning the given term unchanged.
 */
using Brabetra.ES;

namespace AESGTExplainer
{
    public class OntologyExplainer
    {
        private OntologyEd OntologyObject; 

        public OntologyExplainer()
        {
            OntologyObject = null;
        }

        public OntologyExplainer(OntologyEd OntologyObj)
        {
            OntologyObject = OntologyObj;
        }

        //This function is to response the User's Request "WhatTerm"
        public string WhatTerm(string Term)
        {

            return Term;
        }
    }
}
