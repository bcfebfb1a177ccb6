/*
 * Exercises LineKeyTag as a user would: reading its inner labels and tooltip, opening its label
 * menu, and answering the modal change and delete dialogs through Ui.Answer. NewTag subscribes to
 * LabelUpdated and LabelEditing, so mLog records the order in which they fire, and several asserts
 * compare it as a whole string. A modal dialog blocks the call that opens it, so each Answer is
 * queued before the double click or menu click. The private nameTip tooltip and
 * ContextMenu.OnPopup are reached through reflection.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ipptext.Tests
{
	public class LineKeyTagTests
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test's log starts empty.
		/// </summary>
		string mLog = "";

		LineKeyTag NewTag()
		{
			LineKeyTag tag = new LineKeyTag();
			tag.LabelUpdated += (id, text) => mLog += "updated " + id + " '" + text + "'; ";
			tag.LabelEditing += state => mLog += "editing " + state + "; ";
			return tag;
		}

		static Label Part(LineKeyTag tag, string name)
		{
			// The search includes nested controls; indexing [0] fails the test if no control has
			// that name.
			return (Label)tag.Controls.Find(name, true)[0];
		}

		static string Tip(LineKeyTag tag)
		{
			ToolTip tip = (ToolTip)typeof(LineKeyTag).GetField("nameTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tag);
			return tip.GetToolTip(Part(tag, "labelName"));
		}

		/// <summary>Raises the label menu's Popup, as a right click does before the menu shows.</summary>
		static Menu.MenuItemCollection OpenMenu(LineKeyTag tag)
		{
			ContextMenu menu = Part(tag, "labelName").ContextMenu;
			// Calling OnPopup raises Popup, so handlers that update the items, such as enabling
			// the delete entry, run as they would on a right click.
			typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
			return menu.MenuItems;
		}

		[Fact]
		public void LabelShowsItsKeyAndTextAndIsEditedAndDeletedByTheUser()
		{
			LineKeyTag tag = NewTag();
			using (Ui.Show(tag))
			{
				tag.AssignedID = 0;
				tag.Label = "Reception";
				Label name = Part(tag, "labelName");
				// The shown key number is AssignedID plus one.
				Assert.Equal("1", Part(tag, "labelID").Text);
				// Reception has nine characters, so the label shows the first seven plus an
				// ellipsis, while the tooltip keeps the whole text.
				Assert.Equal("Recepti...", name.Text);
				Assert.Equal("Reception", Tip(tag));
				tag.Columnize = LineKeyTag.EDisplayAlignment.ALIGN_RIGHT;
				// With right alignment the key number moves to x = 58; left alignment puts it back
				// at 0.
				Assert.Equal(58, Part(tag, "labelID").Left);
				Assert.Equal(ContentAlignment.MiddleRight, name.TextAlign);
				tag.Columnize = LineKeyTag.EDisplayAlignment.ALIGN_LEFT;
				Assert.Equal(0, Part(tag, "labelID").Left);
				Assert.Equal(ContentAlignment.MiddleLeft, name.TextAlign);

				// Queued before the double click, whose modal InputBox would block until answered.
				Ui.Dialog dialog = Ui.Answer("OK", "Front desk");
				Ui.DoubleClick(name, 5, 5);
				Assert.Equal("Change - Flexible Key 1", dialog.Title);
				Assert.Contains("Reception", dialog.Texts);
				// The update is logged before the editing-ended event, and no editing True appears
				// at all.
				Assert.StartsWith("updated 0 'Front desk'; editing False; ", mLog);
				Assert.DoesNotContain("True", mLog);
				Assert.Equal("Front d...", name.Text);
				Assert.Equal("Front desk", Tip(tag));

				mLog = "";
				Menu.MenuItemCollection items = OpenMenu(tag);
				// Item 1, the delete entry, is enabled while the label has text and disabled once
				// it is empty.
				Assert.True(items[1].Enabled);
				dialog = Ui.Answer("Yes");
				items[1].PerformClick();
				Assert.Equal("Delete Label", dialog.Title);
				Assert.Equal("updated 0 ''; editing False; ", mLog);
				Assert.Equal("", name.Text);
				Assert.False(OpenMenu(tag)[1].Enabled);
			}
		}

		[Fact]
		public void LanguagePackTextsShowInTheMenuAndTheDialogs()
		{
			LineKeyTag tag = NewTag();
			using (Ui.Show(tag))
			{
				tag.SetContextText("Change", "Remove");
				tag.SetMessageText("Remove this label?", "Remove label");
				// The {0} in the title template is filled with the shown key number, so AssignedID
				// 4 gives Key 5.
				tag.setInputBoxTitle("Key {0}");
				tag.setMaxCharText("(24 at most)");
				tag.AssignedID = 4;
				tag.Label = "Lobby";

				Menu.MenuItemCollection items = OpenMenu(tag);
				Assert.Equal(new[] { "Change", "Remove" }, items.Cast<MenuItem>().Select(i => i.Text).ToArray());

				Ui.Dialog dialog = Ui.Answer("Cancel");
				items[0].PerformClick();
				Assert.Equal("Key 5", dialog.Title);
				Assert.Contains("(24 at most)", dialog.Texts);

				dialog = Ui.Answer("No");
				items[1].PerformClick();
				Assert.Equal("Remove label", dialog.Title);
			}
		}

		[Fact]
		public void LabelsOverEightCharactersShowSevenAndAnEllipsis()
		{
			LineKeyTag tag = NewTag();
			Label name = Part(tag, "labelName");

			// Eight characters fit whole; a ninth switches the display to seven plus an ellipsis.
			tag.Label = "Lobby123";
			Assert.Equal("Lobby123", name.Text);
			tag.Label = "Lobby1234";
			Assert.Equal("Lobby12...", name.Text);
			Assert.Equal("Lobby1234", Tip(tag));
			tag.Label = "";
			Assert.Equal("", Tip(tag));
		}

		[Fact]
		public void CancelAndNoLeaveTheLabelAsItWas()
		{
			LineKeyTag tag = NewTag();
			using (Ui.Show(tag))
			{
				tag.AssignedID = 2;
				tag.Label = "Lobby";
				Label name = Part(tag, "labelName");
				Menu.MenuItemCollection items = OpenMenu(tag);

				// Cancel discards the typed Desk but still raises editing False.
				Ui.Answer("Cancel", "Desk");
				items[0].PerformClick();
				Assert.Equal("editing False; ", mLog);

				Ui.Answer("No");
				items[1].PerformClick();

				// OK on an emptied text asks before deleting.
				Ui.Dialog ask = Ui.Answer("No");
				Ui.Answer("OK", "");
				Ui.DoubleClick(name, 5, 5);
				Assert.Equal("Delete Label", ask.Title);

				Assert.DoesNotContain("updated", mLog);
				// OK on an emptied text followed by No to the question still ends with editing
				// False and leaves no update.
				Assert.EndsWith("editing False; editing False; ", mLog);
				Assert.Equal("Lobby", name.Text);
				Assert.Equal("Lobby", Tip(tag));
			}
		}

		[Fact]
		public void InputBoxTitleFollowsItsTemplateAndItsButtonsGiveTheirResult()
		{
			using (InputBox box = new InputBox())
			{
				box.SetKey = "3";
				// Before setLabel is assigned, the title uses the default template with the key
				// filled in.
				Assert.Equal("Change - Flexible Key 3", box.Text);
				// The template is set before the key here, and the later SetKey is expected to
				// fill it.
				box.setLabel = "Key {0} label";
				box.SetKey = "4";
				box.setMaxCharLabel = "(max. 24)";
				box.InputText = "Lobby";

				Ui.Dialog seen = Ui.Answer("OK", "Desk");
				Assert.Equal(DialogResult.OK, box.ShowDialog());
				Assert.Equal("Key 4 label", seen.Title);
				Assert.Contains("(max. 24)", seen.Texts);
				Assert.Contains("Lobby", seen.Texts);
				// After OK, InputText returns what was typed into the box.
				Assert.Equal("Desk", box.InputText);

				Ui.Answer("Cancel");
				Assert.Equal(DialogResult.Cancel, box.ShowDialog());
			}
		}
	}
}
