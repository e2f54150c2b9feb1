/*
 * Keeps a pest and disorder knowledge base as an XML document whose elements are built as typed
 * node classes, and offers add, change, delete, list and select operations on it. Loading a file
 * or creating the empty root sends element creation through the CreateElement override, so later
 * XPath lookups can cast their matches straight to the typed classes. Disorders and the
 * questionnaire sit under the root. Countries, images and rules sit under a disorder, and images
 * and observations (holding tuples) sit under a rule. Plant parts with properties, and groups of
 * questions with valid values, sit under the questionnaire. Callers usually select a parent first
 * and pass it to the Add, Change, Delete or Return call for its children; methods wrapped in try
 * turn any exception into false or null, while the rest let it reach the caller.
 */
namespace Brabetra.ES.PestIdentifcationCom
{
    using System;
    using System.Data;
    using System.Xml;

    /// <summary>
    /// The document object is itself the store: every typed node is created with it as owner, and
    /// AppendChild rejects nodes that belong to another XmlDocument instance, so nodes cannot be
    /// moved between two knowledge bases without importing them.
    /// </summary>
    public class PestIdentifcation : XmlDocument
    {
        /// <summary>
        /// Opens an existing knowledge base file; because Load builds each element through the
        /// CreateElement override, the loaded tree already consists of the typed node classes that
        /// the Select methods cast to.
        /// </summary>
        public PestIdentifcation(string FileName)
        {
            try
            {
                // With no resolver, external resources the file refers to, such as a DTD or
                // external entities, are not fetched while loading; it has to be set before Load
                // to take effect.
                this.XmlResolver = null;
                this.Load(FileName);
            }
            catch (Exception)
            {
                // Rethrows the same exception with its stack trace intact, so a missing,
                // unreadable or malformed file reaches the caller unchanged and no half-built
                // object is returned.
                throw;
            }
        }

        /// <summary>
        /// Starts an empty knowledge base whose document element is named Root, ready for
        /// AddDisorder and AddQuestionnaire, which both append directly under DocumentElement.
        /// </summary>
        public PestIdentifcation()
        {
            // Root has no case in CreateElement, so the document element stays an ordinary
            // XmlElement; only its children become typed.
            this.LoadXml("<Root />");
        }

        /// <summary>
        /// Factory hook that XmlDocument uses whenever it makes an element, including while
        /// parsing; the choice depends only on the local name, so an element named Rule gets the
        /// Rule class whatever its prefix or namespace.
        /// </summary>
        public override XmlElement CreateElement(string prefix, string lname, string nsuri)
        {
            switch (lname)
            {
                case "Disorder":
                    return new Disorder(prefix, lname, nsuri, this);

                case "Countries":
                    return new Countries(prefix, lname, nsuri, this);

                case "Country":
                    return new Country(prefix, lname, nsuri, this);

                case "Rule":
                    return new Rule(prefix, lname, nsuri, this);

                case "Images":
                    return new Images(prefix, lname, nsuri, this);

                case "Tuple":
                    return new Tuple(prefix, lname, nsuri, this);

                case "Questionnaire":
                    return new Questionnaire(prefix, lname, nsuri, this);

                case "PlantParts":
                    return new PlantParts(prefix, lname, nsuri, this);

                case "PlantPart":
                    return new PlantPart(prefix, lname, nsuri, this);

                case "Property":
                    return new Property(prefix, lname, nsuri, this);

                case "Question":
                    return new Question(prefix, lname, nsuri, this);

                case "Questions":
                    return new Questions(prefix, lname, nsuri, this);

                case "ValidValue":
                    return new ValidValue(prefix, lname, nsuri, this);

                case "ValidValues":
                    return new ValidValues(prefix, lname, nsuri, this);

                case "Group":
                    return new Group(prefix, lname, nsuri, this);

                case "Image":
                    return new Image(prefix, lname, nsuri, this);

                case "Observations":
                    return new Observations(prefix, lname, nsuri, this);
            }
            // Any unlisted name, such as Root, becomes a plain XmlElement; a cast to a typed class
            // would only fail if such a node matched one of the typed element names.
            return base.CreateElement(prefix, lname, nsuri);
        }

