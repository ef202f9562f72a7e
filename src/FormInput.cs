/*
 * Runs a trained NefProx model on one input vector typed by hand, or on every pattern in a file.
 * On load, WidgetDraw adds a text box and a label for each input and output unit. Calculate finds
 * the input boxes again by those names, passes the values to Generate_Output, fills the output
 * boxes and lists the inputs, the outputs and the output membership degrees. The File menu reads a
 * pattern file through FileOperation and sends all of its rows to MassCalculate, which shows the
 * results in a new ResultForm.
 */
namespace NeuroFuzzy.NefProxGUI {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using NeuroFuzzy.NefProxLib;

	/// <summary>
	/// Summary description for FormInput.
	/// </summary>
	public class FormInput : System.Windows.Forms.Form {
		private System.Windows.Forms.ListBox myListBox;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label inputLabel;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.Label outputLabel;
		private System.Windows.Forms.OpenFileDialog openPattern;
		private System.Windows.Forms.Button calculateButton;
		private System.Windows.Forms.MenuItem menuFile;

		/// <summary>
		/// Model used by every handler; it is set once in the constructor.
		/// </summary>
		private NefProx nf;

		public FormInput(NefProx nf) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.nf = nf;
		}

		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormInput));
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.calculateButton = new System.Windows.Forms.Button();
			this.openPattern = new System.Windows.Forms.OpenFileDialog();
			this.outputLabel = new System.Windows.Forms.Label();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.inputLabel = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.myListBox = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																						 this.menuOpen});
			this.menuFile.Text = "File";
			// 
			// calculateButton
			// 
			this.calculateButton.Location = new System.Drawing.Point(152, 56);
			this.calculateButton.Name = "calculateButton";
			this.calculateButton.TabIndex = 4;
			this.calculateButton.Text = "calculate";
			this.calculateButton.Click += new System.EventHandler(this.calculateButton_Click);
			// 
			// openPattern
			// 
			this.openPattern.Filter = "All files|*.*|Text Files|*.txt";
			this.openPattern.FilterIndex = 2;
			this.openPattern.InitialDirectory = "MyDocument";
			// 
			// outputLabel
			// 
			this.outputLabel.Location = new System.Drawing.Point(264, 24);
			this.outputLabel.Name = "outputLabel";
			this.outputLabel.Size = new System.Drawing.Size(40, 16);
			this.outputLabel.TabIndex = 3;
			this.outputLabel.Text = "output";
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 0;
			this.menuOpen.Text = "Open Pattern file(text)";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// inputLabel
			// 
			this.inputLabel.Location = new System.Drawing.Point(64, 24);
			this.inputLabel.Name = "inputLabel";
			this.inputLabel.Size = new System.Drawing.Size(32, 16);
			this.inputLabel.TabIndex = 1;
			this.inputLabel.Text = "input";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							 this.menuFile});
			// 
			// myListBox
			// 
			this.myListBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.myListBox.Location = new System.Drawing.Point(8, 176);
			this.myListBox.Name = "myListBox";
			this.myListBox.Size = new System.Drawing.Size(448, 82);
			this.myListBox.TabIndex = 5;
			// 
			// FormInput
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 266);
			this.Controls.Add(this.myListBox);
			this.Controls.Add(this.calculateButton);
			this.Controls.Add(this.outputLabel);
			this.Controls.Add(this.inputLabel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "FormInput";
			this.Text = "Calculate";
			this.Load += new System.EventHandler(this.FormInput_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Inputs form a column at x 32 and outputs a column at x 248, spaced 50 pixels apart from
		/// y 56, with each label 16 pixels above its box; the third input therefore sits at y 156.
		/// A box takes its unit's Name, or tbox/obox plus the 1-based index when the name is null.
		/// Calculate finds the boxes by exactly these names.
		/// </summary>
		private void WidgetDraw(NefProx nf) {
			int x = 32, y = 56, y2 = 56;
			for(int i=0;i<nf.JInput;i++) {
				TextBox tb = new TextBox();
				Label lb = new Label();
				tb.Location = new Point(x, y);
				tb.TabIndex = 0;
				tb.Text = "";
				lb.Location = new Point(x, y-16);
				lb.Size = new Size(100, 16);
				lb.TabIndex = 5;
				if(nf.iUnit[i].Name == null) {
					tb.Name = "tbox" + Convert.ToString(i+1);
					lb.Text = "input " + Convert.ToString(i+1);
					lb.Name = "input " + Convert.ToString(i+1);
				}
				else {							
					tb.Name = nf.iUnit[i].Name;
					lb.Text = "lt" + nf.iUnit[i].Name;
					lb.Name = "l" + nf.iUnit[i].Name;
				}
				this.Controls.Add(tb);
				this.Controls.Add(lb);
				y = y + 50;
			}
 
			for(int j=0;j<nf.JOutput;j++) {
				TextBox tb2 = new TextBox();
				Label lb2 = new Label();

				tb2.Location = new Point(x + 216, y2);
				tb2.TabIndex = 2;
				tb2.Text = "";
				lb2.Location = new Point(x + 216, y2 - 16);
				lb2.Name = "label";
				lb2.Size = new Size(100, 16);
				lb2.TabIndex = 6;
				if(nf.oUnit[j].Name == null) {
					tb2.Name = "obox" + Convert.ToString(j+1);
					lb2.Text = "output " + Convert.ToString(j+1);
					lb2.Name = "output " + Convert.ToString(j+1);
				}
				else {
					tb2.Name = nf.oUnit[j].Name;
					lb2.Text = nf.oUnit[j].Name;
					lb2.Name = "l" + nf.oUnit[j].Name;
				}
				this.Controls.Add(tb2);
				this.Controls.Add(lb2);
				y2 = y2 + 50;
			}
		}

		private void Calculate(NefProx nf) {
			this.myListBox.Items.Clear();
			double[] data = new double[nf.JInput];
			myListBox.Items.Add("input variable");
			myListBox.Items.Add("----------------------");
			for(int i=0; i<nf.JInput; i++) {
				// Scans every control for the box belonging to input i; if none matches, data[i]
				// keeps its initial 0.
				foreach(Control c in this.Controls) {
					if((nf.iUnit[i].Name != null) && (c.Name == nf.iUnit[i].Name)) {
						if((c.Text != "") && (c.Text != null) ) {
							try {
								data[i] = Convert.ToDouble(c.Text);
							}
							catch (Exception e) {
								// A value that fails to parse counts as 0 after a warning, so the
								// calculation still runs.
								data[i] = 0;
								MessageBox.Show(e.ToString(), "warning", MessageBoxButtons.OK);
							}
						}
						else
							data[i] = 0;
					}
					else if((nf.iUnit[i].Name == null)&&(c.Name == "tbox" + Convert.ToString(i+1))) {
						if((c.Text != "") && (c.Text != null) ) {
							try {
								data[i] = Convert.ToDouble(c.Text);
							}
							catch (Exception e) {
								data[i] = 0;
								MessageBox.Show(e.ToString(), "warning", MessageBoxButtons.OK);
							}
						}
						else
							data[i] = 0;
					}
				}
				myListBox.Items.Add("input ke " + Convert.ToString(i+1) + " : " + data[i]);
			}

			// calculate
			double[] Y = nf.Generate_Output(data);
			myListBox.Items.Add("");
			myListBox.Items.Add("output");
			myListBox.Items.Add("-------------------");
			// Each output value goes into its box, found by the same naming rule as the inputs,
			// and into the list.
			for(int i=0; i<nf.JOutput; i++) {
				foreach(Control c in this.Controls) {
					if((nf.oUnit[i].Name != null) && (c.Name == nf.oUnit[i].Name))
						c.Text = Y[i].ToString();
					else if((nf.oUnit[i].Name == null)&&(c.Name == "obox" + Convert.ToString(i+1))) {
						c.Text = Y[i].ToString();
					}
				}
				myListBox.Items.Add("output ke " + Convert.ToString(i+1) + " : " + Y[i]);
			}

			// calculate fuzzy output
			double[,] fuzzyOutput = nf.Generate_Output_Fuzzy(Y);
			myListBox.Items.Add("");
			myListBox.Items.Add("membership degree of output");
			myListBox.Items.Add("---------------------------------");
			// fuzzyOutput has one row per output and one column per linguistic set of that output.
			// The 1-based index is appended to every title, so an unnamed second set shows as set
			// 2.
			for(int i=0; i<nf.JOutput; i++) {
				for(int j=0; j<nf.oUnit[i].JLing; j++) {
					string title = nf.oUnit[i].FuzzySet[j].Name;
					if(title == null)
						title = "set ";
					myListBox.Items.Add(title + Convert.ToString(j+1) + " : " + fuzzyOutput[i,j]);
				}
			}
		}

		/// <summary>
		/// Copies the first JInput columns of each row into one reused buffer and runs the model on
		/// it. The result has one row per pattern and one column per output, and both arrays go to
		/// a new ResultForm.
		/// </summary>
		private void MassCalculate(NefProx nf, double[,] dataset) {
			double[,] result = new double[dataset.GetLength(0), nf.JOutput];
			double[] data = new double[nf.JInput];

			for(int i = 0; i < dataset.GetLength(0); i++) {
				for(int j = 0; j < nf.JInput; j++) {
					data[j] = dataset[i,j];
				}
				double[] Y = nf.Generate_Output(data);
				for(int j = 0; j < Y.Length; j++)
					result[i,j] = Y[j];
			}
			ResultForm r = new ResultForm();
			r.Show();
			r.ShowResult(dataset, result);
		}

		private void FormInput_Load(object sender, System.EventArgs e) {
			WidgetDraw(nf);
		}

		private void calculateButton_Click(object sender, System.EventArgs e) {
			Calculate(nf);
		}

		private void menuOpen_Click(object sender, System.EventArgs e) {
			if(openPattern.ShowDialog() == DialogResult.OK) {
				string path = this.openPattern.FileName;
				double[,] dataset;
				FileOperation fo = new FileOperation();
				// Any failure while reading or parsing shows a message and returns before anything
				// is calculated.
				try {
					dataset = fo.OpenComputePattern(path, nf.JInput);
				}
				catch(Exception err) {
					MessageBox.Show("file tidak valid " + err.Message, "error", MessageBoxButtons.OK);
					return;
				}
				MassCalculate(nf, dataset);
			}
		}
	}
}
