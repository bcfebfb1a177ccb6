using System;
using System.Drawing;
using Xunit;

namespace ipptext.Tests
{
	public class LcdMatrixTests
	{
		static readonly Color Dark = Ui.Rgb(36, 57, 36), Lit = Ui.Rgb(152, 251, 152), Dim = Color.FromArgb(Color.DarkSeaGreen.ToArgb());
		static readonly string Blank = new string(' ', 24);

		/// <summary>The screen inside the glyph of a cell: dark for a character, background for a space.</summary>
		static Color Cell(LcdMatrix lcd, int col, int row)
		{
			return Ui.Pixel(lcd, col * 10 + 4, row * 14 + 6);
		}

		static string Row(LcdMatrix lcd, int row)
		{
			char[] text = new char[24];
			for (int col = 0; col < 24; col++)
				text[col] = lcd.mMatrixGrid[col, row];
			return new string(text);
		}

		[Fact]
		public void TextLandsInTheGridAndDrawsDark()
		{
			LcdMatrix lcd = new LcdMatrix();
			using (Ui.Show(lcd))
			{
				Assert.True(lcd.SetCharacter('A', 0, 0, true));
				Assert.True(lcd.SetLineString("HELLO", 20, 1, true));
				lcd.SetString("abcdefgh", 20, 2);

				Assert.Equal("A" + Blank.Substring(1), Row(lcd, 0));
				Assert.Equal(Blank.Substring(4) + "HELL", Row(lcd, 1));
				Assert.Equal(Blank.Substring(4) + "abcd", Row(lcd, 2));
				Assert.Equal("efgh" + Blank.Substring(4), Row(lcd, 3));
				Assert.Equal(Dark, Cell(lcd, 0, 0));
				Assert.Equal(Lit, Cell(lcd, 1, 0));
				Assert.Equal(Dark, Cell(lcd, 23, 1));
				Assert.Equal(Dark, Cell(lcd, 3, 3));
			}
		}

		[Fact]
		public void SetStringWrapsAtTheRowEndAndDropsWhatPassesTheLastRow()
		{
			LcdMatrix lcd = new LcdMatrix();

			// A whole row from column 0 leaves the next row alone.
			lcd.SetString(new string('a', 24), 0, 0);
			Assert.Equal(Blank, Row(lcd, 1));

			// From column 20 of row 4: 4 characters, a whole row 5, and the last two are dropped.
			lcd.SetString("bbbb" + new string('c', 24) + "dd", 20, 4);
			Assert.Equal(Blank.Substring(4) + "bbbb", Row(lcd, 4));
			Assert.Equal(new string('c', 24), Row(lcd, 5));
		}

		[Fact]
		public void ClearingEmptiesALineTheMatrixAndARunAcrossTheRowEnd()
		{
			LcdMatrix lcd = new LcdMatrix();
			string full = new string('x', 24);
			using (Ui.Show(lcd))
			{
				lcd.SetString(new string('x', 24 * 6), 0, 0);

				Assert.True(lcd.ClearMatrixLine(1, true));
				Assert.False(lcd.ClearMatrixLine(1, true));
				Assert.Equal(Blank, Row(lcd, 1));
				Assert.Equal(Lit, Cell(lcd, 5, 1));
				Assert.Equal(Dark, Cell(lcd, 5, 0));

				// Columns 20..23 of row 2, all of row 3, columns 0..1 of row 4.
				Assert.True(lcd.PartialClearness(20, 2, 30));
				Assert.Equal(full.Substring(4) + "    ", Row(lcd, 2));
				Assert.Equal(Blank, Row(lcd, 3));
				Assert.Equal("  " + full.Substring(2), Row(lcd, 4));
				Assert.Equal(Lit, Cell(lcd, 1, 4));
				Assert.Equal(Dark, Cell(lcd, 2, 4));

				lcd.ClearMatrix();
				for (int row = 0; row < 6; row++)
					Assert.Equal(Blank, Row(lcd, row));
				Assert.Equal(Lit, Cell(lcd, 2, 4));
			}
		}

		[Fact]
		public void PartialClearnessClearsFromItsStartColumnToTheRunEnd()
		{
			LcdMatrix lcd = new LcdMatrix();
			lcd.SetString("ABCDEFGHIJ", 0, 0);
			lcd.SetString("KLMN", 0, 1);
			lcd.SetString("OPQR", 0, 2);

			Assert.True(lcd.PartialClearness(5, 0, 3));
			Assert.Equal("ABCDE   IJ" + Blank.Substring(10), Row(lcd, 0));

			// A run that ends at the row end leaves the next row alone.
			lcd.SetString("STUV", 20, 0);
			Assert.True(lcd.PartialClearness(20, 0, 4));
			Assert.Equal("ABCDE   IJ" + Blank.Substring(10), Row(lcd, 0));
			Assert.Equal("KLMN" + Blank.Substring(4), Row(lcd, 1));

			// A run whose rest is one whole row clears that row and stops.
			Assert.True(lcd.PartialClearness(8, 0, 40));
			Assert.Equal("ABCDE" + Blank.Substring(5), Row(lcd, 0));
			Assert.Equal(Blank, Row(lcd, 1));
			Assert.Equal("OPQR" + Blank.Substring(4), Row(lcd, 2));

			Assert.False(lcd.PartialClearness(0, 3, 5));

			// A run from the last row stops at the screen end.
			lcd.SetString("WXYZ", 20, 5);
			Assert.True(lcd.PartialClearness(22, 5, 10));
			Assert.Equal(Blank.Substring(4) + "WX  ", Row(lcd, 5));
		}

		[Fact]
		public void BlinkingCharactersShowBlankAndBlinkingSpacesShowTheBlock()
		{
			LcdMatrix lcd = new LcdMatrix();
			using (Ui.Show(lcd))
			{
				lcd.SetString("AB", 0, 0);
				lcd.SetString("C D", 0, 1);
				lcd.SetBlink(0, 0, 3);
				lcd.SetLineBlink(1);

				// In the on phase a blinking character is blank and a blinking space shows the
				// block, but not in a whole-line blink.
				Assert.True(Ui.PumpUntil(() => Cell(lcd, 0, 0) == Lit));
				Assert.Equal(Dark, Cell(lcd, 2, 0));
				Assert.Equal(Lit, Cell(lcd, 0, 1));
				Assert.Equal(Lit, Cell(lcd, 1, 1));

				lcd.StopLineBlink(1);
				Assert.Equal(Dark, Cell(lcd, 0, 1));

				lcd.StopBlink();
				Assert.Equal(Dark, Cell(lcd, 0, 0));
				Assert.Equal(Lit, Cell(lcd, 2, 0));
				Ui.Pump(600);
				Assert.Equal(Dark, Cell(lcd, 0, 0));
				Assert.Equal(Lit, Cell(lcd, 2, 0));
			}
		}

		[Fact]
		public void BacklightOffDimsTheBackgroundAndOnRestoresIt()
		{
			LcdMatrix lcd = new LcdMatrix();
			using (Ui.Show(lcd))
			{
				lcd.SetString("A", 0, 0);

				lcd.EnableBacklight(false);
				Assert.Equal(Dim, Cell(lcd, 1, 0));
				Assert.Equal(Dark, Cell(lcd, 0, 0));

				lcd.EnableBacklight(true);
				Assert.Equal(Lit, Cell(lcd, 1, 0));
				Assert.Equal(Dark, Cell(lcd, 0, 0));
			}
		}
	}
}
