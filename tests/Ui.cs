using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

// WinForms runs on one thread: no two tests may run at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ipptext.Tests
{
	/// <summary>
	/// Shows controls on a form and plays what a user does to them: the pointer, the mouse
	/// buttons and the answers to a modal dialog. Pictures are read back from the screen.
	/// </summary>
	static class Ui
	{
		const int WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, WM_LBUTTONDBLCLK = 0x203;

		/// <summary>Shows the controls side by side on a new form; a control of size 0 gets 1 by 1.</summary>
		public static Form Show(params Control[] controls)
		{
			Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(800, 300) };
			for (int i = 0; i < controls.Length; i++)
			{
				if (controls[i].Width == 0)
					controls[i].Size = new Size(1, 1);
				controls[i].Location = new Point(10 + 260 * i, 10);
				form.Controls.Add(controls[i]);
			}
			form.Show();
			Pump(100);
			return form;
		}

		/// <summary>Runs the message loop for the given time, so timers tick and paints land.</summary>
		public static void Pump(int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			do
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			while (watch.ElapsedMilliseconds < milliseconds);
		}

		/// <summary>Runs the message loop until the condition holds, for 3 s at most.</summary>
		public static bool PumpUntil(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < 3000)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			return condition();
		}

		/// <summary>The colour on the screen at a point of the control.</summary>
		public static Color Pixel(Control control, int x, int y)
		{
			Application.DoEvents();
			using (Bitmap shot = new Bitmap(1, 1))
			{
				using (Graphics g = Graphics.FromImage(shot))
					g.CopyFromScreen(control.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
				return Color.FromArgb(shot.GetPixel(0, 0).ToArgb());
			}
		}

		public static Color Rgb(int r, int g, int b) { return Color.FromArgb(r, g, b); }

		public static Color Gray(int v) { return Color.FromArgb(v, v, v); }

		/// <summary>Puts the pointer over a point of the control and lets the control see it move.</summary>
		public static void Hover(Control control, int x, int y)
		{
			Cursor.Position = control.PointToScreen(new Point(x, y));
			Send(control, WM_MOUSEMOVE, x, y, 0);
		}

		public static void Press(Control control, int x, int y)
		{
			Hover(control, x, y);
			Send(control, WM_LBUTTONDOWN, x, y, 1);
		}

		public static void Release(Control control, int x, int y)
		{
			Send(control, WM_LBUTTONUP, x, y, 0);
		}

		public static void Click(Control control, int x, int y)
		{
			Press(control, x, y);
			Release(control, x, y);
		}

		public static void DoubleClick(Control control, int x, int y)
		{
			Click(control, x, y);
			Send(control, WM_LBUTTONDBLCLK, x, y, 1);
			Release(control, x, y);
		}

		/// <summary>What a dialog showed when it was answered.</summary>
		public class Dialog
		{
			public string Title;
			public string[] Texts;
		}

		/// <summary>
		/// Answers the next modal dialog from a timer: types the text into an InputBox if one is
		/// given, then clicks the named button. Call it before the dialog opens.
		/// </summary>
		public static Dialog Answer(string button, string typed = null)
		{
			Dialog seen = new Dialog();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && Named(f, button) != null);
				if (dialog == null)
					return;
				timer.Stop();
				seen.Title = dialog.Text;
				seen.Texts = dialog.Controls.Cast<Control>().Select(c => c.Text).ToArray();
				if (typed != null)
					((InputBox)dialog).InputText = typed;
				Named(dialog, button).PerformClick();
			};
			timer.Start();
			return seen;
		}

		static Button Named(Form dialog, string button)
		{
			return dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
		}

		/// <summary>Hands a mouse message to the control as the message loop would.</summary>
		static void Send(Control control, int msg, int x, int y, int buttons)
		{
			Message m = Message.Create(control.Handle, msg, (IntPtr)buttons, (IntPtr)((y << 16) | (x & 0xffff)));
			typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { m });
			Application.DoEvents();
		}
	}
}
