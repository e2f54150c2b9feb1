/*
 * Tests how AESGTExplainer answers the How, Why-Solution, How-Disorder, Why-Not, Why-Asking and
 * What-If questions over a small wheat pest knowledge base. Diagnosis builds its own base with Kb
 * and runs a primary round and a confirmation round on it. It then joins the growth stage, the
 * answers and the disorders into an OperationalData string through Group. The rounds change the
 * base they run on, so Ask is always given a second, freshly built base. Ask wraps the question,
 * the phase and the data in a Query document for the explainer. Vals, Tuples and Sorted flatten
 * the reply's nodes into semicolon-joined strings that the asserts compare.
 */
using System.Data;
using System.Linq;
using System.Xml;
using Brabetra.ES;
using Brabetra.ES.PestIdentifcationCom;
using Xunit;
using static RoutineDesignExplanationTests;
using Rule = Brabetra.ES.PestIdentifcationCom.Rule;

public class DiagnosisExplanationTests
{
    // Rust, which also holds Countries and Images: Rule1 at Tillering (yellow leaf, orange spots),
    // Rule10 at Heading (yellow leaf, brown head). Smut: yellow leaf, black head. Blight: green leaf.
    static PestIdentifcation Kb()
    {
        PestIdentifcation kb = new PestIdentifcation();
        // Only Rust gets an Arabic name, Countries and Images, and the Why-Not tests read that
        // Arabic name back.
        kb.AddDisorder("Rust", "صدأ", "Fungus", "");
        Disorder rust = kb.SelectDisorder("Rust");
        // AddCountries must come before SelectCountries, and AddImages before SelectImages,
        // because AddCountry and AddImage are handed the containers those calls return.
        kb.AddCountries(rust);
        kb.AddCountry(kb.SelectCountries(rust), "Egypt", "مصر");
        kb.AddImages(rust);
        kb.AddImage(kb.SelectImages(rust), "rust.jpg", "Orange pustules");
        // Each row holds the disorder, the rule ID, the certainty and the growth stages, then
        // Concept/Prop/Value tuples. Unlike DiagnosisTests, the operator is always "=".
        foreach (string[] r in new[] {
            new[] { "Rust", "Rule1", "0.5", ",Tillering,", "Leaf/Colour/yellow", "Leaf/Spots/orange" },
            new[] { "Rust", "Rule10", "0.5", ",Heading,", "Leaf/Colour/yellow", "Head/Colour/brown" },
            new[] { "Smut", "Rule1", "0.5", ",Tillering,", "Leaf/Colour/yellow", "Head/Colour/black" },
            new[] { "Blight", "Rule1", "1", ",Tillering,", "Leaf/Colour/green" } })
        {
            // Rust already exists and Smut and Blight are added on their first row. This lets
            // Rust's Rule10 join the same disorder instead of creating a second Rust.
            if (kb.SelectDisorder(r[0]) == null)
                kb.AddDisorder(r[0], r[0] + "-ar", "Fungus", "");
            Disorder d = kb.SelectDisorder(r[0]);
            // The rule name is the ID plus "-name". Why-Solution and How-Disorder expect it back
            // as RuleName, for example "Rule1-name".
            kb.AddRule(d, r[1], r[1] + "-name", r[2], "Primary", r[3]);
            Rule rule = kb.SelectRule(d, r[1]);
            kb.AddObservations(rule);
            foreach (string t in r.Skip(4))
            {
                string[] p = t.Split('/');
                kb.AddTuple(kb.SelectObservations(rule), p[0], p[1], "=", p[2], "", "", "");
            }
        }
        return kb;
    }

    static PestIdentifcation Copy(PestIdentifcation kb)
    {
        PestIdentifcation copy = new PestIdentifcation();
        copy.LoadXml(kb.OuterXml);
        return copy;
    }

    /// <summary>
    /// Answers use the same three-column Concept/Prop/Value table that DiagnosisTests builds.
    /// </summary>
    static DataTable Obs(params string[] tuples)
    {
        return DiagnosisTests.Obs(tuples);
    }

    // One diagnosis round, as diagnosis.md describes it.
    static DataTable Round(PestIdentifcation kb, DataTable answers)
    {
        // The stage is fixed to Tillering, so Rust's Rule10, which is at Heading, is never
        // suspected in these rounds.
        DataTable suspects = DiagInference.GetSuscpectedDisorders(kb, DiagInference.GetFillterString("Tillering", answers), "AR");
        // AbductAll runs on the suspects before RemoveNodes consumes the matched tuples. A second
        // round on the same base therefore only sees what the first round left.
        DiagInference.AbductAll(kb, suspects, answers);
        DiagInference.RemoveNodes(kb, answers);
        return suspects;
    }

