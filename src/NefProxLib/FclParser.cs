/*
 * Writes a trained model as an IEC 61131-7 FCL function block in a fixed order: input and output
 * declarations, one FUZZIFY block per input and one DEFUZZIFY block per output with their TERM
 * point lists, then a single rule block. VarName and TermName supply the identifiers for every
 * section. They fall back to x1, y1 and part1 when a unit or set has no Name, so declarations,
 * terms and rules name the same variables. Rules are read in rule-base order and numbered from 1.
 */
using System;
using System.Globalization;
using System.IO;

namespace NeuroFuzzy.NefProxLib {
	/// <summary>
	/// Writes a trained NefProx as an IEC 61131-7 Fuzzy Control Language file.
	/// </summary>
	public class FclParser {
		public void Writer(NefProx nf, string path) {
			// The writer is closed in the finally block, so the file handle is released even when
			// reading the model throws partway through.
			StreamWriter file = new StreamWriter(path);
			try {
				file.WriteLine("FUNCTION_BLOCK nefprox");
				file.WriteLine();
				file.WriteLine("VAR_INPUT");
				for(int i = 0; i < nf.iUnit.Length; i++)
					file.WriteLine("\t" + VarName(nf.iUnit[i], "x", i) + " : REAL;");
				file.WriteLine("END_VAR");
				file.WriteLine();
				file.WriteLine("VAR_OUTPUT");
				for(int k = 0; k < nf.oUnit.Length; k++)
					file.WriteLine("\t" + VarName(nf.oUnit[k], "y", k) + " : REAL;");
				file.WriteLine("END_VAR");
				for(int i = 0; i < nf.iUnit.Length; i++) {
					file.WriteLine();
					file.WriteLine("FUZZIFY " + VarName(nf.iUnit[i], "x", i));
					WriteTerms(file, nf.iUnit[i]);
					file.WriteLine("END_FUZZIFY");
				}
				for(int k = 0; k < nf.oUnit.Length; k++) {
					file.WriteLine();
					file.WriteLine("DEFUZZIFY " + VarName(nf.oUnit[k], "y", k));
					WriteTerms(file, nf.oUnit[k]);
					// Each output is defuzzified by centre of gravity and falls back to 0 when no
					// rule fires, as NefProx.Output also gives 0 when the activation sum is 0.
					file.WriteLine("\tMETHOD : COG;");
					file.WriteLine("\tDEFAULT := 0;");
					file.WriteLine("END_DEFUZZIFY");
				}
				file.WriteLine();
				file.WriteLine("RULEBLOCK No1");
				// MIN for AND matches NefProx.Activation, which takes the minimum of the
				// antecedent memberships.
				file.WriteLine("\tAND : MIN;");
				int n = 0;
				foreach(uRule rul in nf.RuleBase) {
					string ant = "", con = "";
					// Math.Min bounds the loop by both the rule's index array and the unit array.
					// Clause returns an empty string for -1 or an index past the partition, so
					// that variable is left out of the rule.
					for(int i = 0; i < Math.Min(rul.antecedent.Length, nf.iUnit.Length); i++)
						ant += Clause(ant, nf.iUnit[i], "x", i, rul.antecedent[i]);
					for(int k = 0; k < Math.Min(rul.conclusion.Length, nf.oUnit.Length); k++)
						con += Clause(con, nf.oUnit[k], "y", k, rul.conclusion[k]);
					n++;
					// n counts the rules, so the ninth rule of a 3 by 3 rule base is written as
					// RULE 9.
					file.WriteLine("\tRULE " + n + " : IF " + ant + " THEN " + con + ";");
				}
				file.WriteLine("END_RULEBLOCK");
				file.WriteLine();
				file.WriteLine("END_FUNCTION_BLOCK");
			}
			finally {
				file.Close();
			}
		}

		private static string VarName(FuzzyPartition unit, string prefix, int index) {
			return (unit.Name != null) ? unit.Name : prefix + (index + 1);
		}

		private static string TermName(FuzzyPartition unit, int j) {
			return (unit.fuzzySet[j].Name != null) ? unit.fuzzySet[j].Name : "part" + (j + 1);
		}

		// "var IS term", joined to the clauses before it by AND; a set index that is -1 or out of
		// the partition is left out
		private static string Clause(string before, FuzzyPartition unit, string prefix, int index, int j) {
			if(j < 0 || j >= unit.JLing)
				return "";
			return (before != "" ? " AND " : "") + VarName(unit, prefix, index) + " IS " + TermName(unit, j);
		}

		/// <summary>
		/// One TERM per fuzzy set, as the points of its membership function. A Gaussian is
		/// sampled at 21 points between b-gf*a and b+gf*a.
		/// </summary>
		private static void WriteTerms(StreamWriter file, FuzzyPartition unit) {
			for(int j = 0; j < unit.JLing; j++) {
				FuzzySet fs = unit.fuzzySet[j];
				string points = "";
				if(unit.Form == FuzzyPartition.FuzzyForm.Gaussian) {
					for(int s = 0; s <= 20; s++) {
						// The samples run from b-gf*a to b+gf*a in steps of gf*a/10. With b = 0.5,
						// a = 0.5 and gf = 2 they go from -0.5 to 1.5 by 0.1.
						double x = fs.b - fs.gf * fs.a + s * fs.gf * fs.a / 10;
						points += Point(x, fs.Membership(x, unit.Form));
					}
				}
				else {
					// Each point is paired with the set's own membership, so a shoulder's outer
					// point is written with 1 and an inner set's ends with 0.
					double[] xs = (unit.Form == FuzzyPartition.FuzzyForm.Triangular)
						? new double[] { fs.a, fs.b, fs.c } : new double[] { fs.a, fs.b, fs.c, fs.d };
					foreach(double x in xs)
						points += Point(x, fs.Membership(x, unit.Form));
				}
				file.WriteLine("\tTERM " + TermName(unit, j) + " :=" + points + ";");
			}
		}

		private static string Point(double x, double mu) {
			// The round-trip "R" format with the invariant culture writes each double in full with
			// a dot as decimal separator, whatever the machine's culture.
			return " (" + x.ToString("R", CultureInfo.InvariantCulture) + ", " + mu.ToString("R", CultureInfo.InvariantCulture) + ")";
		}
	}
}
