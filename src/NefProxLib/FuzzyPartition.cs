using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NeuroFuzzy.NefProxLib {
	/// <summary>
	/// The fuzzy sets of one variable. Name, JLing and Form are set by the user in the property grid
	/// and take effect at the next train, which lays the sets out over the variable's range.
	/// </summary>
	[Serializable]
	public class FuzzyPartition {
		public enum FuzzyForm { Triangular, Trapezoidal, Gaussian }

		private string name;
		private int jLing;
		private FuzzyForm form;
		private double min = 0, max = 1;
		public FuzzySet[] fuzzySet;

		public FuzzyPartition(int jLing, FuzzyForm form) {
			this.jLing = jLing;
			this.form = form;
			Reset();
		}

		[Description("name of the variable")]
		public string Name {
			get { return name; }
			set { name = value; }
		}

		[Description("number of fuzzy sets")]
		public int JLing {
			get { return jLing; }
			set {
				if(value > 0) {
					jLing = value;
					Reset();
				}
			}
		}

		[Description("form of the fuzzy sets")]
		public FuzzyForm Form {
			get { return form; }
			set {
				form = value;
				Reset();
			}
		}

		[Browsable(false)]
		public FuzzySet[] FuzzySet {
			get { return fuzzySet; }
		}

		internal double Range {
			get { return max - min; }
		}

		/// <summary>
		/// Lays JLing sets of the partition's form out evenly over its range. The outer triangles
		/// and trapezoids are shoulders.
		/// </summary>
		public void Reset() {
			fuzzySet = new FuzzySet[jLing];
			double step = (max - min) / Math.Max(jLing - 1, 1);
			for(int j = 0; j < jLing; j++) {
				FuzzySet fs = new FuzzySet();
				double m = (jLing == 1) ? (min + max) / 2 : min + j * step;
				bool shoulder = (jLing > 1) && (form != FuzzyForm.Gaussian);
				fs.ls = shoulder && (j == 0);
				fs.rs = shoulder && (j == jLing - 1);
				fs.gf = 2;
				if(form == FuzzyForm.Gaussian) {
					fs.a = step;
					fs.b = m;
				}
				else {
					// a trapezoid's core is half a step wide, and its sides meet those of its
					// neighbours at 0.5
					double core = (form == FuzzyForm.Trapezoidal) ? step / 4 : 0;
					fs.a = Math.Max(m - step + core, min);
					fs.b = Math.Max(m - core, min);
					fs.c = Math.Min(m + core, max);
					fs.d = Math.Min(m + step - core, max);
					if(form == FuzzyForm.Triangular)
						fs.c = fs.d;
				}
				fuzzySet[j] = fs;
			}
		}

		/// <summary>
		/// Takes the range of column col of the patterns and lays the sets out over it.
		/// </summary>
		internal void Cover(List<double[]> patterns, int col) {
			min = double.MaxValue;
			max = double.MinValue;
			foreach(double[] p in patterns) {
				min = Math.Min(min, p[col]);
				max = Math.Max(max, p[col]);
			}
			if(max <= min) {
				min -= 0.5;
				max += 0.5;
			}
			Reset();
		}

		/// <summary>
		/// The membership of x in set j; 0 when j is no set of the partition.
		/// </summary>
		internal double Mu(int j, double x) {
			return (j < 0 || j >= fuzzySet.Length) ? 0 : fuzzySet[j].Membership(x, form);
		}

		internal double Centre(int j) {
			return fuzzySet[j].Centre(form);
		}

		internal int Best(double x) {
			int best = 0;
			for(int j = 1; j < fuzzySet.Length; j++)
				if(Mu(j, x) > Mu(best, x))
					best = j;
			return best;
		}

		/// <summary>
		/// Moves set j by shift and widens it by the factor 1+widen around its centre, keeping it
		/// ordered (a &lt;= b &lt;= c &lt;= d) and inside the range.
		/// </summary>
		internal void Adapt(int j, double shift, double widen) {
			FuzzySet fs = fuzzySet[j];
			double m = fs.Centre(form);
			double to = Clamp(m + shift);
			double f = 1 + Math.Max(widen, -0.5);
			if(form == FuzzyForm.Gaussian) {
				fs.b = to;
				fs.a = Math.Min(fs.a * f, max - min);
				return;
			}
			fs.a = Clamp(to + (fs.a - m) * f);
			fs.b = Math.Max(fs.a, Clamp(to + (fs.b - m) * f));
			fs.c = Math.Max(fs.b, Clamp(to + (fs.c - m) * f));
			fs.d = Math.Max(fs.c, Clamp(to + (fs.d - m) * f));
		}

		private double Clamp(double v) {
			return Math.Min(Math.Max(v, min), max);
		}
	}

	[Serializable]
	public class uInput : FuzzyPartition {
		public uInput(int jLing, FuzzyForm form, int index, bool input) : base(jLing, form) {
		}
	}

	[Serializable]
	public class uOutput : FuzzyPartition {
		public uOutput(int jLing, FuzzyForm form, int index, bool input) : base(jLing, form) {
		}
	}
}