    // The OperationalData of a diagnosis at Tillering: primary answer yellow leaf, then the given confirmation answers.
    static string Diagnosis(string extra, params string[] confirmation)
    {
        PestIdentifcation kb = Kb();
        DataTable primary = Obs("Leaf/Colour/yellow");
        // A yellow leaf at Tillering matches Rule1 of both Rust and Smut. Blight needs a green
        // leaf, so it is not suspected.
        DataTable suspects = Round(kb, primary);
        // A confirmation such as "Leaf/Spots/" splits into an empty Value; the Why-Asking test
        // uses this when no value has been answered yet.
        DataTable confirmed = Obs(confirmation);
        Round(kb, confirmed);
        // The extra text goes just before the closing Data tag, where a test adds a DisorderName
        // or ObservationValues. The confirmed disorders are read with their certainties after the
        // second round.
        return "<Data><GrowthStage>Tillering</GrowthStage>" + Group("PrimaryObservation", primary, "PrimaryObservation")
            + Group("PrimaryObservationDisorder", suspects, null) + Group("ConfirmedObservation", confirmed, "Confirmation")
            + Group("ConfirmedObservationDisorder", DiagInference.GetDisordersWCertianty(kb, "AR"), null) + extra + "</Data>";
    }

    static XmlDocument Ask(string question, string phase, string data, PestIdentifcation kb, bool throughProperties = false)
    {
        XmlDocument query = new XmlDocument();
        query.LoadXml("<Query><Sender>Pest Identfcation</Sender><Language>EN</Language><Representation>XML</Representation>"
            + "<Question/><ConsultationPhase/><OperationalData/></Query>");
        // InnerText stores the OperationalData XML as escaped text in the query, not as child
        // elements.
        query.DocumentElement["Question"].InnerText = question;
        query.DocumentElement["ConsultationPhase"].InnerText = phase;
        query.DocumentElement["OperationalData"].InnerText = data;
        // By default the query and the base go through the constructor. The other path sets the
        // same two inputs through properties on an explainer made without arguments.
        if (!throughProperties)
            return new AESGTExplainer.AESGTExplainer(query.OuterXml, kb).InferenceReasonning();
        AESGTExplainer.AESGTExplainer explainer = new AESGTExplainer.AESGTExplainer();
        explainer.XmlQuery = query.OuterXml;
        explainer.InferencePointer = kb;
        return explainer.InferenceReasonning();
    }

