/*
 * Tests the model classes directly, without windows: training quality for each set form,
 * membership values, rule learning, saving and loading, FCL export and the pattern file formats.
 * Train repeats the call order of a fresh train on units with three sets each, and TwoInputs
 * builds the 3 by 3 rule-base example that several tests share. The assembly attribute runs all
 * tests, the GUI ones included, one after another, so Answer only meets the dialogs of the running
 * test.
 */
using System;
using System.IO;
using System.Linq;
using NeuroFuzzy.NefProxGUI;
using NeuroFuzzy.NefProxLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NeuroFuzzy.Tests {
	public class ModelTests {
		// a full train as FrontEnd.GetTrain runs it
		static NefProx Train(double[,] x, double[,] y, int epoch, FuzzyPartition.FuzzyForm form) {
			NefProx nf = new NefProx(x.GetLength(1), y.GetLength(1));
			uInput[] inp = new uInput[x.GetLength(1)];
			uOutput[] outp = new uOutput[y.GetLength(1)];
			for(int i = 0; i < inp.Length; i++)
				inp[i] = new uInput(3, form, i, true);
			for(int k = 0; k < outp.Length; k++)
				outp[k] = new uOutput(3, form, k, false);
			nf.Epoch = epoch;
			// ResetNefProx and addProperties put in new units. The rule base is emptied, and
			// setRule(0) makes Train learn the conclusions of every rule from the first.
			nf.ResetNefProx();
			nf.addProperties(inp, outp);
			nf.addLearningSet(x, y);
			nf.RuleBase.Clear();
			nf.setRule(0);
			nf.Train();
			return nf;
		}

		// y = x1 + x2*x2 on a 5 by 4 grid
		static NefProx TwoInputs() {
			double[,] x = new double[20, 2], y = new double[20, 1];
			for(int p = 0; p < 20; p++) {
				// x1 steps through 0, 0.25, 0.5, 0.75 and 1, and x2 through 0, 1/3, 2/3 and 1. For
				// example, p = 7 gives x1 = 0.5, x2 = 1/3 and y = 0.5 + 1/9 ≈ 0.611.
				x[p, 0] = (p % 5) / 4.0;
				x[p, 1] = (p / 5) / 3.0;
				y[p, 0] = x[p, 0] + x[p, 1] * x[p, 1];
			}
			return Train(x, y, 100, FuzzyPartition.FuzzyForm.Triangular);
		}

		[Fact]
		public void TrainFollowsASmoothFunctionAndMoreEpochsDoNotMakeItWorse() {
			double[,] x = new double[20, 1], y = new double[20, 1];
			double mean = 0;
			for(int p = 0; p < 20; p++) {
				x[p, 0] = p / 19.0;
				y[p, 0] = x[p, 0] * x[p, 0];
				mean += y[p, 0] / 20;
			}
			// the squared error at the 19 points between the samples
			double meanErr = 0;
			for(int p = 0; p < 19; p++)
				meanErr += Math.Pow(Math.Pow((p + 0.5) / 19, 2) - mean, 2);
			foreach(FuzzyPartition.FuzzyForm form in Enum.GetValues(typeof(FuzzyPartition.FuzzyForm))) {
				double before = double.MaxValue;
				foreach(int epoch in new int[] { 50, 100, 300 }) {
					NefProx nf = Train(x, y, epoch, form);
					double err = 0;
					for(int p = 0; p < 19; p++)
						err += Math.Pow(Math.Pow((p + 0.5) / 19, 2) - nf.Generate_Output(new double[] { (p + 0.5) / 19 })[0], 2);
					Assert.True(err < meanErr / 20, form + " " + epoch + ": " + err);
					// For each form the error between samples must not grow from 50 to 100 to 300
					// epochs.
					Assert.True(err <= before, form + " " + epoch + ": " + err + " after " + before);
					before = err;
				}
			}
		}

		[Fact]
		public void MembershipFollowsEachFormAndShoulder() {
			FuzzySet tri = new FuzzySet { a = 0, b = 1, c = 3 };
			// With a = 0, b = 1 and c = 3, x = 0.5 is halfway up the left side (0.5/1) and x = 2
			// halfway down the right ((3-2)/(3-1)).
			Assert.Equal(new[] { 0, 0.5, 1, 0.5, 0 }, new[] { -1, 0.5, 1, 2, 4 }.Select(v => tri.Membership(v, FuzzyPartition.FuzzyForm.Triangular)));
			tri.ls = true;
			// As a left shoulder, the set gives 1 at and below b, and its right side is unchanged.
			Assert.Equal(new[] { 1, 1, 0.5, 0 }, new[] { -1, 1, 2, 4 }.Select(v => tri.Membership(v, FuzzyPartition.FuzzyForm.Triangular)));
			FuzzySet trap = new FuzzySet { a = 0, b = 1, c = 2, d = 4, rs = true };
			Assert.Equal(new[] { 0, 0.5, 1, 1, 1 }, new[] { -1, 0.5, 1.5, 3, 9 }.Select(v => trap.Membership(v, FuzzyPartition.FuzzyForm.Trapezoidal)));
			trap.rs = false;
			// Without the shoulder, x = 3 lies halfway down from c = 2 to d = 4.
			Assert.Equal(new[] { 1, 0.5, 0 }, new[] { 1.5, 3, 9 }.Select(v => trap.Membership(v, FuzzyPartition.FuzzyForm.Trapezoidal)));
			FuzzySet gauss = new FuzzySet { a = 2, b = 1, gf = 2 };
			Assert.Equal(1, gauss.Membership(1, FuzzyPartition.FuzzyForm.Gaussian));
			// gf*(b-x)/a = 2*(1-2)/2 = -1, so the membership is exp(-1).
			Assert.Equal(Math.Exp(-1), gauss.Membership(2, FuzzyPartition.FuzzyForm.Gaussian), 12);
		}

		[Fact]
		public void RuleLearningMakesOneRulePerAntecedentConcludingTheFittingSet() {
			NefProx nf = TwoInputs();
			// Three sets per input allow 9 antecedents, and each appears once.
			Assert.Equal(9, nf.RuleBase.Count);
			Assert.Equal(9, nf.RuleBase.Cast<uRule>().Select(r => string.Join(",", r.antecedent)).Distinct().Count());
			uRule low = nf.RuleBase.Cast<uRule>().First(r => r.antecedent.SequenceEqual(new[] { 0, 0 }));
			uRule high = nf.RuleBase.Cast<uRule>().First(r => r.antecedent.SequenceEqual(new[] { 2, 2 }));
			Assert.Equal(new[] { 0 }, low.conclusion);
			Assert.Equal(new[] { 2 }, high.conclusion);
			// y spans 0 to 2, so the top set of y1 has membership 0 at 0 and 1 at 2.
			Assert.Equal(0.0, nf.Generate_Output_Fuzzy(new double[] { 0 })[0, 2]);
			Assert.Equal(1.0, nf.Generate_Output_Fuzzy(new double[] { 2 })[0, 2]);
		}

		[Fact]
		public void SavedModelLoadsWithOrWithoutItsLearningSet() {
			NefProx nf = TwoInputs();
			string path = Path.GetTempFileName();
			double[] x = { 0.3, 0.6 };
			FileOperation.SaveObject(path, nf, true);
			NefProx loaded = FileOperation.LoadObject(path);
			Assert.Equal(nf.Generate_Output(x), loaded.Generate_Output(x));
			Assert.Equal(20, loaded.LSet.Count);
			loaded.addingSet(new double[,] { { 0.5, 0.5 } }, new double[,] { { 0.75 } });
			loaded.Train();
			Assert.Equal(21, loaded.LSet.Count);
			// All 9 antecedents already exist, so the added pattern joins the learning set without
			// adding a rule.
			Assert.Equal(9, loaded.RuleBase.Count);
			FileOperation.SaveObject(path, nf, false);
			FileOperation.SaveObject(path, nf, false);
			// The second save without the learning set replaces the file, and the loaded model has
			// no learning set.
			Assert.Null(FileOperation.LoadObject(path).LSet);
			// a file that holds anything but a model is refused before its objects are made
			using(FileStream file = File.Create(path))
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new System.Collections.Hashtable());
			Assert.Throws<System.Runtime.Serialization.SerializationException>(() => FileOperation.LoadObject(path));
			File.Delete(path);
		}

		[Fact]
		public void FclExportNamesEveryVariableTermAndRule() {
			NefProx nf = TwoInputs();
			nf.iUnit[1].Name = "speed";
			string path = Path.GetTempFileName();
			new FclParser().Writer(nf, path);
			string fcl = File.ReadAllText(path);
			File.Delete(path);
			Assert.Contains("FUZZIFY x1", fcl);
			Assert.Contains("FUZZIFY speed", fcl);
			Assert.Contains("DEFUZZIFY y1", fcl);
			// Set 2 of y1 is a middle triangle with no shoulder, so its points a, b and c carry
			// memberships 0, 1 and 0.
			FuzzySet set = nf.oUnit[0].fuzzySet[1];
			string[] p = { set.a.ToString("R"), set.b.ToString("R"), set.c.ToString("R") };
			Assert.Contains("TERM part2 := (" + p[0] + ", 0) (" + p[1] + ", 1) (" + p[2] + ", 0);", fcl);
			// The last rule made is x1 part3 with x2 part3. x1 reaches set 3 only at 1, because at
			// 0.75 sets 2 and 3 tie at 0.5 and Best keeps the first, and x2 reaches it only at 1,
			// so this antecedent first occurs at p = 19.
			Assert.Contains("RULE 9 : IF x1 IS part3 AND speed IS part3 THEN y1 IS part3;", fcl);
			Assert.Equal(9, fcl.Split('\n').Count(l => l.TrimStart().StartsWith("RULE ")));
		}

		[Fact]
		public void PatternAndComputeFilesKeepTheirNumbers() {
			string path = Path.GetTempFileName();
			File.WriteAllText(path, "2\n2\n1\n\n0.5\n1\n1.5\n\n2\n2.5\n3\n");
			FileOperation fo = new FileOperation();
			System.Data.DataTable table = fo.OpenFileText(path, 7);
			Assert.Equal(new object[] { 2.0, 2.5, 3.0 }, table.Rows[1].ItemArray);
			fo.TableToText(table, 2, 1, path);
			// Writing the table back with 2 inputs and 1 output gives the same text, line endings
			// aside.
			Assert.Equal("2\n2\n1\n\n0.5\n1\n1.5\n\n2\n2.5\n3\n", File.ReadAllText(path).Replace("\r", ""));
			// after x1 is deleted the table holds x2 and y1
			table.Columns.RemoveAt(0);
			fo.TableToText(table, 1, 1, path);
			// With one input the header becomes 2, 1, 1, and each pattern loses its first value.
			Assert.Equal("2\n1\n1\n\n1\n1.5\n\n2.5\n3\n", File.ReadAllText(path).Replace("\r", ""));
			File.WriteAllText(path, "2\n\n0.5\n1\n\n2\n2.5\n");
			// A compute file holds only the pattern count and then each pattern's inputs.
			Assert.Equal(new double[,] { { 0.5, 1 }, { 2, 2.5 } }, fo.OpenComputePattern(path, 2));
			File.Delete(path);
		}
	}
}
