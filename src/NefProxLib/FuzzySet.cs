using System;

namespace NeuroFuzzy.NefProxLib {
	/// <summary>
	/// One fuzzy set. A triangle uses a-b-c and a trapezoid a-b-c-d; a Gaussian is centred on b with
	/// the width a and the factor gf, exp(-(gf*(b-x)/a)^2). ls and rs mark a left or a right
	/// shoulder, whose membership stays 1 on its outer side.
	/// </summary>
	[Serializable]
	public class FuzzySet {
		public double a, b, c, d, gf;
		public bool ls, rs;
		public string Name;

		public double Membership(double x, FuzzyPartition.FuzzyForm form) {
			if(form == FuzzyPartition.FuzzyForm.Gaussian)
				return Math.Exp(-Math.Pow(gf * (b - x) / a, 2));
			double r = (form == FuzzyPartition.FuzzyForm.Triangular) ? b : c;
			double s = (form == FuzzyPartition.FuzzyForm.Triangular) ? c : d;
			if(x < b)
				return ls ? 1 : (x > a ? (x - a) / (b - a) : 0);
			if(x <= r)
				return 1;
			return rs ? 1 : (x < s ? (s - x) / (s - r) : 0);
		}

		/// <summary>
		/// The point that stands for the set when the outputs are computed: the peak, the middle
		/// of a trapezoid's core, or the inner end of a shoulder's core.
		/// </summary>
		internal double Centre(FuzzyPartition.FuzzyForm form) {
			if(form != FuzzyPartition.FuzzyForm.Trapezoidal || ls)
				return b;
			return rs ? c : (b + c) / 2;
		}

		internal FuzzySet Copy() {
			return (FuzzySet)MemberwiseClone();
		}
	}
}
