/*
 * Drives the main window, the calculation window, the graph window and the result window through
 * their private fields and handlers. Field and Call reach the members by reflection. Answer runs a
 * handler while a timer takes the file that any file dialog offers and closes any message box,
 * reporting the box's caption. Window gives each test the same small table to train on, and most
 * assertions check the visible state a user would see after a menu or button: list rows, column
 * names, enabled controls and the model's outputs.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NeuroFuzzy.NefProxGUI;
using NeuroFuzzy.NefProxLib;
using Xunit;

namespace NeuroFuzzy.Tests {
	// The forms' handlers are private: these tests run them by reflection, as the program's
	// menus and buttons do. They need a display (xvfb-run).
	public class GuiTests {
		/// <summary>
		/// GetField returns null for a name that does not exist, so a misspelt field makes the test
		/// fail with a null reference.
		/// </summary>
		static object Field(object o, string name) {
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>
		/// The argument count must match the method, e.g. handlers take null and EventArgs.Empty.
		/// An exception thrown inside arrives wrapped in TargetInvocationException.
		/// </summary>
		static object Call(object o, string name, params object[] args) {
			return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
		}

		// runs act, takes the file that a file dialog offers and closes the message box that it
		// shows; returns the box's caption, or null
		static string Answer(Action act) {
			string caption = null;
			int seen = 0;
			// A Windows Forms timer ticks on the test's own thread while a modal dialog pumps
			// messages, so it can reach a dialog that act opened.
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate {
				foreach(Form f in Application.OpenForms)
					if(f.GetType().Name == "MessageBoxForm") {
						caption = f.Text;
						f.Close();
						return;
					}
					else if(f.GetType().Name == "DialogForm") {
						// Mono's file dialog hangs when its button is pressed before it has settled
						if(++seen == 5)
							f.AcceptButton.PerformClick();
						return;
					}
			};
			timer.Start();
			try {
				act();
			}
			finally {
				// The timer is stopped even when act throws, so it cannot close a box that a later
				// test opens.
				timer.Stop();
			}
			// The caption stays null when no message box appeared during act.
			return caption;
		}

		// a main window whose table holds y = x*x at 11 points
		static FrontEnd Window() {
			FrontEnd fe = new FrontEnd();
			DataTable table = (DataTable)Field(fe, "dtable");
			// The rows hold x = p/10 and y = x*x, so p = 9 gives 0.9 and 0.81.
			for(int p = 0; p <= 10; p++)
				table.Rows.Add(p / 10.0, p * p / 100.0);
			return fe;
		}

		static NefProx Model(FrontEnd fe) {
			return (NefProx)Field(fe, "nf");
		}

		[Fact]
		public void TrainShowsTheRulesAndEnablesTheTools() {
			FrontEnd fe = Window();
			Call(fe, "GetTrain", false);
			ListBox rules = (ListBox)Field(fe, "listBox");
			// Training these 11 points yields four rules, and the second rule's text gives its
			// antecedent and the start of its conclusion.
			Assert.Equal(4, rules.Items.Count);
			Assert.StartsWith("if x1 is (part1)  then y1 is (part", (string)rules.Items[1]);
			Assert.True(((Button)Field(fe, "cButton")).Enabled);
			Assert.True(((MenuItem)Field(fe, "menuExport")).Enabled);
			// Precision 1 rounds both values to one decimal, so the output at 0.5 only has to
			// round like 0.25.
			Assert.Equal(0.25, Model(fe).Generate_Output(new double[] { 0.5 })[0], 1);
		}

		[Fact]
		public void TrainWarnsWhenTheTableHasTooLittleData() {
			FrontEnd fe = new FrontEnd();
			((DataTable)Field(fe, "dtable")).Rows.Add(0.5, 0.5);
			// With one row the train is refused with a warning box, no rules are made and cButton
			// stays disabled.
			Assert.Equal("warning", Answer(() => Call(fe, "GetTrain", false)));
			Assert.Empty(Model(fe).RuleBase);
			Assert.False(((Button)Field(fe, "cButton")).Enabled);
		}

		[Fact]
		public void ResumeKeepsTheRulesAndAddsThePatterns() {
			FrontEnd fe = Window();
			Call(fe, "GetTrain", false);
			NefProx nf = Model(fe);
			object first = nf.RuleBase[0];
			Call(fe, "GetTrain", true);
			// A resume keeps the existing rule objects at the front and appends the table's 11
			// patterns again, giving 22.
			Assert.Same(first, nf.RuleBase[0]);
			Assert.Equal(3, nf.RuleBase.Count);
			Assert.Equal(22, nf.LSet.Count);
		}

		[Fact]
		public void ResumeIsRefusedWhenTheTableHasFewerVariables() {
			FrontEnd fe = Window();
			// The model is trained with x1 and x2. Then column 1, x2, is deleted, so the table has
			// one input fewer than the model's units.
			Call(fe, "MenuAddInputClick", null, EventArgs.Empty);
			Call(fe, "GetTrain", false);
			PropertyGrid grid = (PropertyGrid)Field(fe, "propGrid");
			grid.SelectedObject = ((System.Collections.ArrayList)Field(fe, "inp"))[1];
			typeof(FrontEnd).GetField("varIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fe, 1);
			Call(fe, "DeleteVar");
			// The resume is refused, and the learning set and the two input units stay as they
			// were.
			Assert.Equal("warning", Answer(() => Call(fe, "GetTrain", true)));
			Assert.Equal(11, Model(fe).LSet.Count);
			Assert.Equal(2, Model(fe).iUnit.Length);
		}

		[Fact]
		public void LoadingAnObjectThatCannotBeUsedLeavesAFreshTable() {
			string path = Path.GetTempFileName();
			// an empty file, then a model saved before it was trained
			for(int file = 0; file < 2; file++) {
				FrontEnd fe = Window();
				Call(fe, "GetTrain", false);
				((OpenFileDialog)Field(fe, "openFileObj")).FileName = path;
				Assert.Equal("error", Answer(() => Call(fe, "MenuLoadObjClick", null, EventArgs.Empty)));
				// Either file ends in an error box and a fresh table with no rows and one input.
				// Adding an input then gives three columns.
				Assert.Equal(0, ((DataTable)Field(fe, "dtable")).Rows.Count);
				Assert.Equal(1, Model(fe).JInput);
				Assert.False(((Button)Field(fe, "cButton")).Enabled);
				Call(fe, "MenuAddInputClick", null, EventArgs.Empty);
				Assert.Equal(3, ((DataTable)Field(fe, "dtable")).Columns.Count);
				// For the second pass the same path holds an untrained NefProx(1, 1), saved with
				// its learning set.
				FileOperation.SaveObject(path, new NefProx(1, 1), true);
			}
			File.Delete(path);
		}

		[Fact]
		public void DeleteVarRemovesTheColumnThatWasClickedAndThenNothing() {
			FrontEnd fe = Window();
			DataTable table = (DataTable)Field(fe, "dtable");
			System.Collections.ArrayList outp = (System.Collections.ArrayList)Field(fe, "outp");
			PropertyGrid grid = (PropertyGrid)Field(fe, "propGrid");
			FieldInfo varIndex = typeof(FrontEnd).GetField("varIndex", BindingFlags.NonPublic | BindingFlags.Instance);
			// Two added outputs make the columns x1, y1, y2 and y3, so y3 is column 3.
			Call(fe, "MenuAddOutputClick", null, EventArgs.Empty);
			Call(fe, "MenuAddOutputClick", null, EventArgs.Empty);
			// a click on y3, as DGrid1MouseDown makes it, then two deletes
			grid.SelectedObject = outp[2];
			varIndex.SetValue(fe, 3);
			Call(fe, "DeleteVar");
			// The second delete removes no further column, and the grid then shows the model.
			Call(fe, "DeleteVar");
			Assert.Equal(new[] { "x1", "y1", "y2" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Same(Model(fe), grid.SelectedObject);
			// a click on y1, then an input is added before y1 is deleted
			grid.SelectedObject = outp[0];
			varIndex.SetValue(fe, 1);
			// Adding x2 shifts y1 from column 1 to column 2, yet the delete still removes y1 and
			// not x2.
			Call(fe, "MenuAddInputClick", null, EventArgs.Empty);
			Call(fe, "DeleteVar");
			Assert.Equal(new[] { "x1", "x2", "y2" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Same(Model(fe), grid.SelectedObject);
		}

		[Fact]
		public void SavePatternToAFolderThatIsNotThereSaysSo() {
			FrontEnd fe = Window();
			((SaveFileDialog)Field(fe, "saveFileText")).FileName = Path.Combine(Path.GetTempPath(), "no folder", "x.txt");
			// A save into a folder that is not there ends in an error box instead of an exception
			// reaching the caller.
			Assert.Equal("error", Answer(() => Call(fe, "MenuSaveTextClick", null, EventArgs.Empty)));
		}

		[Fact]
		public void RaisingACountInThePropertyGridAddsColumnsAndLoweringItIsPutBack() {
			FrontEnd fe = Window();
			NefProx nf = Model(fe);
			DataTable table = (DataTable)Field(fe, "dtable");
			// Raising JInput inserts x2 and x3 before y1 and keeps y1's values, so row 9 still
			// holds 0.81.
			nf.JInput = 3;
			Assert.Equal(new[] { "x1", "x2", "x3", "y1" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Equal(0.81, (double)table.Rows[9]["y1"], 6);
			// A count of 0 outputs is put back to 1, and no column is removed.
			nf.JOutput = 0;
			Assert.Equal(1, nf.JOutput);
			Assert.Equal(4, table.Columns.Count);
		}

		[Fact]
		public void CalculateFillsTheOutputsAndTheirMembership() {
			FrontEnd fe = Window();
			Call(fe, "GetTrain", false);
			FormInput calc = new FormInput(Model(fe));
			calc.Show();
			// tbox1 feeds the only input. obox1 must show the model's own output to 12 decimals.
			calc.Controls["tbox1"].Text = "0.5";
			Call(calc, "calculateButton_Click", null, EventArgs.Empty);
			double y = Convert.ToDouble(calc.Controls["obox1"].Text);
			Assert.Equal(Model(fe).Generate_Output(new double[] { 0.5 })[0], y, 12);
			ListBox list = (ListBox)Field(calc, "myListBox");
			Assert.Contains("output ke 1 : " + y, list.Items.Cast<string>());
			// Besides the output line, the list holds three lines that start with "set ".
			Assert.Equal(3, list.Items.Cast<string>().Count(s => s.StartsWith("set ")));
			calc.Close();
			// a named output keeps its caption beside the computed value
			Model(fe).oUnit[0].Name = "z";
			calc = new FormInput(Model(fe));
			calc.Show();
			// Nothing is typed into the new window, and the value checked is the one the model
			// computes for input 0.
			Call(calc, "calculateButton_Click", null, EventArgs.Empty);
			Assert.Equal(Model(fe).Generate_Output(new double[] { 0 })[0].ToString(), calc.Controls["z"].Text);
			Assert.Contains(calc.Controls.OfType<Label>(), l => l.Text == "z");
			// a compute file with a line that is no number is refused, and the window stays
			string path = Path.GetTempFileName();
			// The second line is empty and the third is not a number.
			File.WriteAllText(path, "1\n\nabc\n");
			((OpenFileDialog)Field(calc, "openPattern")).FileName = path;
			Assert.Equal("error", Answer(() => Call(calc, "menuOpen_Click", null, EventArgs.Empty)));
			File.Delete(path);
			calc.Close();
		}
	
		[Fact]
		public void ViewFuzzyDrawsAPanePerVariableInEachForm() {
			FrontEnd fe = Window();
			foreach(FuzzyPartition.FuzzyForm form in Enum.GetValues(typeof(FuzzyPartition.FuzzyForm))) {
				((uInput)((System.Collections.ArrayList)Field(fe, "inp"))[0]).Form = form;
				Call(fe, "GetTrain", false);
				FuzzyGraph graph = new FuzzyGraph();
				graph.Show();
				graph.GenerateGraph(Model(fe));
				ZedGraph.MasterPane master = ((ZedGraph.ZedGraphControl)Field(graph, "zg1")).MasterPane;
				// The window draws two panes for the one input and one output. The first pane
				// holds three curves, and every point of curve 1 lies on the membership function
				// of set 1 of x1, to 6 decimals.
				Assert.Equal(2, master.PaneList.Count);
				Assert.Equal(3, master.PaneList[0].CurveList.Count);
				ZedGraph.PointPairList points = (ZedGraph.PointPairList)master.PaneList[0].CurveList[1].Points;
				FuzzySet set = Model(fe).iUnit[0].fuzzySet[1];
				foreach(ZedGraph.PointPair p in points)
					Assert.Equal(set.Membership(p.X, form), p.Y, 6);
				graph.Close();
			}
		}

		[Fact]
		public void ResultFormListsOneRowPerPattern() {
			ResultForm result = new ResultForm();
			result.Show();
			result.ShowResult(new double[,] { { 0.25 }, { 0.5 }, { 0.75 } }, new double[,] { { 1 }, { 2 }, { 3 } });
			ListBox list = (ListBox)Field(result, "myListBox");
			// Each row is "input", the pattern's values, " : output" and the computed values.
			Assert.Equal(new[] { "input 0.25 : output 1", "input 0.5 : output 2", "input 0.75 : output 3" }, list.Items.Cast<string>());
			result.Close();
		}

		[Fact]
		public void TheManualLiesBesideTheProgram() {
			// the program's build copies its manual.chm here with the program
			Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "manual.chm")));
		}
	}
}
