/*
 * Shows one text row per pattern, made of its inputs followed by the outputs computed for them,
 * and can save the rows to a text file. ShowResult must fill the list before the save menu has
 * anything to write.
 */
namespace NeuroFuzzy.NefProxGUI {
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Lists the outputs that the model computes for each pattern of a compute file.
	/// </summary>
	public class ResultForm : System.Windows.Forms.Form {
		private System.Windows.Forms.ListBox myListBox;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.SaveFileDialog saveResult;

		public ResultForm() {
			InitializeComponent();
		}

		private void InitializeComponent() {
			this.myListBox = new System.Windows.Forms.ListBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.saveResult = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuSave});
			this.menuFile.Text = "File";
			// 
			// menuSave
			// 
			this.menuSave.Index = 0;
			this.menuSave.Text = "Save Result(text)";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// saveResult
			// 
			this.saveResult.DefaultExt = "txt";
			this.saveResult.Filter = "All files|*.*|Text Files|*.txt";
			this.saveResult.FilterIndex = 2;
			this.saveResult.InitialDirectory = "MyDocument";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile});
			// 
			// myListBox
			// 
			this.myListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.myListBox.Name = "myListBox";
			this.myListBox.TabIndex = 0;
			// 
			// ResultForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 266);
			this.Controls.Add(this.myListBox);
			this.Menu = this.mainMenu1;
			this.Name = "ResultForm";
			this.Text = "Result";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// One row per pattern: its inputs, then the outputs computed for them.
		/// </summary>
		public void ShowResult(double[,] dataset, double[,] result) {
			myListBox.Items.Clear();
			for(int i = 0; i < dataset.GetLength(0); i++) {
				// A pattern with input 0.25 and output 1 gives "input 0.25 : output 1".
				string row = "input";
				for(int j = 0; j < dataset.GetLength(1); j++)
					row += " " + dataset[i,j];
				row += " : output";
				for(int j = 0; j < result.GetLength(1); j++)
					row += " " + result[i,j];
				myListBox.Items.Add(row);
			}
		}

		private void menuSave_Click(object sender, System.EventArgs e) {
			if(saveResult.ShowDialog() == DialogResult.OK) {
				string[] rows = new string[myListBox.Items.Count];
				// The save writes the rows exactly as listed, joined by the platform's line break.
				myListBox.Items.CopyTo(rows, 0);
				new FileOperation().SaveResult(saveResult.FileName, String.Join(Environment.NewLine, rows));
			}
		}
	}
}
