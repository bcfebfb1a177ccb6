/*
 * A small Windows Forms panel showing a one-based key number beside a label text, where the label
 * can be edited through a modal InputBox or deleted after a Yes/No confirmation. Double-clicking
 * the label or choosing Edit from its context menu runs SwitchToEdit. On OK the entered text is
 * staged in the hidden editName box, and SwitchToDisplay commits it and raises LabelUpdated with
 * the key id and the new text. Clearing an existing label goes through DeleteConfirmation instead,
 * which re-enters SwitchToDisplay. A commit happens only while mIsEditing is true, and the flag is
 * reset and LabelEditing raised when editing ends.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ipptext
{
	//************************************************
	//
	// human interface component class declaration
	
	public class LineKeyTag : System.Windows.Forms.UserControl
	{
        #region PrivateStorageArea

        // Constants -------
        const int PANEL_WIDTH = 78;
        const int PANEL_HEIGHT = 24;
        const int KEYINDEX_WIDTH = 20;
        const int KEYINDEX_HEIGHT = 14;
        const int KEYLABEL_WIDTH = 57;
        const int KEYLABEL_HEIGHT = 14;

        // Variables -------
        string mLabelString;
		/// <summary>
		/// Tooltip text used while the label is empty; it is set only in the constructor.
		/// </summary>
		string mDefaultString;
		/// <summary>
		/// Zero-based id passed back in LabelUpdated; the display shows it plus one.
		/// </summary>
		int mId;
		/// <summary>
		/// Gates SwitchToDisplay, which commits text only while this is true.
		/// </summary>
		bool mIsEditing;
		private System.Windows.Forms.Label labelID;
		private System.Windows.Forms.Label labelName;
		/// <summary>
		/// Stays hidden in this code and serves as the carrier for the text accepted from the
		/// InputBox.
		/// </summary>
		private System.Windows.Forms.TextBox editName;
		private System.Windows.Forms.Panel controlArea;
		private System.Windows.Forms.ToolTip nameTip;
		private System.Windows.Forms.ContextMenu nameContext;
		private System.Windows.Forms.MenuItem nameContext_Edit;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem nameContext_Delete;
		string mMessageTitle;
		string mMessageText;
		/// <summary>
		/// One dialog instance is reused for every edit and disposed together with the control.
		/// </summary>
		private InputBox mInputBox;
        #endregion
		
		//************************************************
		#region EventHandling
		public delegate void LabelUpdateHandler (int sourceID, string newData);
		/// <summary>
		/// Raised with the id and the new text after a confirmed edit or a confirmed deletion.
		/// </summary>
		public event LabelUpdateHandler LabelUpdated;
		
		public delegate void LabelEditingHandler (bool state);
		/// <summary>
		/// In the code shown this is always raised with false, at the moment editing ends.
		/// </summary>
		public event LabelEditingHandler LabelEditing;
		#endregion

		//************************************************
		#region ControlComponent

		public LineKeyTag()
		{
			// required for Win Form designer support
			InitializeComponent();

			// set the default state of components
			mIsEditing = false;
			mLabelString = String.Empty;
			mDefaultString = String.Empty;
			nameTip.SetToolTip (labelName, mDefaultString);
			
			mMessageTitle = "Delete Label";
			mMessageText = "Do you want to delete the existing label?";

			mInputBox = new InputBox();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				mInputBox.Dispose();
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelID = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.nameContext = new System.Windows.Forms.ContextMenu();
			this.nameContext_Edit = new System.Windows.Forms.MenuItem();
			this.nameContext_Delete = new System.Windows.Forms.MenuItem();
			this.controlArea = new System.Windows.Forms.Panel();
			this.editName = new System.Windows.Forms.TextBox();
			this.nameTip = new System.Windows.Forms.ToolTip(this.components);
			this.controlArea.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelID
			// 
			this.labelID.BackColor = System.Drawing.Color.Transparent;
			this.labelID.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.labelID.Location = new System.Drawing.Point(0, 4);
			this.labelID.Name = "labelID";
			this.labelID.Size = new System.Drawing.Size(KEYINDEX_WIDTH, KEYINDEX_HEIGHT);
			this.labelID.TabIndex = 0;
			this.labelID.Text = "24";
			this.labelID.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelName
			// 
			this.labelName.BackColor = System.Drawing.Color.Transparent;
			this.labelName.ContextMenu = this.nameContext;
			this.labelName.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.labelName.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.labelName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelName.Location = new System.Drawing.Point(KEYINDEX_WIDTH, 1);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(KEYLABEL_WIDTH + 1, 22);
			this.labelName.TabIndex = 1;
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelName.Click += new System.EventHandler(this.Event_LabelClick);
			this.labelName.DoubleClick += new System.EventHandler(this.Event_LabelDblClick);
			this.labelName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Event_LabelMove);
			this.labelName.MouseLeave += new System.EventHandler(this.Event_LabelLeave);
			// 
			// nameContext
			// 
			this.nameContext.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.nameContext_Edit,
                                                                                        this.nameContext_Delete});
			this.nameContext.Popup += new System.EventHandler(this.nameContext_Popup);
			// 
			// nameContext_Edit
			// 
			this.nameContext_Edit.DefaultItem = true;
			this.nameContext_Edit.Index = 0;
			this.nameContext_Edit.Text = "Edit";
			this.nameContext_Edit.Click += new System.EventHandler(this.Event_ContextClick);
			// 
			// nameContext_Delete
			// 
			this.nameContext_Delete.Enabled = false;
			this.nameContext_Delete.Index = 1;
			this.nameContext_Delete.Text = "Delete";
			this.nameContext_Delete.Click += new System.EventHandler(this.Event_ContextClick);
			// 
			// controlArea
			// 
			this.controlArea.BackColor = System.Drawing.Color.Gainsboro;
			this.controlArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.controlArea.Controls.Add(this.labelID);
			this.controlArea.Controls.Add(this.labelName);
			this.controlArea.Controls.Add(this.editName);
			this.controlArea.ForeColor = System.Drawing.SystemColors.ControlText;
			this.controlArea.Location = new System.Drawing.Point(0, 0);
			this.controlArea.Name = "controlArea";
            this.controlArea.Size = new System.Drawing.Size(PANEL_WIDTH, PANEL_HEIGHT);
			this.controlArea.TabIndex = 2;
			// 
			// editName
			// 
			this.editName.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.editName.Location = new System.Drawing.Point(KEYINDEX_WIDTH, 0);
            this.editName.MaxLength = 24;
			this.editName.Name = "editName";
			this.editName.Size = new System.Drawing.Size(KEYLABEL_WIDTH, 21);
			this.editName.TabIndex = 3;
			this.editName.TabStop = false;
			this.editName.Text = "";
			this.editName.Visible = false;
			this.editName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Event_EditKey);
			this.editName.Leave += new System.EventHandler(this.Event_EditLeave);
			// 
			// nameTip
			// 
			this.nameTip.AutomaticDelay = 200;
			this.nameTip.AutoPopDelay = 5000;
			this.nameTip.InitialDelay = 200;
			this.nameTip.ReshowDelay = 40;
			// 
			// LineKeyTag
			// 
			this.Controls.Add(this.controlArea);
			this.Name = "LineKeyTag";
			this.Size = new System.Drawing.Size(PANEL_WIDTH + 12, PANEL_HEIGHT + 10); // 12 = allowed breath width (6 + 6); 10 = allowed breath height (5 + 5)
			this.controlArea.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion

		//************************************************
		#region SetProperties
		
		public enum EDisplayAlignment 
		{
			ALIGN_LEFT,
			ALIGN_RIGHT
		}
		
		/// <summary>
		/// Write-only property that moves the id and label between a left and a right layout.
		/// </summary>
		public EDisplayAlignment Columnize
		{
			set
			{
				if (value == EDisplayAlignment.ALIGN_LEFT)
				{
					ColumnizeLeft();
				}
				else
				{
					ColumnizeRight();
				}
			}
		}

		public int AssignedID {
			set {
				mId = value;
				// Example: id 0 shows as 1, and the same text is handed to the InputBox.
				labelID.Text = String.Format ("{0}", mId + 1);
				mInputBox.SetKey = labelID.Text;
			}
		}

		/// <summary>
		/// Sets the label without raising LabelUpdated.
		/// </summary>
		public string Label {
			set {
				mLabelString = value;
				if (mLabelString == String.Empty)
				{
					nameTip.SetToolTip (labelName, mDefaultString);
				}
				else
				{
					nameTip.SetToolTip (labelName, mLabelString);
				}
				
				// Texts longer than 8 characters show their first 7 plus "...", so a 9-character
				// label still gets cut; the tooltip keeps the full text.
				if (mLabelString.Length > 8)
				{
					labelName.Text = mLabelString.Substring (0, 7) + "...";
				}
				else
				{
					labelName.Text = mLabelString;
				}
			}
		}
		#endregion

		//************************************************
		#region SwitchOperation
		private void SwitchToEdit()
		{
			// Set before the modal dialog so that the commit in SwitchToDisplay is allowed.
			mIsEditing = true;
			mInputBox.InputText = mLabelString;
			DialogResult dr = mInputBox.ShowDialog();
			
			// process inputbox result
			if (dr == DialogResult.OK)
			{
				// Staged in editName because SwitchToDisplay reads the new label from there.
				editName.Text = mInputBox.InputText;
				SwitchToDisplay (true);
			}
			else
			{
				mIsEditing = false;
			}

			//============================================================================
			//
			// notify other UserControl in this control's IPPText parent
			
			if (LabelEditing != null)
			{
				// After a confirmed dialog, SwitchToDisplay has already reset the flag and raised
				// this with false. Otherwise the flag was reset above, so listeners receive false.
				LabelEditing (mIsEditing);
			}
		}

		private void SwitchToDisplay (bool bValidated)
		{
			//============================================================================
			//
			// user has confirmed input if bValidated, propagate to parent IPPText
			
			if (bValidated && mIsEditing)
			{
				// delete confirmation window should pops up if user is 
				// pressing <ENTER> without text, we do not pop below
				// popup confirmation can appear once 

				if (mLabelString != String.Empty && editName.Text == String.Empty)
				{
					// DeleteConfirmation re-enters this method itself, so this call returns
					// without resetting the flag or raising events.
					DeleteConfirmation();
					return;
				}

			    mLabelString = editName.Text;
				if (mLabelString == String.Empty)
				{
					nameTip.SetToolTip (labelName, mDefaultString);
				}
				else
				{
					nameTip.SetToolTip (labelName, mLabelString);
				}

				if (mLabelString.Length > 8)
				{
					labelName.Text = mLabelString.Substring (0, 7) + "...";
				}
				else
				{
					labelName.Text = mLabelString;
				}

				if (LabelUpdated != null)
				{
					LabelUpdated ( mId, mLabelString );
				}
			}
			
			//============================================================================
			//
			// notify other UserControl in this control's IPPText parent

			mIsEditing = false;
			if (LabelEditing != null)
			{
				LabelEditing (mIsEditing);
			}
		}
		#endregion

		//************************************************
		#region DisplayDesign
		private void ColumnizeLeft()
		{
			labelID.Location = new Point (0, 4);
			labelName.Location = new Point (KEYINDEX_WIDTH, 1);
			labelName.TextAlign = ContentAlignment.MiddleLeft;
			editName.Location = new Point (KEYINDEX_WIDTH, 0);
		}
		
		private void ColumnizeRight()
		{
			// The id moves to the right of the 57-pixel label area.
			labelID.Location = new Point (KEYLABEL_WIDTH + 1, 4);
			labelName.Location = new Point (0, 1);
			labelName.TextAlign = ContentAlignment.MiddleRight;
			editName.Location = new Point (0, 0);
		}
		#endregion

		//************************************************
		#region UserInteraction

		void DeleteConfirmation()
		{
			DialogResult dr;
			
			dr = MessageBox.Show (mMessageText, mMessageTitle,
			                      MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (dr == DialogResult.Yes)
			{
				// user accept to delete existing label
				mLabelString = String.Empty;
				editName.Text = String.Empty;
				nameTip.SetToolTip (labelName, mDefaultString);
				// A delete chosen from the context menu arrives with the flag false, and
				// SwitchToDisplay commits only while it is set; the empty text then reaches
				// LabelUpdated.
				mIsEditing = true;
				SwitchToDisplay (true);
		    }
			else
			{
			    // deletion rejected, return to display mode
			    SwitchToDisplay (false);
			}
		}
		#endregion

		//************************************************
		#region LangaugePack
		
		public void SetMessageText (string in_text, string in_title)
		{
			mMessageText = in_text;
			mMessageTitle = in_title;
		}
		
		public void SetContextText (string in_edit, string in_delete)
		{
			nameContext_Edit.Text = in_edit;
			nameContext_Delete.Text = in_delete;
		}

		public void setInputBoxTitle (string in_title)
		{
			mInputBox.setLabel = in_title;
		}

		public void setMaxCharText (string in_text)
		{
			mInputBox.setMaxCharLabel = in_text;
		}
		#endregion

		//************************************************
		#region UserControlEventHandlers

		void Event_LabelLeave (object sender, EventArgs e)
		{
			// Restores the panel's Gainsboro after the hover colour set on mouse move.
			labelName.BackColor = Color.Gainsboro;
		}

		void Event_LabelMove (object sender, MouseEventArgs e)
		{
			labelName.BackColor = Color.WhiteSmoke;
		}

		// perform Focus on UserControl

		void Event_LabelClick(object sender, EventArgs e)
		{
			labelName.Focus();
		}

		void Event_LabelDblClick(object sender, EventArgs e)
		{
			SwitchToEdit();
		}

		void Event_EditKey (object sender, KeyEventArgs e)
		{
			// Enter commits and Escape cancels, but only while an edit is in progress.
			if( e.KeyCode == Keys.Enter && mIsEditing )
			{
				SwitchToDisplay (true);
			}
			else if (e.KeyCode == Keys.Escape && mIsEditing)
			{
				SwitchToDisplay (false);
            }

			
		}

		void Event_EditLeave (object sender, EventArgs e)
		{
			// Outside an edit this only resets the flag and raises LabelEditing with false.
			SwitchToDisplay (true);
		}
		#endregion

		//************************************************
		#region NameContext
		
		void nameContext_Popup(object sender, EventArgs e)
		{
			// Delete is offered only when a label exists.
			if (mLabelString != String.Empty)
			{
				nameContext_Delete.Enabled = true;			
			}
			else
			{
				nameContext_Delete.Enabled = false;
			}
		}
		
		void Event_ContextClick(object sender, EventArgs e)
		{
			// One handler serves both menu items, told apart by the sender.
			if ( sender.Equals(nameContext_Edit) ) {
                // use as modified DoubleClick event
				SwitchToEdit();
			}
			else if ( sender.Equals(nameContext_Delete) ) {
				DeleteConfirmation();
			}
        }
        #endregion
    }
}
