/*
 * Moves neuro-fuzzy data between disk and the program: a plain-text pattern format is read into a
 * DataTable or an array and written back from a table, result text is saved, and a NefProx model
 * is stored and restored with BinaryFormatter. The text layout has one number per line: the
 * pattern count, the input count and the output count, then for each pattern a separator line
 * followed by its input values and its output values. OpenFileText leaves the counts it read in
 * jInput and jOutput for the caller.
 */
using System;
using System.Data;
using System.IO;
using NeuroFuzzy.NefProxLib;

namespace NeuroFuzzy.NefProxGUI {
	/// <summary>
	/// Summary description for FileOperation.
	/// </summary>
	public class FileOperation	{
		/// <summary>
		/// Counts from the last file OpenFileText read in full; a failed read leaves them
		/// unchanged.
		/// </summary>
		public int jInput;
		public int jOutput;

		public FileOperation()	{
		}

		/// <summary>
		/// Reads every pattern into arrays first, then builds columns x1..xN and y1..yM. For
		/// example, counts 2, 2, 1 take eight more lines and give two rows with columns x1, x2, y1.
		/// A missing or non-numeric line throws out of the method, and the finally still closes the
		/// reader.
		/// </summary>
		public DataTable OpenFileText(string Path, int counter)	
		{
			// read input pattern
			StreamReader myFile = new StreamReader(Path);
			try {
				int pattern = Convert.ToInt32 (myFile.ReadLine());
				int jinput = Convert.ToInt32 (myFile.ReadLine());
				int joutput = Convert.ToInt32 (myFile.ReadLine());
				double[,] insertInput = new double[pattern, jinput];
				double[,] insertOutput = new double[pattern, joutput];
				for(int i=0; i < pattern; i++) {
					// Skips the separator line that opens each pattern; its content is not
					// checked.
					myFile.ReadLine();
					for(int j=0; j < jinput; j++) 
						insertInput[i,j] = Convert.ToDouble(myFile.ReadLine());
					for(int k=0; k < joutput; k++)
						insertOutput[i,k] = Convert.ToDouble(myFile.ReadLine());
				}

				// send input pattern to a datatable
				DataTable returnValue = new DataTable("fromText" + Convert.ToString(counter));
				for(int i=0; i < jinput; i++) {
					DataColumn myCol = new DataColumn("x" + Convert.ToString(i+1));
					myCol.DataType = System.Type.GetType("System.Double");
					myCol.AllowDBNull = false;
					myCol.DefaultValue = 0.0;
					returnValue.Columns.Add(myCol); 
				}
				for(int i=0; i < joutput; i++) {
					DataColumn myCol = new DataColumn("y" + Convert.ToString(i+1));
					myCol.DataType = System.Type.GetType("System.Double");
					myCol.AllowDBNull = false;
					myCol.DefaultValue = 0.0;
					returnValue.Columns.Add(myCol); 
				}

				// enter data in a table
				for(int i=0;i<pattern;i++)		{
					DataRow myRow = returnValue.NewRow();
					for(int j=0; j < jinput; j++) 
						myRow["x" + Convert.ToString(j+1)] = insertInput[i,j];
					for(int k=0; k < joutput; k++) 
						myRow["y" + Convert.ToString(k+1)] = insertOutput[i,k];
					returnValue.Rows.Add(myRow);
				}
				jInput = jinput;
				jOutput = joutput;
				return returnValue;
			}
			finally {
				myFile.Close();
			}
		}

		public void TableToText(DataTable table, int jinput, int joutput, string Path) {
			// read table
			StreamWriter myFile = new StreamWriter(Path);
			int pattern = table.Rows.Count;
			myFile.WriteLine(pattern.ToString());
			myFile.WriteLine(jinput.ToString());
			myFile.WriteLine(joutput.ToString());
			// the columns are read by place, inputs first: a deleted variable leaves a gap in their names
			for(int i=0; i<pattern ; i++) {
				myFile.WriteLine();
				for(int j=0; j < jinput; j++) {
					string input = table.Rows[i][j].ToString();
					myFile.WriteLine(input);
				}
				for(int k=0; k < joutput; k++) {
					string output = table.Rows[i][jinput + k].ToString();
					myFile.WriteLine(output);
				}
			}
			myFile.Close();
		}

		public void SaveResult(string Path, string result) {
			StreamWriter myFile = new StreamWriter(Path);
			myFile.WriteLine(result);
			myFile.Close();
		}

		/// <summary>
		/// Takes only the first line as the pattern count, then for each pattern skips one line and
		/// reads JInput values; the caller's input count decides how many lines a pattern spans.
		/// </summary>
		public double[,] OpenComputePattern(string Path, int JInput) {
			StreamReader myFile = new StreamReader(Path);
			try {
				int pattern = Convert.ToInt32 (myFile.ReadLine());
				double[,] returnValue = new double[pattern, JInput];
				for(int i=0; i < pattern; i++) {
					myFile.ReadLine();
					for(int j=0; j < JInput; j++) 
						returnValue[i,j] = Convert.ToDouble(myFile.ReadLine());
				}
				return returnValue;
			}
			finally {
				myFile.Close();
			}
		}

		/// <summary>
		/// Unless saveLset is true, LSet is cleared and set to null on the model passed in, so the
		/// caller's object loses it as well. FileMode.Create replaces any existing file.
		/// </summary>
		public static void SaveObject(String path, NefProx nf, bool saveLset) {
			if(!saveLset && nf.LSet != null) {
				nf.LSet.ClearSet();
				nf.LSet = null;
			}
			System.IO.FileStream file = new System.IO.FileStream(path, FileMode.Create);
			try {
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter SerializeBF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				SerializeBF.Serialize(file, nf);
			}
			catch (System.Runtime.Serialization.SerializationException se) {
				System.Console.WriteLine("Failed to serialize. Reason: " + se.Message);
				throw;
			}
			finally {
				file.Close();
			}
		}

		public static NefProx LoadObject(String path) {
			NefProx nf;
			System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.Open);
			try {
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter DeserializeBF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				// The binder checks every type named in the stream before any object is built.
				DeserializeBF.Binder = new ModelBinder();
				nf = (NefProx) DeserializeBF.Deserialize(file);
			}
			catch (System.Runtime.Serialization.SerializationException se) {
				System.Console.WriteLine("Failed to serialize. Reason: " + se.Message);
				throw;
			}
			finally {
				file.Close();
			}
			return nf;
		}

		/// <summary>
		/// Lets LoadObject make only the model's own types and the collections that hold them; a file
		/// that names any other type is refused.
		/// </summary>
		private class ModelBinder : System.Runtime.Serialization.SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				// An unknown name yields null and ends in the throw. Arrays are judged by their
				// element type, so a double[,] passes as double.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				Type element = type;
				while(element != null && element.IsArray)
					element = element.GetElementType();
				if(element != null && (element.IsPrimitive || element == typeof(System.Collections.ArrayList)
					|| element == typeof(System.Collections.Generic.List<double[]>)
					|| (element.Assembly == typeof(NefProx).Assembly && element.Namespace == typeof(NefProx).Namespace)))
					return type;
				throw new System.Runtime.Serialization.SerializationException("type not allowed: " + typeName);
			}
		}
	}
}
