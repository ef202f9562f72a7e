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
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.OpenFileDialog openPattern;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.MenuItem menuItem1;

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
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.button1 = new System.Windows.Forms.Button();
			this.openPattern = new System.Windows.Forms.OpenFileDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.myListBox = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																						 this.menuOpen});
			this.menuItem1.Text = "File";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(152, 56);
			this.button1.Name = "button1";
			this.button1.TabIndex = 4;
			this.button1.Text = "calculate";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// openPattern
			// 
			this.openPattern.Filter = "All files|*.*|Text Files|*.txt";
			this.openPattern.FilterIndex = 2;
			this.openPattern.InitialDirectory = "MyDocument";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(264, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "output";
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 0;
			this.menuOpen.Text = "Open Pattern file(text)";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(64, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "input";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							 this.menuItem1});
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
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "FormInput";
			this.Text = "Calculate";
			this.Load += new System.EventHandler(this.FormInput_Load);
			this.ResumeLayout(false);
		}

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
				if(((FuzzyPartition)nf.iUnit[i]).Name == null) {
					tb.Name = "tbox" + Convert.ToString(i+1);
					lb.Text = "input " + Convert.ToString(i+1);
					lb.Name = "input " + Convert.ToString(i+1);
				}
				else {							
					tb.Name = ((FuzzyPartition)nf.iUnit[i]).Name;
					lb.Text = "lt" + ((FuzzyPartition)nf.iUnit[i]).Name;
					lb.Name = "l" + ((FuzzyPartition)nf.iUnit[i]).Name;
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
				if(((FuzzyPartition)nf.oUnit[j]).Name == null) {
					tb2.Name = "obox" + Convert.ToString(j+1);
					lb2.Text = "output " + Convert.ToString(j+1);
					lb2.Name = "output " + Convert.ToString(j+1);
				}
				else {
					tb2.Name = ((FuzzyPartition)nf.oUnit[j]).Name;
					lb2.Text = ((FuzzyPartition)nf.oUnit[j]).Name;
					lb2.Name = "l" + ((FuzzyPartition)nf.oUnit[j]).Name;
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
				foreach(Control c in this.Controls) {
					if((((FuzzyPartition)nf.iUnit[i]).Name != null) && (c.Name == ((FuzzyPartition)nf.iUnit[i]).Name)) {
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
					else if((((FuzzyPartition)nf.iUnit[i]).Name == null)&&(c.Name == "tbox" + Convert.ToString(i+1))) {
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
			double[] Y = new double[nf.JOutput];
			Y = nf.Generate_Output(data);
			int maxJLing = 0;
			myListBox.Items.Add("");
			myListBox.Items.Add("output");
			myListBox.Items.Add("-------------------");
			for(int i=0; i<nf.JOutput; i++) {
				foreach(Control c in this.Controls) {
					if((((FuzzyPartition)nf.oUnit[i]).Name != null) && (c.Name == ((FuzzyPartition)nf.oUnit[i]).Name))
						c.Text = Y[i].ToString();
					else if((((FuzzyPartition)nf.oUnit[i]).Name == null)&&(c.Name == "obox" + Convert.ToString(i+1))) {
						c.Text = Y[i].ToString();
					}
				}
				myListBox.Items.Add("output ke " + Convert.ToString(i+1) + " : " + Y[i]);
				if(((FuzzyPartition)nf.oUnit[i]).JLing > maxJLing) 
					maxJLing = ((FuzzyPartition)nf.oUnit[i]).JLing;
			}

			// calculate fuzzy output
			double[,] fuzzyOutput = new double[nf.JOutput, maxJLing];
			fuzzyOutput = nf.Generate_Output_Fuzzy(Y);
			myListBox.Items.Add("");
			myListBox.Items.Add("membership degree of output");
			myListBox.Items.Add("---------------------------------");
			for(int i=0; i<nf.JOutput; i++) {
				for(int j=0; j<((FuzzyPartition)nf.oUnit[i]).JLing; j++) {
					string title = ((FuzzyPartition)nf.oUnit[i]).FuzzySet[j].Name;
					if(title == null)
						title = "set ";
					myListBox.Items.Add(title + Convert.ToString(j+1) + " : " + fuzzyOutput[i,j]);
				}
			}
		}

		private void MassCalculate(NefProx nf, double[,] dataset) {
			double[,] result = new double[dataset.GetLength(0), nf.JOutput];
			double[] data = new double[nf.JInput];
			double[] Y = new double[nf.JOutput];

			for(int i = 0; i < dataset.GetLength(0); i++) {
				for(int j = 0; j < nf.JInput; j++) {
					data[j] = dataset[i,j];
				}
				Y = nf.Generate_Output(data);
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

		private void button1_Click(object sender, System.EventArgs e) {
			Calculate(nf);
		}

		private void menuOpen_Click(object sender, System.EventArgs e) {
			if(openPattern.ShowDialog() == DialogResult.OK) {
				string path = this.openPattern.FileName;
				double[,] dataset;
				NeuroFuzzy.NefProxGUI.FileOperation fo = new FileOperation();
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
