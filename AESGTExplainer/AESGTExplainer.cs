/*
 * Parses an XML explanation query into sender, language, representation, question type,
 * consultation phase and an embedded operational-data document, then routes the question to an
 * explainer chosen by the sender. The query is parsed either in the two-argument constructor or
 * when XmlQuery is set. InferenceReasonning casts the inference object to the engine type of the
 * sender, so that object must match the sender. For the "Routine Design" and "Pest Identfcation"
 * senders, the question type picks one method on RDExplainer or RuleExplainer, and that method's
 * XML becomes the response.
 */
using System;
using System.Xml;

using Brabetra.ES.PestIdentifcationCom;
using Brabetra.ES.RoutineDesign;




namespace AESGTExplainer
{
	/// <summary>
	/// Summary description for AESGTExplainer.
	/// </summary>
	public class AESGTExplainer
	{
		private string _XmlQuery;
		private object _InferencePointer;
		private string _Sender;
		private string _Language;
		private string _Representation;
		private string _QuestionType;
		private string _ConsultationPhase;
		/// <summary>
		/// Parsed from the text content of the OperationalData element, so that element must carry
		/// XML as text, such as escaped markup or CDATA.
		/// </summary>
		private XmlDocument _OperationData;
		public string XmlQuery 
		{
			// Setting the query parses it at once, so a malformed or incomplete query throws here.
			set 
			{ 
				_XmlQuery = value;
				ExplainationParseQuery(_XmlQuery);
			}
		}
		public object InferencePointer 
		{
			set 
			{ 
				_InferencePointer = value;
			}
		}
		public AESGTExplainer()
		{
		}

		public AESGTExplainer(string XmlQueryString, object InferencePointerObject)
		{
			_XmlQuery = XmlQueryString;
			_InferencePointer = InferencePointerObject;
			
			//Parsing XmlQuery
			ExplainationParseQuery(_XmlQuery);
			
		}
		
		/// <summary>
		/// Each path is relative to the root element, so all six elements must be direct children
		/// of it; a missing one makes SelectSingleNode return null and InnerText throw
		/// NullReferenceException.
		/// </summary>
		private void ExplainationParseQuery(string ExplainationQuery)
		{
			//Handling the Query
			XmlDocument query;
			query = new XmlDocument();
			// Setting InnerXml replaces the document content and throws XmlException on malformed
			// input.
			query.InnerXml = ExplainationQuery;

			_Sender				=	query.DocumentElement.SelectSingleNode("Sender").InnerText;
			_Language			=	query.DocumentElement.SelectSingleNode("Language").InnerText;
			_Representation		=   query.DocumentElement.SelectSingleNode("Representation").InnerText;

			_QuestionType		=	query.DocumentElement.SelectSingleNode("Question").InnerText;
			_ConsultationPhase	=	query.DocumentElement.SelectSingleNode("ConsultationPhase").InnerText;
			_OperationData		=   new XmlDocument();
			_OperationData.LoadXml(query.DocumentElement.SelectSingleNode("OperationalData").InnerText);

		}

		
		public string GetTaskName()
		{
			return "";
		}


		public string GetModuleName()
		{
			return "";

		}

		public string GetQuestionConcept()
		{
			return "";
		}

		public string GetQuestionProperty()
		{
			return "";
		}


		public object GetInferenceWorkingMemory()
		{
			return new object();
		}
		
		private XmlDocument GetTaskXmlDocument()
		{
			return new XmlDocument();

		}

		public XmlDocument InferenceReasonning()
		{
			XmlDocument _Response = new XmlDocument();

			// If no query was parsed, the sender is null and an empty XmlDocument is returned.
			if (_Sender!=null)
			{
				// Senders are matched exactly and case-sensitively; an unmatched sender also
				// yields the empty document.
				switch(_Sender)
				{
					// The inference pointer must be a RoutineDesign here, or the cast throws
					// InvalidCastException.
					case "Routine Design":
						//Type Casting
						RoutineDesign _RoutineDesign = (RoutineDesign)_InferencePointer;
						RDExplainer _RDExplainer = new RDExplainer(_RoutineDesign, _QuestionType,_ConsultationPhase,_OperationData,_Language);
						// Each question type is compared in turn; a type not listed leaves the
						// response as the empty document.
						if (_QuestionType == "How"){_Response = _RDExplainer.How();}
						if (_QuestionType == "HowPlan"){_Response = _RDExplainer.HowPlan();}
						if (_QuestionType == "HowTask"){_Response = _RDExplainer.HowTask();}
						if (_QuestionType == "HowStep"){_Response = _RDExplainer.HowStep();}
						
						if (_QuestionType == "Why-Asking"){_Response = _RDExplainer.WhyAsking();}
						if (_QuestionType == "Why-Not-Plan"){_Response = _RDExplainer.WhyNotPlan();}
						if (_QuestionType == "Why-Not-Task"){_Response = _RDExplainer.WhyNotTask();}
						if (_QuestionType == "Why-Not-Step"){_Response = _RDExplainer.WhyNotStep();}

						if (_QuestionType == "What-If-Plan"){_Response = _RDExplainer.WhatIfPlan();}
						if (_QuestionType == "What-If-Task"){_Response = _RDExplainer.WhatIfTask();}
						if (_QuestionType == "What-If-Step"){_Response = _RDExplainer.WhatIfStep();}

						break;
					// The inference pointer must be a PestIdentifcation here, or the cast throws
					// InvalidCastException.
					case "Pest Identfcation":
						//Type Casting
						PestIdentifcation _PestIdentifcation = (PestIdentifcation)_InferencePointer;
						RuleExplainer _RuleExplainer = new RuleExplainer(_PestIdentifcation,_QuestionType,_ConsultationPhase,_OperationData,_Language);

						if (_QuestionType == "Why-Solution"){_Response = _RuleExplainer.WhySolution();}
						if (_QuestionType == "Why-Asking"){_Response = _RuleExplainer.WhyAsking();}
						if (_QuestionType == "How"){_Response = _RuleExplainer.How();}
						if (_QuestionType == "How-Disorder"){_Response = _RuleExplainer.HowDisorder();}
						if (_QuestionType == "Why-Not"){_Response = _RuleExplainer.WhyNotDisorder();}
						if (_QuestionType == "What-If"){_Response = _RuleExplainer.WhatIf();}
						
						break;
					case "OntologyExplainer":
						OntologyExplainer _OntologyExplainer = new OntologyExplainer();
						break;
					case "StructurMatcherExplainer":
						StructurMatcherExplainer _StructurMatcherExplainer = new StructurMatcherExplainer();
						break;
				}
			}

			return _Response;
		}


	}
}
