/*
 * Shows a small fixed dialog where the user edits a text of up to 24 characters, with Enter and
 * Escape mapped to OK and Cancel through the accept and cancel buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace ipptext
{
	/// <summary>
	/// Summary description for InputBox.
	/// </summary>
	public class InputBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtbox_Input;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.Label label_maxchar;
		// Default misc.
		private	string		mLabelDefault = "Change - Flexible Key {0}";
		private System.ComponentModel.Container components = null;

		public InputBox()
		{

			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtbox_Input = new System.Windows.Forms.TextBox();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.label_maxchar = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtbox_Input
			// 
			this.txtbox_Input.Location = new System.Drawing.Point(16, 32);
			this.txtbox_Input.MaxLength = 24;
			this.txtbox_Input.Name = "txtbox_Input";
			this.txtbox_Input.Size = new System.Drawing.Size(232, 20);
			this.txtbox_Input.TabIndex = 0;
			this.txtbox_Input.Text = "";
			// 
			// btn_OK
			// 
			this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btn_OK.Location = new System.Drawing.Point(26, 64);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(102, 23);
			this.btn_OK.TabIndex = 1;
			this.btn_OK.Text = "OK";
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(136, 64);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(102, 23);
			this.btn_Cancel.TabIndex = 2;
			this.btn_Cancel.Text = "Cancel";
			// 
			// label_maxchar
			// 
			this.label_maxchar.Location = new System.Drawing.Point(16, 12);
			this.label_maxchar.Name = "label_maxchar";
			this.label_maxchar.Size = new System.Drawing.Size(238, 16);
			this.label_maxchar.TabIndex = 3;
			this.label_maxchar.Text = "(Max. 24 characters)";
			// 
			// InputBox
			// 
			this.AcceptButton = this.btn_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(264, 100);
			this.ControlBox = false;
			this.Controls.Add(this.label_maxchar);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.txtbox_Input);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Change - Flexible Key ";
			this.TopMost = true;
			this.VisibleChanged += new System.EventHandler(this.InputBox_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		private void	InputBox_VisibleChanged(Object sender,
												EventArgs	eArgs)
		{
			// Select the text in textbox.
			txtbox_Input.SelectionStart = 0;
			// Runs on every visibility change, so each time the box is shown the whole current
			// text is selected and typing replaces it.
			txtbox_Input.SelectionLength = txtbox_Input.Text.Length;
			txtbox_Input.Focus();
		}

		public string InputText
		{
			get{ return txtbox_Input.Text;}
			set{ txtbox_Input.Text = value;}
		}	

		public String setLabel
		{
			set{ mLabelDefault = value;}
		}	
		public String SetKey
		{
			set{ 
				StringBuilder formatter = new StringBuilder();
				// mLabelDefault is a composite format string whose {0} receives the value, so "3"
				// yields "Change - Flexible Key 3"; set setLabel first for another title.
				formatter.AppendFormat(mLabelDefault, value);
				this.Text = formatter.ToString();
			}
		}	
		public String setMaxCharLabel
		{
			// Changes only the label; MaxLength stays 24.
			set{ label_maxchar.Text = value;}
		}	


	}
}
