using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace ipptext
{
	/// <summary>
	/// Summary description for BaseControl.
	/// </summary>
	public abstract class IBaseControl : System.Windows.Forms.Control
	{		
		/*-----------------------------------------------------------------
		 * Data Members
		 *-----------------------------------------------------------------*/
		public enum ELedColors
		{
			LED_INACTIVE = 0,
			LED_GREEN,
			LED_RED
		}

		/// <summary>
		/// Each value is an index into mInterval, so the order here must match that array.
		/// Categories 1 and 3 get the burst pattern in DelegatePerformBlink.
		/// </summary>
		public enum EBlinkCategory
		{
			BLINK_30INT = 0,
			BLINK_30SINT,
			BLINK_60INT,
			BLINK_60SINT,
			BLINK_120INT,
			BLINK_240INT
		}
		
		private System.ComponentModel.Container components = null;

		private bool		mIsFocused = false;
		private bool		mIsPressed = false;

		private	ELedColors	mLedState = ELedColors.LED_INACTIVE;
		private ELedColors	mLedTarget = ELedColors.LED_INACTIVE;

		private Timer		mBlinkTimer = new Timer();
		/// <summary>
		/// One entry in milliseconds per EBlinkCategory, in enum order. A category with no entry
		/// here makes StartBlink throw IndexOutOfRangeException.
		/// </summary>
		private int[]		mInterval = {	1000,/*secs*/
											250,/*sleep*/
											500,/*60 blinks*/
											125,
											250,
											125};

		private int			mCurrentSpeed;
		protected int		mControlWidth = 32;
		protected int		mControlHeight = 32;

		/// <summary>
		/// Static, so every instance blinking in category 1 or 3 advances the same count. Every
		/// constructor resets it to 0.
		/// </summary>
		private static int counter = 0;

		private bool		mIsBlinking = false;

		/*-----------------------------------------------------------------
		 * Constructor/Destructor
		 *-----------------------------------------------------------------*/
		public	IBaseControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			EnableCustomStyle();

			CustomInitialize();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				mBlinkTimer.Dispose();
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
			counter = 0;
			mCurrentSpeed = 0;
			components = new System.ComponentModel.Container();
		}
		#endregion

		/*-----------------------------------------------------------------
		 * Properties
		 *-----------------------------------------------------------------*/
		public bool IsFocused{
			get{
				return mIsFocused;
			}
		}

		public bool IsPressed{
			get{
				return mIsPressed;
			}
		}

		public bool IsBlinking{
			get{
				return mIsBlinking;	
			}
		}

		public ELedColors LedColor
		{
			get{
				return this.mLedState;
			}
			set{
				StopBlink(value);
			}
		}

		/*-----------------------------------------------------------------
		 * Private Methods
		 *-----------------------------------------------------------------*/
		private void	EnableCustomStyle()
		{
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);	
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// Together with OnPaint forcing Width and Height, the control keeps the size from
			// SetExtents or LoadBitmap.
			this.SetStyle(ControlStyles.FixedHeight, true);
			this.SetStyle(ControlStyles.FixedWidth, true);
		}

		protected void SetExtents(int	in_width,
								  int	in_height)
		{
			this.mControlWidth = in_width;
			this.mControlHeight = in_height;
		}

		private void CustomInitialize()
		{
			this.mBlinkTimer.Tick += new EventHandler(DelegatePerformBlink);
		}

		public void StartBlink(ELedColors		in_targetState,
							   EBlinkCategory	in_targetSpeed)
		{
			// Make sure timer is stopped.
			this.mBlinkTimer.Stop();

			// Set target ledstate.
			this.mLedTarget = in_targetState;
			
			// The enum is cast straight to an index, so a value outside 0..5 throws here.
			this.mBlinkTimer.Interval = this.mInterval[(int)in_targetSpeed];
			this.mCurrentSpeed = (int)in_targetSpeed;

			// Make sure we're not in the same state when the timer is restarted.
			if(mLedState != ELedColors.LED_INACTIVE){
				mLedState = ELedColors.LED_INACTIVE;
				
				this.Invalidate();
				this.Update();
			}

			this.mBlinkTimer.Start();
			this.mIsBlinking = true;
		}

		public void	StopBlink(ELedColors	in_targetState)
		{
			mBlinkTimer.Stop();
			this.mIsBlinking = false;
			if(mLedState != in_targetState){
				this.mLedState = in_targetState;
				
				this.Invalidate();
				this.Update();
			}
		}

		/// <summary>
		/// Builds the shape from every pixel whose colour differs from the key, as 1-pixel-high
		/// horizontal runs.
		/// </summary>
		public static Region CreateRegion(Bitmap	in_image,
										  Color		in_colorKey)
		{
			// Rebuilt from RGB because Color equality also compares name and known-colour state. A
			// GetPixel result would never equal Color.Magenta, but it can equal this unnamed
			// opaque copy. Pixels of the same RGB with alpha below 255 still count as opaque.
			Color colKey = Color.FromArgb(in_colorKey.R,
										  in_colorKey.G,
								  		  in_colorKey.B);
			
			Region resultRegion = new Region();
			resultRegion.MakeEmpty();
			Rectangle scanLineRect = new Rectangle(0, 0, 0, 0);
			Color colPixel;
			bool bOpaque = false;

			for(int y = 0; y < in_image.Height; ++y)
			{
				// Go through pixels in the line.
				for(int x = 0; x < in_image.Width; ++x)
				{
					colPixel = in_image.GetPixel(x, y);

					// Look for opaque area.
					if(bOpaque == false)
					{
						if(colPixel != colKey)
						{
							// we start of an opaque scan line.
							bOpaque = true;
							scanLineRect.X = x;
							scanLineRect.Y = y;
							scanLineRect.Height = 1;
						}
					}
					// We are in an opaque area, check for boundry.
					else if(colPixel == colKey)
					{
						// We reached the end of an opaque scan line.
						bOpaque = false;
						// Example: in a row reading key, key, O, O, O, key, the run starts at x=2
						// and closes at x=5, giving width 3.
						scanLineRect.Width = x - scanLineRect.X;
						resultRegion.Union(scanLineRect);
					}

				}
				// if we don't have break in between, break it.
				if(bOpaque)
				{
					// we reached the end of an opaque scan line.
					bOpaque = false;
					// A run that reaches the right edge is closed at the image width, so runs
					// never continue onto the next row.
					scanLineRect.Width = in_image.Width - scanLineRect.X;
					resultRegion.Union(scanLineRect);
				}

			}
			return resultRegion;
		}

		/// <summary>
		/// Loads only when inout_image is null, so an image already cached by the caller is reused.
		/// Returns false if the resource is missing. Extents follow the image only when
		/// in_setExtents is true.
		/// </summary>
		public bool LoadBitmap(string		in_resourceBase,
							   string		in_resourceName,
							   ref Image	inout_image,
							   bool			in_setExtents)
		{
			ResourceManager srcManager = new ResourceManager(in_resourceBase,
															 this.GetType().Assembly);

			if(inout_image == null){
				inout_image = (Image)srcManager.GetObject(in_resourceName);
			}

			if(inout_image == null) return false;

			if(in_setExtents){
				this.mControlWidth = inout_image.Width;
				this.mControlHeight = inout_image.Height;
			}
			return true;
		}

		/*-----------------------------------------------------------------
		 * Event Delegates
		 *-----------------------------------------------------------------*/
		private void DelegatePerformBlink(Object sender,
										  EventArgs eArgs)
		{

			// Burst mode uses an 8-tick cycle. Counts 0–3 toggle the lamp and counts 4–7 keep it
			// dark. At 250 ms this gives 1 s of flashing, then 1 s dark.
			if((mCurrentSpeed == (int)EBlinkCategory.BLINK_30SINT)|(mCurrentSpeed == (int)EBlinkCategory.BLINK_60SINT))
			{
				counter = ++counter%(8);
				if(counter < 4)	// if first 4 flash
				{
					if(mLedState != mLedTarget)
						{
							mLedState = mLedTarget;
						}
					else
						{
							mLedState = ELedColors.LED_INACTIVE;
						}
				}
				else
				{
					mLedState = ELedColors.LED_INACTIVE;
				}

				this.Invalidate();
				this.Update();		// needed else invalidated is pending
	
				return;
			}
			// Plain toggle on each tick, so one on/off period is twice the interval. At 1000 ms
			// the lamp is lit for 1 s out of every 2 s.
			if(mLedState != mLedTarget)
			{
				mLedState = mLedTarget;
			}else{
				mLedState = ELedColors.LED_INACTIVE;
			}
			
			this.Invalidate();
			this.Update();		// needed else invalidated is pending
		}

		protected override void OnMouseDown(MouseEventArgs eArgs)
		{
			base.OnMouseDown(eArgs);
			
			// Start capture target if we are focused.
			if(mIsFocused)
			{
				// mIsFocused means the pointer is over the shape (set in OnMouseMove). A press
				// registers only after the pointer has moved onto it.
				Focus();
				mIsPressed = true;

				this.Invalidate();
				this.Update();
			}
		}

		protected override void OnMouseUp(MouseEventArgs eArgs)
		{
			base.OnMouseUp(eArgs);

			// Release capture, and redraw if is required.
			if(mIsPressed)
			{
				mIsPressed = false;
				this.Invalidate();
				this.Update();
			}
		}

		protected override void OnMouseMove(MouseEventArgs eArgs)
		{
			base.OnMouseMove(eArgs);

			bool	bStateChange = false;
			// Hover is tested against the shaped Region, not the bounding rectangle, so a subclass
			// must assign Region before the mouse arrives.
			Point	ptMousePos = PointToClient(MousePosition);

			// Check if we are over the control.
			if(Region.IsVisible(ptMousePos))
			{
				if(!mIsFocused)
				{
					mIsFocused = true;
					bStateChange = true;
				}
			}
			else
			{
				if(mIsFocused)
				{
					mIsFocused = false;
					bStateChange = true;
				}
			}

			// Check if we've to re draw. If focused state is changed.
			if(bStateChange)
			{
				Invalidate();		// trigger paint
				Update();
			}
		}

		protected override void OnMouseLeave(EventArgs eArgs)
		{
			base.OnMouseLeave (eArgs);

			// No longer focused
			if(mIsFocused)
			{
				mIsFocused = false;
				this.Invalidate();
				this.Update();
			}
		}

		protected override void OnPaint(PaintEventArgs eArgs)
		{
			// The size is enforced before base painting, so a resize from the designer or a parent
			// is undone on the next paint.
			Width	= mControlWidth;
			Height	= mControlHeight;
			
			base.OnPaint (eArgs);

			// Fallback order is pressed, then focused, then unfocused. A draw method returns false
			// to decline.
			if(!mIsFocused){
				OnDrawUnfocused(eArgs);
				return;
			}

			bool bReturn = false;

			if(mIsPressed)
			{
				bReturn = OnDrawPressed(eArgs);
				if(!bReturn){
					bReturn = OnDrawFocused(eArgs);
				}
			}
			else
				bReturn = OnDrawFocused(eArgs);
			// if something not handled draw with an unfocused one.
			if(!bReturn)
				OnDrawUnfocused(eArgs);
			
		}

		/// <summary>
		/// Arrow keys are reported as input so they reach key events instead of moving focus to
		/// another control.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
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
		/// <summary>
		/// Return true only if the method painted the control. Returning false hands painting to
		/// the next fallback in OnPaint.
		/// </summary>
		public abstract bool OnDrawUnfocused(PaintEventArgs	eArgs);
		public abstract bool OnDrawFocused(PaintEventArgs	eArgs);
		public abstract bool OnDrawPressed(PaintEventArgs	eArgs);
	}

}