    static string Vals(XmlDocument doc, string xpath)
    {
        // The XPaths select attribute nodes, whose Value is the attribute text. Results are joined
        // in document order, for example "Rule1;Rule1".
        return string.Join(";", doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.Value));
    }

    // Disorders of equal certainty come in no fixed order.
    static string Sorted(string names)
    {
        // The names are sorted with the default string comparer, so "Smut;Rust" becomes
        // "Rust;Smut".
        return string.Join(";", names.Split(';').OrderBy(n => n));
    }

    static string Tuples(XmlDocument doc, string group)
    {
        // The property is read from Prop, or from Property when Prop is absent, which gives
        // strings like "Leaf/Colour/yellow". An attribute that is missing on an item reads as an
        // empty string.
        return string.Join(";", doc.SelectNodes("//" + group + "/Item").Cast<XmlElement>()
            .Select(i => i.GetAttribute("Concept") + "/" + (i.HasAttribute("Prop") ? i.GetAttribute("Prop") : i.GetAttribute("Property")) + "/" + i.GetAttribute("Value")));
    }

    [Fact]
    public void HowExplainsTheDiagnosisThatRan()
    {
        XmlDocument r = Ask("How", "", Diagnosis("", "Leaf/Spots/orange"), Kb());
        Assert.Equal("Tillering", r.DocumentElement["GrowthStage"].InnerText);
        Assert.Equal("Leaf/Colour/yellow", Tuples(r, "PrimaryQuestionAnswer"));
        Assert.Equal("Rust;Smut", Sorted(Vals(r, "//PrimaryDisorders/Item/@DisorderName")));
        Assert.Equal("Leaf/Spots/orange", Tuples(r, "ConfirmationQuestionAnswer"));
        // Of the two suspects, only Rust has orange spots, so only it is confirmed, at certainty
        // 1.
        Assert.Equal("Rust", Vals(r, "//ConfermedDisorders/Item/@DisorderName"));
        Assert.Equal("1", Vals(r, "//ConfermedDisorders/Item/@Certainty"));
        // the same question given through the properties of an explainer made without arguments
        r = Ask("How", "", Diagnosis("", "Leaf/Spots/orange"), Kb(), true);
        Assert.Equal("Rust", Vals(r, "//ConfermedDisorders/Item/@DisorderName"));
    }

    [Fact]
    public void WhySolutionNamesTheRulesOfTheConfirmedDisorderThatTheAnswersMatched()
    {
        XmlDocument r = Ask("Why-Solution", "", Diagnosis("", "Leaf/Spots/orange"), Kb());
        Assert.Equal("Tillering", r.DocumentElement["GrowthStage"].InnerText);
        Assert.Equal("Rust", Vals(r, "//ConfermedDisorders/Item/@DisorderName"));
        // Smut's rule also has the yellow leaf, and Rust's Rule10 is of another stage: neither is named.
        Assert.Equal("Rust;Rust", Vals(r, "//ObservationsMatchedRules/Item/@DisorderName"));
        Assert.Equal("Rule1;Rule1", Vals(r, "//ObservationsMatchedRules/Item/@RuleID"));
        Assert.Equal("Rule1-name;Rule1-name", Vals(r, "//ObservationsMatchedRules/Item/@RuleName"));
        // There is one matched item for each answered observation, in answer order: the primary
        // yellow leaf, then the orange spots.
        Assert.Equal("yellow;orange", Vals(r, "//ObservationsMatchedRules/Item/@ObservationValue"));
        Assert.Equal("1;1", Vals(r, "//ObservationsMatchedRules/Item/@Certainty"));
    }

    [Fact]
    public void HowDisorderNamesTheRulesOfTheStageThatEachPrimaryAnswerMatched()
    {
        XmlDocument r = Ask("How-Disorder", "", Diagnosis("<DisorderName>Rust</DisorderName>", "Leaf/Spots/orange"), Kb());
        // The DisorderName added through the extra argument selects the disorder that the
        // How-Disorder reply is about.
        Assert.Equal("Rust", r.DocumentElement["DisorderName"].InnerText);
        Assert.Equal("Leaf/Colour/yellow", Tuples(r, "PrimaryQuestionAnswer"));
        // Only Rule1 is named, because Rule10 is at Heading and the consultation ran at Tillering.
        Assert.Equal("Rule1", Vals(r, "//ObservationsMatchedRules/Item/@RuleID"));
        Assert.Equal("Rule1-name", Vals(r, "//ObservationsMatchedRules/Item/@RuleName"));
        Assert.Equal("yellow", Vals(r, "//ObservationsMatchedRules/Item/@ObservationValue"));
    }

    static string WhyNot(string stage, string rules, string selected)
    {
        // The GrowthStageRules text names the rules of the current stage, and an empty string
        // stands for none. The selected argument adds any SelectedObservations groups after it.
        return "<Data><CurrentGrowthStage>" + stage + "</CurrentGrowthStage><DisorderName>Rust</DisorderName><DisorderArabicName>صدأ</DisorderArabicName>"
            + "<GrowthStageRules>" + rules + "</GrowthStageRules>" + selected + "</Data>";
    }

    [Fact]
    public void WhyNotWithRulesAtTheStageListsTheObservationsOfThoseRulesOnly()
    {
        XmlDocument r = Ask("Why-Not", "Prediction-With", WhyNot("Tillering", "Rule1", ""), Kb());
        Assert.Equal("صدأ", r.DocumentElement["DisorderArabicName"].InnerText);
        // Rule1 at Tillering gives exactly that rule's two tuples, in the order they were added.
        Assert.Equal("Leaf/Colour/yellow;Leaf/Spots/orange", Tuples(r, "DisorderObservations"));
        // Rule1 is not one of the rules "Rule10".
        r = Ask("Why-Not", "Prediction-With", WhyNot("Heading", "Rule10", ""), Kb());
        Assert.Equal("Leaf/Colour/yellow;Head/Colour/brown", Tuples(r, "DisorderObservations"));

        // After a consultation that confirmed Smut: which answers Rust has, and which it lacks.
        string selected = Group("SelectedObservations", Obs("Leaf/Colour/yellow"), "PrimaryObservation")
            + Group("SelectedObservations", Obs("Head/Colour/black"), "Confirmation");
        r = Ask("Why-Not", "Confirmation-With", WhyNot("Tillering", "Rule1", selected), Kb());
        Assert.Equal("Leaf/Colour/yellow;Leaf/Spots/orange", Tuples(r, "DisorderObservations"));
        // The yellow leaf is in Rust's Rule1, so it is listed as existing. The black head is
        // Smut's, so it is listed as not existing.
        Assert.Equal("Leaf/Colour/yellow", Tuples(r, "ObservationExist"));
        Assert.Equal("Head/Colour/black", Tuples(r, "ObservationNotExist"));
    }

    [Fact]
    public void WhyNotWithoutRulesAtTheStageListsTheStagesOfEachRule()
    {
        foreach (string phase in new[] { "Prediction-WithOut", "Confirmation-WithOut" })
        {
            XmlDocument r = Ask("Why-Not", phase, WhyNot("Flowering", "", ""), Kb());
            Assert.Equal("Flowering", r.DocumentElement["GrowthStage"].InnerText);
            // Flowering has no rules, and Rust has two rules, Rule1 and Rule10, so two
            // growth-stage items are expected in both phases.
            Assert.Equal(2, r.SelectNodes("//DisorderGrowthStages/Item").Count);
        }
    }

    [Fact]
    public void DuringThePrimaryQuestionsEachValueNamesTheDisordersItWouldSuspect()
    {
        // The question is Leaf/Colour with two candidate values. The explainer answers for the
        // first and the second value separately.
        string data = "<Data><GrowthStage>Tillering</GrowthStage>"
            + "<PrimaryObservation><Item Concept='Leaf' Prop='Colour' ArabicProp='' Value='' ValueStage='PrimaryObservation'/></PrimaryObservation>"
            + "<ObservationValues><Item Value='yellow' ArabicValue='' ValueStage='PrimaryObservation'/>"
            + "<Item Value='green' ArabicValue='' ValueStage='PrimaryObservation'/></ObservationValues></Data>";
        XmlDocument r = Ask("Why-Asking", "During", data, Kb());
        Assert.Equal("Leaf/Colour/yellow", Tuples(r, "FirstValueObservation"));
        Assert.Equal("Rust;Smut", Sorted(Vals(r, "//FirstValueDisorders/Item/@DisorderName")));
        Assert.Equal("Leaf/Colour/green", Tuples(r, "SecondValueObservation"));
        Assert.Equal("Blight", Vals(r, "//SecondValueDisorders/Item/@DisorderName"));

        // What-If during the primary questions gives one concept, property and value directly
        // instead of a list of values.
        data = "<Data><GrowthStage>Tillering</GrowthStage><QuestionConcept>Leaf</QuestionConcept>"
            + "<QuestionProperty>Colour</QuestionProperty><QuestionValue>green</QuestionValue></Data>";
        r = Ask("What-If", "During", data, Kb());
        Assert.Equal("Leaf/Colour/green", Tuples(r, "FirstValueObservation"));
        Assert.Equal("Blight", Vals(r, "//FirstValueDisorders/Item/@DisorderName"));
    }

    [Fact]
    public void WhyAskingAConfirmationQuestionGivesTheDisordersItsFirstValueConfirms()
    {
        // The question asked is Leaf/Spots, with two values; the knowledge base is as it stood before the diagnosis.
        string extra = "<ObservationValues><Item Value='orange' ArabicValue='برتقالي' ValueStage='Confirmed'/>"
            + "<Item Value='brown' ArabicValue='' ValueStage='Confirmed'/></ObservationValues>";
        XmlDocument r = Ask("Why-Asking", "Confirmation", Diagnosis(extra, "Leaf/Spots/"), Kb());
        Assert.Equal("Rust;Smut", Sorted(Vals(r, "//PrimaryDisorders/Item/@DisorderName")));
        Assert.Equal("Leaf/Spots/orange", Tuples(r, "FirstConfirmedObservation"));
        // The Arabic value given with the first candidate value is carried into the reply.
        Assert.Equal("برتقالي", Vals(r, "//FirstConfirmedObservation/Item/@ArabicValue"));
        // Orange spots appear only in Rust's Rule1, so Rust alone is confirmed, at 1.
        Assert.Equal("Rust", Vals(r, "//FirstConfirmedDisorders/Item/@DisorderName"));
        Assert.Equal("1", Vals(r, "//FirstConfirmedDisorders/Item/@Certainty"));
    }

    [Fact]
    public void WhatIfOtherConfirmationAnswersRerunsTheConsultationWithThem()
    {
        // The consultation confirmed Rust with orange spots; what if the head had been black?
        XmlDocument r = Ask("What-If", "Confirmation", Diagnosis("", "Head/Colour/black"), Kb());
        // The primary suspects are the same as in the other tests, because only the confirmation
        // answer differs.
        Assert.Equal("Rust;Smut", Sorted(Vals(r, "//PrimaryDisorders/Item/@DisorderName")));
        // A black head confirms Smut in place of Rust.
        Assert.Equal("Smut", Vals(r, "//FirstConfirmedDisorders/Item/@DisorderName"));
        Assert.Equal("1", Vals(r, "//FirstConfirmedDisorders/Item/@Certainty"));
    }
}
