/*
 * Lets callers edit one ontology through plain names alone: concept, property and value names go
 * in, and strings, string arrays or success flags come out. Nearly every method looks up the
 * concept in the shared myOnto field, then the property on that concept, and forwards the call to
 * that object. When either lookup yields null, the method returns false, null or an empty string.
 * The add and rename methods first check that the target name is not yet present. Both
 * constructors fill myOnto, and Load and LoadXml replace it, so Save writes whichever document was
 * loaded last together with the edits made since.
 */
using System;
using System.Collections.Specialized;

namespace Brabetra.ES
{
	public class OntologyEd
	{
        /// <summary>
        /// The ontology being edited. Load and LoadXml each swap in a new instance, so edits made
        /// to the previous one are not kept by this editor.
        /// </summary>
        private Ontology myOnto;

        public OntologyEd(string  fileName)
		{
            Load(fileName);
		}
        public OntologyEd()
        {
            // Starts from a document whose only content is an ontology root element, so a new
            // ontology can be built with AddConcept and then saved.
            LoadXml("<ontology/>");
        }

        public void Save(string fileName)
        {
            myOnto.Save(fileName);
        }

        public void Load(string fileName)
        {
            myOnto = new Ontology(fileName);
        }

        /// <summary>
        /// RootNode is XML text, not a file name.
        /// </summary>
        public void LoadXml(string RootNode)
        {
            // myOnto is replaced before parsing, so if LoadXml throws, the editor is left holding
            // a fresh empty Ontology and not the previous one.
            myOnto = new Ontology();
            myOnto.LoadXml( RootNode);
        }

        /// <summary>
		/// Add concept to the ontology
		/// </summary>
		/// <param name="name">The concept name</param>
		/// <param name="superConcept">Super concept name</param>
		/// <returns>true if concept is added properly see @IsConceptExist</returns>
		public bool AddConcept(string name,string superConcept)
		{
			// Only name is checked for duplicates; superConcept is passed to SetSuperConcept as
			// given.
			if (!IsConceptExist(name))
			{
				Concept cpt = myOnto.CreateConcept(name);
				cpt.SetSuperConcept(superConcept);
				return true;
			}
			else
				return false;	
		}

