/*
 * Draws a small rectangular button from six PNG images, picked by whether it is pressed and by the
 * inherited LedColor value. All instances share the images through one static array. Each
 * constructor hands the array slots to the inherited LoadBitmap, and a static instance count
 * decides when the images are disposed. The constructor also sets a rectangular Region of
 * mControlWidth by mControlHeight. OnDrawUnfocused and OnDrawPressed fill the area being repainted
 * with a texture brush, and OnDrawFocused draws nothing.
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
	/// Summary description for RectButtonSmallLeft.
	/// </summary>
	public class RectButtonSmallLeft : ipptext.IBaseControl
	{

		/////////////////////////////////////////
		// VARIABLES
		/////////////////////////////////////////

		// Required designer variable
		private System.ComponentModel.Container components = null;

		/////////////////////////////////////////
		// image resources        
		/////////////////////////////////////////

		private static System.Drawing.Image[] mImages = new Image[6];
		private static int mInstanceCount = 0;	// live instances; the last one disposed frees mImages

		/// <summary>
		/// Positions in mImages: the up images take 0 to 2 and the down images 3 to 5, so
		/// IMAGE_DOWN_GREEN is 4; a new member needs the array length raised with it.
		/// </summary>
		private enum EImageIndices
		{
			IMAGE_NORMAL_INACTIVE = 0,
			IMAGE_NORMAL_GREEN,
			IMAGE_NORMAL_RED,
			IMAGE_DOWN_INACTIVE,
			IMAGE_DOWN_GREEN,
			IMAGE_DOWN_RED
		};


		/////////////////////////////////////////
		// Construction
		/////////////////////////////////////////

		public RectButtonSmallLeft()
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
				// a repeated Dispose skips the decrement. With two instances, the first dispose
				// leaves 1 and keeps the images, and the second reaches 0 and frees them all.
				if(!IsDisposed && --mInstanceCount == 0 && mImages != null)
				{
					for(int i=0;i<mImages.Length;i++)
					{
						if(mImages[i] != null)
						{
							mImages[i].Dispose();
							// Clearing the slot leaves no disposed image in the shared array.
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
			// Each slot is passed by ref so LoadBitmap can store into the shared array; only this
			// first call passes true.
			LoadBitmap("ipptext.ipptimg", "rect_left_up_inactive.png", ref mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE], true);
			LoadBitmap("ipptext.ipptimg", "rect_left_up_green.png",    ref mImages[(int)EImageIndices.IMAGE_NORMAL_GREEN],    false);
			LoadBitmap("ipptext.ipptimg", "rect_left_up_red.png",      ref mImages[(int)EImageIndices.IMAGE_NORMAL_RED],      false);

			LoadBitmap("ipptext.ipptimg", "rect_left_down_inactive.png", ref mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE], false);
			LoadBitmap("ipptext.ipptimg", "rect_left_down_green.png",    ref mImages[(int)EImageIndices.IMAGE_DOWN_GREEN],    false);
			LoadBitmap("ipptext.ipptimg", "rect_left_down_red.png",      ref mImages[(int)EImageIndices.IMAGE_DOWN_RED],      false);

			System.Drawing.Drawing2D.GraphicsPath gp = new GraphicsPath();
			// The region is the full rectangle, so the whole control area stays part of the
			// window.
			gp.AddRectangle(new Rectangle(0,0,mControlWidth,mControlHeight));
			this.Region = new Region(gp);
			gp.Dispose();
		}

		/////////////////////////////////////////
		// Paints the control in its normal
		// state, using the image that matches
		// the current LED color.
		/////////////////////////////////////////
		public override bool OnDrawUnfocused(System.Windows.Forms.PaintEventArgs eArgs)
		{
			System.Drawing.TextureBrush brush = null;

			// Any LedColor value other than the three named ones falls back to the inactive image,
			// as LED_INACTIVE does.
			switch(LedColor)
			{
				case ELedColors.LED_INACTIVE:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],this.ClientRectangle);
					break;
				case ELedColors.LED_GREEN:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_NORMAL_GREEN],this.ClientRectangle);
					break;
				case ELedColors.LED_RED:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_NORMAL_RED],this.ClientRectangle);
					break;
				default:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],this.ClientRectangle);
					break;

			}

			// Clipping and filling only the damaged rectangle repaints just that part; the texture
			// stays anchored to the control's origin, so the pixels drawn line up with the rest of
			// the image.
			eArgs.Graphics.SetClip(eArgs.ClipRectangle,CombineMode.Replace);
			eArgs.Graphics.FillRectangle(brush,eArgs.ClipRectangle);

			// The brush is made and freed on each paint, while the image behind it stays in the
			// shared array.
			brush.Dispose();

			return true;
		}

		public override bool OnDrawFocused(System.Windows.Forms.PaintEventArgs eArgs)
		{
			// Returns false without drawing, unlike the two other hooks, which return true after
			// painting.
			return false;
		}

		public override bool OnDrawPressed(System.Windows.Forms.PaintEventArgs eArgs)
		{
			System.Drawing.TextureBrush brush = null;

			// Same choice as in OnDrawUnfocused, but among the down images at indices 3 to 5.
			switch(LedColor)
			{
				case ELedColors.LED_INACTIVE:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE],this.ClientRectangle);
					break;
				case ELedColors.LED_GREEN:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_DOWN_GREEN],this.ClientRectangle);
					break;
				case ELedColors.LED_RED:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_DOWN_RED],this.ClientRectangle);
					break;
				default:
					brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE],this.ClientRectangle);
					break;

			}

			eArgs.Graphics.SetClip(eArgs.ClipRectangle,CombineMode.Replace);
			eArgs.Graphics.FillRectangle(brush,eArgs.ClipRectangle);

			brush.Dispose();

			return true;
		}

	} //class
	/////////////////////////////////////////////////
}//namespace
/////////////////////////////////////////////////
