/*
 * Holds learning patterns as two parallel lists, where row p of In goes with row p of Out. Add
 * copies each row out of the given two-dimensional arrays.
 */
using System;
using System.Collections.Generic;

namespace NeuroFuzzy.NefProxLib {
	/// <summary>
	/// The learning patterns of a NefProx: the inputs and the outputs of each pattern.
	/// </summary>
	[Serializable]
	public class LearningSet {
		public List<double[]> In = new List<double[]>();
		public List<double[]> Out = new List<double[]>();

		public LearningSet(double[,] input, double[,] output) {
			Add(input, output);
		}

		public int Count {
			get { return In.Count; }
		}

		public void Add(double[,] input, double[,] output) {
			// The row count comes from input alone, and each input row p is paired with output row
			// p, so In and Out grow together.
			for(int p = 0; p < input.GetLength(0); p++) {
				In.Add(Row(input, p));
				Out.Add(Row(output, p));
			}
		}

		public void ClearSet() {
			In.Clear();
			Out.Clear();
		}

		private static double[] Row(double[,] table, int p) {
			// The row takes as many values as the table has columns.
			double[] row = new double[table.GetLength(1)];
			for(int i = 0; i < row.Length; i++)
				row[i] = table[p, i];
			return row;
		}
	}
}
