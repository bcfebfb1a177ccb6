using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using Debug = System.Diagnostics.Debug;

namespace ipptext
{
    /// <summary>
    /// Level indicator that shows one of six images.
    /// </summary>
    public class PingLevel : System.Windows.Forms.Control
    {
        private System.ComponentModel.Container components = null;

        #region Public and Private Interface

        #region UI objects

        /// <summary>
        /// Static, so every PingLevel shares these six images. ELevel values index the array
        /// directly, so they must stay 0 to 5 and in step with the loads in CustomInitialize.
        /// </summary>
        private static Image[] mImages = new Image[6];	// Static image assets
        private static int mInstanceCount = 0;	// live instances; the last one disposed frees mImages
        public enum ELevel
        {
            LEVEL_0,
            LEVEL_1,
            LEVEL_2,
            LEVEL_3,
            LEVEL_4,
            LEVEL_5
        };

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the control; sets up the control display style and
        /// loads the image assets.
        /// </summary>
        public PingLevel() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Create control style
            EnableCustomStyle();

            // Perform our custom initialization
            CustomInitialize();
            ++mInstanceCount;
        }

        #endregion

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
                
                // Get rid of the images..
                if(!IsDisposed && --mInstanceCount == 0 && mImages != null)
                {
                    for(int x=0; x<mImages.Length; x++)
                    {
                        if(mImages[x] != null)
                        {
                            mImages[x].Dispose();
                            // Nulling the slot lets LoadBitmap reload the image for a later
                            // instance.
                            mImages[x] = null;
                        }
                    }
                }
            }
            base.Dispose( disposing );
        }

        #region Properties

        /// <summary>
        /// Allows other objects to get/set the current level.  The set method causes
        /// the control to redraw itself if the level changes.
        /// </summary>
        public PingLevel.ELevel CurrentLevel
        {
            get
            {
                return mLevelState;
            }

            set
            {
                // Clients can change the level at any time, but the control will only invalidate
                // and redraw itself if the level changes (this avoids redundant redraw traffic)
                PingLevel.ELevel lastLevelState = mLevelState;
                mLevelState = value;

                // Assigning the same level does nothing more. Only 0 to 5 have images, so a cast
                // value such as (ELevel)6 makes OnPaint index past the array.
                if(mLevelState != lastLevelState)
                {
                    // Redraw this control
                    Invalidate();
                    // Update paints at once, so the new level is on screen before the setter
                    // returns.
                    Update();
                }
            }
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Paints the image for the current level.
        /// </summary>
        protected override void OnPaint(PaintEventArgs eArgs)
        {
            // Force the sizing of the control
            Width = mControlWidth;
            Height = mControlHeight;

            // Let the base class paint first
            base.OnPaint(eArgs);

            // Draw the relevant image based on the current state of the control
            TextureBrush brush = null;
            // This follows the sizing because ClientRectangle selects which part of the image the
            // brush uses.
            brush = new TextureBrush(mImages[(int)mLevelState],ClientRectangle);
            eArgs.Graphics.SetClip(eArgs.ClipRectangle,CombineMode.Replace);
            eArgs.Graphics.FillRectangle(brush,eArgs.ClipRectangle);                    
            brush.Dispose();
        }

        /// <summary>
        /// Call this method to set up the custom style for this control, so that
        /// it draws itself from its image assets.
        /// </summary>
        private void EnableCustomStyle()
        {
            // The control paints itself
            SetStyle(ControlStyles.UserPaint, true);

            // Don't clear the background (let the image assets do it instead)
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // Use the standard double-buffering
            SetStyle(ControlStyles.DoubleBuffer, true);

            // Redraw on resize and keep the size fixed
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.FixedHeight, true);
            SetStyle(ControlStyles.FixedWidth, true);
        }

        /// <summary>
        /// Called to set the extents of the button.  This sets the internal member variables,
        /// although individual subclasses may override this method to either restrict the
        /// values that can be set, or perform additional processing (such as flipping the
        /// logical identity of the width/height - for example, for TopBar buttons).
        /// </summary>
        /// <param name="in_width"></param>
        /// <param name="in_height"></param>
        protected void SetExtents(int in_width, int in_height)
        {
            // Layout calculation
            mControlWidth = in_width;
            mControlHeight = in_height;
        }

        #endregion

        #region Protected members

        private ELevel mLevelState = ELevel.LEVEL_0;
        /// <summary>
        /// These 32 by 32 defaults stay only if ping_level0.png fails to load. Otherwise its size
        /// replaces them.
        /// </summary>
        protected int mControlWidth = 32;
        protected int mControlHeight = 32;
        
        /// <summary>
        /// Performs custom initialization after the construction process has completed.
        /// </summary>
        private void CustomInitialize()
        {
            // Load the off-screen assets.
            LoadBitmap("ipptext.ipptimg","ping_level0.png",ref mImages[(int)ELevel.LEVEL_0],true);
            LoadBitmap("ipptext.ipptimg","ping_level1.png",ref mImages[(int)ELevel.LEVEL_1],false);
            LoadBitmap("ipptext.ipptimg","ping_level2.png",ref mImages[(int)ELevel.LEVEL_2],false);
            LoadBitmap("ipptext.ipptimg","ping_level3.png",ref mImages[(int)ELevel.LEVEL_3],false);
            LoadBitmap("ipptext.ipptimg","ping_level4.png",ref mImages[(int)ELevel.LEVEL_4],false);
            LoadBitmap("ipptext.ipptimg","ping_level5.png",ref mImages[(int)ELevel.LEVEL_5],false);

            // Set a rectangular region on the control, sized to the image
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // This must follow the loads, which set mControlWidth and mControlHeight from the
            // level-0 image.
            path.AddRectangle(new Rectangle(0,0,mControlWidth,mControlHeight));
            Region = new Region(path);
            path.Dispose();
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Builds a region from every pixel that differs from the key colour, one row at a time, as
        /// rectangles one pixel high. For example, in row 3, if pixels 2 to 4 differ and pixel 5 is
        /// the key, the run closes at x = 5 and adds X=2, Y=3, Width=3, Height=1. An image with no
        /// width or height gives an empty region.
        /// </summary>
        public static Region CreateRegion(Bitmap in_image, Color in_colorKey)
        {
            // Crop color so its unique across GDI+ abstraction
            Color colorKey = Color.FromArgb(in_colorKey.R,in_colorKey.G,in_colorKey.B);

            // new Region() covers the whole plane, so MakeEmpty must run before any Union.
            Region region = new Region();

            // Clear out default
            region.MakeEmpty();

            // Generate a region based on the bitmap provided, pre-cropped to the color key
            // provided.
            Rectangle rect = new Rectangle(0,0,0,0);
            Color color;
            bool flag = false;

            for(int y = 0; y < in_image.Height; y++)
            {
                for(int x = 0; x < in_image.Width; x++)
                {
                    // Get the color of the pixel
                    color = in_image.GetPixel(x,y);

                    // Color equality also compares name and known-colour state. Rebuilding the key
                    // with FromArgb makes it a plain colour like those GetPixel returns, with
                    // alpha 255, so only fully opaque key pixels match.
                    if (!flag) 
                    {
                        // We're currently looking for the start of the next region (anything except the color key)
                        if (color != colorKey) 
                        {
                            // Start a new rectangle
                            flag = true;
                            rect.X = x;
                            rect.Y = y;
                            rect.Height = 1;
                        }
                    } 
                    else 
                    {
                        // We are currently collecting a region
                        if (color == colorKey) 
                        {
                            // We found the end of a region - so collect it
                            flag = false;
                            rect.Width = x - rect.X;
                            region.Union(rect);
                        }
                    }
                }

                // A run still open at the end of the row closes at the image edge. In a 10-pixel
                // row starting at x = 7, Width = 10 - 7 = 3.
                if (flag) 
                {
                    // Made it to the end of the row - so end the region
                    flag = false;
                    rect.Width = in_image.Width - rect.X;
                    region.Union(rect);
                }
            }

            return region;
        }
        
        /// <summary>
        /// Loads an image from a set of embedded resources in this assembly
        /// </summary>
        public bool LoadBitmap(string in_resourceBase, string in_resourceName, ref Image inout_image, bool in_setExtents)
        {
            // Load an image from resources
            ResourceManager resources = new System.Resources.ResourceManager(in_resourceBase,GetType().Assembly);

            // Load the image if it hasn't been loaded
            if(inout_image == null)
            {
                // GetObject returns null when no resource has this name, and that is reported as
                // false below. A resource that is not an Image makes the cast throw. Loading only
                // into a null slot means each shared image is read once.
                inout_image = (Image)resources.GetObject(in_resourceName);
            }

            // Check to see if the image was loaded OK
            if (inout_image == null)
            {
                return false;
            }	
            
            // Extents are taken even when the image was already loaded, so a later instance gets
            // the same size as the first.
            if(in_setExtents == true)
            {
                mControlWidth = inout_image.Width;
                mControlHeight = inout_image.Height;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Over-ridden to allow the control to tell it needs some keys
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // Returning true for the arrow keys sends them to the key events instead of using them
            // to move focus. keyData includes modifiers, so Shift+Up falls to default and returns
            // false.
            switch(keyData)
            {
                case Keys.Up:
                    {
                        return true;
                    }
                case Keys.Down:
                    {
                        return true;
                    }
                case Keys.Left:
                    {
                        return true;
                    }
                case Keys.Right:
                    {
                        return true;
                    }

                default:
                {
                    break;
                }
            }

            return false;
        }
    }
}
