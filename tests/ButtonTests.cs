/*
 * Checks the ipptext picture controls by showing each on a form through Ui, driving it with
 * synthetic mouse messages and reading a screen pixel back, usually at (2,2). The theories create
 * every type through Activator.CreateInstance, so each type needs a public parameterless
 * constructor. Expected pictures are given as gray levels or as the shared LED colours. The LED
 * tests log each repaint from a Paint handler to check blink order and timing. The last test
 * checks that pictures shared by a type survive disposing one instance and load again after the
 * last instance is gone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ELedColors = ipptext.IBaseControl.ELedColors;
using EBlinkCategory = ipptext.IBaseControl.EBlinkCategory;

namespace ipptext.Tests
{
	public class ButtonTests
	{
		/// <summary>
		/// Red and Green are the lit LED pictures. Off, gray 192, is both an unlit LED and the
		/// normal picture of every type except PingLevel, and the shared-picture test relies on
		/// that.
		/// </summary>
		static readonly Color Red = Ui.Rgb(224, 0, 0), Green = Ui.Rgb(0, 192, 0), Off = Ui.Gray(192);

		/// <summary>
		/// The columns are the gray at (2,2) when idle, held down and hovered. A hovered value
		/// equal to normal means the type has no hover picture. RectButtonLamp reads 192 in all
		/// three columns, so holding it changes nothing at that point.
		/// </summary>
		[Theory]
		[InlineData(typeof(NavCancel), 192, 128, 192)]
		[InlineData(typeof(NavEnter), 192, 128, 192)]
		[InlineData(typeof(NavKeyNorth), 192, 128, 192)]
		[InlineData(typeof(NavKeySouth), 192, 128, 192)]
		[InlineData(typeof(NavKeyEast), 192, 128, 192)]
		[InlineData(typeof(NavKeyWest), 192, 128, 192)]
		[InlineData(typeof(RectButton), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial0), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial1), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial2), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial3), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial4), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial5), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial6), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial7), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial8), 192, 128, 192)]
		[InlineData(typeof(RectButtonDial9), 192, 128, 192)]
		[InlineData(typeof(RectButtonDialAsterisk), 192, 128, 192)]
		[InlineData(typeof(RectButtonDialHash), 192, 128, 192)]
		[InlineData(typeof(RectButtonEx), 192, 128, 192)]
		[InlineData(typeof(RectButtonLamp), 192, 192, 192)]
		[InlineData(typeof(RectButtonSmallLeft), 192, 128, 192)]
		[InlineData(typeof(RectButtonSmallRight), 192, 128, 192)]
		[InlineData(typeof(RectButtonThin), 192, 128, 192)]
		[InlineData(typeof(RoundButton), 192, 128, 192)]
		[InlineData(typeof(RoundButtonEx), 192, 128, 192)]
		[InlineData(typeof(RoundButtonMini), 192, 128, 192)]
		[InlineData(typeof(SystemClose), 192, 128, 224)]
		[InlineData(typeof(SystemMinimize), 192, 128, 224)]
		public void ButtonShowsItsPressedPictureWhileHeldAndRaisesClick(Type type, int normal, int pressed, int hovered)
		{
			IBaseControl button = (IBaseControl)Activator.CreateInstance(type);
			int clicks = 0;
			button.Click += delegate { clicks++; };
			using (Ui.Show(button))
			{
				Assert.Equal(Ui.Gray(normal), Ui.Pixel(button, 2, 2));
				// The bottom-right pixel lying inside Region shows the clip region was built and
				// reaches the control's full size.
				Assert.True(button.Region.IsVisible(button.Width - 1, button.Height - 1));

				Ui.Hover(button, 2, 2);
				Assert.Equal(Ui.Gray(hovered), Ui.Pixel(button, 2, 2));
				// Press hovers first, so the pressed picture is checked with the pointer still
				// over the button.
				Ui.Press(button, 2, 2);
				Assert.Equal(Ui.Gray(pressed), Ui.Pixel(button, 2, 2));
				Ui.Release(button, 2, 2);
				// After release the pointer is still over the button, so the hovered picture is
				// expected rather than the normal one, and exactly one Click must have been
				// raised.
				Assert.Equal(Ui.Gray(hovered), Ui.Pixel(button, 2, 2));
				Assert.Equal(1, clicks);

				// Width + 4 lies outside the control, so this move must return it to its normal
				// picture.
				Ui.Hover(button, button.Width + 4, 2);
				Assert.Equal(Ui.Gray(normal), Ui.Pixel(button, 2, 2));
			}
		}

		[Fact]
		public void CreateRegionKeepsEachRowsRunsOfNonKeyPixels()
		{
			// Row 0: key key O O O key. Row 1: key key key key O O, a run that reaches the edge.
			string[] rows = { "..###.", "....##" };
			using (Bitmap mask = new Bitmap(6, 2))
			{
				for (int y = 0; y < 2; y++)
					for (int x = 0; x < 6; x++)
						mask.SetPixel(x, y, rows[y][x] == '#' ? Color.Black : Color.Magenta);

				// Magenta is the key colour; only the black pixels should fall inside the region.
				Region region = IBaseControl.CreateRegion(mask, Color.Magenta);

				for (int y = 0; y < 2; y++)
					for (int x = 0; x < 6; x++)
						Assert.Equal(rows[y][x] == '#', region.IsVisible(x, y));
				// The pixel one past the right end of row 1's edge run, and the one below the last
				// row, must both stay outside.
				Assert.False(region.IsVisible(6, 1));
				Assert.False(region.IsVisible(0, 2));
			}
		}

		[Theory]
		[InlineData(typeof(RectButtonEx), false, 160)]
		[InlineData(typeof(RectButtonLamp), true, 224)]
		[InlineData(typeof(RectButtonSmallLeft), true, 160)]
		[InlineData(typeof(RectButtonSmallRight), true, 160)]
		[InlineData(typeof(RoundButtonEx), true, 160)]
		public void LedPictureFollowsTheColourAndBlinks(Type type, bool hasGreen, int pressedRed)
		{
			IBaseControl led = (IBaseControl)Activator.CreateInstance(type);
			// A type without a green picture reads back as Off when asked for green. pressedRed is
			// the red shown while held; 224 for RectButtonLamp equals its normal red, so holding
			// it shows no change.
			Color green = hasGreen ? Green : Off;
			using (Ui.Show(led))
			{
				led.LedColor = ELedColors.LED_RED;
				Assert.Equal(Red, Ui.Pixel(led, 2, 2));
				Ui.Press(led, 2, 2);
				Assert.Equal(Ui.Rgb(pressedRed, 0, 0), Ui.Pixel(led, 2, 2));
				Ui.Release(led, 2, 2);
				// Moving off the control clears any hover picture, so the blink checks below see
				// only the LED.
				Ui.Hover(led, led.Width + 4, 2);

				// Each tick of BLINK_60INT, every 500 ms, swaps the colour and off.
				List<ELedColors> seen = new List<ELedColors>();
				List<long> times = new List<long>();
				Stopwatch watch = Stopwatch.StartNew();
				led.StartBlink(ELedColors.LED_GREEN, EBlinkCategory.BLINK_60INT);
				Assert.True(led.IsBlinking);
				// A blink starts in its off phase, and that phase is drawn at once.
				Assert.Equal(Off, Ui.Pixel(led, 2, 2));
				// The repaint caused by StartBlink has already landed through Pixel's DoEvents, so
				// the first logged entry comes from the first tick.
				led.Paint += delegate { seen.Add(led.LedColor); times.Add(watch.ElapsedMilliseconds); };
				Assert.True(Ui.PumpUntil(() => seen.Count >= 1));
				Assert.Equal(green, Ui.Pixel(led, 2, 2));
				Assert.True(Ui.PumpUntil(() => seen.Count >= 2));
				Assert.Equal(new[] { ELedColors.LED_GREEN, ELedColors.LED_INACTIVE }, seen.Take(2).ToArray());
				// The 400 to 900 ms range brackets the 500 ms tick and leaves room for a busy
				// message loop.
				Assert.InRange(times[1] - times[0], 400, 900);

				// StopBlink takes the colour to show once blinking ends.
				led.StopBlink(ELedColors.LED_RED);
				Assert.False(led.IsBlinking);
				Assert.Equal(Red, Ui.Pixel(led, 2, 2));

				// Setting the colour stops a blink too.
				led.StartBlink(ELedColors.LED_RED, EBlinkCategory.BLINK_240INT);
				led.LedColor = ELedColors.LED_GREEN;
				Assert.False(led.IsBlinking);
				Assert.Equal(green, Ui.Pixel(led, 2, 2));
				// A further 300 ms of message loop must leave the pixel unchanged.
				Ui.Pump(300);
				Assert.Equal(green, Ui.Pixel(led, 2, 2));
			}
		}

		[Fact]
		public void BurstCategoriesFlashThenStayDarkInAnEightTickCycle()
		{
			RectButtonLamp lamp = new RectButtonLamp();
			string seen = "";
			// Each repaint appends R if the LED is red at that moment and a dash otherwise, so
			// seen becomes a per-repaint log of the picture.
			lamp.Paint += delegate { seen += lamp.LedColor == ELedColors.LED_RED ? "R" : "-"; };
			using (Ui.Show(lamp))
			{
				// Every 125 ms: counts 1..3 and 0 of each eight toggle, counts 4..7 stay dark.
				seen = "";
				// seen was reset after Show, so paints from showing the form are left out of the
				// log.
				lamp.StartBlink(ELedColors.LED_RED, EBlinkCategory.BLINK_60SINT);
				// Sixteen entries span two eight-tick cycles.
				Assert.True(Ui.PumpUntil(() => seen.Length >= 16));
				Assert.Equal("R-R----R-R-----R", seen.Substring(0, 16));

				// The other categories toggle on every tick.
				lamp.StartBlink(ELedColors.LED_RED, EBlinkCategory.BLINK_240INT);
				seen = "";
				Assert.True(Ui.PumpUntil(() => seen.Length >= 6));
				Assert.Equal("R-R-R-", seen.Substring(0, 6));
			}
		}

		[Fact]
		public void HookHandleClickTogglesIsOnHookAndItsPicture()
		{
			HookHandle handle = new HookHandle();
			using (Ui.Show(handle))
			{
				// A new handle starts on hook and is drawn gray 192 at (10,60).
				Assert.True(handle.IsOnHook);
				Assert.Equal(Ui.Gray(192), Ui.Pixel(handle, 10, 60));

				// A full click flips IsOnHook, and the test expects the off-hook picture by the
				// time Click returns.
				Ui.Click(handle, 10, 60);
				Assert.False(handle.IsOnHook);
				Assert.Equal(Ui.Gray(224), Ui.Pixel(handle, 10, 60));

				// While held down, the pressed picture shows regardless of the hook state.
				Ui.Press(handle, 10, 60);
				Assert.Equal(Ui.Gray(128), Ui.Pixel(handle, 10, 60));
				Ui.Release(handle, 10, 60);
				Assert.True(handle.IsOnHook);
				Assert.Equal(Ui.Gray(192), Ui.Pixel(handle, 10, 60));

				// Setting the property directly also repaints, with no click needed.
				handle.IsOnHook = false;
				Assert.Equal(Ui.Gray(224), Ui.Pixel(handle, 10, 60));
			}
		}

		[Fact]
		public void PingLevelShowsThePictureOfItsLevel()
		{
			PingLevel ping = new PingLevel();
			using (Ui.Show(ping))
			{
				// Before any level is set the pixel reads 240, which the formula below gives for
				// level 0.
				Assert.Equal(Ui.Gray(240), Ui.Pixel(ping, 2, 2));
				foreach (int level in new[] { 5, 4, 3, 2, 1, 0 })
				{
					ping.CurrentLevel = (PingLevel.ELevel)level;
					// Each level is 40 darker: level 3 reads 240 - 120 = 120, and level 5 reads
					// 40. The loop ends on level 0, so the last check also covers a return to the
					// default picture.
					Assert.Equal(Ui.Gray(240 - 40 * level), Ui.Pixel(ping, 2, 2));
				}
			}
		}

		[Theory]
		[InlineData(typeof(HookHandle))]
		[InlineData(typeof(PingLevel))]
		[InlineData(typeof(NavCancel))]
		[InlineData(typeof(NavEnter))]
		[InlineData(typeof(NavKeyNorth))]
		[InlineData(typeof(NavKeySouth))]
		[InlineData(typeof(NavKeyEast))]
		[InlineData(typeof(NavKeyWest))]
		[InlineData(typeof(RectButton))]
		[InlineData(typeof(RectButtonDial0))]
		[InlineData(typeof(RectButtonDial1))]
		[InlineData(typeof(RectButtonDial2))]
		[InlineData(typeof(RectButtonDial3))]
		[InlineData(typeof(RectButtonDial4))]
		[InlineData(typeof(RectButtonDial5))]
		[InlineData(typeof(RectButtonDial6))]
		[InlineData(typeof(RectButtonDial7))]
		[InlineData(typeof(RectButtonDial8))]
		[InlineData(typeof(RectButtonDial9))]
		[InlineData(typeof(RectButtonDialAsterisk))]
		[InlineData(typeof(RectButtonDialHash))]
		[InlineData(typeof(RectButtonEx))]
		[InlineData(typeof(RectButtonLamp))]
		[InlineData(typeof(RectButtonSmallLeft))]
		[InlineData(typeof(RectButtonSmallRight))]
		[InlineData(typeof(RectButtonThin))]
		[InlineData(typeof(RoundButton))]
		[InlineData(typeof(RoundButtonEx))]
		[InlineData(typeof(RoundButtonMini))]
		[InlineData(typeof(SystemClose))]
		[InlineData(typeof(SystemMinimize))]
		public void SharedPicturesOutliveADisposedInstanceAndLoadAgainAfterTheLast(Type type)
		{
			// PingLevel's normal picture is gray 240; every other type uses Off.
			Color normal = type == typeof(PingLevel) ? Ui.Gray(240) : Off;
			// keeper is never shown; it holds the type's shared pictures while another instance is
			// shown and disposed.
			Control keeper = (Control)Activator.CreateInstance(type);
			// Disposing the form returned by Show also disposes the control on it.
			using (Ui.Show((Control)Activator.CreateInstance(type)))
			{
			}
			using (Bitmap shot = new Bitmap(8, 8))
			{
				// DrawToBitmap paints off-screen, so keeper needs no window for this check.
				keeper.DrawToBitmap(shot, new Rectangle(0, 0, 8, 8));
				// FromArgb(ToArgb()) drops any colour name, so only ARGB values are compared.
				Assert.Equal(normal, Color.FromArgb(shot.GetPixel(2, 2).ToArgb()));
			}
			// keeper is now the last live instance; disposing it makes the next instance load the
			// pictures from scratch.
			keeper.Dispose();

			Control again = (Control)Activator.CreateInstance(type);
			using (Ui.Show(again))
			{
				Assert.NotEqual(0, again.Width);
				Assert.Equal(Ui.Pixel(again, 2, 2), normal);
			}
		}
	}
}
