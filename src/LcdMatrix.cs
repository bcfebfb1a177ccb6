/*
 * Emulates a 24-column by 6-row character LCD as a Windows Forms control, cutting glyphs out of a
 * charset bitmap loaded from the assembly's resources. Callers edit a character grid through
 * SetCharacter, SetLineString, SetString and the clearing methods. Each edit raises per-cell,
 * per-row and whole-control dirty flags, and OnPaint redraws only the flagged cells into an
 * off-screen bitmap before copying that bitmap to the screen. Blinking uses the same flags: blink
 * markers make cells redraw on every flagged paint, and a 500 ms timer flips a phase flag and
 * forces a paint. Methods taking triggerUpdate let several edits be batched, then painted once
 * with Invalidate followed by Update.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;

namespace ipptext
{
    /// <summary>
    /// The grid arrays are all indexed [column,row], so the first index runs 0..23 and the second
    /// 0..5.
    /// </summary>
    public class LcdMatrix : System.Windows.Forms.UserControl
    {
        //************************************************
        #region PrivateStorageArea

        // Constants -------
        private const int mNodeWidth   = 11; // pixel
        private const int mNodeHeight  = 15; // pixel
        /// <summary>
        /// Glyphs are 11x15 pixels but cells step 10x14, so neighbouring cells overlap by one
        /// pixel. The last cell therefore ends at 23*10+11 = 241 by 5*14+15 = 85, which is the
        /// control size set in InitializeComponent.
        /// </summary>
        private const int mCellXOffset = 10; // pixel
        private const int mCellYOffset = 14; // pixel
        /// <summary>
        /// Every public method range-checks column indices against 24 and row indices against 6
        /// before touching the arrays.
        /// </summary>
        private const int mScreenXLimit = 24; // maximum character per row
        private const int mScreenYLimit = 6;  // maximum row


        //************************************************
        // Variables -------
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Loaded once in CustomInitialize; RequestCharsetOffset computes where each character sits
        /// on this sheet.
        /// </summary>
        private Image mCharset = null;
        private Color[] mColorList; // colors for remapped LCD characters
        /// <summary>
        /// The table holds a single entry that turns the sheet's PaleGreen background into
        /// DarkSeaGreen; it takes effect only when drawing while the backlight is off.
        /// </summary>
        private ColorMap[] mColorMap = null; // remap charset color into LCD color
        private ImageAttributes mImageAttr = null; // to remap image color into LCD color
        /// <summary>
        /// Keeps the last drawn pixels of every cell, so OnPaint can skip unflagged cells and still
        /// copy a complete picture.
        /// </summary>
        private Bitmap mLcdBuffer = null; // to maintain LCD display clean up process
        private Graphics mLcdGraphics = null; // to drawn on mLcdBuffer
        private SolidBrush mLcdBrush = null; // to clear mLcdBuffer
        /// <summary>
        /// Sheet rectangles for the space glyph and for character 255, used to hide or mark a
        /// blinking cell during the hidden phase.
        /// </summary>
        private Rectangle mRectBlank;
        private Rectangle mRectBlock;
        /// <summary>
        /// Public, but writing it directly raises no dirty flag, so the new character is not drawn
        /// until that cell is flagged by another call.
        /// </summary>
        public char [,] mMatrixGrid = null;  // to memorize LCD content
        /// <summary>
        /// OnPaint reaches a cell only when mControlIsDirty is set and the row is dirty or
        /// blinking, and then draws it when the cell is dirty or blinking.
        /// </summary>
        private bool [,] mMatrixIsDirty = null; // to check if a spot is need to be redraw
        private bool [] mMatrixRowIsDirty = null; // to check if a row is need to be redraw
        /// <summary>
        /// Empty means not written since the last clear, independent of the character. SetCharacter
        /// with ' ' on a cleared cell is rejected as unchanged and leaves the cell empty, while
        /// overwriting a letter with ' ' keeps the cell non-empty.
        /// </summary>
        private bool [,] mMatrixIsEmpty = null; // to check if a spot is empty
        private bool [] mMatrixRowIsEmpty = null; // to check if a row is empty
        private bool mControlIsDirty = true; // to check if the control needs to be redraw
        /// <summary>
        /// When false, OnPaint draws every cell through the colour remap and ignores blinking.
        /// </summary>
        private bool mIsActivated = true; // to check if LCD should display state

        
        //************************************************
        // Blinking -------
        private const int mMapXLimit = 32; // to calculate charset offset
        private const int mMapYLimit = 8; // to calculate charset offset
        private const int mBlinkInterval = 500; // milliseconds
        /// <summary>
        /// Runs only while something blinks: SetBlink enables it, and StopLineBlink or StopBlink
        /// disable it.
        /// </summary>
        private Timer mTimerBlink = null; // interval timer to toggle blink effect
        private bool[,] mMatrixIsBlink = null; // to memorize if a matrix space should be blink
        /// <summary>
        /// Set by SetBlink for any blinking span; OnPaint uses it to enter the row even when the
        /// row is not dirty.
        /// </summary>
        private bool[] mMatrixRowIsBlink = null; // to memorize if any matrix space in the row is blink
        /// <summary>
        /// Rows blinking through SetLineBlink; during the hidden phase their spaces are left as
        /// drawn instead of showing the block glyph.
        /// </summary>
        private bool[] mMatrixRowBlinkLine = null; // to memorize if the entire row is blink
        /// <summary>
        /// Counts rows started with SetLineBlink, adding one only when the row was not already
        /// blinking; StopLineBlink looks for other blinking rows once this reaches zero.
        /// </summary>
        private int mMatrixRowBlinkCount = 0; // to control Timer life
        /// <summary>
        /// When true, blinking cells are shown hidden or as a block; every blink start or stop
        /// resets it to false so content is visible.
        /// </summary>
        private bool mBlinkActive = false; // to save state of blinking
        #endregion

        //************************************************
        public LcdMatrix()
        {
            // Designer settings come first because CustomInitialize sizes the off-screen buffer
            // from the resulting DisplayRectangle.
            InitializeComponent();
            CustomInitialize();
        }

        //************************************************
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                // Releases the charset, attributes, brush, graphics and buffer, and stops the
                // timer; this runs only on explicit disposal.
                CustomCleanup();
            }
            base.Dispose( disposing );
        }

        //************************************************
        protected override bool IsInputKey (Keys keyData)
        {
            // Reporting the arrow keys as input keys keeps them delivered to the control's key
            // events instead of being used for focus navigation.
            switch (keyData) {
                case Keys.Up:
                    return true;
                case Keys.Down:
                    return true;
                case Keys.Left: 
                    return true;
                case Keys.Right:
                    return true;
                default:
                    return false;
            }
        }

        //************************************************
        #region UserControl

        private void InitializeComponent()
        {
            this.BackColor = Color.PaleGreen;
            this.Name = "LcdMatrix";
            this.Size = new System.Drawing.Size(241, 85);
        }
        #endregion
        

        //************************************************
        #region CustomInitialization & Finalization

        private void CustomInitialize ()
        {
            // Double buffering with all painting in WM_PAINT avoids flicker from background
            // erasing between frames.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // Fixed width and height keep auto-scaling from resizing the control; the buffer below
            // is sized only once.
            this.SetStyle(ControlStyles.FixedHeight, true);
            this.SetStyle(ControlStyles.FixedWidth, true);

            //============================================================================
            //
            // color scheme

            mColorList = new Color[3]; // to identify available colors within image
            // Slots come from EColorNames, so the three entries here must match the enum.
            mColorList[ (int) EColorNames.LCD_BGINACTIVE ] = Color.FromKnownColor( KnownColor.DarkSeaGreen );
            mColorList[ (int) EColorNames.LCD_BGACTIVE ] = Color.FromKnownColor( KnownColor.PaleGreen );
            mColorList[ (int) EColorNames.LCD_FG ] = Color.FromArgb( 36, 57, 36 ); // green dark

            mColorMap = new ColorMap[1]; // to remap image color with our app color scheme
            mColorMap[0] = new ColorMap();
            // Only the active background colour is remapped; glyph foreground pixels are drawn
            // unchanged when the backlight is off.
            mColorMap[0].OldColor = mColorList[ (int) EColorNames.LCD_BGACTIVE ];
            mColorMap[0].NewColor = mColorList[ (int) EColorNames.LCD_BGINACTIVE ];

            //============================================================================
            //
            // initialize image objects

            LoadBitmap ("ipptext.ipptimg", "lcd_charset_ansi.png", ref mCharset);

            // These attributes are passed to DrawImage only in OnPaint's backlight-off branch.
            mImageAttr = new ImageAttributes();
            mImageAttr.SetRemapTable (mColorMap);

            // Created once at the display size of construction time and not resized afterwards.
            mLcdBuffer = new Bitmap (this.DisplayRectangle.Width, this.DisplayRectangle.Height);
            mLcdGraphics = Graphics.FromImage (mLcdBuffer);
            mLcdBrush = new SolidBrush (mColorList[ (int) EColorNames.LCD_BGACTIVE ]);

            // Space maps to the sheet origin (0,0). Character 255 gives 223 after the offset, so
            // column 31 and row 6, which is source (310,84).
            mRectBlank = RequestCharsetOffset (' ');
            mRectBlock = RequestCharsetOffset ((char)255);

            //============================================================================
            //
            // general settings

            int iRow, iCol;

            // All arrays are 24 columns by 6 rows.
            mMatrixGrid = new char[mScreenXLimit,mScreenYLimit];
            mMatrixIsDirty = new bool[mScreenXLimit,mScreenYLimit];
            mMatrixRowIsDirty = new bool[mScreenYLimit];
            mMatrixIsEmpty = new bool[mScreenXLimit,mScreenYLimit];
            mMatrixRowIsEmpty = new bool[mScreenYLimit];

            mMatrixIsBlink = new bool[mScreenXLimit,mScreenYLimit];
            mMatrixRowIsBlink = new bool[mScreenYLimit];
            mMatrixRowBlinkLine = new bool[mScreenYLimit];

            // Every cell starts as an empty, dirty space and every row as dirty, so the first
            // paint fills the whole buffer with blank glyphs.
            for (iRow = 0; iRow < mScreenYLimit; iRow++)
            {
                mMatrixRowIsDirty[iRow] = true; // force refresh
                mMatrixRowIsEmpty[iRow] = true; // nothing to draw
                mMatrixRowIsBlink[iRow] = false; // nothing blinking
                mMatrixRowBlinkLine[iRow] = false; // nothing blinking

                for (iCol = 0; iCol < mScreenXLimit; iCol++)
                {
                    mMatrixGrid[ iCol,iRow ] = ' '; // space should be printed out without drawing
                    mMatrixIsDirty[ iCol,iRow ] = true;
                    mMatrixIsEmpty[ iCol,iRow ] = true;

                    mMatrixIsBlink[ iCol,iRow ] = false; // nothing blinking
                }
            }

            // Created stopped; SetBlink is what enables it.
            mTimerBlink = new Timer();
            mTimerBlink.Interval = mBlinkInterval;
            mTimerBlink.Tick += new EventHandler(DelegatePerformBlink);
            mTimerBlink.Stop();
        }

        private void CustomCleanup()
        {
            mTimerBlink.Stop();
            mCharset.Dispose();
            mImageAttr.Dispose();
            mLcdBrush.Dispose();
            mLcdGraphics.Dispose();
            mLcdBuffer.Dispose();
        }

        #endregion


        //************************************************
        #region Utilities

        public bool LoadBitmap (string in_resourceBase, string in_resourceName, ref Image inout_image)
        {
            // Resources are looked up in the assembly that defines the runtime type of this
            // control.
            ResourceManager rm = new ResourceManager(in_resourceBase, GetType().Assembly);

            // An image already supplied by the caller is kept and nothing is loaded; the return
            // value only reports whether the reference ends up non-null.
            if (inout_image == null)
            {
                inout_image = (Image) rm.GetObject (in_resourceName);
            }

            if (inout_image == null)
            {
                return false;
            }

            return true;
        }

        //============================================================================
        //
        // convert character to rectangle coordinate for drawing

        private Rectangle RequestCharsetOffset (char in_char)
        {
            int ixOffset = 0;
            int iyOffset = 0;
            
            if (in_char < 32)
            {
                in_char = ' '; // replace non-printable character
            }

            // The sheet starts at character 32 and holds 32 glyphs per row, 10x14 pixels apart.
            // Example: 'A' is 65, so iByte is 33, giving column 1 and row 1 and therefore source
            // (10,14) with size 11x15.
            int iByte = (in_char - mMapXLimit); // convert to ipp text character mapping
            ixOffset = (iByte  % mMapXLimit) * mCellXOffset;
            iyOffset = (iByte  / mMapXLimit) * mCellYOffset;

            return new Rectangle (ixOffset, iyOffset, mNodeWidth, mNodeHeight);
        }

        #endregion


        //************************************************
        //
        // drawing routine (handle character blinking)

        protected override void OnPaint( PaintEventArgs eArgs )
        {
            base.OnPaint( eArgs );

            Rectangle srcRect = Rectangle.Empty;
            Rectangle destRect = Rectangle.Empty;

            // If no edit, blink tick or backlight change has flagged the control, the buffer is
            // reused as is and only copied, so an ordinary repaint costs one blit.
            if (mControlIsDirty)
            {
                // Cleared before the loops, so flags raised by later calls trigger the next
                // redraw.
                mControlIsDirty = false;

                for (int iRow = 0; iRow < mScreenYLimit; iRow++)
                {
                    // Blinking rows and cells are revisited on every flagged paint because their
                    // look depends on the current phase, not on an edit.
                    if (mMatrixRowIsDirty [iRow] || mMatrixRowIsBlink[iRow])
                    {
                        mMatrixRowIsDirty[iRow] = false;

                        for (int iCol = 0; iCol < mScreenXLimit; iCol++)
                        {
                            if (mMatrixIsDirty [iCol,iRow] || mMatrixIsBlink[iCol,iRow])
                            {
                                // Only the dirty flag is cleared; blink flags stay until a stop
                                // method removes them.
                                mMatrixIsDirty[iCol,iRow] = false;

                                // The destination uses the 10x14 cell step but the 11x15 glyph
                                // size, so a redrawn glyph covers the first pixel column and row
                                // of its right and lower neighbours.
                                srcRect = RequestCharsetOffset (mMatrixGrid [iCol, iRow]);
                                destRect = new Rectangle (iCol * mCellXOffset, iRow * mCellYOffset, srcRect.Width, srcRect.Height);

                                // With the backlight off, cells are drawn through the remap
                                // whatever their blink state. Otherwise a cell is drawn normally
                                // unless it blinks while the phase is on. In that hidden phase a
                                // non-space shows the blank glyph and a space shows the block
                                // glyph, so a blinking empty position stays visible. A space in a
                                // whole-line blink is not redrawn at all.
                                if (mIsActivated == false)
                                {
                                    // deactivate the LCD, activate once
                                    mLcdGraphics.DrawImage (mCharset, destRect, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, GraphicsUnit.Pixel, mImageAttr);
                                }
                                else if ((mBlinkActive && mMatrixIsBlink[iCol,iRow]) == false)
                                {
                                    //
                                    // draw the LCD matrix grid

                                    mLcdGraphics.DrawImage (mCharset, destRect, srcRect, GraphicsUnit.Pixel);
                                }
                                else if (mMatrixGrid [iCol,iRow] != ' ')
                                {
                                    // blink space is clear up
                                    mLcdGraphics.DrawImage (mCharset, destRect, mRectBlank, GraphicsUnit.Pixel);
                                }
                                else if (mMatrixGrid [iCol,iRow] == ' ' && mMatrixRowBlinkLine[iRow] == false)
                                {
                                    // draw a block as physical representation of blink space
                                    mLcdGraphics.DrawImage (mCharset, destRect, mRectBlock, GraphicsUnit.Pixel);
                                }
                            }
                        }
                    }
                }
            }

            //============================================================================
            //
            // update drawing area to come out visible result

            eArgs.Graphics.SetClip( eArgs.ClipRectangle, CombineMode.Replace ); // clear UserControl area before drawing
            // The whole buffer is copied at the origin, and the clip set just before limits output
            // to the invalidated area.
            eArgs.Graphics.DrawImage( mLcdBuffer, 0, 0 );
        }


        //************************************************
        // to redraw UserControl area for blink effect

        void DelegatePerformBlink( object sender, EventArgs e )
        {
            // Each tick flips the phase and forces a repaint; Update makes the paint happen at
            // once rather than when the message queue goes idle.
            mBlinkActive = !( mBlinkActive );
            mControlIsDirty = true;

            Invalidate();
            Update();
        }


        //************************************************
        #region DisplayManager

        public void EnableBacklight (bool status)
        {
            bool bUpdateScreen = false;
            
            bUpdateScreen = mIsActivated;
            mIsActivated = status;

            // Nothing is redrawn when the state is unchanged; otherwise every cell is flagged
            // because all of them change colour.
            if (bUpdateScreen != mIsActivated)
            {
               mControlIsDirty = true;

                for (int iRow = 0; iRow < mScreenYLimit; iRow++)
                {
                    mMatrixRowIsDirty [iRow] = true;
                 
                    for (int iCol = 0; iCol < mScreenXLimit; iCol++)
                    {
                        mMatrixIsDirty [iCol,iRow] = true;
                    }                        
                }

                Invalidate();
                Update();
        	}
        }

        /// <summary>
        /// Used as indices into mColorList, which holds exactly three entries, so adding a name
        /// also means enlarging that array.
        /// </summary>
        private enum EColorNames
        {
            LCD_BGINACTIVE, // background when LCD off
            LCD_BGACTIVE, // background when LCD on
            LCD_FG, // character top
        }
        #endregion

        //************************************************
        #region MatrixEditor

        public void ClearMatrix()
        {
            bool bCleared = false;
            int nCleared = 0;
            
            for (int iRow = 0; iRow < mScreenYLimit; iRow++)
            {
                // Rows are cleared with triggerUpdate false so the whole clear paints once; rows
                // already empty return false and do not count.
                bCleared = ClearMatrixLine (iRow, false);
                if (bCleared)
                {
                    nCleared++;
                }
            }

            if (nCleared > 0)
            {
                Invalidate();
                Update();
            }
        }

        public bool ClearMatrixLine (int row, bool triggerUpdate)
        {
            if (row < 0 || row >= mScreenYLimit)
            {
                return false;
            }
            
            // A row flagged empty is skipped and reported as false, so clearing the same row twice
            // returns true only the first time.
            if (mMatrixRowIsEmpty[row] == true)
            {
                return false;
            }
            else
            {
                // Only cells written since the last clear are reset and flagged, so untouched
                // cells are not redrawn.
                mMatrixRowIsEmpty[row] = true;
            }

            for (int cx = 0; cx < mScreenXLimit; cx++)
            {
                if (mMatrixIsEmpty[cx,row] == false)
                {
                    mMatrixGrid[cx,row] = ' ';
                    mMatrixIsEmpty[cx,row] = true;
                    mMatrixIsDirty[cx,row] = true;
                    mMatrixRowIsDirty[row] = true;
                    mControlIsDirty = true;
                }
            }

            // With triggerUpdate false the cells stay flagged, and the caller has to trigger the
            // repaint.
            if (triggerUpdate)
            {
                Invalidate();
                Update();
            }

            return true;
        }

        
        //============================================================================
        //
        // modifying matrix movement or changes
        
        public bool SetCharacter (char in_char, int ix, int iy, bool triggerUpdate)
        {
            if (ix < 0 || ix >= mScreenXLimit)
            {
                return false;
            }
            
            if (iy < 0 || iy >= mScreenYLimit)
            {
                return false;
            }

            // Returning false for an unchanged character lets callers count real changes and skip
            // needless repaints.
            if (mMatrixGrid [ix, iy] == in_char)
            {
                return false; // do not repeat similar job
            }

            if (mMatrixIsEmpty [ix,iy] == true)
            {
                mMatrixIsEmpty [ix,iy] = false; // to activate empty row for print out
                mMatrixRowIsEmpty [iy] = false;
            }
            
            mMatrixGrid [ix, iy] = in_char;
            mMatrixIsDirty [ix,iy] = true;
            mMatrixRowIsDirty [iy] = true;
            mControlIsDirty = true;

            if (triggerUpdate)
            {
                Invalidate();
                Update();
            }

            return true;
        }

        public bool SetLineString (string message, int ix, int iy, bool triggerUpdate)
        {
            if( ix<0 || ix >= mScreenXLimit )  // sanity checking
            {
                return false; // out of range
            }

            if( iy<0 || iy >= mScreenYLimit )  // sanity checking
            {
                return false; // out of range
            }
            
            int iTextPtr = 0;
            bool bUpdated = false;
            int iUpdated = 0;

            // Stops at the row end or the end of the text, whichever comes first, so text past
            // column 23 is dropped, not wrapped. Example: ix = 20 with "HELLO!" writes HELL. A
            // null message throws at message.Length.
            for (int ixNow = ix; ixNow < mScreenXLimit && iTextPtr < message.Length; iTextPtr++, ixNow++)
            {
                bUpdated = SetCharacter (message[iTextPtr], ixNow, iy, false);
                if (bUpdated)
                {
                    iUpdated++;
            	}
            }

            //============================================================================
            
            if (triggerUpdate)
            {
                if (iUpdated > 0)
                {
                    Invalidate();
                    Update();
                }
            }

            // True when at least one cell changed, whatever triggerUpdate was.
            if (iUpdated > 0)
            {
                return true;
            }
            else
            {
                return false;

            }
        }


        //============================================================================
        
        public void SetString (string message, int ix, int iy)
        {
            int iRow = iy;
            // messageLen counts cells from column 0 of the starting row to the end of the text;
            // each pass of the loop uses up one row of 24.
            int messageLen = ix + message.Length;
            int iTextPtr = 0;

            //============================================================================

            bool bUpdated = false;
            int iUpdatesCount = 0;

            // Example: ix = 20 and a 30-character message give messageLen 50. Row iy takes
            // characters 0..3 at columns 20..23, so iTextPtr becomes 4 and messageLen 26. The next
            // row takes 4..27, so iTextPtr is 28 and messageLen 2. The third row takes 28..29 and
            // messageLen drops to 0.
            while (messageLen != 0)
            {
                // Continuation rows always start at column 0.
                if (iRow != iy) // second row and so on
                {
                    ix = 0; // reset column printing pointer
                }

                // Past the last row SetLineString returns false, so overflowing text is dropped
                // while the loop still runs to its end.
                bUpdated = SetLineString ((message.Substring(iTextPtr)), ix, iRow , false);
                if (bUpdated)
                {
                    iUpdatesCount++;
               	}

                //============================================================================

                iTextPtr += (mScreenXLimit - ix);
                iRow++; // go to next row
                if (messageLen < mScreenXLimit)
                {
                    messageLen = 0;
                }
                else
                {
                    messageLen -= mScreenXLimit;
                }
            }

            // Unlike SetLineString there is no triggerUpdate, so this always repaints when
            // anything changed.
            if (iUpdatesCount > 0)
            {
                Invalidate();
                Update();
            }
        }
        #endregion


        //************************************************
        #region Blinking

		public void SetBlink (int ix, int iy, int ilen)
        {
            if (ix < 0 || ix >= mScreenXLimit)
            {
                return;
            }
            
            if (iy < 0 || iy >= mScreenYLimit)
            {
                return;
            }

            // The span is clipped to the row end; for example ix = 20 with ilen = 10 marks columns
            // 20..23.
            int ixTo = ix + ilen;
            if (ixTo > mScreenXLimit)
            {
                ixTo = mScreenXLimit;
            }

            // Only blink flags are set here and cell dirty flags are left alone, since OnPaint
            // redraws blinking cells anyway.
            for (int ixNow = ix; ixNow < ixTo; ixNow++)
            {
                mMatrixIsBlink[ixNow,iy] = true;
                mMatrixRowIsDirty[iy] = true;
                mControlIsDirty = true;
            }

            // Set even when ilen is zero or negative and no cell was marked.
            mMatrixRowIsBlink [iy] = true;

            if (mTimerBlink.Enabled == false)
            {
                mTimerBlink.Enabled = true;
            }

            // Nothing is repainted here. The phase is reset to visible, so the first tick after
            // this call hides the span.
            mBlinkActive = false;
        }

        public void SetLineBlink (int iy)
        {
            if (iy < 0 || iy >= mScreenYLimit)
            {
                return;
            }
            
            // A row already blinking, through SetBlink or an earlier SetLineBlink, is not counted
            // again.
            if (mMatrixRowIsBlink [iy] == false)
            {
                mMatrixRowBlinkCount++;
            }

            // Set before SetBlink, which marks all 24 cells of the row and starts the timer.
            mMatrixRowBlinkLine [iy] = true;
            SetBlink (0, iy, mScreenXLimit);
        }

        public void StopLineBlink (int iy)
        {
            if (iy < 0 || iy >= mScreenYLimit)
            {
                return;
            }
            
            // Every cell of the row loses its blink flag and is flagged dirty, so its real
            // character is drawn again.
            for (int ix = 0; ix < mScreenXLimit; ix++)
            {
                mMatrixIsBlink[ix,iy] = false;
                mMatrixIsDirty[ix,iy] = true;
                mMatrixRowIsDirty[iy] = true;
                mControlIsDirty = true;
            }

            // The count and row blink flag change only for a row started with SetLineBlink; a row
            // blinking through SetBlink alone keeps mMatrixRowIsBlink set.
            if (mMatrixRowBlinkLine [iy] == true)
            {
                mMatrixRowBlinkCount--;
                mMatrixRowIsBlink [iy] = false;
            }

            mMatrixRowBlinkLine [iy] = false;

            //============================================================================
            
            if (mMatrixRowBlinkCount <= 0)
            {
                mMatrixRowBlinkCount = 0;
                bool bContinue = false;
                int  iRow = 0;

                // Looks for any row still flagged blinking, including spans set with SetBlink,
                // before deciding to stop the timer.
                while (iRow < mScreenYLimit)
                {
                    if (mMatrixRowIsBlink [iRow] == true)
                    {
                        bContinue = true;
                    }

                    iRow++;
                }

                //============================================================================
                
                if (bContinue == false) // no other line is blinking
                {
                    mTimerBlink.Enabled = false;
                }

                //============================================================================
                
                if (mBlinkActive == true)
                {
                    // A repaint is forced only when the hidden phase is on screen; in the visible
                    // phase the drawn content already matches.
                    mControlIsDirty = true;
                    Invalidate();
                    Update();
                }

                mBlinkActive = false;
            }
        }

        public void StopBlink ()
        {
            // Only cells that were blinking are flagged for redraw.
            for (int iRow = 0; iRow < mScreenYLimit; iRow++)
            {
                for (int ix = 0; ix < mScreenXLimit; ix++)
                {
                    if (mMatrixIsBlink [ix,iRow] == true)
                    {
                        mMatrixIsBlink [ix,iRow] = false;
                        mMatrixRowIsBlink [iRow] = false;
                        mMatrixRowBlinkLine [iRow] = false;
                        mMatrixIsDirty [ix,iRow] = true;
                        mMatrixRowIsDirty [iRow] = true;
                        mControlIsDirty = true;
                    }
                }
            }

            //============================================================================
            
            if (mTimerBlink.Enabled == true)
            {
                mTimerBlink.Enabled = false;
            }

            // Phase and count are reset unconditionally, and the repaint below runs even if
            // nothing was blinking.
            mBlinkActive = false;
            mMatrixRowBlinkCount = 0;

            //============================================================================
            
            Invalidate();
            Update();
        }
        #endregion


        //************************************************
        #region QuickEraser

        public bool PartialClearness (int ix, int iy, int ilen)
        {
            // init parameters
            if (ix < 0 || ix >= mScreenXLimit)
            {
                return false;
            }
            
            if (iy < 0 || iy >= mScreenYLimit)
            {
                return false;
            }

            // Returns false when the starting row is flagged empty, even if later rows in the span
            // hold content.
            if (mMatrixRowIsEmpty[iy] == true)
            {
                return false; // no need to erase empty matrix row
            }

            //============================================================================
            
            int iRow = iy;
            int lenRemaining = 0;
            int ixTo = ix + ilen;
            // When ilen runs past the row end, clearing continues at column 0 of the following
            // rows, up to the last row. Example: ix = 20, ilen = 30 clears columns 20..23, then a
            // full row of 24, then columns 0..1 of the third row. Returns true once the starting
            // row held content, even if no cell changed.
            int lenEol = mScreenXLimit - ix;

            // Only when the span runs past the row end is anything left for later rows; otherwise
            // lenRemaining stays 0 and the loop ends after one row.
            if (ilen > lenEol) 
            {
                ixTo = mScreenXLimit;
                lenRemaining = ilen - lenEol;
            }
            
            do
            {
                if (iRow != iy) // second row and so on
                {
                    ix = 0; // reset column printing pointer
                }

                // Cells already empty are skipped so they are not redrawn.
                for (int ixNow = ix; ixNow < ixTo; ixNow++)
                {
                    if (mMatrixIsEmpty [ixNow, iRow] == false)
                    {
                        mMatrixGrid [ixNow,iRow] = ' '; // to match with empty grid environment
                        mMatrixIsEmpty [ixNow,iRow] = true;
                        mMatrixIsDirty [ixNow,iRow] = true;
                        mMatrixRowIsDirty [iRow] = true;
                        mControlIsDirty = true;
                    }
                }

                //============================================================================
                
                iRow++; // go to next row
                // Each further row takes up to 24 cells; the loop ends when ixTo reaches 0 or the
                // rows run out, so a span past the last row is cut off.
                if (lenRemaining >= mScreenXLimit)
                {
                    lenRemaining -= mScreenXLimit;
                    ixTo = mScreenXLimit;
            	}
                else
                {
                    ixTo = lenRemaining;
                    lenRemaining = 0; // last row to clean
                }
            }
            while (ixTo != 0 && iRow < mScreenYLimit);

            //============================================================================

            if (mControlIsDirty)
            {
                // mControlIsDirty may also have been raised by earlier unpainted edits, and this
                // repaint shows those too.
                Invalidate();
                Update();
            }
            
            return true;
        }
        #endregion


    }
}
