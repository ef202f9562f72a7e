/*
 * Main window that keeps a grid of training patterns in step with a NefProx model. The bound
 * DataTable holds input columns x first and output columns y after them; InCounter marks where
 * outputs start, and inp and outp hold one variable object per column in the same order. Toolbar
 * and menu handlers add or delete variables, train or resume training from the table's rows, list
 * the learned rules, and load, save or export the model and patterns. Handlers on the model's
 * input and output change events add columns when the model reports a larger count, and otherwise
 * push the form's own count back.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using NeuroFuzzy.NefProxLib;
using System.Threading;

namespace NeuroFuzzy.NefProxGUI
{
	/// <summary>
	/// Summary description for FrontEnd.
	/// </summary>
	public class FrontEnd : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button gButton;
		private System.Windows.Forms.ToolBarButton deleteVar;
		private System.Windows.Forms.MenuItem menuOpenText;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuSaveObj;
		private System.Windows.Forms.MenuItem menuDelRow;
		private System.Windows.Forms.SaveFileDialog exportFclDialog;
		private System.Windows.Forms.OpenFileDialog openFileObj;
		private System.Windows.Forms.ToolBarButton addOutput;
		private System.Windows.Forms.MenuItem menuClear;
		private System.Windows.Forms.MenuItem menuSaveText;
		private System.Windows.Forms.ToolBarButton resumeTrain;
		private System.Windows.Forms.MenuItem menuNew;
		private System.Windows.Forms.MenuItem menuAddOutput;
		private System.Windows.Forms.MenuItem menuTrain;
		private System.Windows.Forms.MenuItem menuDeleteVar;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem menuCompute;
		private System.Windows.Forms.MenuItem menuLoadObj;
		private System.Windows.Forms.SaveFileDialog saveFileText;
		private System.Windows.Forms.MenuItem menuConfNefProx;
		private System.Windows.Forms.ListBox listBox;
		private System.Windows.Forms.MenuItem menuManual;
		private System.Windows.Forms.OpenFileDialog openFileText;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.DataGrid dGrid1;
		private System.Windows.Forms.PropertyGrid propGrid;
		private System.Windows.Forms.ToolBarButton deleteRow;
		private System.Windows.Forms.MenuItem menuExport;
		private System.Windows.Forms.ToolBarButton retrain;
		private System.Windows.Forms.Button cButton;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.ToolBarButton addInput;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuAction;
		private System.Windows.Forms.MenuItem menuView;
		private System.Windows.Forms.ToolBarButton NFprop;
		private System.Windows.Forms.SaveFileDialog saveFileObj;
		private System.Windows.Forms.MenuItem menuAddInput;
		/// <summary>
		/// Table bound to dGrid1. It is replaced whenever a new, loaded or opened pattern set takes
		/// over, and is null between ResetCounter and that replacement.
		/// </summary>
		private DataTable dtable;
		/// <summary>
		/// Holds only the current table. Tables are named with the varNew suffix, and the grid is
		/// bound by that name.
		/// </summary>
		private DataSet dset=new DataSet("learnSet");
		/// <summary>
		/// Number of input columns, which is also the index of the first output column.
		/// </summary>
		private int InCounter=0;
		private int OutCounter=0;
		/// <summary>
		/// One entry per column, in column order, so index k of inp is column k and index k of outp
		/// is column InCounter+k.
		/// </summary>
		private ArrayList inp=new ArrayList();
		private ArrayList outp=new ArrayList();
		/// <summary>
		/// Feed the x and y column names. Only ResetCounter lowers them; deleting a variable does
		/// not. For example, after x2 is deleted from x1,x2,x3, the next added input is named x4.
		/// </summary>
		private int varXCount;
		private int varYCount;
		/// <summary>
		/// Grid column last clicked, used by DeleteVar. Shifted by addTInput so it keeps naming the
		/// same output column.
		/// </summary>
		private int varIndex;
		/// <summary>
		/// Suffix for table names. It only ever grows, so each new table gets a name not used
		/// before in dset.
		/// </summary>
		private int varNew;
		private string FileText;
		private string FileObj;
		private NefProxLib.NefProx nf;

		/// <summary>
		/// InitializeComponent must run first because createTable binds dGrid1 and sets propGrid.
		/// The splash is closed once the first table and model exist.
		/// </summary>
		public FrontEnd()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			createTable();
			Splash.CloseSplash();
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// The splash stays up at least three seconds on the UI thread before the form is
			// built.
			Splash.StartSplash();
			Thread.Sleep(3000);
			Application.Run(new FrontEnd());
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrontEnd));
			this.menuAddInput = new System.Windows.Forms.MenuItem();
			this.saveFileObj = new System.Windows.Forms.SaveFileDialog();
			this.NFprop = new System.Windows.Forms.ToolBarButton();
			this.menuView = new System.Windows.Forms.MenuItem();
			this.menuAction = new System.Windows.Forms.MenuItem();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.addInput = new System.Windows.Forms.ToolBarButton();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.cButton = new System.Windows.Forms.Button();
			this.retrain = new System.Windows.Forms.ToolBarButton();
			this.menuExport = new System.Windows.Forms.MenuItem();
			this.deleteRow = new System.Windows.Forms.ToolBarButton();
			this.propGrid = new System.Windows.Forms.PropertyGrid();
			this.dGrid1 = new System.Windows.Forms.DataGrid();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.openFileText = new System.Windows.Forms.OpenFileDialog();
			this.menuManual = new System.Windows.Forms.MenuItem();
			this.listBox = new System.Windows.Forms.ListBox();
			this.menuConfNefProx = new System.Windows.Forms.MenuItem();
			this.saveFileText = new System.Windows.Forms.SaveFileDialog();
			this.menuLoadObj = new System.Windows.Forms.MenuItem();
			this.menuCompute = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.menuDeleteVar = new System.Windows.Forms.MenuItem();
			this.menuTrain = new System.Windows.Forms.MenuItem();
			this.menuAddOutput = new System.Windows.Forms.MenuItem();
			this.menuNew = new System.Windows.Forms.MenuItem();
			this.resumeTrain = new System.Windows.Forms.ToolBarButton();
			this.menuSaveText = new System.Windows.Forms.MenuItem();
			this.menuClear = new System.Windows.Forms.MenuItem();
			this.addOutput = new System.Windows.Forms.ToolBarButton();
			this.openFileObj = new System.Windows.Forms.OpenFileDialog();
			this.exportFclDialog = new System.Windows.Forms.SaveFileDialog();
			this.menuDelRow = new System.Windows.Forms.MenuItem();
			this.menuSaveObj = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuOpenText = new System.Windows.Forms.MenuItem();
			this.deleteVar = new System.Windows.Forms.ToolBarButton();
			this.gButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// menuAddInput
			// 
			this.menuAddInput.Index = 0;
			this.menuAddInput.Text = "add input";
			this.menuAddInput.Click += new System.EventHandler(this.MenuAddInputClick);
			// 
			// saveFileObj
			// 
			this.saveFileObj.DefaultExt = "obj";
			this.saveFileObj.Filter = "All files|*.*|NefProx Object|*.obj";
			this.saveFileObj.FilterIndex = 2;
			this.saveFileObj.InitialDirectory = "MyDocument";
			// 
			// NFprop
			// 
			this.NFprop.ImageIndex = 4;
			this.NFprop.Text = "properties";
			this.NFprop.ToolTipText = "NefProx properies";
			// 
			// menuView
			// 
			this.menuView.Enabled = false;
			this.menuView.Index = 5;
			this.menuView.Text = "view fuzzy";
			this.menuView.Click += new System.EventHandler(this.MenuViewClick);
			// 
			// menuAction
			// 
			this.menuAction.Index = 1;
			this.menuAction.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuAddInput,
																					   this.menuAddOutput,
																					   this.menuDeleteVar,
																					   this.menuConfNefProx,
																					   this.menuTrain,
																					   this.menuView,
																					   this.menuCompute,
																					   this.menuDelRow,
																					   this.menuClear});
			this.menuAction.Text = "Action";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuAction,
																					  this.menuHelp});
			// 
			// addInput
			// 
			this.addInput.ImageIndex = 0;
			this.addInput.Text = "+Input";
			this.addInput.ToolTipText = "add Input";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 0;
			this.menuAbout.Text = "about";
			this.menuAbout.Click += new System.EventHandler(this.MenuAboutClick);
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuNew,
																					  this.menuLoadObj,
																					  this.menuSaveObj,
																					  this.menuOpenText,
																					  this.menuSaveText,
																					  this.menuExport,
																					  this.menuExit});
			this.menuFile.Text = "File";
			// 
			// menuExit
			// 
			this.menuExit.Index = 6;
			this.menuExit.Text = "exit";
			this.menuExit.Click += new System.EventHandler(this.MenuExitClick);
			// 
			// cButton
			// 
			this.cButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cButton.Enabled = false;
			this.cButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.cButton.Image = ((System.Drawing.Image)(resources.GetObject("cButton.Image")));
			this.cButton.Location = new System.Drawing.Point(624, 440);
			this.cButton.Name = "cButton";
			this.cButton.Size = new System.Drawing.Size(24, 23);
			this.cButton.TabIndex = 6;
			this.cButton.Text = "C";
			this.cButton.Click += new System.EventHandler(this.CButtonClick);
			// 
			// retrain
			// 
			this.retrain.ImageIndex = 2;
			this.retrain.Text = "Train";
			this.retrain.ToolTipText = "New Train/ReTrain";
			// 
			// menuExport
			// 
			this.menuExport.Enabled = false;
			this.menuExport.Index = 5;
			this.menuExport.Text = "export fcl";
			this.menuExport.Click += new System.EventHandler(this.MenuExportClick);
			// 
			// deleteRow
			// 
			this.deleteRow.ImageIndex = 3;
			this.deleteRow.Text = "Del Rows";
			this.deleteRow.ToolTipText = "Delete Rows";
			// 
			// propGrid
			// 
			this.propGrid.CommandsVisibleIfAvailable = true;
			this.propGrid.Dock = System.Windows.Forms.DockStyle.Left;
			this.propGrid.LargeButtons = false;
			this.propGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propGrid.Location = new System.Drawing.Point(0, 0);
			this.propGrid.Name = "propGrid";
			this.propGrid.Size = new System.Drawing.Size(216, 518);
			this.propGrid.TabIndex = 0;
			this.propGrid.Text = "propertyGrid1";
			this.propGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// dGrid1
			// 
			this.dGrid1.AllowSorting = false;
			this.dGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dGrid1.CaptionForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.dGrid1.DataMember = "";
			this.dGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dGrid1.Location = new System.Drawing.Point(216, 24);
			this.dGrid1.Name = "dGrid1";
			this.dGrid1.Size = new System.Drawing.Size(440, 408);
			this.dGrid1.TabIndex = 2;
			this.dGrid1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DGrid1MouseDown);
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.addInput,
																						this.addOutput,
																						this.deleteVar,
																						this.retrain,
																						this.NFprop,
																						this.deleteRow,
																						this.resumeTrain});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.Location = new System.Drawing.Point(216, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(440, 42);
			this.toolBar1.TabIndex = 3;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar1ButtonClick);
			// 
			// openFileText
			// 
			this.openFileText.DefaultExt = "txt";
			this.openFileText.Filter = "All files|*.*|Text Files|*.txt";
			this.openFileText.FilterIndex = 2;
			this.openFileText.InitialDirectory = "MyDocument";
			// 
			// menuManual
			// 
			this.menuManual.Index = 1;
			this.menuManual.Text = "manual";
			this.menuManual.Click += new System.EventHandler(this.MenuManualClick);
			// 
			// listBox
			// 
			this.listBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBox.Items.AddRange(new object[] {
														 "RuleBase"});
			this.listBox.Location = new System.Drawing.Point(232, 440);
			this.listBox.Name = "listBox";
			this.listBox.Size = new System.Drawing.Size(384, 69);
			this.listBox.TabIndex = 5;
			// 
			// menuConfNefProx
			// 
			this.menuConfNefProx.Index = 3;
			this.menuConfNefProx.Text = "configure nefprox";
			this.menuConfNefProx.Click += new System.EventHandler(this.MenuConfNefProxClick);
			// 
			// saveFileText
			// 
			this.saveFileText.DefaultExt = "txt";
			this.saveFileText.Filter = "All files|*.*|Text Files|*.txt";
			this.saveFileText.FilterIndex = 2;
			this.saveFileText.InitialDirectory = "MyDocument";
			// 
			// menuLoadObj
			// 
			this.menuLoadObj.Index = 1;
			this.menuLoadObj.Text = "load object";
			this.menuLoadObj.Click += new System.EventHandler(this.MenuLoadObjClick);
			// 
			// menuCompute
			// 
			this.menuCompute.Enabled = false;
			this.menuCompute.Index = 6;
			this.menuCompute.Text = "compute";
			this.menuCompute.Click += new System.EventHandler(this.MenuComputeClick);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// menuDeleteVar
			// 
			this.menuDeleteVar.Index = 2;
			this.menuDeleteVar.Text = "delete variable";
			this.menuDeleteVar.Click += new System.EventHandler(this.MenuDeleteVarClick);
			// 
			// menuTrain
			// 
			this.menuTrain.Index = 4;
			this.menuTrain.Text = "train";
			this.menuTrain.Click += new System.EventHandler(this.MenuTrainClick);
			// 
			// menuAddOutput
			// 
			this.menuAddOutput.Index = 1;
			this.menuAddOutput.Text = "add output";
			this.menuAddOutput.Click += new System.EventHandler(this.MenuAddOutputClick);
			// 
			// menuNew
			// 
			this.menuNew.Index = 0;
			this.menuNew.Text = "New";
			this.menuNew.Click += new System.EventHandler(this.MenuNewClick);
			// 
			// resumeTrain
			// 
			this.resumeTrain.ImageIndex = 2;
			this.resumeTrain.Text = "resume";
			this.resumeTrain.ToolTipText = "Resume Train";
			// 
			// menuSaveText
			// 
			this.menuSaveText.Index = 4;
			this.menuSaveText.Text = "save pattern(text)";
			this.menuSaveText.Click += new System.EventHandler(this.MenuSaveTextClick);
			// 
			// menuClear
			// 
			this.menuClear.Index = 8;
			this.menuClear.Text = "clear data";
			this.menuClear.Click += new System.EventHandler(this.MenuClearClick);
			// 
			// addOutput
			// 
			this.addOutput.ImageIndex = 1;
			this.addOutput.Text = "+Output";
			this.addOutput.ToolTipText = "add Output";
			// 
			// openFileObj
			// 
			this.openFileObj.DefaultExt = "obj";
			this.openFileObj.Filter = "All files|*.*|NefProx Object|*.obj";
			this.openFileObj.FilterIndex = 2;
			this.openFileObj.InitialDirectory = "MyDocument";
			// 
			// exportFclDialog
			// 
			this.exportFclDialog.Filter = "All files|*.*|Fcl files|*.fcl";
			this.exportFclDialog.FilterIndex = 2;
			this.exportFclDialog.InitialDirectory = "MyDocument";
			// 
			// menuDelRow
			// 
			this.menuDelRow.Index = 7;
			this.menuDelRow.Text = "delete row";
			this.menuDelRow.Click += new System.EventHandler(this.MenuDelRowClick);
			// 
			// menuSaveObj
			// 
			this.menuSaveObj.Index = 2;
			this.menuSaveObj.Text = "save object";
			this.menuSaveObj.Click += new System.EventHandler(this.MenuSaveObjClick);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 2;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuAbout,
																						this.menuManual});
			this.menuHelp.Text = "help";
			// 
			// menuOpenText
			// 
			this.menuOpenText.Index = 3;
			this.menuOpenText.Text = "open pattern(text)";
			this.menuOpenText.Click += new System.EventHandler(this.MenuOpenTextClick);
			// 
			// deleteVar
			// 
			this.deleteVar.ImageIndex = 3;
			this.deleteVar.Text = "del var";
			this.deleteVar.ToolTipText = "deleting Variable";
			// 
			// gButton
			// 
			this.gButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.gButton.Enabled = false;
			this.gButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.gButton.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
			this.gButton.Location = new System.Drawing.Point(624, 472);
			this.gButton.Name = "gButton";
			this.gButton.Size = new System.Drawing.Size(24, 23);
			this.gButton.TabIndex = 7;
			this.gButton.Text = "G";
			this.gButton.Click += new System.EventHandler(this.GButtonClick);
			// 
			// FrontEnd
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(656, 518);
			this.Controls.Add(this.gButton);
			this.Controls.Add(this.cButton);
			this.Controls.Add(this.listBox);
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.dGrid1);
			this.Controls.Add(this.propGrid);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "FrontEnd";
			this.Text = "NefProx.NET";
			((System.ComponentModel.ISupportInitialize)(this.dGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds an empty pattern set with a fresh model. The counters must already be zero
		/// (startup, or after ResetCounter). The output is added before the input, so on a fresh
		/// start the columns come out as x1,y1: y1 first, then x1 moved to ordinal 0.
		/// </summary>
		private void createTable()
		{
			dtable=new DataTable("tableSet"+varNew.ToString());
			// nf must exist before the add methods run, because both call nf.setNum.
			nf=new NefProxLib.NefProx(InCounter,OutCounter);

			addTOutput(dtable);
			addTInput(dtable);

			dset.Tables.Add(dtable);
			// The grid finds the table by the same name it was created with, before varNew is
			// incremented.
			dGrid1.SetDataBinding(dset,"tableSet"+varNew.ToString());
			nf.OnInputChange+=new NefProx.NefProxChangeEventHandler(NefProxInputChange);
			nf.OnOutputChange+=new NefProx.NefProxChangeEventHandler(NefProxOutputChange);
			propGrid.SelectedObject=nf;
			varNew++;
		}
		/// <summary>
		/// Adds one input variable and its column. Every existing row receives 0.0 in the new
		/// column through DefaultValue, so the table never holds nulls.
		/// </summary>
		private void addTInput(DataTable table)
		{
			uInput newInput=new uInput(3,FuzzyPartition.FuzzyForm.Triangular,InCounter,true);

			DataColumn myCol=new DataColumn("x"+(varXCount+1).ToString());
			myCol.DataType = System.Type.GetType("System.Double");
			myCol.AllowDBNull=false;
			myCol.DefaultValue=0.0;
			// The new input is moved in front of the output columns, which keep their values.
			// Example: x1,x2,y1 becomes x1,x2,x3,y1, the new x3 at index 2.
			table.Columns.Add(myCol);
			myCol.SetOrdinal(InCounter);
			// varIndex follows the output column that it names to its new place.
			if(varIndex>=InCounter)
			{
				varIndex++;
			}
			inp.Add(newInput);
			InCounter++;
			varXCount++;
			nf.setNum(InCounter,true);
		}
		/// <summary>
		/// Outputs are appended at the end of the table, so neither the column order nor varIndex
		/// needs adjusting.
		/// </summary>
		private void addTOutput(DataTable table)
		{
			uOutput newOutput=new uOutput(3,FuzzyPartition.FuzzyForm.Triangular,OutCounter,false);
			DataColumn myCol=new DataColumn("y"+(varYCount+1).ToString());
			myCol.DataType = System.Type.GetType("System.Double");
			myCol.AllowDBNull=false;
			myCol.DefaultValue=0.0;
			table.Columns.Add(myCol);
			outp.Add(newOutput);
			OutCounter++;
			varYCount++;
			nf.setNum(OutCounter,false);
		}
		/// <summary>
		/// varIndex is the grid column last clicked, so it uses the same layout as the table. A
		/// column at or past InCounter is an output, at index varIndex-InCounter in outp. At least
		/// one input and one output are always kept. When the property grid shows nf, nothing is
		/// deleted; it shows nf again once a variable is deleted.
		/// </summary>
		private void DeleteVar()
		{
			if(propGrid.SelectedObject!=nf)
			{
				if((varIndex>(InCounter-1))&& OutCounter>1)
				{
					// Example: with columns x1,x2,y1,y2 and InCounter 2, varIndex 3 removes
					// outp[1] and the y2 column.
					outp.RemoveAt(varIndex-InCounter);
					dtable.Columns.RemoveAt(varIndex);
					OutCounter--;
					nf.setNum(OutCounter,false);
					propGrid.SelectedObject=nf;
				}
				else if((varIndex<InCounter)&&InCounter>1)
				{
					inp.RemoveAt(varIndex);
					dtable.Columns.RemoveAt(varIndex);
					InCounter--;
					nf.setNum(InCounter,true);
					propGrid.SelectedObject=nf;
				}
			}
		}
		/// <summary>
		/// Trains nf on the whole table, with resume choosing whether the existing rule base
		/// survives. Each two-dimensional array's Length is rows times columns, so a value of at
		/// most 1 means an empty table, or one row with a single column.
		/// </summary>
		private void GetTrain(Boolean resume)
		{
			double [,] pttIn=ConvertTable(dtable,0,InCounter);
			double [,] pttOut=ConvertTable(dtable,InCounter,OutCounter);
			if(resume)
			{
				if(nf.iUnit!=null||nf.oUnit!=null)
				{
					// Resume is refused when the model has more units than the table has columns.
					if((nf.iUnit.Length>InCounter)||(nf.oUnit.Length>OutCounter)||(pttIn.Length<=1)||(pttOut.Length<=1))
					{
						MessageBox.Show("Proses training tidak bisa dilanjutkan, jumlah input/output lebih kecil,"
							+ " atau data tidak cukup untuk proses training \nsilahkan melakukan retrain","warning",MessageBoxButtons.OK);
						return;
					}
				}
			}
			if((pttIn.Length<=1)||(pttOut.Length<=1))
			{
				MessageBox.Show("data tidak cukup untuk proses training","warning",MessageBoxButtons.OK);
				return;
			}
			// The current variable objects are handed to the model after Reset is called on each
			// one.
			uInput [] tempIn=new uInput[InCounter];
			inp.CopyTo(tempIn);
			uOutput [] tempOut=new uOutput[OutCounter];
			outp.CopyTo(tempOut);
			for(int x=0;x<InCounter;x++)
			{
				tempIn[x].Reset();
			}
			for(int x=0;x<OutCounter;x++)
			{
				tempOut[x].Reset();
			}

			// Resume leaves the rule base untouched. If the table has gained columns, or the model
			// has no units, the learning set is rebuilt from the table. Otherwise addingSet is
			// used and LSet is not cleared.
			if(resume)
			{
				if((nf.iUnit!=null)||(nf.oUnit!=null))
				{
					if((nf.iUnit.Length<InCounter)||(nf.oUnit.Length<OutCounter))
					{
						nf.ResetNefProx();
						nf.addProperties(tempIn,tempOut);
						nf.LSet=null;
						nf.addLearningSet(pttIn,pttOut);
						nf.Train();
					}
					else
					{
						nf.ResetNefProx();
						nf.addProperties(tempIn,tempOut);
						nf.addingSet(pttIn,pttOut);
						nf.Train();
					}
				}
				else
				{
					nf.ResetNefProx();
					nf.addProperties(tempIn,tempOut);
					nf.LSet=null;
					nf.addLearningSet(pttIn,pttOut);
					nf.Train();
				}
			}
			else
			{
				// A plain train rebuilds the learning set and clears the rule base before calling
				// setRule(0) and Train.
				nf.ResetNefProx();
				nf.addProperties(tempIn,tempOut);
				nf.LSet=null;
				nf.addLearningSet(pttIn,pttOut);
				nf.RuleBase.Clear();
				nf.setRule(0);
				nf.Train();
			}
			ShowRules();
		}
		/// <summary>
		/// Copies columns start to start+length-1 of every row into a rows×length array. Example:
		/// with columns x1,x2,y1, start 2 and length 1, dbl[r,0] is row r's y1.
		/// </summary>
		private double [,] ConvertTable(DataTable table,int start,int length)
		{
			DataRowCollection rows=table.Rows;

			double [,] dbl=new double[rows.Count,length];

			int rowIndex=0;
			foreach( DataRow row in rows )
			{
				for(int i=start;i<start+length;i++)
				{
					dbl[rowIndex,i-start]=Convert.ToDouble(row[i]);
				}
				rowIndex++;

			}
			return dbl;
		}
		/// <summary>
		/// Rebuilds the list box: a "RuleBase" header, then one line per rule. The antecedent and
		/// conclusion counts are clamped to the model's unit counts.
		/// </summary>
		private void ShowRules()
		{
			listBox.Items.Clear();
			listBox.Items.Add("RuleBase");
			foreach(uRule rul in nf.RuleBase)
			{
				int antCount=rul.antecedent.Length;
				int conCount=rul.conclusion.Length;
				if(rul.antecedent.Length>nf.iUnit.Length)
				{
					antCount=nf.iUnit.Length;
				}
				if(rul.conclusion.Length>nf.oUnit.Length)
				{
					conCount=nf.oUnit.Length;
				}
				string ifPart="if ";
				for(int k=0;k<antCount;k++)
				{
					int antFuzzy=rul.antecedent[k];
					// A set index of -1, or one at or past the unit's JLing, prints "(out of
					// partition)" instead of a clause.
					if((antFuzzy>(nf.iUnit[k].JLing-1))||(antFuzzy==-1))
					{
						ifPart+=" (out of partition) ";
					}
					else
					{
						if(nf.iUnit[k].Name!=null)
						{
							ifPart+=nf.iUnit[k].Name+" is ";
						}
						else
						{
							ifPart+="x"+(k+1)+" is ";
						}
						// Example: an antecedent of [0,2] gives "if x1 is <set name>(part1) and x2
						// is <set name>(part3)". The last unit gets no "and".
						ifPart+=nf.iUnit[k].fuzzySet[antFuzzy].Name+"(part"+(antFuzzy+1)+") ";
						if(k<(nf.JInput-1))
						{
							ifPart+="and ";
						}
					}
				}
				string thenPart=" then ";
				for(int k=0;k<conCount;k++)
				{
					int conFuzzy=rul.conclusion[k];
					if((conFuzzy>(nf.oUnit[k].JLing-1))||(conFuzzy==-1))
					{
						thenPart+=" (out of partition) ";
					}
					else
					{
						if(nf.oUnit[k].Name!=null)
						{
							thenPart+=nf.oUnit[k].Name+" is ";
						}
						else
						{
							thenPart+="y"+(k+1)+" is ";
						}
						thenPart+=nf.oUnit[k].fuzzySet[conFuzzy].Name+"(part"+(conFuzzy+1)+") ";
						if(k<(nf.JOutput-1))
						{
							thenPart+="and ";
						}
					}

				}
				listBox.Items.Add(ifPart+thenPart);
			}
			listBox.Refresh();
			// Results now exist, so the compute, graph, view, resume and export controls are
			// enabled.
			cButton.Enabled=true;
			gButton.Enabled=true;
			menuView.Enabled=true;
			menuCompute.Enabled=true;
			resumeTrain.Enabled=true;
			propGrid.SelectedObject=nf;
			menuExport.Enabled=true;
		}

		/// <summary>
		/// Empties the table, dataset, variable lists and rule list, and zeroes the counters. nf
		/// and varNew are left unchanged. dtable is null afterwards, so callers must create or load
		/// a table before any other handler runs.
		/// </summary>
		private void ResetCounter()
		{
			InCounter=0;
			OutCounter=0;
			varIndex=0;
			varXCount=0;
			varYCount=0;
			dtable.Columns.Clear();
			dtable.Rows.Clear();
			dtable=null;
			dset.Tables.Clear();
			inp.Clear();
			outp.Clear();
			listBox.Items.Clear();
		}

		/// <summary>
		/// Cases follow the order the buttons are added to toolBar1: add input, add output, delete
		/// variable, train, properties, delete row, resume.
		/// </summary>
		private void ToolBar1ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(toolBar1.Buttons.IndexOf(e.Button))
			{
				case 0:
					addTInput(dtable);
					propGrid.Refresh();
					break;
				case 1:
					addTOutput(dtable);
					propGrid.Refresh();
					break;
				case 2: 
					DeleteVar();
					break;
				case 3:
					GetTrain(false);
					break;

				case 4:
					propGrid.SelectedObject=nf;
					propGrid.Refresh();
					break;
				case 5:
					// The guard skips a row index that has no row in the table.
					if(dGrid1.CurrentRowIndex<dtable.Rows.Count)
					{
						dtable.Rows[dGrid1.CurrentRowIndex].Delete();
					}
					break;
				case 6: 
					GetTrain(true);
					break;
			}

		}
		/// <summary>
		/// Only growth is applied: one column is added per missing input, so InCounter 2 with e.Val
		/// 4 adds x3 and x4. A smaller or equal count is refused by resending InCounter, so inputs
		/// are removed only through DeleteVar.
		/// </summary>
		private void NefProxInputChange(Object o,NefProxChangeEventArgs e)
		{
			int add=(e.Val-InCounter);
			if(add>0)
			{
				for(int i=0;i<add;i++)
				{
					addTInput(dtable);
				}
				InCounter=e.Val;
			}
			else
			{
				nf.setNum(InCounter,true);
			}
		}
		/// <summary>
		/// Same rule as for inputs: growth adds y columns, and any other value is overwritten with
		/// OutCounter.
		/// </summary>
		private void NefProxOutputChange(Object o,NefProxChangeEventArgs e)
		{
			int add=(e.Val-OutCounter);
			if(add>0)
			{
				for(int i=0;i<add;i++)
				{
					addTOutput(dtable);
				}
				OutCounter=e.Val;
			}
			else
			{
				nf.setNum(OutCounter,false);
			}
		}

		/// <summary>
		/// Clicking a cell or a column header shows that column's variable in the property grid and
		/// records it in varIndex. Other hit types leave both unchanged.
		/// </summary>
		private void DGrid1MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid myGrid = (DataGrid) sender;

			DataGrid.HitTestInfo hti = myGrid.HitTest(e.X,e.Y);

			switch (hti.Type)
			{
				case DataGrid.HitTestType.Cell:
					// The mouse is over a cell, so show the variable of its column in the property grid
					if(hti.Column<InCounter)
					{
						propGrid.SelectedObject=inp[hti.Column];
						propGrid.Refresh();
					}
					else
					{
						propGrid.SelectedObject=outp[hti.Column-InCounter];
						propGrid.Refresh();
					}
					varIndex=hti.Column;
					break;
				case DataGrid.HitTestType.ColumnHeader:
					if(hti.Column<InCounter)
					{
						propGrid.SelectedObject=inp[hti.Column];
						propGrid.Refresh();
					}
					else
					{
						propGrid.SelectedObject=outp[hti.Column-InCounter];
						propGrid.Refresh();
					}
					varIndex=hti.Column;
					break;

			}
		}

		/// <summary>
		/// Opens a non-modal FormInput on the current model.
		/// </summary>
		private void CButtonClick(object sender, System.EventArgs e)
		{
			FormInput myFormIn=new FormInput(nf);
			myFormIn.Show();
		}
		/// <summary>
		/// Replaces the pattern set with a text file but keeps nf, setting its counts through
		/// setNum. Outputs are registered before inputs, and the rest of the form treats the
		/// table's first jInput columns as the inputs.
		/// </summary>
		private void MenuOpenTextClick(object sender, System.EventArgs e)
		{
			if(openFileText.ShowDialog()==DialogResult.OK)
			{
				FileText=openFileText.FileName;
				FileOperation fileTxt=new FileOperation();
				try
				{
					ResetCounter();
					dtable=fileTxt.OpenFileText(FileText,varNew);
					
					try
					{
						for(int i=0;i<fileTxt.jOutput;i++)
						{
							uOutput temp=new uOutput(3,FuzzyPartition.FuzzyForm.Triangular,OutCounter,false);
							outp.Add(temp);
							OutCounter++;
							varYCount++;
							nf.setNum(OutCounter,false);
						}
						for(int i=0;i<fileTxt.jInput;i++)
						{
							uInput temp=new uInput(3,FuzzyPartition.FuzzyForm.Triangular,InCounter,true);
							inp.Add(temp);
							InCounter++;
							varXCount++;
							nf.setNum(InCounter,true);
						}
						dset.Tables.Add(dtable);
						// The grid finds the table by "fromText" plus varNew, the same varNew
						// passed to OpenFileText.
						dGrid1.SetDataBinding(dset,"fromText"+(varNew));

						varNew++;
						this.Text="NefProx.NET ,"+FileText;
					}
					catch (Exception err)
					{
						MessageBox.Show("error converting file to table :"+ err.Message, "error",MessageBoxButtons.OK);
						ResetCounter();
						createTable();
						cButton.Enabled=false;
						gButton.Enabled=false;
						menuView.Enabled=false;
						menuCompute.Enabled=false;
						listBox.Items.Clear();
					}
				}
				catch(Exception err)
				{
					// createTable builds a new nf, so the previous model is dropped on this path.
					MessageBox.Show("file tidak valid " + err.Message,"error",MessageBoxButtons.OK);
					createTable();
					cButton.Enabled=false;
					gButton.Enabled=false;
					menuView.Enabled=false;
					menuCompute.Enabled=false;
					listBox.Items.Clear();
				}
				propGrid.SelectedObject=nf;
			}
		}

		/// <summary>
		/// Handlers are built fresh on each call. Removal still works because delegates compare
		/// equal when they share the same target and method.
		/// </summary>
		private void AddRemoveEvent(bool remove)
		{
			NefProx.NefProxChangeEventHandler inpTemp=new NefProx.NefProxChangeEventHandler(NefProxInputChange);
			NefProx.NefProxChangeEventHandler outpTemp=new NefProx.NefProxChangeEventHandler(NefProxOutputChange);

			if(remove)
			{
				nf.OnInputChange-=inpTemp;
				nf.OnOutputChange-=outpTemp;
			}
			else
			{
				nf.OnInputChange+=inpTemp;
				nf.OnOutputChange+=outpTemp;
			}
		}
		/// <summary>
		/// Replaces the model with one read from disk and rebuilds an empty table to match it; no
		/// pattern rows are restored.
		/// </summary>
		private void MenuLoadObjClick(object sender, System.EventArgs e)
		{
			if(openFileObj.ShowDialog()==DialogResult.OK)
			{
				FileObj=openFileObj.FileName;
				try
				{
					ResetCounter();
					nf=null;
					nf=FileOperation.LoadObject(FileObj);
					try
					{
						int inputTemp=nf.JInput;
						int outputTemp=nf.JOutput;
						dtable=new DataTable("tableObj"+varNew.ToString());
						for(int i=0;i<outputTemp;i++)
						{
							addTOutput(dtable);
							// The placeholder variable created by the add call is replaced by the
							// model's own unit, so the property grid edits the model's objects.
							// Example: with 2 inputs and 1 output the columns end up as x1,x2,y1.
							outp[i]=nf.oUnit[i];
						}
						for(int i=0;i<inputTemp;i++)
						{
							addTInput(dtable);
							inp[i]=nf.iUnit[i];
						}
						dset.Tables.Add(dtable);
						dGrid1.SetDataBinding(dset,"tableObj"+varNew.ToString());
						varNew++;
						this.Text="NefProx.NET ,"+FileObj;
					}
					catch (Exception err)
					{
						// A model saved before training has no units: the partly built table is
						// dropped for a fresh one, as when the file cannot be read at all.
						MessageBox.Show("error generating property "+err.Message, "error",MessageBoxButtons.OK);
						ResetCounter();
						createTable();
						cButton.Enabled=false;
						gButton.Enabled=false;
						menuView.Enabled=false;
						menuCompute.Enabled=false;
						return;
					}
				}
				catch(Exception err)
				{
					// nf is null and dtable too: a fresh empty table and model take their place.
					MessageBox.Show("error load object " + err.Message,"error",MessageBoxButtons.OK);
					createTable();
					cButton.Enabled=false;
					gButton.Enabled=false;
					menuView.Enabled=false;
					menuCompute.Enabled=false;
					return;
				}
				// Handlers are attached only after a successful load. The error paths get theirs
				// from createTable.
				AddRemoveEvent(false);
				ShowRules();
				propGrid.SelectedObject=nf;

			}
		}
		private void MenuSaveObjClick(object sender, System.EventArgs e)
		{
			if(saveFileObj.ShowDialog()==DialogResult.OK)
			{
				FileObj=saveFileObj.FileName;
				// The form's handlers are detached from nf before it is saved, so they are not
				// part of what SaveObject writes, and attached again afterwards.
				AddRemoveEvent(true);
                try
				{
					// Yes saves the learning set with the model, which resume training uses. No
					// leaves it out.
					DialogResult save=MessageBox.Show("anda ingin menyertakan learning set dalam object?(digunakan untuk resume training)", "warning",MessageBoxButtons.YesNo);
					if(save==DialogResult.No)
					{
						FileOperation.SaveObject(FileObj,nf,false);
					}
					else
					{
						FileOperation.SaveObject(FileObj,nf,true);
					}
				}
				catch(Exception err)
				{
					MessageBox.Show("object tidak bisa di save" + err.Message,"warning",MessageBoxButtons.OK);
				}
				// Reached even when saving fails, because the catch does not return.
				AddRemoveEvent(false);

			}
		}
		/// <summary>
		/// The counts tell the writer where inputs end and outputs begin.
		/// </summary>
		private void MenuSaveTextClick(object sender, System.EventArgs e)
		{
			if(saveFileText.ShowDialog()==DialogResult.OK)
			{
				FileText=saveFileText.FileName;
				FileOperation fileTemp= new FileOperation();
				try
				{
					fileTemp.TableToText(dtable,InCounter,OutCounter,FileText);
				}
				catch(Exception err)
				{
					MessageBox.Show("error save pattern " + err.Message,"error",MessageBoxButtons.OK);
				}
			}
		}

		private void MenuNewClick(object sender, System.EventArgs e)
		{
			// OK discards the patterns and the model and starts over with x1,y1 and a new nf.
			DialogResult result=MessageBox.Show("anda akan menghapus semua pattern dan objek, click cancel untuk menyimpan dahulu", "warning",MessageBoxButtons.OKCancel);
			if (result == DialogResult.OK)
			{
				ResetCounter();
				createTable();
					
				cButton.Enabled=false;
				gButton.Enabled=false;
				menuView.Enabled=false;
				menuCompute.Enabled=false;
				listBox.Items.Clear();
			}
		}

		private void MenuViewClick(object sender, System.EventArgs e)
		{
			// Opens a non-modal graph window, then fills it from the current model.
			FuzzyGraph graph= new FuzzyGraph();
			graph.Show();
			graph.GenerateGraph(nf);
		}

		private void GButtonClick(object sender, System.EventArgs e)
		{
			FuzzyGraph graph= new FuzzyGraph();
			graph.Show();
			graph.GenerateGraph(nf);
		}

		private void MenuComputeClick(object sender, System.EventArgs e)
		{
			FormInput myFormIn=new FormInput(nf);
			myFormIn.Show();
		}

		/// <summary>
		/// Same as the toolbar Train button: a full retrain that clears the rule base.
		/// </summary>
		private void MenuTrainClick(object sender, System.EventArgs e)
		{
			GetTrain(false);
		}

		private void MenuAddInputClick(object sender, System.EventArgs e)
		{
			addTInput(dtable);
			propGrid.Refresh();
		}

		private void MenuAddOutputClick(object sender, System.EventArgs e)
		{
			addTOutput(dtable);
			propGrid.Refresh();
		}

		private void MenuDeleteVarClick(object sender, System.EventArgs e)
		{
			DeleteVar();
		}

		private void MenuConfNefProxClick(object sender, System.EventArgs e)
		{
			propGrid.SelectedObject=nf;
			propGrid.Refresh();
		}

		private void MenuDelRowClick(object sender, System.EventArgs e)
		{
			// Same guard as the toolbar's delete-row button.
			if(dGrid1.CurrentRowIndex<dtable.Rows.Count)
			{
				dtable.Rows[dGrid1.CurrentRowIndex].Delete();
			}
		}

		private void MenuExitClick(object sender, System.EventArgs e)
		{
			// Nothing is saved before exit.
			DialogResult result=MessageBox.Show("anda akan menghapus semua pattern dan objek, click cancel untuk menyimpan dahulu", "warning",MessageBoxButtons.OKCancel);
			if (result == DialogResult.OK)
			{
				Application.Exit();
			}
		}

		private void MenuAboutClick(object sender, System.EventArgs e)
		{
			Splash.ShowMe();
		}

		private void MenuClearClick(object sender, System.EventArgs e)
		{
			// Removes all rows but keeps every column, variable and the model.
			dtable.Rows.Clear();
		}

		/// <summary>
		/// Writes nf to the chosen path through FclParser. This menu item is enabled only after
		/// ShowRules has run.
		/// </summary>
		private void MenuExportClick(object sender, System.EventArgs e)
		{
			if(exportFclDialog.ShowDialog()==DialogResult.OK)
			{
				string path=exportFclDialog.FileName;
				FclParser parse=new FclParser();

				try
				{
					parse.Writer(nf,path);
				}

				catch(Exception err)
				{
					MessageBox.Show("export gagal "+err.Message,"warn",MessageBoxButtons.OK);
				}
			}
		}

		private void MenuManualClick(object sender, System.EventArgs e)
		{
			Help.ShowHelp(this,"manual.chm");
		}
	}
}
