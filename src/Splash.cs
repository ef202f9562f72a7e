using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace NeuroFuzzy.NefProxGUI {
	/// <summary>
	/// Description of Splash.
	/// </summary>
	public class Splash : System.Windows.Forms.Form {
		public delegate void DelegateCloseSplash();
		private static Splash myInstance;
		// set once the splash's window is there; myLock guards myInstance between the two threads
		private static ManualResetEvent myShown = new ManualResetEvent(false);
		private static object myLock = new object();
		private DelegateCloseSplash myDelegateClose;
		
		public Splash() {
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			myDelegateClose = new DelegateCloseSplash(InternalCloseSplash);
		}
		
		void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Splash));
			// 
			// Splash
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Splash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "splash";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SplashMouseDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SplashKeyUp);
			this.Load += new System.EventHandler(this.SplashLoad);
		}
		
		public static void StartSplash()	{
			Thread th=new System.Threading.Thread(new ThreadStart(MySplashThreadFunc));
			th.Start();
			// CloseSplash can only close the splash once its window is there
			myShown.WaitOne();
		}
		
		/// <summary>
		/// Runs on the caller's thread and blocks there until the splash is closed.
		/// </summary>
		static public void ShowMe()	{
			MySplashThreadFunc();
		}
		
		static public void CloseSplash() {
			lock(myLock) {
				if (myInstance!=null) { // singleton
					// BeginInvoke runs the close on the splash's own thread, which owns the
					// window. It returns without waiting for the splash to close.
					myInstance.BeginInvoke(myInstance.myDelegateClose);
				}
			}
		}
		
		static void MySplashThreadFunc() {
			myInstance=new Splash(); // singleton
			// ShowDialog gives the splash thread its own message loop until the form closes.
			myInstance.ShowDialog();
		}
		
		void InternalCloseSplash() {
			lock(myLock) {
				// the user may have closed it already
				if(myInstance!=this)
					return;
				myInstance=null;
			}
			Close();
			Dispose();
		}
		
		void SplashLoad(object sender, System.EventArgs e) {
			myShown.Set();
		}
		
		void SplashKeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if(e.KeyCode == Keys.Escape)
				InternalCloseSplash();
		}
		
		void SplashMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			InternalCloseSplash();
		}
	}
}
