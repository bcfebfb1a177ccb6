/*
 * Builds one window that places one of each ipptext control at fixed pixel positions, wires their
 * events to console output, and runs the message loop until the window closes. Place sets a
 * control's position and size, adds it to the shared form and returns it, so the call can sit
 * directly inside Report. Report then logs the control's type name on each click. Both helpers add
 * to mForm, so it must be created before either is first called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ipptext;

namespace Example
{
	/// <summary>
	/// Shows one of every ipptext control on a form and writes what the user does to them.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Shared by Main, Place and the minimize and close handlers; it stays null until Main
		/// assigns it.
		/// </summary>
		static Form mForm;

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			mForm = new Form();
			mForm.Text = "ipptext example";
			mForm.ClientSize = new Size(520, 300);

			LcdMatrix lcd = new LcdMatrix();
			lcd.Location = new Point(10, 10);
			// The tests show SetLineString cutting text at its row end, so a longer string here
			// would not spill into row 1.
			lcd.SetLineString("ipptext example", 0, 0, false);
			lcd.SetLineString("Line 1 ready", 0, 1, false);
			mForm.Controls.Add(lcd);

			LineKeyTag first = new LineKeyTag();
			first.Location = new Point(260, 10);
			// In the tests an AssignedID of 0 is shown as key 1.
			first.AssignedID = 0;
			first.Label = "Reception";
			// Both tags share one handler; only the source ID passed to it tells them apart.
			first.LabelUpdated += new LineKeyTag.LabelUpdateHandler(LabelUpdated);
			mForm.Controls.Add(first);

			LineKeyTag second = new LineKeyTag();
			second.Location = new Point(260, 50);
			second.AssignedID = 1;
			second.Columnize = LineKeyTag.EDisplayAlignment.ALIGN_RIGHT;
			second.LabelUpdated += new LineKeyTag.LabelUpdateHandler(LabelUpdated);
			mForm.Controls.Add(second);

			PingLevel ping = new PingLevel();
			Place(ping, 360, 10, 32, 16);
			ping.CurrentLevel = PingLevel.ELevel.LEVEL_3;

			HookHandle handle = new HookHandle();
			Place(handle, 400, 10, 48, 128);
			// IsOnHook changes in OnMouseUp, after Click has been raised.
			handle.MouseUp += delegate { Console.WriteLine("IsOnHook " + handle.IsOnHook); };

			// The keypad, in three columns.
			IBaseControl[] keys = { new RectButtonDial1(), new RectButtonDial2(), new RectButtonDial3(),
									new RectButtonDial4(), new RectButtonDial5(), new RectButtonDial6(),
									new RectButtonDial7(), new RectButtonDial8(), new RectButtonDial9(),
									new RectButtonDialAsterisk(), new RectButtonDial0(), new RectButtonDialHash() };
			// Index i maps to column i % 3 and row i / 3. Index 10, the zero key, lands at column
			// 1, row 3: x = 10 + 44 = 54, y = 110 + 96 = 206. The 44 and 32 pitches leave a
			// 4-pixel gap around each 40 by 28 key.
			for (int i = 0; i < keys.Length; i++)
			{
				Place(keys[i], 10 + (i % 3) * 44, 110 + (i / 3) * 32, 40, 28);
				Report(keys[i]);
			}

			// The navigation cluster.
			Report(Place(new NavKeyNorth(), 186, 110, 32, 32));
			Report(Place(new NavKeyWest(), 150, 146, 32, 32));
			Report(Place(new NavEnter(), 186, 146, 32, 32));
			Report(Place(new NavKeyEast(), 222, 146, 32, 32));
			Report(Place(new NavKeySouth(), 186, 182, 32, 32));
			Report(Place(new NavCancel(), 222, 110, 32, 32));

			Report(Place(new RectButton(), 270, 110, 72, 28));
			RectButtonEx ex = new RectButtonEx();
			ex.LedColor = IBaseControl.ELedColors.LED_RED;
			Report(Place(ex, 270, 142, 72, 28));
			Report(Place(new RectButtonThin(), 270, 174, 72, 14));
			Report(Place(new RectButtonSmallLeft(), 270, 192, 56, 24));
			Report(Place(new RectButtonSmallRight(), 330, 192, 56, 24));
			RectButtonLamp lamp = new RectButtonLamp();
			Report(Place(lamp, 350, 116, 12, 12));
			// The lamp gets its colour only from StartBlink; no LedColor is set on it first.
			lamp.StartBlink(IBaseControl.ELedColors.LED_GREEN, IBaseControl.EBlinkCategory.BLINK_30INT);
			Report(Place(new RoundButton(), 150, 230, 32, 32));
			RoundButtonEx roundEx = new RoundButtonEx();
			roundEx.LedColor = IBaseControl.ELedColors.LED_GREEN;
			Report(Place(roundEx, 186, 230, 32, 32));
			Report(Place(new RoundButtonMini(), 222, 236, 20, 20));

			SystemMinimize minimize = new SystemMinimize();
			Report(Place(minimize, 470, 10, 16, 16));
			// Report's handler stays attached as well, so one click both logs the type name and
			// minimizes.
			minimize.Click += delegate { mForm.WindowState = FormWindowState.Minimized; };
			SystemClose close = new SystemClose();
			Report(Place(close, 494, 10, 16, 16));
			// Closing mForm ends Application.Run below, and Main then returns.
			close.Click += delegate { mForm.Close(); };

			// Blocks until mForm closes; every handler above runs on this thread's message loop.
			Application.Run(mForm);
		}

		/// <summary>Adds the control to the form; a control of size 0 is never painted.</summary>
		static Control Place(Control in_control, int x, int y, int width, int height)
		{
			in_control.Location = new Point(x, y);
			in_control.Size = new Size(width, height);
			mForm.Controls.Add(in_control);
			// Returning the control lets the call be nested inside Report.
			return in_control;
		}

		static void Report(Control in_button)
		{
			// The delegate captures in_button, so each control logs its own type name, such as
			// RectButtonDial5, however many are registered.
			in_button.Click += delegate { Console.WriteLine(in_button.GetType().Name); };
		}

		static void LabelUpdated(int sourceID, string newData)
		{
			// The quotes make an empty text, as after a delete, visible in the output.
			Console.WriteLine("LabelUpdated " + sourceID + " '" + newData + "'");
		}
	}
}
