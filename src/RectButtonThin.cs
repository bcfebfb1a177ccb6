/*
 * Draws a thin rectangular button from two PNG images, one for the up state and one for the
 * pressed state, with no dependence on LedColor. Both images sit in a static array shared by all
 * instances and are freed when the last instance is disposed. The constructor also sets a
 * rectangular Region of mControlWidth by mControlHeight. OnDrawFocused draws nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/////////////////////////////////////////////////

namespace ipptext
{
	/////////////////////////////////////////////////
	/// <summary>
	/// Summary description for RectButtonThin.
	/// </summary>
	public class RectButtonThin : ipptext.IBaseControl
	{

		/////////////////////////////////////////
		// VARIABLES
		/////////////////////////////////////////

		// Required designer variable
		private System.ComponentModel.Container components = null;

		/////////////////////////////////////////
		// image resources        
		/////////////////////////////////////////

		private static System.Drawing.Image[] mImages = new Image[2];
		private static int mInstanceCount = 0;	// live instances; the last one disposed frees mImages

		/// <summary>
		/// Index 0 is the up image and 1 the pressed image, matching the array length of 2.
		/// </summary>
		private enum EImageIndices
		{
			IMAGE_NORMAL_INACTIVE = 0,
			IMAGE_DOWN_INACTIVE
		};


		/////////////////////////////////////////
		// Construction
		/////////////////////////////////////////

		public RectButtonThin()
		{
			// Required designer support
			InitializeComponent();

			CustomInitialize();
			// The count rises only after CustomInitialize returns, so a constructor that throws
			// does not add to it.
			++mInstanceCount;
		}

		//////////////////////////////////////
		// Component clean up code.
		//////////////////////////////////////
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}

				// IsDisposed is still false on the first call because base.Dispose runs below, so
				// a repeated Dispose does not lower the count twice; the images go only when the
				// count reaches 0.
				if(!IsDisposed && --mInstanceCount == 0 && mImages != null)
				{
					for(int i=0;i<mImages.Length;i++)
					{
						if(mImages[i] != null)
						{
							mImages[i].Dispose();
							mImages[i] = null;
						}
					}
				}
			}

			base.Dispose(disposing);
		}

		//////////////////////////////////////
		// Container init code.
		//////////////////////////////////////
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		//////////////////////////////////////
		// Custom init code.
		//////////////////////////////////////
		private void CustomInitialize()
		{
			// Slots are passed by ref so LoadBitmap can store into the shared array; only the
			// first call passes true.
			LoadBitmap("ipptext.ipptimg", "rect_thin_up.png", ref mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE], true);
			LoadBitmap("ipptext.ipptimg", "rect_thin_down.png", ref mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE], false);

			System.Drawing.Drawing2D.GraphicsPath gp = new GraphicsPath();
			gp.AddRectangle(new Rectangle(0,0,mControlWidth,mControlHeight));
			this.Region = new Region(gp);
			gp.Dispose();
		}

		/////////////////////////////////////////
		// Paints the control in its normal
		// state.
		/////////////////////////////////////////
		public override bool OnDrawUnfocused(System.Windows.Forms.PaintEventArgs eArgs)
		{
			System.Drawing.TextureBrush brush = null;

			brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],this.ClientRectangle);

			// Only the damaged rectangle is repainted, and the texture stays anchored to the
			// control's origin, so the drawn part matches the image.
			eArgs.Graphics.SetClip(eArgs.ClipRectangle,CombineMode.Replace);
			eArgs.Graphics.FillRectangle(brush,eArgs.ClipRectangle);

			brush.Dispose();

			return true;
		}

		public override bool OnDrawFocused(System.Windows.Forms.PaintEventArgs eArgs)
		{
			// Returns false without drawing, unlike the two other hooks.
			return false;
		}

		public override bool OnDrawPressed(System.Windows.Forms.PaintEventArgs eArgs)
		{
			System.Drawing.TextureBrush brush = null;

			brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE],this.ClientRectangle);

			eArgs.Graphics.SetClip(eArgs.ClipRectangle,CombineMode.Replace);
			eArgs.Graphics.FillRectangle(brush,eArgs.ClipRectangle);

			brush.Dispose();

			return true;
		}

	} //class
	/////////////////////////////////////////////////
}//namespace
/////////////////////////////////////////////////
