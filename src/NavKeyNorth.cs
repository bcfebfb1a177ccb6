using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Drawing.Drawing2D;
using Debug = System.Diagnostics.Debug;

namespace ipptext
{
	/// <summary>
	/// Navigation key (north) drawn from image assets.
	/// </summary>
	public class NavKeyNorth : IBaseControl
	{
        #region Private Members

        private System.ComponentModel.Container components = null;

        #endregion

        #region UI objects

        /// <summary>
        /// Static, so every NavKeyNorth shares this pair, indexed by EImageIndices.
        /// </summary>
        private static Image[] mImages = new Image[2];	// Static image assets
        private static int mInstanceCount = 0;	// live instances; the last one disposed frees mImages
        private enum EImageIndices
        {
            IMAGE_NORMAL_INACTIVE = 0,
            IMAGE_DOWN_INACTIVE
        };

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor for the button
        /// </summary>
        public NavKeyNorth() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Perform our custom initialization
            CustomInitialize();
            ++mInstanceCount;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Images are released only when disposing is true, never from a finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                
                // Get rid of the images..
                if(!IsDisposed && --mInstanceCount == 0 && mImages != null)
                {
                    for(int x=0; x<mImages.Length; x++)
                    {
                        if(mImages[x] != null)
                        {
                            mImages[x].Dispose();
                            // Clearing the slot lets LoadBitmap reload the image for a later
                            // instance.
                            mImages[x] = null;
                        }
                    }
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Performs custom initialization after the construction process has completed.
        /// </summary>
        private void CustomInitialize()
        {
            // Load the off-screen assets.  Only the up and down images are required for
            // these kinds of controls
            LoadBitmap("ipptext.ipptimg","navnorth_up.png",ref mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],true);
            LoadBitmap("ipptext.ipptimg","navnorth_down.png",ref mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE],false);

            // Create a region for this control, based on the bitmap of the image
            Image img = null;
            LoadBitmap("ipptext.ipptimg","navnorth_mask.png",ref img,true);
            // A Bitmap copy of the mask is passed with Magenta as the key colour. Control.Region
            // bounds both painting and mouse hits, so the key takes the mask's outline instead of
            // a rectangle.
            Bitmap mask = new Bitmap(img);
            Region = CreateRegion(mask,Color.Magenta);
            mask.Dispose();
            // The mask only feeds the region, and the Bitmap copy does not depend on it, so it is
            // released here.
            img.Dispose();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Draws the control based on the current button state. 
        /// </summary>
        /// <param name="eArgs"></param>
        /// <returns></returns>
        public override bool OnDrawUnfocused(PaintEventArgs eArgs)
        {
            // Draw the relevant image based on the current state of the control
            TextureBrush brush = null;
            // The brush uses the part of the image inside ClientRectangle.
            brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_NORMAL_INACTIVE],ClientRectangle);
            eArgs.Graphics.SetClip(eArgs.ClipRectangle,CombineMode.Replace);
            // Only the invalidated rectangle is filled. The texture is anchored at the client
            // origin, so a partial repaint lines up with what is already shown.
            eArgs.Graphics.FillRectangle(brush,eArgs.ClipRectangle);                    
            brush.Dispose();
            
            return true;
        }

        /// <summary>
        /// Doesn't support a focused state. 
        /// </summary>
        /// <param name="eArgs"></param>
        /// <returns></returns>
        public override bool OnDrawFocused(PaintEventArgs eArgs)
        {
            return false;
        }

        /// <summary>
        /// Draw the 'pressed' state of this control
        /// </summary>
        /// <param name="eArgs"></param>
        /// <returns></returns>
        public override bool OnDrawPressed(PaintEventArgs eArgs)
        {
            // Draw the relevant image based on the current state of the control
            TextureBrush brush = null;
            // The rest matches the unfocused drawing.
            brush = new TextureBrush(mImages[(int)EImageIndices.IMAGE_DOWN_INACTIVE],ClientRectangle);
            eArgs.Graphics.SetClip(eArgs.ClipRectangle,CombineMode.Replace);
            eArgs.Graphics.FillRectangle(brush,eArgs.ClipRectangle);                    
            brush.Dispose();
            
            return true;
        }

        #endregion
    }
}
