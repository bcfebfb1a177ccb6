/*
 * Draws a rectangular button from two bitmaps, one for the released look and one for the pressed
 * look. Both bitmaps sit in a static array that every instance of the class shares. The
 * constructor loads the bitmaps, sets a rectangular window region and then counts the instance.
 * Dispose removes the instance from the count and frees the shared bitmaps when the count reaches
 * zero.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace ipptext
{
	public class RectButtonDial4 : IBaseControl
	{
		private System.ComponentModel.Container components = null;

		public RectButtonDial4()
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
		/// Static: every instance shares these slots, and LoadBitmap fills only an empty one. The
		/// length must match the number of EImageIndices values.
		/// </summary>
		private static Image[] mImages = new Image[2];
		private static int mInstanceCount = 0;	// live instances; the last one disposed frees mImages

		//----------------------------------------------------------------------
		private enum EImageIndices : int
		//----------------------------------------------------------------------
		{
			IMAGE_NORMAL_INACTIVE = 0,
			IMAGE_DOWN_INACTIVE,
		}

		//----------------------------------------------------------------------
		private void CustomInitialize()
		//----------------------------------------------------------------------
		{
			LoadBitmap(
				"ipptext.ipptimg",
				"but_dial4u.png",
				ref mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],
				true);
			LoadBitmap(
				"ipptext.ipptimg",
				"but_dial4d.png",
				ref mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE],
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

			// The brush texture is the image part under ClientRectangle, tiled from the origin, so
			// any sub-rectangle filled below gets the image pixels at the same position.
			tTextureBrush = new TextureBrush(
				mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE], base.ClientRectangle);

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

			// This is the same fill as the unfocused case, but from the pressed bitmap.
			tTextureBrush = new TextureBrush(
				mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE], base.ClientRectangle);

			eArgs.Graphics.SetClip(
				eArgs.ClipRectangle, System.Drawing.Drawing2D.CombineMode.Replace);
			eArgs.Graphics.FillRectangle(tTextureBrush, eArgs.ClipRectangle);

			tTextureBrush.Dispose();
			return true;
		}

	}
}
