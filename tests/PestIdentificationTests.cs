/*
 * Tests the pest-identification knowledge base editor: disorders with countries, images and rules,
 * rule observations as tuples, and a questionnaire of plant parts, grouped questions and valid
 * values. Containers are added and then selected before their children can be added. The reloaded
 * copy is read through the Return methods as data tables. A second test checks that deleting a
 * container under a rule or a question leaves that rule or question in place.
 */
using System.IO;
using Brabetra.ES.PestIdentifcationCom;
using Xunit;

public class PestIdentificationTests
{
    [Fact]
    public void EditSaveAndLoadAKnowledgeBase()
    {
        PestIdentifcation kb = new PestIdentifcation();
        Assert.True(kb.AddDisorder("Rust", "صدأ", "Fungus", "فطر"));
        Assert.True(kb.AddDisorder("Smut", "تفحم", "Fungus", "فطر"));
        Disorder rust = kb.SelectDisorder("Rust");
        kb.AddCountries(rust);
        kb.AddCountry(kb.SelectCountries(rust), "Egypt", "مصر");
        kb.AddImages(rust);
        kb.AddImage(kb.SelectImages(rust), "rust.jpg", "Orange pustules");
        for (int i = 0; i < 2; i++)
            kb.AddRule(rust, "Rule" + rust.GetNewRuleId("Rule"), "R", "0.5", "Primary", ",Tillering,");
        Rule rule = kb.SelectRule(rust, "Rule2");
        kb.AddObservations(rule);
        // Arguments run part, property, operator and value, then the English and the Arabic
        // prompt.
        kb.AddTuple(kb.SelectObservations(rule), "Leaf", "Colour", "=", "yellow", "", "Leaf colour?", "لون الورقة؟");
        kb.AddTuple(kb.SelectObservations(rule), "Leaf", "Spots", "=", "orange", "", "", "");
        kb.AddQuestionnaire();
        Questionnaire qn = kb.SelectQuestionnaire();
        kb.AddPlanetParts(qn);
        // The plant part is tied to the Tillering stage, which the reloaded copy uses to select
        // it.
        kb.AddPlantPart(kb.SelectPlantParts(qn), "Leaf", "Tillering");
        kb.AddProperty(kb.SelectPlantPart(kb.SelectPlantParts(qn), "Leaf"), "Colour", "Yes");
        kb.AddQuestions(qn);
        kb.AddGroup(kb.SelectQuestions(qn), "Tillering", "التفريع");
        Group group = kb.SelectGroup(kb.SelectQuestions(qn), "Tillering");
        // Here the Arabic prompt comes before the English one; ENPrompet reads back the sixth
        // argument.
        kb.AddQuestion(group, "Leaf", "Colour", "Nominal", "لون الورقة؟", "Leaf colour?");
        Question question = kb.SelectQuestion(group, "Leaf", "Colour", "Nominal");
        kb.AddValidValues(question);
        kb.AddValidValue(kb.SelectValidValues(question), "yellow", "أصفر");

        string file = Path.GetTempFileName();
        kb.Save(file);
        PestIdentifcation loaded = new PestIdentifcation(file);
        File.Delete(file);
        Assert.ThrowsAny<IOException>(() => new PestIdentifcation(file));

        Assert.Equal(2, loaded.ReturnDisorders().Rows.Count);
        rust = loaded.SelectDisorder("Rust");
        Assert.Equal("فطر", rust.Arabic_ClassName);
        Assert.Equal("مصر", loaded.ReturnCountry(loaded.SelectCountries(rust)).Rows[0]["ArabicName"]);
        Assert.Equal("Orange pustules", loaded.ReturnImage(loaded.SelectImages(rust)).Rows[0]["Description"]);
        Assert.Equal("Rule2", loaded.ReturnRules(rust).Rows[1]["ID"]);
        // With Rule1 and Rule2 present after the reload, the next id is 3.
        Assert.Equal(3, rust.GetNewRuleId("Rule"));
        Observations obs = loaded.SelectObservations(loaded.SelectRule(rust, "Rule2"));
        Assert.Equal("لون الورقة؟", loaded.SelectTuple(obs, "Leaf", "Colour", "yellow").Arabic_Prompt);
        qn = loaded.SelectQuestionnaire();
        Assert.Equal("Tillering", loaded.ReturnPlantPart(loaded.SelectPlantParts(qn)).Rows[0]["GrowthStages"]);
        Assert.Equal("Yes", loaded.ReturnProperty(loaded.SelectPlantPart(loaded.SelectPlantParts(qn), "Leaf", "Tillering")).Rows[0]["PrimaryObservation"]);
        group = loaded.SelectGroup(loaded.SelectQuestions(qn), "Tillering");
        Assert.Equal("Leaf colour?", loaded.ReturnQuestions(group).Rows[0]["ENPrompet"]);
        // The index overload reaches the same question through the Questions container, without
        // naming its group.
        question = loaded.SelectQuestion(loaded.SelectQuestions(qn), 0);
        Assert.Equal("أصفر", loaded.ReturnValidValues(loaded.SelectValidValues(question)).Rows[0]["ARValue"]);

        Assert.True(loaded.ChangeDisorderName("Smut", "Loose smut"));
        Assert.True(loaded.ChangeRuleCertainty(rust, "Rule2", "0.25"));
        // Only the value changes, from orange to brown; part, property and operator stay the same.
        Assert.True(loaded.ChangeTupleFileds(loaded.SelectTuple(obs, "Leaf", "Spots", "orange"), "Leaf", "Spots", "=", "brown"));
        Assert.True(loaded.DeleteTuple(obs, "Leaf", "Colour", "=", "yellow"));
        // With the yellow tuple deleted, the brown one is now the first child of the observations.
        Assert.Equal("brown", ((Tuple)obs.FirstChild).Tuple_Val);
        Assert.True(loaded.DeleteRule(rust, "Rule1"));
        Assert.True(loaded.DeleteDisorder("Loose smut"));
        // Rule1 is gone, so Rule2 is now the first row and shows its changed certainty of 0.25.
        Assert.Equal("0.25", loaded.ReturnRules(rust).Rows[0]["Certainty"]);
        // Smut was renamed to Loose smut before deletion, so only Rust is left.
        Assert.Single(loaded.ReturnDisorders().Rows);
    }

