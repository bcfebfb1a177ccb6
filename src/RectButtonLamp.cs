/*
 * Draws a lamp-shaped control whose bitmap follows LedColor: inactive, green or red. The three
 * bitmaps sit in a static array that every instance shares, and the last counted instance to be
 * disposed frees them. The window region is not a rectangle; it is built from a separate mask
 * bitmap that each instance loads, uses and disposes during construction. There is only one look,
 * so the pressed and focused overrides paint nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace ipptext
{
	public class RectButtonLamp : IBaseControl
	{
		private System.ComponentModel.Container components = null;

		public RectButtonLamp()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			CustomInitialize();
			// The count goes up only after CustomInitialize returns, so a constructor that throws
			// adds nothing for Dispose to take away.
			++mInstanceCount;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// IsDisposed is tested first, so a repeated Dispose call skips the decrement.
				// Example: with two live lamps, the first Dispose takes the count from 2 to 1 and
				// keeps the bitmaps; the second takes it to 0 and frees them.
				if(!IsDisposed && --mInstanceCount == 0 && mImages != null)
				{
					for( int i = 0 ; i < mImages.Length ; i++ )
					{
						if( mImages[i] != null )
						{
							mImages[i].Dispose();
							// Nulling leaves the slot empty, so a lamp built later loads a new
							// bitmap instead of reusing a disposed one.
							mImages[i] = null;
						}
					}
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Static: shared by every instance; LoadBitmap fills only an empty slot. It has three slots,
		/// one per EImageIndices value.
		/// </summary>
		private static Image[] mImages = new Image[3];
		private static int mInstanceCount = 0;	// live instances; the last one disposed frees mImages

		//----------------------------------------------------------------------
		private enum EImageIndices : int
		//----------------------------------------------------------------------
		{
			IMAGE_NORMAL_INACTIVE = 0,
			IMAGE_NORMAL_GREEN,
			IMAGE_NORMAL_RED,
		}

		//----------------------------------------------------------------------
		private void CustomInitialize()
		//----------------------------------------------------------------------
		{
			LoadBitmap(
				"ipptext.ipptimg",
				"lamp_inactive.png",
				ref mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],
				true);
			LoadBitmap(
				"ipptext.ipptimg",
				"lamp_green.png",
				ref mImages[(int)EImageIndices.IMAGE_NORMAL_GREEN],
				false);
			LoadBitmap(
				"ipptext.ipptimg",
				"lamp_red.png",
				ref mImages[(int)EImageIndices.IMAGE_NORMAL_RED],
				false);

			// Load the mask, make the region for the mask.

			Image i = null;

			// The target is a local that starts as null, not a shared slot, so every instance
			// loads its own copy of the mask.
			LoadBitmap(
				"ipptext.ipptimg",
				"lamp_mask.png",
				ref i,
				true);

			// CreateRegion is given a Bitmap copy of the mask and Color.Magenta. Both the copy and
			// the loaded image are disposed once the region has been assigned.
			Bitmap mask = new Bitmap(i);
			Region = CreateRegion(mask, Color.Magenta);
			mask.Dispose();
			i.Dispose();

		}

		//----------------------------------------------------------------------
		public override bool OnDrawUnfocused(PaintEventArgs eArgs)
			//----------------------------------------------------------------------
		{
			TextureBrush tTextureBrush = null;

			// Each of the three colours has its own bitmap. Any other LedColor value falls back to
			// the inactive one.
			switch (this.LedColor)
			{
				case ELedColors.LED_INACTIVE:
					// The brush texture is the image part under ClientRectangle, tiled from the
					// origin, so the filled sub-rectangle gets the image pixels at the same
					// position.
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE], base.ClientRectangle);
					break;
				case ELedColors.LED_GREEN:
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_NORMAL_GREEN], base.ClientRectangle);
					break;
				case ELedColors.LED_RED:
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_NORMAL_RED], base.ClientRectangle);
					break;

				default:
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE], base.ClientRectangle);
					break;
			}

			// Replace drops any earlier clip, so painting stays inside the invalidated rectangle.
			eArgs.Graphics.SetClip(
				eArgs.ClipRectangle, System.Drawing.Drawing2D.CombineMode.Replace);
			eArgs.Graphics.FillRectangle(tTextureBrush, eArgs.ClipRectangle);

			tTextureBrush.Dispose();

			return true;
		}

		//----------------------------------------------------------------------
		public override bool OnDrawFocused(PaintEventArgs eArgs)
			//----------------------------------------------------------------------
		{
			return false;
		}

		//----------------------------------------------------------------------
		public override bool OnDrawPressed(PaintEventArgs eArgs)
			//----------------------------------------------------------------------  
		{
			// Unlike the buttons, the lamp has no pressed bitmap, so this paints nothing and
			// returns false.
			return false;
		}
	}
}