        /// <summary>
        /// Same as the two-argument overload, but also stores ArName as the concept's Arabic name
        /// right after creation.
        /// </summary>
        public bool AddConcept(string name, string superConcept,string ArName)
        {
            if (!IsConceptExist(name))
            {
                Concept cpt = myOnto.CreateConcept(name);
                cpt.SetSuperConcept(superConcept);
                cpt.SetArabicName(ArName);
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Needs an existing concept that does not yet have propName. For example, adding Age to
        /// Person returns false both when Person is missing and when Person already has Age. The
        /// type string is stored in the new property's Type attribute.
        /// </summary>
        public bool AddPropertyToConcept(string propName,string propType,string concept)
        {
            if (IsConceptExist(concept) && !IsPropertyExist(concept, propName))
            {
                Concept cpt = myOnto.GetConcept(concept);
                Property prop = cpt.CreateProperty(propName);
                prop.SetAttribute("Type","",propType);
                return true;	
            }
            else
                return false;
			
        }
        /// <summary>
        /// Same checks as the overload above; the Arabic name goes straight to CreateProperty with
        /// the name.
        /// </summary>
        public bool AddPropertyToConcept(string propName, string propArName, string propType, string concept)
        {
            if (IsConceptExist(concept) && !IsPropertyExist(concept, propName))
            {
                Concept cpt = myOnto.GetConcept(concept);
                Property prop = cpt.CreateProperty(propName, propArName);
                prop.SetAttribute("Type", "", propType);
                return true;
            }
            else
                return false;

        }
		/// <summary>
		/// Returns true whenever the concept exists; the setter's own outcome is not reported.
		/// </summary>
		public bool SetConceptDefinition(string cptName, string cptDefinition)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				cpt.SetDefinition(cptDefinition);
				return true;
			}
			else
				return false;
		}
		public bool SetConceptArabicDefinition(string cptName, string cptArabicDefinition)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				cpt.SetArabicDefinition(cptArabicDefinition);
				return true;
			}
			else
				return false;
		}
		public bool SetConceptArabicName(string cptName, string cptArabicName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if(cpt != null)
			{
				cpt.SetArabicName(cptArabicName);
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Unlike the concept setters, this returns the property's own result, so false can mean a
		/// missing concept, a missing property, or the property reporting failure.
		/// </summary>
		public bool SetPropertyArabicDefinition(string cptName, string propName, string propArabicDefinition)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
				if (prop != null)
				{
					return prop.SetArabicDefinition(propArabicDefinition);
				}
			}
			return false;

		}
		public bool SetPropertyDefinition(string cptName, string propName, string propDefinition)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
				if (prop != null)
				{
					return prop.SetDefinition(propDefinition);
				}
			}
			return false;

		}
		public bool SetPropertyArabicName(string cptName, string propName, string propArabicName)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
				if(prop != null)
				{
					return prop.SetArabicName(propArabicName);
				}
			}
			return false;
		}

		public bool SetPropertyArabicPrompt(string cptName, string propName, string propArabicDefinition)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
				if (prop != null)
				{
					return prop.SetArabicPrompt(propArabicDefinition);
				}
			}
			return false;
		}

        /// <summary>
        /// Limits are passed and stored as strings; this method does no parsing or range check.
        /// </summary>
        public bool SetPropertyUpperLimit(string cptName, string propName, string UpperLimit)
        {
            Concept cptProp = myOnto.GetConcept(cptName);
            if (cptProp != null)
            {
                Property prop = cptProp.GetProperty(propName);
                if (prop != null)
                {
                    return prop.SetUpperLimit(UpperLimit);
                }
            }
            return false;
        }
        public bool SetPropertyLowerLimit(string cptName, string propName, string LowerLimit)
        {
            Concept cptProp = myOnto.GetConcept(cptName);
            if (cptProp != null)
            {
                Property prop = cptProp.GetProperty(propName);
                if (prop != null)
                {
                    return prop.SetLowerLimit(LowerLimit);
                }
            }
            return false;
        }

        /// <summary>
        /// Null here means the concept or the property was not found; otherwise the property's own
        /// upper-limit value is returned unchanged.
        /// </summary>
        public string GetPropertyUpperLimit(string cptName, string propName)
        {
            Concept cptProp = myOnto.GetConcept(cptName);
            if (cptProp != null)
            {
                Property prop = cptProp.GetProperty(propName);
                if (prop != null)
                {
                    return prop.GetUpperLimit();
                }
            }
            return null;
        }
        public string GetPropertyLowerLimit(string cptName, string propName)
        {
            Concept cptProp = myOnto.GetConcept(cptName);
            if (cptProp != null)
            {
                Property prop = cptProp.GetProperty(propName);
                if (prop != null)
                {
                    return prop.GetLowerLimit();
                }
            }
            return null;
        }



		public bool SetPropertyPrompt(string cptName, string propName, string propDefinition)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
				if (prop != null)
				{
					return prop.SetPrompt(propDefinition);
				}
			}
			return false;
		}
        /// <summary>
        /// Adds a value together with its Arabic name; the result comes from Property.AddValue, so
        /// the editor itself does no duplicate check.
        /// </summary>
        public bool AddValueToProperty(string cptName, string propName,string valName,string valArabicName)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
                if (prop != null)
                    return prop.AddValue(valName, valArabicName);
			}
			return false;
		}

        public bool AddValueToProperty(string cptName, string propName, string valName)
        {
            Concept cptProp = myOnto.GetConcept(cptName);
            if (cptProp != null)
            {
                Property prop = cptProp.GetProperty(propName);
                if (prop != null)
                    return prop.AddValue(valName);
            }
            return false;
        }

        /// <summary>
        /// Overwrites the Type attribute that was written when the property was created; returns
        /// true whenever both lookups succeed.
        /// </summary>
        public bool SetPropertyType(string cptName,string propName,string propType)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
				if (prop != null)
				{
					prop.SetAttribute("Type",propType);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the live Property object, so callers can change it directly without going
		/// through this editor's checks.
		/// </summary>
		public Property GetProperty(string cptName,string propName)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				return cptProp.GetProperty(propName);
			}
			else
				return null;
		} 
		/// <summary>
		/// Reads back the Type attribute written by AddPropertyToConcept or SetPropertyType.
		/// </summary>
		public string GetPropertyType(string cptName,string propName)
		{
			Concept cptProp = myOnto.GetConcept(cptName);
			if (cptProp != null)
			{
				Property prop = cptProp.GetProperty(propName);
				if (prop != null)
				{
					return prop.GetAttribute("Type");
				}
			}
			return null;
		}
		public Concept GetConcept(string cptName)
		{
			return myOnto.GetConcept(cptName);
		}
		public string[] GetConcepts()
		{
			return myOnto.GetConcepts();
		}
		/// <summary>
		/// Copies the StringCollection index by index into an array, keeping its order; with no
		/// root concepts the result has length zero.
		/// </summary>
		public string[] GetRootConcepts()
		{
			StringCollection root = myOnto.GetRootConcepts();
			string[] list = new string[root.Count];
			for (int i =0;i< root.Count;i++)
				list[i] = root[i];
			return list;
		}
		
		/// <summary>
		/// Null means the concept is missing, as distinct from a concept with no properties.
		/// </summary>
		public string[] GetConceptProperties(string cptName)
		{
			Concept cpt = myOnto.GetConcept(cptName);
			if (cpt != null)
                return cpt.GetProperties();
			else
				return null;
		}


        /// <summary>
        /// Fixes SortF to true, so this overload always asks the property for sorted values.
        /// </summary>
        public string[] GetPropertyVlaues(string cptName, string propName)
        {
            return GetPropertyVlaues(cptName, propName, true);
        }
		public string[] GetPropertyVlaues(string cptName, string propName,bool SortF)
		{
			Concept cpt = myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if (prop != null)
                    return prop.GetValues(SortF);
			}
			return null;
		}

		/// <summary>
		/// Same lookups as GetPropertyVlaues, but returns the array produced by GetValuesPair.
		/// </summary>
		public string[] GetPropertyVlauesPair(string cptName, string propName,bool SortF)
		{
			Concept cpt = myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if (prop != null)
                    return prop.GetValuesPair(SortF);
			}
			return null;
		}



		/// <summary>
		/// Used as a guard by AddPropertyToConcept and ModifyProperty; false covers both a missing
		/// concept and a missing property.
		/// </summary>
		public bool IsPropertyExist(string cptName, string propName)
		{
			Concept cpt = myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if (prop != null)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsConceptExist(string cptName)
		{
			Concept cpt = myOnto.GetConcept(cptName);
			if (cpt != null)
				return true;
			else
				return false;
		}
		public string GetConceptDefinition(string cptName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
                return cpt.GetDefinition();
			else
				return null;
		}
		/// <summary>
		/// Returns an empty string rather than null when the concept is missing, unlike the other
		/// concept getters.
		/// </summary>
		public string GetConceptModifcationStatus(string cptName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
                return cpt.GetModifcationStatus();
			else
				return "";
		}
		/// <summary>
		/// Also returns an empty string when either lookup fails.
		/// </summary>
		public string GetPropertyModifcationStatus(string cptName,string propName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if ( prop != null)
				{
					return prop.GetModifcationStatus();
				}
			}
			return "";
		}
		public string GetConceptArabicDefinition(string cptName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
                return cpt.GetArabicDefinition();
			else
				return null;
		}

		public string GetConceptArabicName(string cptName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if(cpt != null)
                return cpt.GetArabicName();
			else
				return null;
		}
		public string GetPropertyArabicDefinition(string cptName,string propName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if ( prop != null)
				{
					return prop.GetArabicDefinition();
				}
			}
			return null;
		}

		public string GetPropertyPrompt(string cptName,string propName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if (prop != null)
				{
					return prop.GetPrompt();
				}
			}
			return null;
		}

		public string GetPropertyArabicPrompt(string cptName,string propName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if (prop != null)
				{
					return prop.GetArabicPrompt();
				}
			}
			return null;
		}
		public string GetPropertyArabicName(string cptName,string propName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if (prop != null)
				{
					return prop.GetArabicName();
				}
			}
			return null;
		}

		public string GetPropertyDefinition(string cptName,string propName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop = cpt.GetProperty(propName);
				if (prop != null)
				{
					return prop.GetDefinition();
				}
			}
			return null;
		}

		/// <summary>
		/// Deletion is handed entirely to the Ontology, including what happens to the concept's
		/// children or properties.
		/// </summary>
		public bool DelConcept(string cptName)
		{		
			return myOnto.DelConcept(cptName);
		}

		/// <summary>
		/// False when the concept is missing; otherwise the result of Concept.DelProperty.
		/// </summary>
		public bool DelProperty(string cptName,string propName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
				return  cpt.DelProperty(propName);
			else
				return false;
		}
		public bool DelValue(string cptName,string propName,string valName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop =cpt.GetProperty(propName);
                if (prop != null)
                    return prop.DelValue(valName);
			}
			return false;
		}
		/// <summary>
		/// The new name is checked first. Renaming a concept to its own name returns false, because
		/// IsConceptExist(newCptName) is already true for it.
		/// </summary>
		public bool ModifyConcept(string cptName,string newCptName)
		{
			if (!IsConceptExist(newCptName))
			{
				Concept cpt= myOnto.GetConcept(cptName);
				if (cpt != null)
                    return cpt.ModeifyName(newCptName);
			}
			return false;
		}
		/// <summary>
		/// newPropName is checked only among the properties of this concept, so two concepts may
		/// still hold properties with the same name.
		/// </summary>
		public bool ModifyProperty(string cptName,string propName,string newPropName)
		{

			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				if (!IsPropertyExist(cptName,newPropName))
				{
					Property prop =cpt.GetProperty(propName);
					if (prop != null)
					{
						return prop.ModeifyName(newPropName);
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Unlike the concept and property renames, newValName is not checked here; the result is
		/// whatever Property.ModifyValue returns.
		/// </summary>
		public bool ModifyValue(string cptName,string propName,string valName,string newValName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop =cpt.GetProperty(propName);
                if (prop != null)
                    return prop.ModifyValue(valName, newValName);
			}
			return false;
		}
		/// <summary>
		/// Renames the value and sets its Arabic name in one call to the property.
		/// </summary>
		public bool ModifyValue(string cptName,string propName,string valName,string newValName,
            string newArabicValName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt != null)
			{
				Property prop =cpt.GetProperty(propName);
                if (prop != null)
                    return prop.ModifyValue(valName, newValName,newArabicValName);
			}
			return false;
		}
		/// <summary>
		/// The &amp;&amp; short-circuits, so SetSuperConcept runs only when the concept was found,
		/// and its result becomes the return value.
		/// </summary>
		public bool SetConceptSuper(string cptName,string superCptName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			return cpt != null && cpt.SetSuperConcept(superCptName);
		}
		/// <summary>
		/// Null means the concept is missing; otherwise the concept's own super-concept string is
		/// returned.
		/// </summary>
		public string GetConceptSuper(string cptName)
		{
			Concept cpt= myOnto.GetConcept(cptName);
			if (cpt == null)
			{
				return null;
			}
			else
			{
                return cpt.GetSuperConcept();
			}	
		}

		/// <summary>
		/// An empty string stands for the top of the hierarchy. GetConceptChildren("") returns the
		/// root concepts, as GetRootConcepts does, while GetConceptChildren("Animal") asks the
		/// ontology for Animal's children. A null name is not equal to "" and so takes the first
		/// branch.
		/// </summary>
		public string[] GetConceptChildren(string cptName)
		{
			 if (cptName !="")
                 return myOnto.GetChildConcepts(cptName);
			else
			{
				StringCollection root = myOnto.GetRootConcepts();
				string[] list = new string[root.Count];
				for (int i =0;i< root.Count;i++)
					list[i] = root[i].ToString();
				return list;
			}
		} 
        /// <summary>
        /// Does nothing when the concept is missing; because the method returns void, callers
        /// cannot tell whether an instance was created.
        /// </summary>
        public  void CreateInstance(string cptName, string instanceName)
        {
            Concept cpt = myOnto.GetConcept(cptName);
            if (cpt != null)
                cpt.CreateInstance(instanceName);

        }

      
        /// <summary>
        /// The instance is found through the ontology by concept and instance name. propName is
        /// then evaluated against that instance's element, so the call returns false when either
        /// the instance or the property node is missing.
        /// </summary>
        public  bool SetInstancePropertyValue(string cptName, string InstanceName, string propName, string valName)
        {
            Instance inst = myOnto.GetInstance(cptName, InstanceName);
            return inst != null && inst.SetPropertyValue(propName, valName);
        }
	}
}
