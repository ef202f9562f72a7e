using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace NeuroFuzzy.NefProxLib {
	/// <summary>
	/// A fuzzy rule: one fuzzy-set index per input and one per output; -1 means no set.
	/// </summary>
	[Serializable]
	public class uRule {
		public int[] antecedent;
		public int[] conclusion;
	}

	public class NefProxChangeEventArgs : EventArgs {
		public int Val;

		public NefProxChangeEventArgs(int val) {
			Val = val;
		}
	}

	/// <summary>
	/// The neuro-fuzzy function approximator: it learns a fuzzy rule base and the fuzzy sets of its
	/// inputs and outputs from a learning set, and computes the outputs for new inputs.
	/// </summary>
	[Serializable]
	public class NefProx {
		public delegate void NefProxChangeEventHandler(object o, NefProxChangeEventArgs e);

		[field: NonSerialized]
		public event NefProxChangeEventHandler OnInputChange;
		[field: NonSerialized]
		public event NefProxChangeEventHandler OnOutputChange;

		private int jInput, jOutput;
		private double learningRate = 0.1;
		private int epoch = 100;
		// the rules before this index have their conclusions; Train learns those of the others
		private int newRule;
		public uInput[] iUnit;
		public uOutput[] oUnit;
		public LearningSet LSet;
		public ArrayList RuleBase = new ArrayList();

		public NefProx(int jInput, int jOutput) {
			this.jInput = jInput;
			this.jOutput = jOutput;
		}

		[Description("number of inputs")]
		public int JInput {
			get { return jInput; }
			set {
				jInput = value;
				if(OnInputChange != null)
					OnInputChange(this, new NefProxChangeEventArgs(value));
			}
		}

		[Description("number of outputs")]
		public int JOutput {
			get { return jOutput; }
			set {
				jOutput = value;
				if(OnOutputChange != null)
					OnOutputChange(this, new NefProxChangeEventArgs(value));
			}
		}

		[Description("step of the fuzzy-set learning")]
		public double LearningRate {
			get { return learningRate; }
			set { learningRate = value; }
		}

		[Description("number of passes of the fuzzy-set learning through the learning set")]
		public int Epoch {
			get { return epoch; }
			set { epoch = value; }
		}

		/// <summary>
		/// Sets the number of inputs (or outputs) without raising the change events.
		/// </summary>
		public void setNum(int n, bool input) {
			if(input)
				jInput = n;
			else
				jOutput = n;
		}

		public void setRule(int n) {
			newRule = n;
		}

		/// <summary>
		/// Drops the units of the last train. The rule base and the learning set stay for a resume.
		/// </summary>
		public void ResetNefProx() {
			iUnit = null;
			oUnit = null;
		}

		public void addProperties(uInput[] input, uOutput[] output) {
			iUnit = input;
			oUnit = output;
		}

		public void addLearningSet(double[,] input, double[,] output) {
			LSet = new LearningSet(input, output);
		}

		public void addingSet(double[,] input, double[,] output) {
			if(LSet == null)
				addLearningSet(input, output);
			else
				LSet.Add(input, output);
		}

		public void Train() {
			// the sets of each unit cover the range of its column
			for(int i = 0; i < iUnit.Length; i++)
				iUnit[i].Cover(LSet.In, i);
			for(int k = 0; k < oUnit.Length; k++)
				oUnit[k].Cover(LSet.Out, k);

			// rule learning: a pattern's antecedent takes the best set of each input, and a new
			// antecedent makes a new rule
			foreach(double[] x in LSet.In) {
				int[] ant = new int[iUnit.Length];
				for(int i = 0; i < ant.Length; i++)
					ant[i] = iUnit[i].Best(x[i]);
				if(!HasRule(ant)) {
					uRule rul = new uRule();
					rul.antecedent = ant;
					rul.conclusion = new int[oUnit.Length];
					RuleBase.Add(rul);
				}
			}
			// a new rule concludes, for each output, the set that fits the targets of the
			// patterns that fire it best
			for(int r = newRule; r < RuleBase.Count; r++) {
				uRule rul = (uRule)RuleBase[r];
				double[] act = new double[LSet.Count];
				for(int p = 0; p < act.Length; p++)
					act[p] = Activation(rul, LSet.In[p]);
				for(int k = 0; k < oUnit.Length; k++) {
					double[] fit = new double[oUnit[k].JLing];
					for(int p = 0; p < act.Length; p++)
						for(int j = 0; j < fit.Length; j++)
							fit[j] += act[p] * oUnit[k].Mu(j, LSet.Out[p][k]);
					rul.conclusion[k] = -1;
					for(int j = 0; j < fit.Length; j++)
						if(fit[j] > 0 && (rul.conclusion[k] < 0 || fit[j] > fit[rul.conclusion[k]]))
							rul.conclusion[k] = j;
				}
			}
			newRule = RuleBase.Count;

			// fuzzy-set learning; the sets of the epoch with the smallest error are kept
			double best = Error();
			FuzzySet[][] kept = Snapshot();
			for(int e = 0; e < epoch; e++) {
				for(int p = 0; p < LSet.Count; p++)
					Learn(LSet.In[p], LSet.Out[p]);
				double err = Error();
				if(err < best) {
					best = err;
					kept = Snapshot();
				}
			}
			for(int u = 0; u < kept.Length; u++)
				Unit(u).fuzzySet = kept[u];
		}

		public double[] Generate_Output(double[] x) {
			return Output(Activations(x));
		}

		/// <summary>
		/// The membership of each y[k] in each fuzzy set of output k.
		/// </summary>
		public double[,] Generate_Output_Fuzzy(double[] y) {
			int most = 0;
			foreach(uOutput u in oUnit)
				most = Math.Max(most, u.JLing);
			double[,] mu = new double[oUnit.Length, most];
			for(int k = 0; k < oUnit.Length; k++)
				for(int j = 0; j < oUnit[k].JLing; j++)
					mu[k, j] = oUnit[k].Mu(j, y[k]);
			return mu;
		}

		/// <summary>
		/// One learning step, for each rule that the pattern fires: each conclusion set moves along
		/// the error of its output, and widens when the target's membership in it is below 0.5,
		/// narrows when above. The antecedent set that limits the rule's activation moves towards
		/// the input and widens when the rule's conclusions lie on the side of the targets (a
		/// stronger activation brings the outputs closer to them), away and narrower when not.
		/// </summary>
		private void Learn(double[] x, double[] t) {
			double[] act = Activations(x);
			double[] y = Output(act);
			for(int r = 0; r < act.Length; r++) {
				if(act[r] <= 0)
					continue;
				double side = 0;
				for(int k = 0; k < oUnit.Length; k++) {
					int j = Conclusion(r, k);
					if(j < 0)
						continue;
					double e = t[k] - y[k];
					side += e * (oUnit[k].Centre(j) - y[k]) / (oUnit[k].Range * oUnit[k].Range);
					oUnit[k].Adapt(j, learningRate * act[r] * e, learningRate * act[r] * (1 - 2 * oUnit[k].Mu(j, t[k])));
				}
				int[] ant = ((uRule)RuleBase[r]).antecedent;
				int low = 0;
				for(int i = 1; i < Math.Min(ant.Length, iUnit.Length); i++)
					if(iUnit[i].Mu(ant[i], x[i]) < iUnit[low].Mu(ant[low], x[low]))
						low = i;
				side *= learningRate * act[r];
				iUnit[low].Adapt(ant[low], side * (x[low] - iUnit[low].Centre(ant[low])), side);
			}
		}

		private double Error() {
			double err = 0;
			for(int p = 0; p < LSet.Count; p++) {
				double[] y = Generate_Output(LSet.In[p]);
				for(int k = 0; k < y.Length; k++)
					err += Math.Pow(LSet.Out[p][k] - y[k], 2);
			}
			return err;
		}

		/// <summary>
		/// The activation of a rule: the minimum of its antecedent memberships.
		/// </summary>
		private double Activation(uRule rul, double[] x) {
			double act = 1;
			for(int i = 0; i < Math.Min(rul.antecedent.Length, iUnit.Length); i++)
				act = Math.Min(act, iUnit[i].Mu(rul.antecedent[i], x[i]));
			return act;
		}

		private double[] Activations(double[] x) {
			double[] act = new double[RuleBase.Count];
			for(int r = 0; r < act.Length; r++)
				act[r] = Activation((uRule)RuleBase[r], x);
			return act;
		}

		/// <summary>
		/// Each output is the activation-weighted mean of the centres of the rules' conclusions.
		/// </summary>
		private double[] Output(double[] act) {
			double[] y = new double[oUnit.Length];
			for(int k = 0; k < y.Length; k++) {
				double sum = 0, weighted = 0;
				for(int r = 0; r < act.Length; r++) {
					int j = Conclusion(r, k);
					if(j >= 0) {
						sum += act[r];
						weighted += act[r] * oUnit[k].Centre(j);
					}
				}
				y[k] = (sum > 0) ? weighted / sum : 0;
			}
			return y;
		}

		// the conclusion of rule r for output k, or -1 when it names no set of the output
		private int Conclusion(int r, int k) {
			int[] con = ((uRule)RuleBase[r]).conclusion;
			int j = (k < con.Length) ? con[k] : -1;
			return (j < oUnit[k].JLing) ? j : -1;
		}

		private bool HasRule(int[] ant) {
			foreach(uRule rul in RuleBase)
				if(rul.antecedent.SequenceEqual(ant))
					return true;
			return false;
		}

		private FuzzyPartition Unit(int u) {
			return (u < iUnit.Length) ? (FuzzyPartition)iUnit[u] : oUnit[u - iUnit.Length];
		}

		private FuzzySet[][] Snapshot() {
			FuzzySet[][] sets = new FuzzySet[iUnit.Length + oUnit.Length][];
			for(int u = 0; u < sets.Length; u++)
				sets[u] = Array.ConvertAll(Unit(u).fuzzySet, fs => fs.Copy());
			return sets;
		}
	}
}
