/*
 * Draws a rectangular button whose bitmap depends on both the pressed state and LedColor. There
 * are four bitmaps: released and pressed, each in an inactive and a red version, all in a static
 * array shared by every instance. The constructor loads them, sets a rectangular region and counts
 * the instance. Dispose frees the shared bitmaps once the last counted instance goes. Each paint
 * override picks a bitmap with a switch and fills only the invalidated rectangle with it.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace ipptext
{
	public class RectButtonEx : IBaseControl
	{
		private System.ComponentModel.Container components = null;

		public RectButtonEx()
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
				// Example: with two live buttons, the first Dispose takes the count from 2 to 1
				// and keeps the bitmaps; the second takes it to 0 and frees them.
				if(!IsDisposed && --mInstanceCount == 0 && mImages != null)
				{
					for( int i = 0 ; i < mImages.Length ; i++ )
					{
						if( mImages[i] != null )
						{
							mImages[i].Dispose();
							// Nulling leaves the slot empty, so a button built later loads a new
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
		/// Static: shared by every instance; LoadBitmap fills only an empty slot. It has four slots,
		/// one per EImageIndices value.
		/// </summary>
		private static Image[] mImages = new Image[4];
		private static int mInstanceCount = 0;	// live instances; the last one disposed frees mImages

		//----------------------------------------------------------------------
		private enum EImageIndices : int
		//----------------------------------------------------------------------
		{
			/// <summary>
			/// The order here fixes the array slots 0 to 3; inserting a value moves every slot
			/// after it.
			/// </summary>
			IMAGE_NORMAL_INACTIVE = 0,
			IMAGE_NORMAL_RED,
			IMAGE_DOWN_INACTIVE,
			IMAGE_DOWN_RED,
		}

		//----------------------------------------------------------------------
		private void CustomInitialize()
		//----------------------------------------------------------------------
		{
			LoadBitmap(
				"ipptext.ipptimg",
				"rect_large_up_inactive.png",
				ref mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],
				true);
			LoadBitmap(
				"ipptext.ipptimg",
				"rect_large_up_red.png",
				ref mImages[(int)EImageIndices.IMAGE_NORMAL_RED],
				false);


			LoadBitmap(
				"ipptext.ipptimg",
				"rect_large_down_inactive.png",
				ref mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE],
				false);
			LoadBitmap(
				"ipptext.ipptimg",
				"rect_large_down_red.png",
				ref mImages[(int)EImageIndices.IMAGE_DOWN_RED],
				false);

			// The region is one rectangle from (0,0), mControlWidth wide and mControlHeight high.
			GraphicsPath gpRegion = new GraphicsPath();
			gpRegion.AddRectangle(new Rectangle(0,0,this.mControlWidth,this.mControlHeight));

			Region = new Region(gpRegion);
			gpRegion.Dispose();

		}

		//----------------------------------------------------------------------
		public override bool OnDrawUnfocused(PaintEventArgs eArgs)
			//----------------------------------------------------------------------
		{
			TextureBrush tTextureBrush = null;
			// Only LED_RED has a bitmap of its own. LED_INACTIVE, LED_GREEN and any other value
			// all draw the inactive released bitmap.
			switch (this.LedColor)
			{
				case ELedColors.LED_INACTIVE:
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE], base.ClientRectangle);
					break;

				case ELedColors.LED_RED:
					// The brush texture is the image part under ClientRectangle, tiled from the
					// origin, so the filled sub-rectangle gets the image pixels at the same
					// position.
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_NORMAL_RED], base.ClientRectangle);
					break;

				case ELedColors.LED_GREEN:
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
			// The focused state paints nothing and only returns false.
			return false;
		}

		//----------------------------------------------------------------------
		public override bool OnDrawPressed(PaintEventArgs eArgs)
			//----------------------------------------------------------------------
		{
			TextureBrush tTextureBrush = null;
			// This mirrors the unfocused switch with the pressed bitmaps: red gets the pressed red
			// bitmap, and every other value gets the pressed inactive bitmap.
			switch (this.LedColor)
			{
				case ELedColors.LED_INACTIVE:
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE], base.ClientRectangle);
					break;

				case ELedColors.LED_RED:
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_DOWN_RED], base.ClientRectangle);
					break;

				case ELedColors.LED_GREEN:
				default:
					tTextureBrush = new TextureBrush(
						mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE], base.ClientRectangle);
					break;
			}

			eArgs.Graphics.SetClip(
				eArgs.ClipRectangle, System.Drawing.Drawing2D.CombineMode.Replace);
			eArgs.Graphics.FillRectangle(tTextureBrush, eArgs.ClipRectangle);

			tTextureBrush.Dispose();
			return true;
		}

}
}
