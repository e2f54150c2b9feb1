/*
 * Tests the DiagInference steps of a diagnosis directly, with no explainer involved. The steps are
 * finding the suspected disorders for a growth stage and answers, abducing and removing the
 * matched tuples, listing the remaining confirmation questions, and reporting the disorders with
 * their certainties. Kb builds a base from rows in which each tuple names its own operator. Round
 * applies three of the steps in a fixed order and changes the base, so a later round sees only
 * what earlier rounds left. Obs builds answer tables, which the explanation tests also use, and
 * Col flattens one column of a result for comparison.
 */
using System.Data;
using System.Linq;
using Brabetra.ES;
using Brabetra.ES.PestIdentifcationCom;
using Xunit;
using Rule = Brabetra.ES.PestIdentifcationCom.Rule;

public class DiagnosisTests
{
    // Each rule: disorder, rule ID, certainty, growth stages, then tuples "Cpt/Prop/Operator/Val".
    static PestIdentifcation Kb(params string[][] rules)
    {
        PestIdentifcation kb = new PestIdentifcation();
        foreach (string[] r in rules)
        {
            if (kb.SelectDisorder(r[0]) == null)
                kb.AddDisorder(r[0], r[0] + "-ar", "Fungus", "");
            Disorder d = kb.SelectDisorder(r[0]);
            // The rule name is left empty. The rule type is always "Primary", and r[3] holds the
            // stage list, such as ",Tillering,".
            kb.AddRule(d, r[1], "", r[2], "Primary", r[3]);
            Rule rule = kb.SelectRule(d, r[1]);
            kb.AddObservations(rule);
            foreach (string t in r.Skip(4))
            {
                string[] p = t.Split('/');
                // A tuple such as "Leaf/Count/</10" splits into concept, property, operator and
                // value. None of the tested operators contains a slash.
                kb.AddTuple(kb.SelectObservations(rule), p[0], p[1], p[2], p[3], "", "", "");
            }
        }
        return kb;
    }