        /// <summary>
        /// Appends an empty Countries container to the disorder; no existing one is checked for, so
        /// a second call leaves two, and SelectCountries and DeleteCountries then reach only the
        /// first in document order.
        /// </summary>
        public bool AddCountries(Disorder DisorderObject)
        {
            try
            {
                // Created with the disorder's own owner document because AppendChild throws when
                // the new node belongs to a different document; that exception would be caught
                // here and turned into false.
                Countries newChild = new Countries("", "Countries", "", DisorderObject.OwnerDocument);
                DisorderObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Adds a country to the given container; duplicate names are accepted, and the name-based
        /// Change and Delete calls then affect only the first Country with that Name attribute.
        /// </summary>
        public bool AddCountry(Countries CountriesObject, string CountryName, string CountryArabicname)
        {
            try
            {
                Country newChild = new Country("", "Country", "", CountriesObject.OwnerDocument);
                newChild.Country_Name = CountryName;
                newChild.Arabic_Name = CountryArabicname;
                CountriesObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Appends a disorder directly under the root element with its English and Arabic names and
        /// class names; any failure, including a missing root, is caught and reported as false.
        /// </summary>
        public bool AddDisorder(string Name, string ArabicName, string ClassName, string ClassArabicName)
        {
            try
            {
                Disorder newChild = new Disorder("", "Disorder", "", this);
                newChild.Disorder_Name = Name;
                newChild.Arabic_Name = ArabicName;
                newChild.Class_Name = ClassName;
                newChild.Arabic_ClassName = ClassArabicName;
                // Placing the disorder as a direct child of the root is what lets the relative
                // Disorder lookups below, which search only the root's children, find it.
                this.DocumentElement.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Adds a question group under a Questions container; unlike the bool Add methods it has no
        /// try, so any exception from creation, the setters or AppendChild reaches the caller.
        /// </summary>
        public void AddGroup(Questions QuestionsObject, string GsEnName, string GsArName)
        {
            Group newChild = new Group("", "Group", "", QuestionsObject.OwnerDocument);
            newChild.GsEnName = GsEnName;
            newChild.GsArName = GsArName;
            QuestionsObject.AppendChild(newChild);
        }

        /// <summary>
        /// Adds an image entry to an Images container, whether that container belongs to a disorder
        /// or to a rule; images are later addressed by their Name attribute.
        /// </summary>
        public bool AddImage(Images ImagesObject, string ImageName, string ImageDescription)
        {
            try
            {
                Image newChild = new Image("", "Image", "", ImagesObject.OwnerDocument);
                newChild.Image_Name = ImageName;
                newChild.Description = ImageDescription;
                ImagesObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Attaches an Images container to a disorder; repeated calls add more containers, but
        /// SelectImages and DeleteImages work on the first only.
        /// </summary>
        public bool AddImages(Disorder DisorderObject)
        {
            try
            {
                Images newChild = new Images("", "Images", "", DisorderObject.OwnerDocument);
                DisorderObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Same as the disorder overload, but the container goes under a rule, where
        /// SelectImages(Rule) and DeleteImages(Rule) look for it.
        /// </summary>
        public bool AddImages(Rule RuleObject)
        {
            try
            {
                Images newChild = new Images("", "Images", "", RuleObject.OwnerDocument);
                RuleObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Attaches the Observations container that AddTuple fills; void with no try, so failures
        /// propagate, and a second call adds a second container that SelectObservations never
        /// returns.
        /// </summary>
        public void AddObservations(Rule RuleObject)
        {
            Observations newChild = new Observations("", "Observations", "", RuleObject.OwnerDocument);
            RuleObject.AppendChild(newChild);
        }

        /// <summary>
        /// Attaches a PlantParts container to the questionnaire; duplicates are not checked, and
        /// SelectPlantParts returns the first.
        /// </summary>
        public bool AddPlanetParts(Questionnaire QuestionnaireObject)
        {
            try
            {
                PlantParts newChild = new PlantParts("", "PlantParts", "", QuestionnaireObject.OwnerDocument);
                QuestionnaireObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Adds a plant part; concept name and growth stages together form the key that the Change,
        /// Delete and three-argument Select calls match on.
        /// </summary>
        public bool AddPlantPart(PlantParts PlantPartsObject, string ConceptName, string GrowthStages)
        {
            try
            {
                PlantPart newChild = new PlantPart("", "PlantPart", "", PlantPartsObject.OwnerDocument);
                newChild.ConceptName = ConceptName;
                newChild.GrowthStages = GrowthStages;
                PlantPartsObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Adds a property to a plant part; later Change and Delete calls find it by its Name
        /// attribute alone.
        /// </summary>
        public bool AddProperty(PlantPart PlantPartObject, string Name, string PrimaryObservation)
        {
            try
            {
                Property newChild = new Property("", "Property", "", PlantPartObject.OwnerDocument);
                newChild.PropertyName = Name;
                newChild.PrimaryObservation = PrimaryObservation;
                PlantPartObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Adds a question to a group; concept, prop and type form the lookup key in SelectQuestion
        /// and DeleteQuestion, while the two prompts are not part of it.
        /// </summary>
        public void AddQuestion(Group GroupObject, string Cpt, string Prop, string Type, string ArabicPrompet, string EnglishPrompet)
        {
            Question newChild = new Question("", "Question", "", GroupObject.OwnerDocument);
            newChild.Concept = Cpt;
            newChild.Prop = Prop;
            newChild.Type = Type;
            newChild.ARPrompet = ArabicPrompet;
            newChild.ENPrompet = EnglishPrompet;
            GroupObject.AppendChild(newChild);
        }

        /// <summary>
        /// Appends a questionnaire under the root; nothing stops a second one, but
        /// SelectQuestionnaire and DeleteQuestionnaire act on the first only.
        /// </summary>
        public bool AddQuestionnaire()
        {
            try
            {
                Questionnaire newChild = new Questionnaire("", "Questionnaire", "", this);
                this.DocumentElement.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Attaches the Questions container that holds groups; void and unguarded, so exceptions
        /// propagate.
        /// </summary>
        public void AddQuestions(Questionnaire QuestionnaireObject)
        {
            Questions newChild = new Questions("", "Questions", "", QuestionnaireObject.OwnerDocument);
            QuestionnaireObject.AppendChild(newChild);
        }

        /// <summary>
        /// Adds a rule to a disorder; rules are later addressed by their ID attribute within that
        /// one disorder, so the same ID in two disorders does not collide.
        /// </summary>
        public bool AddRule(Disorder DisorderObject, string RuleID, string RuleName, string Certainty, string Phase, string GS)
        {
            try
            {
                Rule newChild = new Rule("", "Rule", "", DisorderObject.OwnerDocument);
                newChild.Rule_ID = RuleID;
                newChild.Rule_Name = RuleName;
                newChild.Certainty = Certainty;
                newChild.Phase = Phase;
                newChild.GrowsStage = GS;
                DisorderObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Stores all seven tuple values; Select, Delete and Change calls use concept, property,
        /// operator and value as the key, while indicator and prompts are payload only.
        /// </summary>
        public bool AddTuple(Observations ObservationsObject, string Tuple_Concept, string Tuple_Proprty, string Tuple_Operator, string Tuple_Value, string Tuple_Indicator, string Tuple_Prompt, string Tuple_ArabicPrompt)
        {
            try
            {
                Tuple newChild = new Tuple("", "Tuple", "", ObservationsObject.OwnerDocument);
                newChild.Tuple_Cpt = Tuple_Concept;
                newChild.Tuple_Prop = Tuple_Proprty;
                newChild.Tuple_Val = Tuple_Value;
                newChild.Tuple_Operator = Tuple_Operator;
                newChild.Tuple_Indicator = Tuple_Indicator;
                newChild.Tuple_Prompt = Tuple_Prompt;
                newChild.Arabic_Prompt = Tuple_ArabicPrompt;
                ObservationsObject.AppendChild(newChild);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Adds one English and Arabic value pair; the pair together is the key for
        /// SelectValidValue and DeleteValidValue.
        /// </summary>
        public void AddValidValue(ValidValues ValidValuesObject, string EnglishValue, string ArabicValue)
        {
            ValidValue newChild = new ValidValue("", "ValidValue", "", ValidValuesObject.OwnerDocument);
            newChild.ENValue = EnglishValue;
            newChild.ARValue = ArabicValue;
            ValidValuesObject.AppendChild(newChild);
        }

        /// <summary>
        /// Attaches the ValidValues container for a question; SelectValidValues and
        /// DeleteValidValues work on the first such child.
        /// </summary>
        public void AddValidValues(Question QuestionObject)
        {
            ValidValues newChild = new ValidValues("", "ValidValues", "", QuestionObject.OwnerDocument);
            QuestionObject.AppendChild(newChild);
        }

        /// <summary>
        /// Changes the Arabic name of the first Country child whose Name attribute equals
        /// CountryName; false when no child matches or when anything throws.
        /// </summary>
        public bool ChangeCountryArabicName(Countries CountriesObject, string CountryName, string NewCounterArabicName)
        {
            try
            {
                // For CountryName Jordan the expression is Country[@Name="Jordan"], which compares
                // the attribute text exactly, so case and spacing must match what is stored.
                Country xmlNode = (Country) CountriesObject.SelectSingleNode("Country[@Name=\"" + CountryName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Arabic_Name = NewCounterArabicName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Overload for a country already in hand: the name acts as a guard, and the change happens
        /// only when Country_Name equals CountryName under ==; otherwise false.
        /// </summary>
        public bool ChangeCountryArabicName(Country CountryObject, string CountryName, string NewCounterArabicName)
        {
            try
            {
                if (CountryObject.Country_Name == CountryName)
                {
                    CountryObject.Arabic_Name = NewCounterArabicName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames the first matching country; after success the old name no longer finds it, so
        /// later calls must use NewCounterName.
        /// </summary>
        public bool ChangeCountryName(Countries CountriesObject, string OldCountryName, string NewCounterName)
        {
            try
            {
                Country xmlNode = (Country) CountriesObject.SelectSingleNode("Country[@Name=\"" + OldCountryName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Country_Name = NewCounterName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames only when the given country currently carries OldCountryName; a mismatch returns
        /// false and leaves it unchanged.
        /// </summary>
        public bool ChangeCountryName(Country CountryObject, string OldCountryName, string NewCounterName)
        {
            try
            {
                if (CountryObject.Country_Name == OldCountryName)
                {
                    CountryObject.Country_Name = NewCounterName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Disorder lookups here search only direct children of the root by their Name attribute,
        /// and the first match wins when names repeat.
        /// </summary>
        public bool ChangeDisorderArabicName(string DisorderName, string DisorderNewArabicName)
        {
            try
            {
                Disorder xmlNode = (Disorder) this.DocumentElement.SelectSingleNode("Disorder[@Name=\"" + DisorderName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Arabic_Name = DisorderNewArabicName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Same lookup as ChangeDisorderArabicName, but it updates the Arabic class name instead.
        /// </summary>
        public bool ChangeDisorderClassArabicName(string DisorderName, string DisorderNewClassArabicName)
        {
            try
            {
                Disorder xmlNode = (Disorder) this.DocumentElement.SelectSingleNode("Disorder[@Name=\"" + DisorderName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Arabic_ClassName = DisorderNewClassArabicName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Same lookup, updating the class name; several disorders may share a class, and only the
        /// named one changes.
        /// </summary>
        public bool ChangeDisorderClassName(string DisorderName, string DisorderNewClassName)
        {
            try
            {
                Disorder xmlNode = (Disorder) this.DocumentElement.SelectSingleNode("Disorder[@Name=\"" + DisorderName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Class_Name = DisorderNewClassName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames the first disorder with the old name; false if none exists or an exception
        /// occurs.
        /// </summary>
        public bool ChangeDisorderName(string DisorderOldName, string DisorderNewName)
        {
            try
            {
                Disorder xmlNode = (Disorder) this.DocumentElement.SelectSingleNode("Disorder[@Name=\"" + DisorderOldName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Disorder_Name = DisorderNewName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Groups are keyed by their GsEnName attribute inside one Questions container; this
        /// updates the Arabic name of the first match.
        /// </summary>
        public bool ChangeGsArName(Questions QuestionsObject, string GsEnName, string NewGsArName)
        {
            try
            {
                Group xmlNode = (Group) QuestionsObject.SelectSingleNode("Group[@GsEnName=\"" + GsEnName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.GsArName = NewGsArName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames a group's English name, which is also its lookup key, so SelectGroup and
        /// DeleteGroup must then be given the new value.
        /// </summary>
        public bool ChangeGsEnName(Questions QuestionsObject, string OldGsEnName, string NewGsEnName)
        {
            try
            {
                Group xmlNode = (Group) QuestionsObject.SelectSingleNode("Group[@GsEnName=\"" + OldGsEnName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.GsEnName = NewGsEnName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Finds the image by Name inside the container and replaces its description; false when no
        /// image has that name.
        /// </summary>
        public bool ChangeImageDescription(Images ImagesObject, string ImageName, string NewImageDescription)
        {
            try
            {
                Image xmlNode = (Image) ImagesObject.SelectSingleNode("Image[@Name=\"" + ImageName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Description = NewImageDescription;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Overload with no name check: it returns true unless setting Description throws.
        /// </summary>
        public bool ChangeImageDescription(Image ImageObject, string NewImageDescription)
        {
            try
            {
                ImageObject.Description = NewImageDescription;
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames the first image with the old name inside this container; images in other
        /// containers are untouched.
        /// </summary>
        public bool ChangeImageName(Images ImagesObject, string OldImageName, string NewImageName)
        {
            try
            {
                Image xmlNode = (Image) ImagesObject.SelectSingleNode("Image[@Name=\"" + OldImageName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Image_Name = NewImageName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames the given image only when its current Image_Name equals OldImageName under ==.
        /// </summary>
        public bool ChangeImageName(Image ImageObject, string OldImageName, string NewImageName)
        {
            try
            {
                if (ImageObject.Image_Name == OldImageName)
                {
                    ImageObject.Image_Name = NewImageName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Both the old concept name and the old growth stages must match; for example Leaf with
        /// stages 1-3 is not found if only Leaf with stages 4-6 exists.
        /// </summary>
        public bool ChangePlantPartConceptName(PlantParts PlantPartsObject, string OldConceptName, string OldGS, string NewConceptName)
        {
            try
            {
                PlantPart xmlNode = (PlantPart) PlantPartsObject.SelectSingleNode("PlantPart[@ConceptName=\"" + OldConceptName + "\"][@GrowthStages=\"" + OldGS + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.ConceptName = NewConceptName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Changes growth stages, which are part of the plant part's key, so later lookups must
        /// pair ConceptName with NewGrowthStages.
        /// </summary>
        public bool ChangePlantPartGrowthStages(PlantParts PlantPartsObject, string ConceptName, string OldGS, string NewGrowthStages)
        {
            try
            {
                PlantPart xmlNode = (PlantPart) PlantPartsObject.SelectSingleNode("PlantPart[@ConceptName=\"" + ConceptName + "\"][@GrowthStages=\"" + OldGS + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.GrowthStages = NewGrowthStages;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Matches the property by Name only, unlike SelectProprty, which also needs the primary
        /// observation; with repeated names the first property is changed.
        /// </summary>
        public bool ChangePrimaryObservation(PlantPart PlantPartObject, string Name, string NewPrimaryObservation)
        {
            try
            {
                Property xmlNode = (Property) PlantPartObject.SelectSingleNode("Property[@Name=\"" + Name + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.PrimaryObservation = NewPrimaryObservation;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames the first property with OldName under this plant part; the result is false if
        /// none matches.
        /// </summary>
        public bool ChangePropertyName(PlantPart PlantPartObject, string OldName, string NewName)
        {
            try
            {
                Property xmlNode = (Property) PlantPartObject.SelectSingleNode("Property[@Name=\"" + OldName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.PropertyName = NewName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Finds the rule by ID within this disorder only and replaces its certainty text; the
        /// value is stored as given, with no numeric parsing or range check.
        /// </summary>
        public bool ChangeRuleCertainty(Disorder DisorderObject, string RuleID, string NewRuleCertainty)
        {
            try
            {
                Rule xmlNode = (Rule) DisorderObject.SelectSingleNode("Rule[@ID=\"" + RuleID + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Certainty = NewRuleCertainty;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Rule-in-hand overload; the ID works as a guard, so a rule whose Rule_ID differs is left
        /// alone and false is returned.
        /// </summary>
        public bool ChangeRuleCertainty(Rule RuleObject, string RuleID, string NewRuleCertainty)
        {
            try
            {
                if (RuleObject.Rule_ID == RuleID)
                {
                    RuleObject.Certainty = NewRuleCertainty;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Same ID lookup within the disorder, replacing the growth stage value.
        /// </summary>
        public bool ChangeRuleGrowsStage(Disorder DisorderObject, string RuleID, string NewGrowsStage)
        {
            try
            {
                Rule xmlNode = (Rule) DisorderObject.SelectSingleNode("Rule[@ID=\"" + RuleID + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.GrowsStage = NewGrowsStage;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Updates the growth stage only when the given rule's ID equals RuleID.
        /// </summary>
        public bool ChangeRuleGrowsStage(Rule RuleObject, string RuleID, string NewGrowsStage)
        {
            try
            {
                if (RuleObject.Rule_ID == RuleID)
                {
                    RuleObject.GrowsStage = NewGrowsStage;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames the rule found by ID; the ID itself never changes here, so lookups by ID keep
        /// working afterwards.
        /// </summary>
        public bool ChangeRuleName(Disorder DisorderObject, string RuleID, string RuleNewName)
        {
            try
            {
                Rule xmlNode = (Rule) DisorderObject.SelectSingleNode("Rule[@ID=\"" + RuleID + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Rule_Name = RuleNewName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Renames only when the rule's ID matches the one passed in.
        /// </summary>
        public bool ChangeRuleName(Rule RuleObject, string RuleID, string RuleNewName)
        {
            try
            {
                if (RuleObject.Rule_ID == RuleID)
                {
                    RuleObject.Rule_Name = RuleNewName;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Replaces the phase of the rule found by ID within this disorder.
        /// </summary>
        public bool ChangeRulePhase(Disorder DisorderObject, string RuleID, string NewRulePhase)
        {
            try
            {
                Rule xmlNode = (Rule) DisorderObject.SelectSingleNode("Rule[@ID=\"" + RuleID + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.Phase = NewRulePhase;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Replaces the phase only when the given rule carries RuleID.
        /// </summary>
        public bool ChangeRulePhase(Rule RuleObject, string RuleID, string NewRulePhase)
        {
            try
            {
                if (RuleObject.Rule_ID == RuleID)
                {
                    RuleObject.Phase = NewRulePhase;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Overwrites the four key values of a tuple in place, leaving indicator and prompts as
        /// they were; afterwards SelectTuple and DeleteTuple must be called with the new values to
        /// find it.
        /// </summary>
        public bool ChangeTupleFileds(Tuple TupleObject, string NewTuple_Concept, string NewTuple_Proprty, string NewTuple_Operator, string NewTuple_Value)
        {
            try
            {
                TupleObject.Tuple_Cpt = NewTuple_Concept;
                TupleObject.Tuple_Prop = NewTuple_Proprty;
                TupleObject.Tuple_Operator = NewTuple_Operator;
                TupleObject.Tuple_Val = NewTuple_Value;
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Detaches the first Countries container without clearing it, so a caller holding that
        /// object can still read its countries or append it elsewhere in this document.
        /// </summary>
        public bool DeleteCountries(Disorder DisorderObject)
        {
            try
            {
                Countries firstChild = (Countries) DisorderObject.SelectSingleNode("Countries");
                if (firstChild != null)
                {
                    DisorderObject.RemoveChild(firstChild);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// RemoveAll clears the country's attributes and children before it is detached, so any
        /// reference still held to it is left as an empty element.
        /// </summary>
        public bool DeleteCountry(Countries CountriesObject, string CountryName)
        {
            try
            {
                Country xmlNode = (Country) CountriesObject.SelectSingleNode("Country[@Name=\"" + CountryName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                    // ParentNode is the container that was searched, since the match is one of its
                    // direct children.
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Unlike the other Disorder lookups, //Disorder searches from the document root at any
        /// depth, so it finds the first disorder with that name anywhere in the tree.
        /// </summary>
        public bool DeleteDisorder(string DisorderName)
        {
            try
            {
                Disorder oldChild = (Disorder) this.DocumentElement.SelectSingleNode("//Disorder[@Name=\"" + DisorderName + "\"]");
                if (oldChild != null)
                {
                    // The disorder is emptied before detaching, so its rules, countries and images
                    // disappear even from references held elsewhere.
                    oldChild.RemoveAll();
                    oldChild.ParentNode.RemoveChild(oldChild);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Removes the first image with that name from this container, clearing it first; false
        /// when no image matches.
        /// </summary>
        public bool DeleteImage(Images ImagesObject, string ImageName)
        {
            try
            {
                Image xmlNode = (Image) ImagesObject.SelectSingleNode("Image[@Name=\"" + ImageName + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Detaches the disorder's first Images container with its images intact on the detached
        /// node.
        /// </summary>
        public bool DeleteImages(Disorder DisorderObject)
        {
            try
            {
                Images firstChild = (Images) DisorderObject.SelectSingleNode("Images");
                if (firstChild != null)
                {
                    DisorderObject.RemoveChild(firstChild);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Same as the disorder overload, acting on the rule's first Images container.
        /// </summary>
        public bool DeleteImages(Rule RuleObject)
        {
            try
            {
                Images firstChild = (Images) RuleObject.SelectSingleNode("Images");
                if (firstChild != null)
                {
                    RuleObject.RemoveChild(firstChild);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Runs the Observations lookup twice, once to test and once to remove; it does nothing
        /// when the rule has none, and SelectObservations swallows its own exceptions by returning
        /// null.
        /// </summary>
        public void DeleteObservations(Rule RuleObject)
        {
            if (this.SelectObservations(RuleObject) != null)
                RuleObject.RemoveChild(this.SelectObservations(RuleObject));
        }

        /// <summary>
        /// Needs both concept name and growth stages to match, mirroring how plant parts are keyed;
        /// the part and its properties are cleared before removal.
        /// </summary>
        public bool DeletePlantPart(PlantParts PlantPartsObject, string ConceptName, string GS)
        {
            try
            {
                PlantPart xmlNode = (PlantPart) PlantPartsObject.SelectSingleNode("PlantPart[@ConceptName=\"" + ConceptName + "\"][@GrowthStages=\"" + GS + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Detaches the questionnaire's first PlantParts container without clearing it.
        /// </summary>
        public bool DeletePlantParts(Questionnaire QuestionnaireObject)
        {
            try
            {
                PlantParts firstChild = (PlantParts) QuestionnaireObject.SelectSingleNode("PlantParts");
                if (firstChild != null)
                {
                    QuestionnaireObject.RemoveChild(firstChild);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Removes the first property whose Name matches, regardless of its primary observation.
        /// </summary>
        public bool DeleteProperty(PlantPart PlantPartObject, string Name)
        {
            try
            {
                Property xmlNode = (Property) PlantPartObject.SelectSingleNode("Property[@Name=\"" + Name + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Detaches the first questionnaire under the root; its contents stay on the detached node.
        /// </summary>
        public bool DeleteQuestionnaire()
        {
            try
            {
                Questionnaire firstChild = (Questionnaire) this.DocumentElement.SelectSingleNode("Questionnaire");
                if (firstChild != null)
                {
                    this.DocumentElement.RemoveChild(firstChild);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Removes the rule with this ID from this disorder only, clearing its images and
        /// observations first.
        /// </summary>
        public bool DeleteRule(Disorder DisorderObject, string RuleID)
        {
            try
            {
                Rule xmlNode = (Rule) DisorderObject.SelectSingleNode("Rule[@ID=\"" + RuleID + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// All four of concept, property, operator and value must match; two tuples differing only
        /// in indicator or prompt are indistinguishable here, and the first is removed.
        /// </summary>
        public bool DeleteTuple(Observations ObservationsObject, string Tuple_Concept, string Tuple_Proprty, string Tuple_Operator, string Tuple_Value)
        {
            try
            {
                Tuple xmlNode = (Tuple) ObservationsObject.SelectSingleNode("Tuple[@Cpt=\"" + Tuple_Concept + "\"][@Prop=\"" + Tuple_Proprty + "\"][@Operator=\"" + Tuple_Operator + "\"][@Val=\"" + Tuple_Value + "\"]");
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Void and unguarded: a missing pair is silently ignored, but an exception from the lookup
        /// or cast reaches the caller.
        /// </summary>
        public void DeleteValidValue(ValidValues ValidValuesObject, string EnglishValue, string ArabicValue)
        {
            ValidValue xmlNode = (ValidValue) ValidValuesObject.SelectSingleNode("ValidValue[@ENValue=\"" + EnglishValue + "\"][@ARValue=\"" + ArabicValue + "\"]");
            if (xmlNode != null)
            {
                xmlNode.RemoveAll();
                xmlNode.ParentNode.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Like DeleteObservations, it repeats the lookup and removes the container with its values
        /// intact on the detached node.
        /// </summary>
        public void DeleteValidValues(Question QuestionObject)
        {
            if (this.SelectValidValues(QuestionObject) != null)
                QuestionObject.RemoveChild(this.SelectValidValues(QuestionObject));
        }

        /// <summary>
        /// Removing through GroupObject directly works because the match is one of its children;
        /// the question is cleared first, taking its valid values with it.
        /// </summary>
        public void DeleteQuestion(Group GroupObject, string Cpt, string Prop, string Type)
        {
            Question xmlNode = (Question) GroupObject.SelectSingleNode("Question[@Concept=\"" + Cpt + "\"][@Prop=\"" + Prop + "\"][@Type=\"" + Type + "\"]");
            if (xmlNode != null)
            {
                xmlNode.RemoveAll();
                GroupObject.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Goes through SelectQuestions, so it acts on the first Questions container and clears
        /// every group and question in it before detaching.
        /// </summary>
        public void DeleteQuestions(Questionnaire QuestionnaireObject)
        {
            Questions xmlNode = this.SelectQuestions(QuestionnaireObject);
            if (xmlNode != null)
            {
                xmlNode.RemoveAll();
                xmlNode.ParentNode.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Removes the first group with that English name, clearing its questions first; no result
        /// is reported.
        /// </summary>
        public void DeleteGroup(Questions QuestionsObject, string GsEnName)
        {
            Group xmlNode = (Group) QuestionsObject.SelectSingleNode("Group[@GsEnName=\"" + GsEnName + "\"]");
            if (xmlNode != null)
            {
                xmlNode.RemoveAll();
                xmlNode.ParentNode.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Builds a two-column table with one row per Country child in document order; an empty
        /// container gives a table with columns and no rows.
        /// </summary>
        public DataTable ReturnCountry(Countries CountriesObject)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("ArabicName");
            DataRow row;
            foreach (XmlNode node in CountriesObject.SelectNodes("Country"))
            {
                row = table.NewRow();
                // The Attributes indexer returns null for a missing attribute, so a country
                // lacking Name or ArabicName throws NullReferenceException, which is not caught
                // here.
                row[0] = node.Attributes["Name"].Value;
                row[1] = node.Attributes["ArabicName"].Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Lists only disorders that are direct children of the root, in document order; every one
        /// must carry all four attributes or the call throws.
        /// </summary>
        public DataTable ReturnDisorders()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("ArabicName");
            table.Columns.Add("Class");
            table.Columns.Add("ClassArabicName");
            DataRow row;
            foreach (XmlNode node in this.DocumentElement.SelectNodes("Disorder"))
            {
                row = table.NewRow();
                row[0] = node.Attributes["Name"].Value;
                row[1] = node.Attributes["ArabicName"].Value;
                row[2] = node.Attributes["Class"].Value;
                row[3] = node.Attributes["ClassArabicName"].Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// One row per Image child with Name and Description; a missing attribute throws to the
        /// caller.
        /// </summary>
        public DataTable ReturnImage(Images ImagesObject)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Description");
            DataRow row;
            foreach (XmlNode node in ImagesObject.SelectNodes("Image"))
            {
                row = table.NewRow();
                row[0] = node.Attributes["Name"].Value;
                row[1] = node.Attributes["Description"].Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// One row per PlantPart child, giving the concept and growth stages pair that the plant
        /// part lookups need.
        /// </summary>
        public DataTable ReturnPlantPart(PlantParts PlantPartsObject)
        {
            DataTable table = new DataTable();
            table.Columns.Add("ConceptName");
            table.Columns.Add("GrowthStages");
            DataRow row;
            foreach (XmlNode node in PlantPartsObject.SelectNodes("PlantPart"))
            {
                row = table.NewRow();
                row[0] = node.Attributes["ConceptName"].Value;
                row[1] = node.Attributes["GrowthStages"].Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// One row per Property child with Name and PrimaryObservation, the same pair SelectProprty
        /// matches on.
        /// </summary>
        public DataTable ReturnProperty(PlantPart PlantPartObject)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("PrimaryObservation");
            DataRow row;
            foreach (XmlNode node in PlantPartObject.SelectNodes("Property"))
            {
                row = table.NewRow();
                row[0] = node.Attributes["Name"].Value;
                row[1] = node.Attributes["PrimaryObservation"].Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Lists a group's questions; GetAttribute returns an empty string for a missing attribute,
        /// so incomplete questions give blank cells instead of an exception.
        /// </summary>
        public DataTable ReturnQuestions(Group GroupObject)
        {
            DataTable table = new DataTable();
            try
            {
                DataRow row;
                table.Columns.Add("Concept");
                table.Columns.Add("Prop");
                table.Columns.Add("Type");
                table.Columns.Add("ARPrompet");
                table.Columns.Add("ENPrompet");
                XmlNodeList list = GroupObject.SelectNodes("Question");
                for (int i = 0; i < list.Count; i++)
                {
                    XmlElement elem = (XmlElement) list[i];
                    row = table.NewRow();
                    row[0] = elem.GetAttribute("Concept");
                    row[1] = elem.GetAttribute("Prop");
                    row[2] = elem.GetAttribute("Type");
                    row[3] = elem.GetAttribute("ARPrompet");
                    row[4] = elem.GetAttribute("ENPrompet");
                    table.Rows.Add(row);
                }
                // On any exception the catch falls through to the final return, handing back
                // whatever rows were added before the failure.
                return table;
            }
            catch (Exception)
            {
            }
            return table;
        }

        /// <summary>
        /// One row per Rule child in document order with its five attributes; growth stage is read
        /// from the GrowsStage attribute.
        /// </summary>
        public DataTable ReturnRules(Disorder DisorderObject)
        {
            DataTable table = new DataTable();
            table.Columns.Add("ID");
            table.Columns.Add("Name");
            table.Columns.Add("Certainty");
            table.Columns.Add("Phase");
            table.Columns.Add("GrowsStage");
            DataRow row;
            foreach (XmlNode node in DisorderObject.SelectNodes("Rule"))
            {
                row = table.NewRow();
                row[0] = node.Attributes["ID"].Value;
                row[1] = node.Attributes["Name"].Value;
                row[2] = node.Attributes["Certainty"].Value;
                row[3] = node.Attributes["Phase"].Value;
                row[4] = node.Attributes["GrowsStage"].Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Like ReturnQuestions, blanks fill in for missing attributes, and a failure mid-loop
        /// returns the rows built so far.
        /// </summary>
        public DataTable ReturnValidValues(ValidValues ValidValuesObject)
        {
            DataTable table = new DataTable();
            try
            {
                DataRow row;
                table.Columns.Add("ENValue");
                table.Columns.Add("ARValue");
                XmlNodeList list = ValidValuesObject.SelectNodes("ValidValue");
                for (int i = 0; i < list.Count; i++)
                {
                    XmlElement elem = (XmlElement) list[i];
                    row = table.NewRow();
                    row[0] = elem.GetAttribute("ENValue");
                    row[1] = elem.GetAttribute("ARValue");
                    table.Rows.Add(row);
                }
                return table;
            }
            catch (Exception)
            {
            }
            return table;
        }

        /// <summary>
        /// Returns the disorder's first Countries container, or null when there is none or an
        /// exception occurs.
        /// </summary>
        public Countries SelectCountries(Disorder DisorderObject)
        {
            try
            {
                Countries xmlNode = (Countries) DisorderObject.SelectSingleNode("Countries");
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Finds the first root-level disorder by name, or returns null; with no try, a failed cast
        /// or lookup throws to the caller.
        /// </summary>
        public Disorder SelectDisorder(string DisorderName)
        {
            Disorder xmlNode = (Disorder) this.DocumentElement.SelectSingleNode("Disorder[@Name=\"" + DisorderName + "\"]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the first group in the container whose GsEnName equals the given text, or null.
        /// </summary>
        public Group SelectGroup(Questions QuestionsObject, string GsEnName)
        {
            Group xmlNode = (Group) QuestionsObject.SelectSingleNode("Group[@GsEnName=\"" + GsEnName + "\"]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the first image with this name in the container, or null, including when an
        /// exception is caught.
        /// </summary>
        public Image SelectImage(Images ImagesObject, string ImageName)
        {
            try
            {
                Image xmlNode = (Image) ImagesObject.SelectSingleNode("Image[@Name=\"" + ImageName + "\"]");
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the disorder's first Images container or null; an Images container under one of
        /// its rules is not a direct child and is not returned.
        /// </summary>
        public Images SelectImages(Disorder DisorderObject)
        {
            try
            {
                Images xmlNode = (Images) DisorderObject.SelectSingleNode("Images");
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the rule's first Images container or null.
        /// </summary>
        public Images SelectImages(Rule RuleObject)
        {
            try
            {
                Images xmlNode = (Images) RuleObject.SelectSingleNode("Images");
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the rule's first Observations container or null; DeleteObservations depends on
        /// it returning null rather than throwing.
        /// </summary>
        public Observations SelectObservations(Rule RuleObject)
        {
            try
            {
                Observations xmlNode = (Observations) RuleObject.SelectSingleNode("Observations");
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Looks up a plant part by its full key of concept name and growth stages.
        /// </summary>
        public PlantPart SelectPlantPart(PlantParts PlantPartsObject, string ConceptName, string GS)
        {
            PlantPart xmlNode = (PlantPart) PlantPartsObject.SelectSingleNode("PlantPart[@ConceptName=\"" + ConceptName + "\"][@GrowthStages=\"" + GS + "\"]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Matches on concept name only; with Leaf for stages 1-3 and Leaf for stages 4-6,
        /// whichever comes first in the document is returned.
        /// </summary>
        public PlantPart SelectPlantPart(PlantParts PlantPartsObject, string ConceptName)
        {
            PlantPart xmlNode = (PlantPart) PlantPartsObject.SelectSingleNode("PlantPart[@ConceptName=\"" + ConceptName + "\"]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the questionnaire's first PlantParts container, or null on absence or any
        /// exception.
        /// </summary>
        public PlantParts SelectPlantParts(Questionnaire QuestionnaireObject)
        {
            try
            {
                PlantParts xmlNode = (PlantParts) QuestionnaireObject.SelectSingleNode("PlantParts");
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Stricter than ChangePrimaryObservation and DeleteProperty: both the name and the primary
        /// observation must match.
        /// </summary>
        public Property SelectProprty(PlantPart PlantPartObject, string PropName, string PO)
        {
            Property xmlNode = (Property) PlantPartObject.SelectSingleNode("Property[@Name=\"" + PropName + "\"][@PrimaryObservation=\"" + PO + "\"]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// The index counts questions across all groups in document order; with two questions in
        /// the first group and three in the second, index 3 is the second question of the second
        /// group.
        /// </summary>
        public Question SelectQuestion(Questions QuestionsObject, int QuestionIndex)
        {
            XmlNodeList list = QuestionsObject.SelectNodes("Group/Question");
            // The node list indexer yields null for an index past the end or below zero, so an
            // out-of-range index gives null instead of an exception.
            Question xmlNode = (Question) list[QuestionIndex];
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Finds a question by concept, prop and type, the same key DeleteQuestion uses; the
        /// prompts are ignored.
        /// </summary>
        public Question SelectQuestion(Group GroupObject, string Concept, string Property, string Type)
        {
            Question xmlNode = (Question) GroupObject.SelectSingleNode("Question[@Concept=\"" + Concept + "\"][@Prop=\"" + Property + "\"][@Type=\"" + Type + "\"]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the first questionnaire under the root, or null when none has been added.
        /// </summary>
        public Questionnaire SelectQuestionnaire()
        {
            Questionnaire xmlNode = (Questionnaire) this.DocumentElement.SelectSingleNode("Questionnaire");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the first Questions container or null; DeleteQuestions relies on the null to do
        /// nothing.
        /// </summary>
        public Questions SelectQuestions(Questionnaire QuestionnaireObject)
        {
            Questions xmlNode = (Questions) QuestionnaireObject.SelectSingleNode("Questions");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Finds a rule by ID inside this disorder, returning null on no match or on any exception.
        /// </summary>
        public Rule SelectRule(Disorder DisorderObject, string RuleID)
        {
            try
            {
                Rule xmlNode = (Rule) DisorderObject.SelectSingleNode("Rule[@ID=\"" + RuleID + "\"]");
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// The operator is not part of this key, so tuples that differ only in operator cannot be
        /// told apart here and the first is returned.
        /// </summary>
        public Tuple SelectTuple(Observations ObservationsObject, string OldCpt, string OldProp, string OldValue)
        {
            Tuple xmlNode = (Tuple) ObservationsObject.SelectSingleNode("Tuple[@Cpt=\"" + OldCpt + "\"][@Prop=\"" + OldProp + "\"][@Val=\"" + OldValue + "\"]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        public ValidValue SelectValidValue(ValidValues ValidValuesObject, string EnglishValue, string ArabicValue)
        {
            // The and form inside one predicate selects the same nodes as the chained predicates
            // in DeleteValidValue: both values must match.
            ValidValue xmlNode = (ValidValue) ValidValuesObject.SelectSingleNode("ValidValue[(@ENValue=\"" + EnglishValue + "\") and (@ARValue=\"" + ArabicValue + "\")]");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }

        /// <summary>
        /// Returns the question's first ValidValues container or null, which DeleteValidValues uses
        /// as its test.
        /// </summary>
        public ValidValues SelectValidValues(Question QuestionObject)
        {
            ValidValues xmlNode = (ValidValues) QuestionObject.SelectSingleNode("ValidValues");
            if (xmlNode != null)
            {
                return xmlNode;
            }
            return null;
        }
    }
}
