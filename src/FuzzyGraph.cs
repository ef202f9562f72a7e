/*
 * Draws the membership functions of a NefProx model with ZedGraph: one pane for each input unit,
 * then one for each output unit, stacked in a single column. GenerateGraph rebuilds the master
 * pane on every call and has DrawLine fill each pane. Resizing the form stretches the graph
 * control to fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using NeuroFuzzy.NefProxLib;

namespace NeuroFuzzy.NefProxGUI {
	/// <summary>
	/// Summary description for FuzzyGraph.
	/// </summary>
	public class FuzzyGraph : System.Windows.Forms.Form {
		private ZedGraph.ZedGraphControl zg1;

		public FuzzyGraph()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FuzzyGraph));
			this.zg1 = new ZedGraph.ZedGraphControl();
			this.SuspendLayout();
			// 
			// zg1
			// 
			this.zg1.PointDateFormat = "g";
			this.zg1.PointValueFormat = "G";
			this.zg1.IsScrollY2 = false;
			this.zg1.IsAutoScrollRange = false;
			this.zg1.IsShowHScrollBar = false;
			this.zg1.IsShowVScrollBar = false;
			this.zg1.IsZoomOnMouseCenter = false;
			this.zg1.IsShowPointValues = false;
			this.zg1.IsShowCopyMessage = true;
			this.zg1.IsShowCursorValues = false;
			this.zg1.IsShowContextMenu = true;
			this.zg1.PanButtons2 = System.Windows.Forms.MouseButtons.Middle;
			this.zg1.ZoomStepFraction = 0.1;
			this.zg1.Location = new System.Drawing.Point(8, 8);
			this.zg1.Name = "zg1";
			this.zg1.ScrollMaxX = 0;
			this.zg1.ScrollMaxY = 0;
			this.zg1.ScrollMaxY2 = 0;
			this.zg1.ScrollMinX = 0;
			this.zg1.ScrollMinY = 0;
			this.zg1.ScrollMinY2 = 0;
			this.zg1.Size = new System.Drawing.Size(664, 400);
			this.zg1.TabIndex = 1;
			this.zg1.IsPrintFillPage = true;
			this.zg1.PanModifierKeys2 = ((System.Windows.Forms.Keys)(0));
			this.zg1.ZoomButtons2 = System.Windows.Forms.MouseButtons.None;
			this.zg1.ZoomModifierKeys2 = ((System.Windows.Forms.Keys)(0));
			this.zg1.ZoomButtons = System.Windows.Forms.MouseButtons.Left;
			this.zg1.ZoomModifierKeys = ((System.Windows.Forms.Keys)(0));
			this.zg1.PanButtons = System.Windows.Forms.MouseButtons.Left;
			this.zg1.IsEnableHPan = true;
			this.zg1.IsEnableHZoom = true;
			this.zg1.IsEnableVPan = true;
			this.zg1.IsEnableVZoom = true;
			this.zg1.IsPrintKeepAspectRatio = true;
			// 
			// FuzzyGraph
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(680, 414);
			this.Controls.Add(this.zg1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FuzzyGraph";
			this.Text = "Graph";
			this.Resize += new System.EventHandler(this.FuzzyGraph_Resize);
			this.ResumeLayout(false);
		}

		public void GenerateGraph(NefProx nf) {
			MasterPane myMaster = zg1.MasterPane;
			// Clearing first lets the graph be rebuilt without panes piling up.
			myMaster.PaneList.Clear();

			myMaster.Title.Text = "FuzzySet";
			myMaster.Title.IsVisible = true;
			myMaster.Fill = new Fill(Color.White,
				Color.MediumSlateBlue, 45.0f);
			myMaster.Margin.All = 10;
			myMaster.InnerPaneGap = 10;

			myMaster.Legend.IsVisible = true;
			myMaster.Legend.Position = ZedGraph.LegendPos.TopCenter;

			for(int i=0;i<nf.JInput;i++) {
				DrawLine(myMaster, nf, i, "input", nf.iUnit[i].JLing, true);
			}

			for(int i=0;i<nf.JOutput;i++) {
				DrawLine(myMaster, nf, i, "output", nf.oUnit[i].JLing, false);
			}

			// Layout and axis ranges need a Graphics object from the control, which is disposed
			// right after.
			Graphics g = zg1.CreateGraphics();
			myMaster.SetLayout(g, PaneLayout.SingleColumn);
			myMaster.AxisChange(g);
			g.Dispose();
		}

		private void DrawLine(MasterPane myMaster, NefProx nf, int i, string title, int count, bool input) {
			GraphPane myPane = new GraphPane();
			myPane.Title.Text = "FuzzyPartition " + title + Convert.ToString(i+1);
			myPane.XAxis.Title.Text = "Value";
			myPane.YAxis.Title.Text = "Membership";
			myPane.Fill = new Fill(Color.White,
				Color.LightYellow, 45.0f);
			myPane.BaseDimension = 6;

			// Each fuzzy set becomes one curve through its corner points. With ls set, the curve
			// starts at membership 1 and drops to 0 at the last corner. With rs set, it rises from
			// 0 and stays at 1. Otherwise it rises and falls back to 0.
			for(int j = 0; j< count; j++) {
				PointPairList pair1 = new PointPairList();
				FuzzySet fs;
				FuzzyPartition.FuzzyForm form;
				if(input) {
					fs = nf.iUnit[i].fuzzySet[j];
					form = nf.iUnit[i].Form;
				}
				else {
					fs = nf.oUnit[i].fuzzySet[j];
					form = nf.oUnit[i].Form;
				}
				//Triagular                 //Trapezoid
				if(form == FuzzyPartition.FuzzyForm.Triangular) {
					if(fs.ls) {
						pair1.Add(fs.a, 1);
						pair1.Add(fs.b, 1);
						pair1.Add(fs.c, 0);
					}
					else if(fs.rs) {							
						pair1.Add(fs.a, 0);
						pair1.Add(fs.b, 1);
						pair1.Add(fs.c, 1);
					}
					else {
						pair1.Add(fs.a, 0);
						pair1.Add(fs.b, 1);
						pair1.Add(fs.c, 0);
					}
				}
				else if(form == FuzzyPartition.FuzzyForm.Trapezoidal) {
					if(fs.ls) {
						pair1.Add(fs.a, 1);
						pair1.Add(fs.b, 1);
						pair1.Add(fs.c, 1);
						pair1.Add(fs.d, 0);
					}
					else if(fs.rs) {							
						pair1.Add(fs.a, 0);
						pair1.Add(fs.b, 1);
						pair1.Add(fs.c, 1);
						pair1.Add(fs.d, 1);
					}
					else {
						pair1.Add(fs.a, 0);
						pair1.Add(fs.b, 1);
						pair1.Add(fs.c, 1);
						pair1.Add(fs.d, 0);
					}
				}
				else if(form == FuzzyPartition.FuzzyForm.Gaussian) {
					//Gaussian
					double min, gap, outs, v;						
					// Takes 40 samples over b - gf*a to b + gf*a, the first one a gap past the
					// start. With a 1, b 0 and gf 2, the gap is 0.1 and x runs from -1.9 to 2; at
					// x 0, outs is 0 and membership is 1.
					min = fs.b - (fs.gf * fs.a);
					gap = (2 * fs.gf * fs.a) / 40;
					for(int k = 0; k < 40; k++) {
						min = min + gap;
						outs = (fs.gf * (fs.b - min)) / fs.a;
						v = Math.Exp(-Math.Pow(outs,2));
						pair1.Add(min, v);
					}
				}
				// Any other form leaves the point list empty, so an empty curve is still added.
				myPane.AddCurve("", pair1, Color.Red, SymbolType.Diamond);
			}
			myMaster.Add(myPane);
		}

		/// <summary>
		/// Keeps 25 pixels of width and 50 of height free around the graph.
		/// </summary>
		private void SetSize() {
			Size size = new Size(this.Size.Width - 25, 
				this.Size.Height - 50);
			zg1.Size = size;
		}

		private void FuzzyGraph_Resize(object sender, System.EventArgs e) {
			SetSize();
		}
	}
}