    /// <summary>
    /// Internal so that DiagnosisExplanationTests can reuse it. Each "Concept/Prop/Value" string
    /// becomes one row, in the order given.
    /// </summary>
    internal static DataTable Obs(params string[] tuples)
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("Concept");
        dt.Columns.Add("Prop");
        dt.Columns.Add("Value");
        foreach (string t in tuples)
            dt.Rows.Add(t.Split('/'));
        return dt;
    }

    static string Col(DataTable dt, string column)
    {
        // Every cell is turned into a string with ToString, and the cells are joined in row order.
        return string.Join(";", dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()));
    }

    // One round as RuleExplainer runs it: suspects, keep them, consume the matched tuples.
    static DataTable Round(PestIdentifcation kb, string stage, DataTable answers)
    {
        // GetFillterString turns the stage and the answers into the filter that
        // GetSuscpectedDisorders selects suspects with.
        DataTable suspects = DiagInference.GetSuscpectedDisorders(kb, DiagInference.GetFillterString(stage, answers), "AR");
        DiagInference.AbductAll(kb, suspects, answers);
        DiagInference.RemoveNodes(kb, answers);
        return suspects;
    }

    /// <summary>
    /// Rust and Smut share the yellow leaf at Tillering. Blight has the same tuple but only at
    /// Heading.
    /// </summary>
    static PestIdentifcation ThreeDisorders()
    {
        return Kb(new[] { "Rust", "Rule1", "0.5", ",Tillering,", "Leaf/Colour/=/yellow", "Leaf/Spots/=/orange" },
                  new[] { "Smut", "Rule1", "0.5", ",Tillering,", "Leaf/Colour/=/yellow", "Head/Colour/=/black" },
                  new[] { "Blight", "Rule1", "1", ",Heading,", "Leaf/Colour/=/yellow" });
    }

    [Fact]
    public void PrimaryObservationsThenConfirmationGiveTheConfirmedDisorder()
    {
        PestIdentifcation kb = ThreeDisorders();
        DataTable suspects = Round(kb, "Tillering", Obs("Leaf/Colour/yellow"));
        Assert.Equal("Rust;Smut", Col(suspects, "DisorderName"));
        Assert.Equal("Rule1;Rule1", Col(suspects, "MatchedRules"));
        Assert.Equal("0;0", Col(suspects, "CertiantyValue"));
        Assert.Equal("Rust-ar;Smut-ar", Col(suspects, "DisorderArabicName"));

        // The yellow leaf was consumed, so only the unanswered tuples remain as questions, keyed
        // as "Concept::Prop" with their legal values.
        DataTable questions = DiagInference.GetConfirationObservation(kb, "//Disorder/Rule/Observations/Tuple");
        Assert.Equal("Leaf::Spots;Head::Colour", Col(questions, "CptPropKey"));
        Assert.Equal("orange;black", Col(questions, "LegalValues"));
        DataTable afterPrimary = DiagInference.GetDisordersWCertianty(kb, "AR");
        Assert.Equal("Rust;Smut", Col(afterPrimary, "DisorderName"));
        Assert.Equal("0.5;0.5", Col(afterPrimary, "Certainty"));

        // The second round answers orange spots. Smut's black head stays unanswered, so only Rust
        // is reported, at 1, with ValueStage "Confirmation".
        Round(kb, "Tillering", Obs("Leaf/Spots/orange"));
        DataTable confirmed = DiagInference.GetDisordersWCertianty(kb, "AR");
        Assert.Equal("Rust", Col(confirmed, "DisorderName"));
        Assert.Equal("1", Col(confirmed, "Certainty"));
        Assert.Equal("Rule1", Col(confirmed, "ID"));
        Assert.Equal("Confirmation", Col(confirmed, "ValueStage"));
    }

    [Fact]
    public void ADisorderThePrimaryAnswersConfirmedIsKeptAfterTheConfirmationAnswers()
    {
        // Blight's only tuple is answered in the primary round. The test checks that it is still
        // reported at 1 alongside Rust after the confirmation round.
        PestIdentifcation kb = Kb(new[] { "Rust", "Rule1", "0.5", ",Tillering,", "Leaf/Colour/=/yellow", "Leaf/Spots/=/orange" },
                                  new[] { "Blight", "Rule1", "1", ",Tillering,", "Leaf/Colour/=/yellow" });
        Round(kb, "Tillering", Obs("Leaf/Colour/yellow"));
        Round(kb, "Tillering", Obs("Leaf/Spots/orange"));
        DataTable confirmed = DiagInference.GetDisordersWCertianty(kb, "AR");
        Assert.Equal("Rust;Blight", Col(confirmed, "DisorderName"));
        Assert.Equal("1;1", Col(confirmed, "Certainty"));
    }

    [Fact]
    public void SuspectedDisordersAreRankedByTheirCertaintyValue()
    {
        // Smut is added first with rule certainty 1, yet Rust, at 0.75, is expected first. This
        // holds both with the "AR" argument and without it.
        PestIdentifcation kb = Kb(new[] { "Smut", "Rule1", "1", ",Tillering,", "Leaf/Colour/=/yellow", "Head/Colour/=/black" },
                                  new[] { "Rust", "Rule1", "0.75", ",Tillering,", "Leaf/Colour/=/yellow", "Leaf/Spots/=/orange" });
        string filter = DiagInference.GetFillterString("Tillering", Obs("Leaf/Colour/yellow"));
        Assert.Equal("Rust;Smut", Col(DiagInference.GetSuscpectedDisorders(kb, filter, "AR"), "DisorderName"));
        Assert.Equal("Rust;Smut", Col(DiagInference.GetSuscpectedDisorders(kb, filter), "DisorderName"));
    }

    [Fact]
    public void ARuleOfAnotherGrowthStageIsNotSuspected()
    {
        PestIdentifcation kb = ThreeDisorders();
        Assert.Equal("Blight", Col(DiagInference.GetSuscpectedDisorders(kb, DiagInference.GetFillterString("Heading", Obs("Leaf/Colour/yellow")), "AR"), "DisorderName"));
        Assert.Equal("Blight", Col(DiagInference.GetPrimaryObservationDisorder(kb, "Heading", Obs("Leaf/Colour/yellow")), "DisorderName"));
    }

    [Fact]
    public void EachOperatorComparesTheObservedValueWithTheRulesValue()
    {
        // Each operator is used as a disorder name, with one rule "Leaf/Count op 10", so the names
        // found show which comparisons held.
        string[] ops = { "=", "==", "!=", "~=", "<", ">", ">=", "<=" };
        PestIdentifcation kb = Kb(ops.Select(o => new[] { o, "Rule1", "1", ",Tillering,", "Leaf/Count/" + o + "/10" }).ToArray());
        // Names are sorted ordinally so the expected strings do not depend on the order of the
        // base. In that order '!' comes before '<', '<' before '=' and '=' before '>', and "~="
        // comes last.
        System.Func<string, string> found = v => string.Join(" ", DiagInference.GetPrimaryObservationDisorder(kb, "Tillering", Obs("Leaf/Count/" + v))
            .Rows.Cast<DataRow>().Select(r => r["DisorderName"].ToString()).OrderBy(n => n, System.StringComparer.Ordinal));
        // With 5, the operators !=, <, <= and ~= hold. With 10, the operators =, ==, <= and >=
        // hold. With 20, the operators !=, >, >= and ~= hold.
        Assert.Equal("!= < <= ~=", found("5"));
        Assert.Equal("<= = == >=", found("10"));
        Assert.Equal("!= > >= ~=", found("20"));
    }

    [Fact]
    public void ATupleThatWasNotObservedDoesNotMatch()
    {
        PestIdentifcation kb = Kb(new[] { "Rust", "Rule1", "0.5", ",Tillering,", "Leaf/Colour/=/yellow", "Leaf/Spots/!=/none" });
        // The green leaf fails the "=" tuple, and "Leaf/Spots != none" is not satisfied merely
        // because spots were never answered, so no row is returned.
        Assert.Empty(DiagInference.GetPrimaryObservationDisorder(kb, "Tillering", Obs("Leaf/Colour/green")).Rows);
    }

    [Fact]
    public void APrimaryDisorderHasItsBestMatchedRulesCertaintyInAnyAnswerOrder()
    {
        PestIdentifcation kb = Kb(new[] { "Rust", "Rule1", "0.5", ",Tillering,", "Leaf/Colour/=/yellow", "Leaf/Spots/=/orange" },
                                  new[] { "Rust", "Rule2", "0.5", ",Tillering,", "Stem/Colour/=/brown" });
        // Rust has two rules at 0.5, matched by either answer order. It is reported once, at 0.5,
        // both times.
        Assert.Equal("0.5", Col(DiagInference.GetPrimaryObservationDisorder(kb, "Tillering", Obs("Leaf/Colour/yellow", "Stem/Colour/brown")), "CertiantyValue"));
        Assert.Equal("0.5", Col(DiagInference.GetPrimaryObservationDisorder(kb, "Tillering", Obs("Stem/Colour/brown", "Leaf/Colour/yellow")), "CertiantyValue"));
    }

    [Fact]
    public void AllMatchedRulesOfADisorderAreKeptAndTheBestRuleIsReported()
    {
        // Rule10 at 0.5 and Rule1 at 0.3 both contain the yellow leaf. Rule2 at 1 needs a brown
        // stem, which is not observed.
        PestIdentifcation kb = Kb(new[] { "Rust", "Rule10", "0.5", ",Tillering,", "Leaf/Colour/=/yellow", "Leaf/Spots/=/orange" },
                                  new[] { "Rust", "Rule1", "0.3", ",Tillering,", "Leaf/Colour/=/yellow", "Stem/Colour/=/red", "Head/Colour/=/black" },
                                  new[] { "Rust", "Rule2", "1", ",Tillering,", "Stem/Colour/=/brown" });
        DataTable observed = Obs("Leaf/Colour/yellow");
        DataTable primary = DiagInference.GetPrimaryObservationDisorder(kb, "Tillering", observed);
        // Matched rules are comma-joined in the order they were added.
        Assert.Equal("Rule10,Rule1", Col(primary, "MatchedRules"));
        DiagInference.AbductAll(kb, primary, observed);
        DiagInference.RemoveNodes(kb, observed);
        // Of the three rules, two remain after the round, the two that the yellow leaf matched.
        Assert.Equal(2, kb.SelectNodes("//Rule").Count);
        DataTable result = DiagInference.GetDisordersWCertianty(kb, "AR");
        // The higher of the kept rules, Rule10 at 0.5, gives the disorder's certainty and ID.
        Assert.Equal("0.5", Col(result, "Certainty"));
        Assert.Equal("Rule10", Col(result, "ID"));
    }

    [Fact]
    public void ADisorderWhoseRulesAreAllAtZeroOrBelowNamesItsBestRule()
    {
        PestIdentifcation kb = Kb(new[] { "Rust", "Rule1", "1", ",Tillering,", "Leaf/Colour/=/yellow", "Leaf/Spots/=/orange" },
                                  new[] { "Rust", "Rule2", "0.5", ",Tillering,", "Leaf/Colour/=/yellow", "Head/Colour/=/black" });
        // No round runs here. On the untouched base, Rust is expected with ID Rule2 and certainty
        // 0.
        DataTable result = DiagInference.GetDisordersWCertianty(kb, "AR");
        Assert.Equal("Rule2", Col(result, "ID"));
        Assert.Equal("0", Col(result, "Certainty"));
    }
}
