/*
 * Checks that importing an XML file of diagnosed cases gives one rule per case and marks as
 * indicators a few component/property tuples that together cover every rule. The source goes to
 * one temporary file and is imported into a second, which is loaded into memory before both are
 * removed.
 */
using System.IO;
using System.Xml;
using Brabetra.ES;
using Xunit;

public class RuleLearningTests
{
    [Fact]
    public void CasesBecomeRulesAndTheTuplesCoveringTheRulesAreIndicators()
    {
        string source = Path.GetTempFileName(), target = Path.GetTempFileName();
        File.WriteAllText(source, "<Root><Case Disorder='Rust' Phase='Primary'><Item cpt='Leaf' prop='Colour' val='yellow'/>" +
            "<Item cpt='Leaf' prop='Spots' val='orange'/></Case><Case Disorder='Smut' Phase='Primary'><Item cpt='Leaf' prop='Colour' val='green'/>" +
            "<Item cpt='Head' prop='Colour' val='black'/><Item cpt='Head' prop='Size' val='small'/></Case>" +
            "<Case Disorder='Rust' Phase='Confirmation'><Item cpt='Stem' prop='Colour' val='red'/></Case></Root>");
        // GetTempFileName creates an empty file; deleting it leaves only the path, so the import
        // writes the target itself.
        File.Delete(target);
        Assert.True(new DiagUtil().ImportFromXml(source, target));
        XmlDocument rules = new XmlDocument();
        rules.Load(target);
        File.Delete(source);
        File.Delete(target);

        // Rules sit under Country and Cluster elements, and one rule per case gives three.
        Assert.Equal(3, rules.SelectNodes("/Root/Country/Cluster/Rule").Count);
        XmlElement smut = (XmlElement)rules.SelectSingleNode("//Rule[@Disorder='Smut']");
        // The test expects the second case's rule to be Rule1 and the third's to be Rule2, each
        // with its case's disorder and phase.
        Assert.Equal("Rule1", smut.GetAttribute("Name"));
        Assert.Equal("0.333", smut.GetAttribute("Certianty"));
        Assert.Equal("black", ((XmlElement)smut.ChildNodes[1]).GetAttribute("Val"));
        XmlElement rust2 = (XmlElement)rules.SelectSingleNode("//Rule[@Disorder='Rust' and @Name='Rule2']");
        Assert.Equal("Confirmation", rust2.GetAttribute("Phase"));
        Assert.Equal("1", rust2.GetAttribute("Certianty"));

        // Leaf/Colour is in two rules and is taken first; of the rest only Stem/Colour still covers a rule.
        Assert.Equal(2, rules.SelectNodes("//Tuple[@Indicator='True' and @Cpt='Leaf' and @Prop='Colour']").Count);
        Assert.Equal(1, rules.SelectNodes("//Tuple[@Indicator='True' and @Cpt='Stem']").Count);
        Assert.Equal(3, rules.SelectNodes("//Tuple[@Indicator='True']").Count);
    }
}
