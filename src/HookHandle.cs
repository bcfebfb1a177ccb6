/*
 * Draws a handset control that switches between on-hook and off-hook pictures when clicked. It
 * uses a window region cut from each picture, so only the non-magenta pixels are shown and respond
 * to the mouse. All instances share one static set of three images and two regions. The first
 * instance loads them, and Dispose frees them when the live count reaches zero. The paint methods
 * pick the image for the current hook state and swap in a clone of the matching region whenever
 * that state differs from the last one painted.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Resources;

namespace ipptext
{
	/// <summary>
	/// Summary description for HookHandle.
	/// </summary>
	public class HookHandle : IBaseControl
	{
		private enum EImageIndices
		{
			IMAGE_ONHOOK = 0,
			IMAGE_OFFHOOK_UP,
			IMAGE_OFFHOOK_DOWN
		}

		/// <summary>
		/// Indexed by EImageIndices; mRegions has only the on-hook and off-hook-up slots, so the
		/// off-hook-down picture reuses the up region.
		/// </summary>
		private static Image[]	mImages = new Image[3];
		private static Region[]	mRegions = new Region[2];
		/// <summary>
		/// Live handsets. The last one disposed frees mImages and mRegions.
		/// </summary>
		private static int		mInstanceCount = 0;

		// Private members
		private System.ComponentModel.Container components = null;

		
		private bool	mIsOn = true;
		/// <summary>
		/// Starts unequal to mIsOn so the first paint sees a change, installs the on-hook region
		/// and clips to it.
		/// </summary>
		private bool	mPrevIsOn = false;

		public	HookHandle()
		{
			InitializeComponent();
			CustomInitialize();
			++mInstanceCount;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if(disposing && components != null){
				components.Dispose();
			}

			// The IsDisposed check keeps a repeated Dispose from decrementing the count again; the
			// instance that takes the count from 1 to 0 frees the shared arrays.
			bool bLast = !IsDisposed && --mInstanceCount == 0;
			if(bLast && mImages != null)
			{
				for(int	i = 0;i < mImages.Length;++i){
					if(mImages[i] != null){
						mImages[i].Dispose();
						mImages[i] = null;
					}
				}
			}
			if(bLast && mRegions != null)
			{
				for(int	i = 0;i < mRegions.Length;++i){
					if(mRegions[i] != null){
						mRegions[i].Dispose();
						mRegions[i] = null;
					}
				}
			}
			
			base.Dispose( disposing );
		}

#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
#endregion

		private void	CustomInitialize()
		{
			// LoadBitmap fills a slot only while it is null, so only the first instance reads the
			// resources; passing true here still sizes every instance to the on-hook picture.
			LoadBitmap("ipptext.ipptimg",
					   "handle_onhook.png",
					   ref mImages[(int)EImageIndices.IMAGE_ONHOOK],
					   true);
			LoadBitmap("ipptext.ipptimg",
					   "handle_offhook_up.png",
					   ref mImages[(int)EImageIndices.IMAGE_OFFHOOK_UP],
					   false);
			LoadBitmap("ipptext.ipptimg",
					   "handle_offhook_down.png",
					   ref mImages[(int)EImageIndices.IMAGE_OFFHOOK_DOWN],
					   false);

			// Magenta pixels fall outside the region; the temporary Bitmap copy is disposed once
			// the region is built.
			if(mRegions[(int)EImageIndices.IMAGE_ONHOOK] == null){
				Bitmap hMask = new Bitmap(mImages[(int)EImageIndices.IMAGE_ONHOOK]);
				mRegions[(int)EImageIndices.IMAGE_ONHOOK] =
					IBaseControl.CreateRegion(hMask, Color.Magenta);
				hMask.Dispose();
			}
			if(mRegions[(int)EImageIndices.IMAGE_OFFHOOK_UP] == null){
				Bitmap hMask = new Bitmap(mImages[(int)EImageIndices.IMAGE_OFFHOOK_UP]);
				mRegions[(int)EImageIndices.IMAGE_OFFHOOK_UP] =
					IBaseControl.CreateRegion(hMask, Color.Magenta);
				hMask.Dispose();
			}

			// A clone is assigned so the control never owns the shared region.
			Region=mRegions[(int)EImageIndices.IMAGE_ONHOOK].Clone();
		}

		public bool IsOnHook{
			get{return mIsOn;}
			set{
				if(mIsOn != value)
				{
					mIsOn = value;
					Invalidate();		// trigger paint
					// Update paints at once instead of leaving the invalidation pending.
					Update();
				}
			}
		}

		/*-----------------------------------------------------------------
		 * IBaseControl Implementation
		 *-----------------------------------------------------------------*/
		public override bool OnDrawUnfocused(PaintEventArgs eArgs)
		{
			TextureBrush hTexture = null;
			bool bInvalid = false;

			if(mIsOn)
			{
				hTexture = new TextureBrush(mImages[(int)EImageIndices.IMAGE_ONHOOK],
											ClientRectangle);
				// On a state change the clip is replaced by the whole new region so the full new
				// shape is drawn; otherwise painting stays inside the invalidated rectangle.
				if(!mPrevIsOn){
					Region = mRegions[(int)EImageIndices.IMAGE_ONHOOK].Clone();
					mPrevIsOn = true;
					bInvalid = true;
				}

			}else{
				hTexture = new TextureBrush(mImages[(int)EImageIndices.IMAGE_OFFHOOK_UP],
											ClientRectangle);
				Region=mRegions[(int)EImageIndices.IMAGE_OFFHOOK_UP].Clone();
				if(mPrevIsOn){
					Region=mRegions[(int)EImageIndices.IMAGE_OFFHOOK_UP].Clone();
					mPrevIsOn = false;
					bInvalid = true;
				}
			}
			if(bInvalid){
				eArgs.Graphics.SetClip(Region, CombineMode.Replace);
			}else{
				eArgs.Graphics.SetClip(eArgs.ClipRectangle, CombineMode.Intersect);
			}


			eArgs.Graphics.FillRectangle(hTexture, ClientRectangle);
			hTexture.Dispose();

			return true;
		}

		public override bool OnDrawFocused(PaintEventArgs eArgs)
		{
			// Returning false makes the base OnPaint fall back to OnDrawUnfocused while hovering,
			// and after OnDrawPressed only if that returns false.
			return false;
		}

		public override bool OnDrawPressed(PaintEventArgs eArgs)
		{
			TextureBrush hTexture = null;
			bool bInvalid = false;

			if(mIsOn)
			{
				hTexture = new TextureBrush(mImages[(int)EImageIndices.IMAGE_ONHOOK],
											ClientRectangle);
				if(!mPrevIsOn){
					Region = mRegions[(int)EImageIndices.IMAGE_ONHOOK].Clone();
					mPrevIsOn = true;
					bInvalid = true;
				}
			}else{
				// The down picture is drawn inside the off-hook-up region.
				hTexture = new TextureBrush(mImages[(int)EImageIndices.IMAGE_OFFHOOK_DOWN],
											ClientRectangle);
				if(mPrevIsOn){
					Region=mRegions[(int)EImageIndices.IMAGE_OFFHOOK_UP].Clone();
					mPrevIsOn = false;
					bInvalid = true;
				}
			}

			if(bInvalid){
				eArgs.Graphics.SetClip(Region, CombineMode.Replace);
			}else{
				eArgs.Graphics.SetClip(eArgs.ClipRectangle, CombineMode.Intersect);
			}

			eArgs.Graphics.FillRectangle(hTexture, ClientRectangle);
			hTexture.Dispose();

			return true;
		}

		protected override void OnMouseUp(MouseEventArgs eArgs)
		{
			// mIsOn is set directly, not through IsOnHook; the repaint comes from base.OnMouseUp,
			// which clears the pressed flag and redraws.
			if(IsFocused && IsPressed){
				mIsOn = !mIsOn;
			}
			base.OnMouseUp (eArgs);
		}
	}
}
