/*
 * Loads a routine-design knowledge base and ontology, answers the problem solver's questions from
 * command-line values, runs the reasoner and prints its XML result. Questions come in three
 * rounds: the sponsor first, then the plans ranked Perfect, then the Perfect tasks of those plans.
 * Each round writes its answers into working-memory slots before RunSinglePs and GetResult are
 * called. A counter shared by all rounds takes answers in order.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using Brabetra.ES;
using Brabetra.ES.RoutineDesign;
using Brabetra.ES.WorkingMemory;

// Runs a routine-design consultation on the sample ontology and knowledge base beside this program
// and prints its result.  Usage: RoutineDesignExample.exe [crop] [field area]   (defaults: Wheat 12)
class Program
{
    static string[] Answers = { "Wheat", "12" };
    /// <summary>
    /// Index of the next unused answer, kept across every Ask call, so each round continues where
    /// the previous one stopped.
    /// </summary>
    static int Asked;

    static void Main(string[] args)
    {
        // Command-line values overwrite the defaults position by position and extras are ignored,
        // so args {"Barley"} gives {"Barley", "12"}.
        Array.Copy(args, Answers, Math.Min(args.Length, Answers.Length));
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        string ps = "Fertilization";
        RoutineDesign rd = new RoutineDesign(Path.Combine(dir, "Fertilization.xml"));
        rd.OnEd = new OntologyEd(Path.Combine(dir, "Ontology.xml"));
        rd.WMDocObj = new WMDoc();

        // the specialist's questions rank the plans; the working plans' and tasks' questions follow
        Ask(rd, rd.GetProblemSolverQuestions(ps, "PlanSponsor"));
        ArrayList plans = new ArrayList();
        foreach (Plan plan in rd.SelectProblemSolver(ps).GetSpecialList().GetRankingPlanList())
            if (plan.Plan_Rank == "Perfect")
                plans.Add(plan);
        Ask(rd, rd.GetProblemSolverQuestions(ps, "Plan", plans));
        ArrayList tasks = new ArrayList();
        foreach (Plan plan in plans)
            foreach (Task task in plan.GetRankingTaskList() ?? new Task[0])
                if (task.Task_Rank == "Perfect")
                    tasks.Add(task);
        Ask(rd, rd.GetProblemSolverQuestions(ps, "Task", tasks));

        RDReasoner reasoner = new RDReasoner();
        reasoner.RoutineDesignObj = rd;
        reasoner.RunSinglePs(ps);
        XmlDocument result = reasoner.GetResult(ps, plans, rd.OnEd);

        using (XmlWriter writer = XmlWriter.Create(Console.Out, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            result.Save(writer);
        Console.WriteLine();
    }

    static void Ask(RoutineDesign rd, DataTable questions)
    {
        foreach (DataRow q in questions.Rows)
        {
            // Once the answers run out, every further question is answered with an empty string.
            string answer = Asked < Answers.Length ? Answers[Asked++] : "";
            Console.WriteLine(q["ENPrompet"] + " " + answer);
            // The slot is keyed by the question's concept and property, and the answer is passed
            // as both values.
            rd.WMDocObj.NewWMSlot(q["Concept"].ToString(), q["Prop"].ToString(), q["Type"].ToString(), "", "").SetValue(answer, answer);
        }
    }
}