    [Fact]
    public void DeletingARulesObservationsOrAQuestionsValuesKeepsTheRuleAndTheQuestion()
    {
        PestIdentifcation kb = new PestIdentifcation();
        kb.AddDisorder("Rust", "", "", "");
        Disorder rust = kb.SelectDisorder("Rust");
        kb.AddRule(rust, "Rule1", "R", "1", "Primary", ",Tillering,");
        Rule rule = kb.SelectRule(rust, "Rule1");
        kb.AddObservations(rule);
        // Only the Observations container is removed; the rule keeps its certainty and still
        // counts toward ids, so the next id is 2.
        kb.DeleteObservations(rule);
        Assert.Null(kb.SelectObservations(rule));
        Assert.Equal("1", kb.ReturnRules(rust).Rows[0]["Certainty"]);
        Assert.Equal(2, rust.GetNewRuleId("Rule"));

        kb.AddQuestionnaire();
        kb.AddQuestions(kb.SelectQuestionnaire());
        Questions questions = kb.SelectQuestions(kb.SelectQuestionnaire());
        kb.AddGroup(questions, "Tillering", "");
        Group group = kb.SelectGroup(questions, "Tillering");
        kb.AddQuestion(group, "Leaf", "Colour", "Nominal", "", "");
        Question question = kb.SelectQuestion(group, "Leaf", "Colour", "Nominal");
        kb.AddValidValues(question);
        kb.DeleteValidValues(question);
        Assert.Null(kb.SelectValidValues(question));
        // Assert.Same checks that the select returns the very same question object after its
        // values were deleted.
        Assert.Same(question, kb.SelectQuestion(group, "Leaf", "Colour", "Nominal"));
    }
}
